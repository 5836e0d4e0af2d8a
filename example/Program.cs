/*
 * Main seeds Random, has BuildScene wire prefabs and spawners into a scene, and then drives a
 * fixed script of GameManager calls with Run between them. BuildScene must come first. Its
 * AddComponent calls wake GameManager, GamingUI and SteamAchievement, which set the static
 * Instance fields that Run reads. It also fills the static gameManager field that Main and Run
 * share. Each Run steps whole frames and then prints live counts, the score and the destroyed
 * tallies.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the scene in code from the game's own classes,
/// starts the game, steps frames at 60 a second and prints what is live after each step.
/// </summary>
public static class Program
{
    static GameManager gameManager;

    public static void Main()
    {
        // A fixed seed makes every Random draw, and so every printed line, repeat from run to run.
        Random.InitState(1);
        BuildScene();
        // This one frame sends Start to every behaviour built above before GameManager is first
        // called.
        Run("first frame", 0f);
        gameManager.StartGame();
        Run("start, then 15 s", 15f);
        // FindObjectsOfType returns an array made before the loop, so a hit that destroys an enemy
        // does not change what is looped over.
        foreach (var walker in Object.FindObjectsOfType<EnemyWalker>())
        {
            walker.ApplyDamage(1);
        }
        foreach (var missile in Object.FindObjectsOfType<EnemyMissle>())
        {
            missile.ApplyDamage(1);
        }
        // Destroy only queues its object, and the queue is emptied at the end of a frame, so this
        // single frame is what makes the hits show in the counts.
        Run("every walker and missile hit", 0f);
        gameManager.TimePause();
        // The pause waits 5 s from its call. After 181 frames, about 3.02 s, freezeTime still
        // reads true; the next 181 frames pass 6 s and it reads false.
        Run("time pause, then 3 s", 3f);
        Run("3 s more", 3f);
        gameManager.Explosion();
        Run("explosion", 0f);
        Run("2 s more", 2f);
        gameManager.GameOver();
        Run("game over", 0f);
        Run("5 s more", 5f);
    }

    static void BuildScene()
    {
        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0f, 0f, -10f);
        var view = camera.AddComponent<Camera>();
        // With 640 by 360 pixels, ViewportToWorldPoint reaches 5 × 640 / 360 ≈ 8.89 units to each
        // side of the centre and 5 units up and down.
        view.orthographicSize = 5f;
        view.pixelWidth = 640;
        view.pixelHeight = 360;
        var pixelCamera = camera.AddComponent<PixelPerfectCamera>();
        pixelCamera.retroSnap = true;
        pixelCamera.assetsPixelsPerUnit = 12;

        gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        var sound = new GameObject("SoundManager");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();
        new GameObject("GamingUI").AddComponent<GamingUI>();
        new GameObject("SteamAchievement").AddComponent<SteamAchievement>();

        var background = new GameObject("Background");
        background.AddComponent<Scroller>().scrollSpeed = 0.5f;
        background.AddComponent<PixelSnap>();

        var explosionClip = new AudioClip { name = "explosion" };
        // Prefabs stay out of the scene and get no messages; only copies made by Instantiate are
        // woken and stepped.
        var explosion = GameObject.CreatePrefab("Explosion");
        var gold = GameObject.CreatePrefab("Gold");
        gold.AddComponent<Rigidbody2D>();
        var score = GameObject.CreatePrefab("Score");
        score.AddComponent<Rigidbody2D>();

        var missile = GameObject.CreatePrefab("Missile");
        missile.AddComponent<Rigidbody2D>();
        var missileScript = missile.AddComponent<EnemyMissle>();
        missileScript.explosionObj = explosion;
        missileScript.explosionClip = explosionClip;

        var walker = GameObject.CreatePrefab("Walker");
        walker.AddComponent<Rigidbody2D>();
        var walkerScript = walker.AddComponent<EnemyWalker>();
        walkerScript.explosionObj = explosion;
        walkerScript.missileObj = missile;
        // Instantiate repoints fields that hold the prefab's own components at the copy's, so each
        // walker copy's lunchPoint is its own transform.
        walkerScript.lunchPoint = walker.transform;
        walkerScript.explosionClip = explosionClip;
        var legacy = walker.AddComponent<Legacy>();
        legacy.goldPrefab = gold;
        legacy.scorePrefab = score;
        legacy.minGoldNum = 1;
        legacy.maxGoldNum = 3;
        legacy.score = 10;

        var enemySpawner = new GameObject("EnemySpawner").AddComponent<EnemySpawner>();
        enemySpawner.EnemyPrefab = walker;
        enemySpawner.delay = 1f;

        var laserSpawner = new GameObject("LaserSpawner").AddComponent<LaserSpawner>();
        laserSpawner.laserPrefab = LaserPrefab("Laser");
        laserSpawner.laserType = LaserType.Horizontal;
        laserSpawner.delay = 2f;

        var laserSequencer = new GameObject("LaserSequencer").AddComponent<LaserSequencer>();
        laserSequencer.laserPrefab = LaserPrefab("LaserRow");
        laserSequencer.laserType = LaserType.Vertical;
        laserSequencer.moveSpeed = 1f;
        laserSequencer.delay = 2f;
    }

    static GameObject LaserPrefab(string name)
    {
        var laser = GameObject.CreatePrefab(name);
        laser.AddComponent<Laser>().laserColor = new[] { new Color(1f, 0f, 0f, 1f), new Color(1f, 1f, 0f, 1f) };
        laser.AddComponent<SpriteRenderer>();
        laser.AddComponent<Collider2D>();
        return laser;
    }

    /// <summary>One frame, then frames until the given seconds have passed; then a line of what is live.</summary>
    static void Run(string step, float seconds)
    {
        // 0 s gives 1 frame, 3 s gives 181 frames and 15 s gives 901 frames.
        int frames = 1 + (int)System.Math.Round(seconds * 60f);
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(1f / 60f);
        }
        var counts = SteamAchievement.Instance.destroyedCount.Select(pair => pair.Key + " " + pair.Value);
        // Gold is counted by name because Instantiate names each copy after its prefab with
        // (Clone) added.
        System.Console.WriteLine("{0,6:F2}s {1,-30} walkers {2}, missiles {3}, lasers {4}, gold {5}, frozen {6}, score {7}, destroyed: {8}",
            Time.time, step, Object.FindObjectsOfType<EnemyWalker>().Length, Object.FindObjectsOfType<EnemyMissle>().Length,
            Object.FindObjectsOfType<Laser>().Length, Object.FindObjectsOfType<GameObject>().Count(obj => obj.name == "Gold(Clone)"),
            gameManager.freezeTime, GamingUI.Instance.score, string.Join(", ", counts));
    }
}
