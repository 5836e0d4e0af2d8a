/*
 * Builds the fixture shared by all test classes. Build resets the engine and creates the camera,
 * sound, UI, achievement and GameManager objects. The prefab helpers wire up walkers, missiles,
 * gold bodies and lasers with the fields the tests read. Run and StepUntil advance time only in
 * whole 1/60 s frames. Parallel runs are disabled because every test resets and reads global
 * state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the scene as the example does, through the engine's stand-in, and steps it at 60 frames
/// a second. The view is 640 by 360 pixels of orthographic size 5: x from -8.89 to 8.89, y from -5 to 5.
/// </summary>
static class Scene
{
    /// <summary>
    /// Half the view width is orthographic size 5 times the 640/360 aspect, which is about 8.889.
    /// </summary>
    public const float Right = 5f * 640f / 360f;

    public static GameManager Build()
    {
        Engine.Reset();
        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0f, 0f, -10f);
        var view = camera.AddComponent<Camera>();
        view.pixelWidth = 640;
        view.pixelHeight = 360;
        // At 12 pixels per unit, one asset texel is 1/12 unit, which the PixelSnap test relies on.
        camera.AddComponent<PixelPerfectCamera>().assetsPixelsPerUnit = 12;
        var sound = new GameObject("SoundManager");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();
        new GameObject("GamingUI").AddComponent<GamingUI>();
        new GameObject("SteamAchievement").AddComponent<SteamAchievement>();
        return new GameObject("GameManager").AddComponent<GameManager>();
    }

    public static GameObject Walker()
    {
        var walker = GameObject.CreatePrefab("Walker");
        walker.AddComponent<Rigidbody2D>();
        var script = walker.AddComponent<EnemyWalker>();
        script.explosionObj = GameObject.CreatePrefab("Explosion");
        script.missileObj = Missile();
        // Missiles start from the walker's own position.
        script.lunchPoint = walker.transform;
        var legacy = walker.AddComponent<Legacy>();
        legacy.goldPrefab = Body("Gold");
        // Setting min and max to 2 makes every drop exactly two gold pieces, which the kill test
        // counts.
        legacy.minGoldNum = 2;
        legacy.maxGoldNum = 2;
        legacy.score = 10;
        return walker;
    }

    public static GameObject Missile()
    {
        var missile = Body("Missile");
        missile.AddComponent<EnemyMissle>().explosionObj = GameObject.CreatePrefab("Explosion");
        return missile;
    }

    public static GameObject Body(string name)
    {
        var body = GameObject.CreatePrefab(name);
        body.AddComponent<Rigidbody2D>();
        return body;
    }

    public static GameObject Laser(float waitTime = 2f, float duration = 2f)
    {
        var laser = GameObject.CreatePrefab("Laser");
        var script = laser.AddComponent<Laser>();
        script.waitTime = waitTime;
        script.duration = duration;
        // Two colours let the test see the warning cycle between them.
        script.laserColor = new[] { new Color(1f, 0f, 0f, 1f), new Color(0f, 0f, 1f, 1f) };
        laser.AddComponent<SpriteRenderer>();
        laser.AddComponent<Collider2D>();
        return laser;
    }

    /// <summary>Places a copy and sends it the messages a spawner sends.</summary>
    public static GameObject Spawn(GameObject prefab, Vector3 position, Vector3 direction, float speed)
    {
        var obj = Object.Instantiate(prefab);
        obj.transform.position = position;
        // DontRequireReceiver lets prefabs without these handlers be spawned through the same
        // path.
        obj.SendMessage("SetDirection", direction, SendMessageOptions.DontRequireReceiver);
        obj.SendMessage("SetSpeed", speed, SendMessageOptions.DontRequireReceiver);
        return obj;
    }

    public static void Run(float seconds)
    {
        // The frame count is rounded, so 4.9 s is 294 frames and 1/60 s is one frame.
        for (int i = 0; i < System.Math.Round(seconds * 60f); i++)
        {
            Engine.Step(1f / 60f);
        }
    }

    /// <summary>Steps frames until done, for 5 s at most.</summary>
    public static void StepUntil(System.Func<bool> done)
    {
        // It stops as soon as done returns true. After 300 frames it returns anyway, and the
        // caller's assertion reports the failure.
        for (int i = 0; i < 300 && !done(); i++)
        {
            Engine.Step(1f / 60f);
        }
    }

    public static int Count<T>() where T : Object
    {
        return Object.FindObjectsOfType<T>().Length;
    }

    public static int Count(string name)
    {
        return Object.FindObjectsOfType<GameObject>().Count(obj => obj.name == name);
    }

    public static int Destroyed(string name)
    {
        int count;
        // A name that was never destroyed leaves count at 0.
        SteamAchievement.Instance.destroyedCount.TryGetValue(name, out count);
        return count;
    }
}
