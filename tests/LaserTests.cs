/*
 * Tests the Laser's life cycle and the two laser spawners, placing lasers with SetTargetPosition
 * or letting spawners run after StartGame. Positions are checked through the transform, whose up
 * axis points along the beam and whose y scale is the beam length. Laser.LaserCount is read as the
 * number of live lasers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LaserTests
{
    [Fact]
    public void LaserAimsWarnsFiresShrinksAndCyclesItsColours()
    {
        Scene.Build();
        var laser = Object.Instantiate(Scene.Laser(1f, 1f));
        laser.transform.position = new Vector3(-10f, 1f, 0f);
        // The target is 20 units to the right, so the beam is expected to point along +x with
        // length 20. During the warning it is 0.1 wide and its collider is off.
        laser.SendMessage("SetTargetPosition", new Vector3(10f, 1f, 0f), SendMessageOptions.DontRequireReceiver);
        Engine.Step(1f / 60f);
        var collider = laser.GetComponent<Collider2D>();
        Assert.Equal(Vector3.right, laser.transform.up);
        Assert.Equal(new Vector3(0.1f, 20f, 1f), laser.transform.localScale);
        Assert.False(collider.enabled);
        Assert.Equal(1, Laser.LaserCount);

        var colours = new HashSet<Color>();
        // Within 50 frames both laserColor entries must have shown.
        for (int i = 0; i < 50; i++)
        {
            Engine.Step(1f / 60f);
            colours.Add(laser.GetComponent<SpriteRenderer>().color);
        }
        Assert.Contains(new Color(1f, 0f, 0f, 1f), colours);
        Assert.Contains(new Color(0f, 0f, 1f, 1f), colours);
        Assert.False(collider.enabled);

        // About 1.6 s have passed, beyond waitTime 1, so the beam must be live and 0.4 wide.
        Scene.Run(0.75f);
        Assert.True(collider.enabled);
        Assert.Equal(0.4f, laser.transform.localScale.x, 4);
        // At about 2.2 s the duration of 1 is over, so the collider is off and the width is
        // between full and zero.
        Scene.Run(0.6f);
        Assert.False(collider.enabled);
        Assert.InRange(laser.transform.localScale.x, 0.01f, 0.39f);
        Scene.Run(0.5f);
        Assert.False(laser);
        Assert.Equal(0, Laser.LaserCount);
    }

    [Theory]
    [InlineData(LaserType.Horizontal)]
    [InlineData(LaserType.Vertical)]
    public void LaserSpawnerCrossesTheScreenWithOneLaserAtATime(LaserType laserType)
    {
        var game = Scene.Build();
        var spawner = new GameObject("LaserSpawner").AddComponent<LaserSpawner>();
        spawner.laserPrefab = Scene.Laser();
        spawner.laserType = laserType;
        spawner.minSpawnCD = 0.5f;
        spawner.maxSpawnCD = 0.5f;
        Scene.Run(0.1f);
        game.StartGame();
        Scene.StepUntil(() => Laser.LaserCount > 0);

        var laser = Object.FindObjectsOfType<Laser>().Single().transform;
        Vector3 start = laser.position;
        // The end is the start plus the length along the up axis.
        Vector3 end = start + laser.up * laser.localScale.y;
        bool horizontal = laserType == LaserType.Horizontal;
        // Horizontal beams start 2 beyond a side edge. Vertical beams start at 7, which is 2
        // beyond the top or bottom edge at 5.
        float edge = horizontal ? Scene.Right + 2f : 7f;
        Assert.Equal(edge, System.Math.Abs(horizontal ? start.x : start.y), 3);
        // The end must mirror the start across the centre.
        Assert.Equal(-(horizontal ? start.x : start.y), horizontal ? end.x : end.y, 3);
        // Horizontal beams must stay within y ±3, and vertical beams must stay 2 inside the side
        // edges.
        float room = horizontal ? 3f : Scene.Right - 2f;
        Assert.InRange(horizontal ? start.y : start.x, -room, room);
        Assert.InRange(horizontal ? end.y : end.x, -room, room);
        Scene.Run(3f);
        // Even with a 0.5 s cooldown, 3 s later there is still a single laser.
        Assert.Equal(1, Scene.Count<Laser>());
    }

    [Theory]
    [InlineData(LaserType.Horizontal)]
    [InlineData(LaserType.Vertical)]
    public void LaserSequencerLaysARowTowardTheWiderSideAndDriftsThatWay(LaserType laserType)
    {
        var game = Scene.Build();
        var sequencer = new GameObject("LaserSequencer").AddComponent<LaserSequencer>();
        sequencer.laserPrefab = Scene.Laser();
        sequencer.laserType = laserType;
        sequencer.minNum = 3;
        sequencer.maxNum = 4;
        sequencer.minSpawnCD = 3f;
        sequencer.maxSpawnCD = 3f;
        sequencer.moveSpeed = 1f;
        Scene.Run(0.1f);
        game.StartGame();
        Scene.StepUntil(() => Laser.LaserCount > 0);
        // Lasers are expected 0.5 s apart, so there is one at 0.25 s, two at 0.75 s and three by
        // 1.25 s.
        Scene.Run(0.25f);
        Assert.Equal(1, Scene.Count<Laser>());
        Scene.Run(0.5f);
        Assert.Equal(2, Scene.Count<Laser>());
        Scene.Run(0.5f);

        bool horizontal = laserType == LaserType.Horizontal;
        float room = horizontal ? 5f : Scene.Right;
        float[] Row() => Object.FindObjectsOfType<Laser>().Select(laser => horizontal ? laser.transform.position.y : laser.transform.position.x).ToArray();
        float[] row = Row();
        Assert.Equal(3, row.Length);
        // Every laser starts 2 units beyond the negative edge: x = -Right - 2 for horizontal rows,
        // y = -7 for vertical rows.
        Assert.All(Object.FindObjectsOfType<Laser>(), laser => Assert.Equal(-(horizontal ? Scene.Right : 5f) - 2f, horizontal ? laser.transform.position.x : laser.transform.position.y, 3));
        float last = row[2];
        int toward = System.Math.Sign(row[0] - last);
        // toward is positive exactly when the last laser sits below zero.
        Assert.True(toward > 0 == last < 0f);
        for (int i = 1; i < row.Length; i++)
        {
            // Neighbouring lasers must be at least 0.8 apart in toward's sign. The 0.001 allows
            // for float error.
            Assert.True((row[i - 1] - row[i]) * toward >= 0.8f - 0.001f);
        }
        // The first laser sits at least 2 units inside either edge.
        Assert.InRange(row[0], 2f - room, room - 2f);

        Scene.Run(0.5f);
        float[] moved = Row();
        Scene.Run(0.5f);
        float[] after = Row();
        for (int i = 0; i < row.Length; i++)
        {
            // At moveSpeed 1, each laser must move 0.5 in toward's sign every 0.5 s.
            Assert.Equal(0.5f * toward, after[i] - moved[i], 2);
        }
    }
}
