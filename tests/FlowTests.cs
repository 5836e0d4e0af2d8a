/*
 * Checks how GameManager's StartGame, Explosion, TimePause and GameOver calls reach spawners and
 * hazards, finding live objects by type after stepped frames. Hazards covers walkers, missiles and
 * lasers. Made covers only walkers and lasers, the types the spawners here create.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests
{
    static GameObject[] Hazards()
    {
        return Object.FindObjectsOfType<MonoBehaviour>().Where(hazard => hazard is EnemyWalker || hazard is EnemyMissle || hazard is Laser).Select(hazard => hazard.gameObject).ToArray();
    }

    [Fact]
    public void StartExplosionTimePauseAndGameOverReachEveryPart()
    {
        var game = Scene.Build();
        new GameObject("EnemySpawner").AddComponent<EnemySpawner>().EnemyPrefab = Scene.Walker();
        new GameObject("LaserSpawner").AddComponent<LaserSpawner>().laserPrefab = Scene.Laser();
        // Before StartGame, no spawner may create anything.
        Scene.Run(0.5f);
        Assert.Empty(Hazards());

        game.StartGame();
        Scene.Run(5f);
        // Within 5 s walkers must have fired, since their shot gap is at most about 5 s.
        Assert.True(Scene.Count<EnemyWalker>() > 0 && Scene.Count<EnemyMissle>() > 0 && Scene.Count<Laser>() > 0);

        var live = Hazards();
        game.Explosion();
        Scene.Run(1f / 60f);
        // Only hazards captured before the explosion are checked, because spawners may add new
        // ones afterwards.
        Assert.All(live, hazard => Assert.False(hazard));

        game.TimePause();
        Scene.Run(4.9f);
        // The freeze must last between 4.9 and 5.1 s.
        Assert.True(game.freezeTime);
        Scene.Run(0.2f);
        Assert.False(game.freezeTime);
        Scene.Run(3.2f);
        // After the thaw the enemy spawner must resume within 3.2 s.
        Assert.True(Scene.Count<EnemyWalker>() > 0);

        live = Hazards();
        game.GameOver();
        Scene.Run(1f / 60f);
        Assert.All(live, hazard => Assert.False(hazard));
        Scene.Run(5f);
        // After GameOver nothing new may appear, even 5 s later.
        Assert.Empty(Hazards());
    }

    [Fact]
    public void EnemySpawnerSendsWalkersInwardFromBeyondASideAfterItsDelay()
    {
        var game = Scene.Build();
        var spawner = new GameObject("EnemySpawner").AddComponent<EnemySpawner>();
        spawner.EnemyPrefab = Scene.Walker();
        // With delay 1, no walker exists 0.95 s after StartGame. StepUntil then waits up to 5 s
        // for the first one.
        spawner.delay = 1f;
        Scene.Run(0.1f);
        game.StartGame();
        Scene.Run(0.95f);
        Assert.Equal(0, Scene.Count<EnemyWalker>());
        Scene.StepUntil(() => Scene.Count<EnemyWalker>() > 0);

        var walker = Object.FindObjectsOfType<EnemyWalker>().Single().transform;
        Vector3 start = walker.position;
        // The spawn point is 2 units beyond either side edge at y -2.
        Assert.Equal(Scene.Right + 2f, System.Math.Abs(start.x), 3);
        Assert.Equal(-2f, start.y, 3);
        Engine.Step(1f / 60f);
        // One frame's move times 60 gives speed, with the sign flipped toward the centre. For
        // example, from 10.889 to 10.822 gives (-0.0667)(-1)(60) = 4, within 3 to 5.
        Assert.InRange((walker.position.x - start.x) * -System.Math.Sign(start.x) * 60f, 3f, 5f);
    }

    [Theory]
    [InlineData("EnemySpawner")]
    [InlineData("LaserSpawner")]
    [InlineData("LaserSequencer")]
    public void SpawnersMakeNothingWhileTimeIsFrozenOrAfterGameOver(string kind)
    {
        var game = Scene.Build();
        var spawner = new GameObject(kind);
        if (kind == "EnemySpawner")
        {
            var enemies = spawner.AddComponent<EnemySpawner>();
            enemies.EnemyPrefab = Scene.Walker();
            enemies.minSpawnCD = 0.5f;
            enemies.maxSpawnCD = 1f;
        }
        else if (kind == "LaserSpawner")
        {
            var lasers = spawner.AddComponent<LaserSpawner>();
            lasers.laserPrefab = Scene.Laser(0.1f, 0.1f);
            lasers.minSpawnCD = 0.5f;
            lasers.maxSpawnCD = 1f;
        }
        else
        {
            var rows = spawner.AddComponent<LaserSequencer>();
            rows.laserPrefab = Scene.Laser(0.1f, 0.1f);
            rows.minSpawnCD = 0.5f;
            rows.maxSpawnCD = 1f;
        }
        Scene.Run(0.1f);
        game.StartGame();
        Scene.StepUntil(() => Made().Length > 0);
        var before = Made();
        Assert.NotEmpty(before);

        game.TimePause();
        for (int i = 0; i < 290; i++)
        {
            Engine.Step(1f / 60f);
            // Assert.Subset requires the current set to be inside the pre-freeze set. Objects may
            // expire during the 290 frames (about 4.83 s), but none may be added.
            Assert.Subset(before.ToHashSet(), Made().ToHashSet());
        }

        game.GameOver();
        for (int i = 0; i < 300; i++)
        {
            Engine.Step(1f / 60f);
            // Existing objects must be gone by the first frame after GameOver and stay gone for 5
            // s.
            Assert.Empty(Made());
        }
    }

    static GameObject[] Made()
    {
        return Object.FindObjectsOfType<MonoBehaviour>().Where(made => made is EnemyWalker || made is Laser).Select(made => made.gameObject).ToArray();
    }
}
