/*
 * Tests walker and missile enemies by stepping frames and reading live objects, the sound line
 * written to the console, the GamingUI score and the SteamAchievement destroyed counts. Each test
 * starts with Scene.Build, which resets the engine, so no objects carry over between tests.
 * Because these singletons and Time.time are global, Scene turns off parallel test runs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    [Fact]
    public void WalkerWalksMirrorsOnlyMovingRightAndFiresFromItsLunchPoint()
    {
        Scene.Build();
        var prefab = Scene.Walker();
        // The walker starts at x -10 and moves right at speed 1. The copy moving left is the
        // control for the mirroring check.
        var walker = Scene.Spawn(prefab, new Vector3(-10f, -2f, 0f), Vector3.right, 1f);
        var leftward = Scene.Spawn(prefab, new Vector3(10f, 3f, 0f), Vector3.left, 1f);
        Engine.Step(1f / 60f);
        // Scale x is expected to be -1 for the right-moving walker and 1 for the left-moving one,
        // so only rightward motion flips the sprite.
        Assert.Equal(-1f, walker.transform.localScale.x);
        Assert.Equal(1f, leftward.transform.localScale.x);
        // One frame at speed 1 moves 1/60 unit, so x should be about -9.98333, checked to 4
        // decimals.
        Assert.Equal(-10f + 1f / 60f, walker.transform.position.x, 4);
        // With the left-moving copy gone, later missiles can only come from the first walker.
        Object.Destroy(leftward);

        float last = 0f;
        EnemyMissle missile = null;
        for (int shot = 0; shot < 2; shot++)
        {
            // The loop steps until the last missile found differs from the previous shot's, so
            // every pass waits for a new shot.
            var previous = missile;
            do
            {
                Engine.Step(1f / 60f);
                missile = Object.FindObjectsOfType<EnemyMissle>().LastOrDefault();
            }
            while (missile == null || missile == previous);
            // The gap since the previous shot, or since time zero for the first shot, must be 2 to
            // 5.05 seconds.
            Assert.InRange(Time.time - last, 2f, 5.05f);
            last = Time.time;
            // Scene.Walker sets lunchPoint to the walker's own transform, so the missile x equals
            // the walker's x before its latest 1/60 move. The missile y is the walker's -2.
            Assert.Equal(walker.transform.position.x - 1f / 60f, missile.transform.position.x, 4);
            Assert.Equal(-2f, missile.transform.position.y, 4);
        }
    }

    [Fact]
    public void FrozenWalkerStopsHoldsFireAndGetsItsSpeedBack()
    {
        var game = Scene.Build();
        // Speed 2 makes each unfrozen frame move 2/60 unit, which the last assertion measures.
        var walker = Scene.Spawn(Scene.Walker(), new Vector3(-10f, -2f, 0f), Vector3.right, 2f).transform;
        Scene.Run(1f);
        game.TimePause();
        // The position is read 1.1 s into the freeze. The 230 frames that follow cover the freeze
        // until about 4.93 s.
        Scene.Run(1.1f);
        float stopped = walker.position.x;
        for (int i = 0; i < 230; i++)
        {
            Engine.Step(1f / 60f);
            // No walker has fired within the first second, so any missile here would be a shot
            // fired while frozen.
            Assert.Equal(0, Scene.Count<EnemyMissle>());
            Assert.Equal(stopped, walker.position.x);
        }
        // This passes the end of the freeze, which FlowTests places between 4.9 and 5.1 s. The
        // next frame must move the full 2/60 again.
        Scene.Run(1.5f);
        float x = walker.position.x;
        Engine.Step(1f / 60f);
        Assert.Equal(2f / 60f, walker.position.x - x, 4);
    }

    [Fact]
    public void KilledWalkerExplodesDropsItsLegacyAndCountsOnce()
    {
        Scene.Build();
        // At x 0 the walker is inside the view, well away from the removal distance.
        var walker = Scene.Spawn(Scene.Walker(), new Vector3(0f, -2f, 0f), Vector3.left, 3f);
        var script = walker.GetComponent<EnemyWalker>();
        script.explosionClip = new AudioClip { name = "boom" };
        Engine.Step(1f / 60f);

        // Sound output goes to the console, so it is captured in a writer and the real console is
        // restored before asserting.
        var console = System.Console.Out;
        var sounds = new StringWriter();
        System.Console.SetOut(sounds);
        script.ApplyDamage(1);
        // The second hit lands on a walker that is already dying. The assertions expect exactly
        // one sound, one explosion, two gold pieces (min and max are both 2), score 10 and a
        // destroyed count of 1.
        script.ApplyDamage(1);
        System.Console.SetOut(console);
        Engine.Step(1f / 60f);

        Assert.False(walker);
        Assert.Equal("sound: boom" + System.Environment.NewLine, sounds.ToString());
        Assert.Equal(1, Scene.Count("Explosion(Clone)"));
        Assert.Equal(2, Scene.Count("Gold(Clone)"));
        Assert.Equal(10, GamingUI.Instance.score);
        Assert.Equal(1, Scene.Destroyed("Walker"));
        // The explosion object must be gone within 3 s.
        Scene.Run(3f);
        Assert.Equal(0, Scene.Count("Explosion(Clone)"));
    }

    [Fact]
    public void MissileFliesAlongItsUpAxisAndDiesAfterItsHealth()
    {
        Scene.Build();
        // With identity rotation the up axis is +y. The sideways copy is turned so its up axis is
        // +x.
        var missile = Object.Instantiate(Scene.Missile(), new Vector3(0f, -4f, 0f), Quaternion.identity);
        var sideways = Object.Instantiate(Scene.Missile(), new Vector3(-4f, 0f, 0f), Quaternion.identity);
        sideways.transform.up = Vector3.right;
        var script = missile.GetComponent<EnemyMissle>();
        script.health = 2;
        Scene.Run(1f);
        // The missile is expected to travel 5 units in one second, from -4 to 1, within 0.11.
        Assert.Equal(1f, missile.transform.position.y, 0.11f);
        Assert.Equal(1f, sideways.transform.position.x, 0.11f);

        // With health 2, one hit leaves the missile alive. Two more hits destroy it but count only
        // once.
        script.ApplyDamage(1);
        Engine.Step(1f / 60f);
        Assert.True(missile);
        script.ApplyDamage(1);
        script.ApplyDamage(1);
        Engine.Step(1f / 60f);
        Assert.False(missile);
        Assert.Equal(1, Scene.Count("Explosion(Clone)"));
        Assert.Equal(1, Scene.Destroyed("Missile"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DyingByGameOverOrExplosionCountsAndDropsNothing(bool gameOver)
    {
        var game = Scene.Build();
        Scene.Spawn(Scene.Walker(), new Vector3(0f, -2f, 0f), Vector3.left, 3f);
        Object.Instantiate(Scene.Missile());
        Engine.Step(1f / 60f);
        if (gameOver)
        {
            game.GameOver();
        }
        else
        {
            game.Explosion();
        }
        Engine.Step(1f / 60f);
        Assert.Equal(0, Scene.Count<EnemyWalker>() + Scene.Count<EnemyMissle>());
        Assert.Equal(2, Scene.Count("Explosion(Clone)"));
        Assert.Equal(0, Scene.Count("Gold(Clone)"));
        Assert.Equal(0, GamingUI.Instance.score);
        Assert.Empty(SteamAchievement.Instance.destroyedCount);
    }

    /// <summary>
    /// Right is about 8.889. A walker at Right + 10.5 is removed, and one at Right + 9.5 stays.
    /// </summary>
    [Fact]
    public void EnemiesAreRemovedTenUnitsPastAnEdge()
    {
        Scene.Build();
        var prefab = Scene.Walker();
        var pastRight = Scene.Spawn(prefab, new Vector3(Scene.Right + 10.5f, -2f, 0f), Vector3.right, 1f);
        var pastLeft = Scene.Spawn(prefab, new Vector3(-Scene.Right - 10.5f, -2f, 0f), Vector3.left, 1f);
        var near = Scene.Spawn(prefab, new Vector3(Scene.Right + 9.5f, -2f, 0f), Vector3.left, 1f);
        // The view's bottom edge is y -5. The missile at -15.5 is more than 10 past it, and the
        // one at 14.5 is less than 10 past the top.
        var missileBelow = Object.Instantiate(Scene.Missile(), new Vector3(0f, -15.5f, 0f), Quaternion.identity);
        var missileNear = Object.Instantiate(Scene.Missile(), new Vector3(0f, 14.5f, 0f), Quaternion.identity);
        Engine.Step(1f / 60f);
        Engine.Step(1f / 60f);
        Assert.False(pastRight || pastLeft || missileBelow);
        Assert.True(near && missileNear);
    }
}
