/*
 * Spawns the enemy prefab at the left or right edge of the camera view at random intervals once
 * the game starts, and stops when game over fires. Start computes the edge points and subscribes
 * to events, and OnGameStart recomputes the points and launches the Spawn coroutine. Spawn waits
 * the initial delay and then checks each frame whether the current cooldown has passed. Each new
 * enemy gets a direction and a random speed through SendMessage, so it only moves if the prefab
 * has SetDirection and SetSpeed receivers.
 */
using UnityEngine;
using System.Collections;

public class EnemySpawner : MonoBehaviour
{
    public GameObject EnemyPrefab;
    public float delay;
    public float minSpawnCD = 1.0f;
    public float maxSpawnCD = 3.0f;
    public float minSpeed = 3.0f;
    public float maxSpeed = 5.0f;

    Vector2 bottomLeftPoint;
    Vector2 topRightPoint;



    float curSpawnCD;
    float lastSpawnTime;
    // Use this for initialization
    void Start()
    {
        Init();

        GameManager.gameStartEvent.AddListener(OnGameStart);
        GameManager.gameOverEvent.AddListener(OnGameOver);
        GameManager.timePauseEvent.AddListener(OnFreezeTime);

    }

    void OnDestroy()
    {
        GameManager.gameStartEvent.RemoveListener(OnGameStart);
        GameManager.gameOverEvent.RemoveListener(OnGameOver);
        GameManager.timePauseEvent.RemoveListener(OnFreezeTime);

    }

    // Update is called once per frame
    void Update()
    {

    }

    void Init()
    {
        bottomLeftPoint = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
        // The points sit 2 units beyond the left and right edges, so enemies appear off-screen,
        // and 2 units inside the bottom and top edges.
        bottomLeftPoint.x -= 2f;
        bottomLeftPoint.y += 2f;
        topRightPoint = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
        topRightPoint.x += 2f;
        topRightPoint.y -= 2f;

        curSpawnCD = maxSpawnCD;
    }

    IEnumerator Spawn()
    {
        yield return new WaitForSeconds(delay);

        // Backdating by curSpawnCD (maxSpawnCD after Init) while the next line draws a cooldown no
        // larger than that makes the first enemy appear on the first frame after the delay.
        lastSpawnTime = Time.time - curSpawnCD;
        curSpawnCD = Random.Range(minSpawnCD, maxSpawnCD);
        while (true)
        {
            // While time is frozen, lastSpawnTime moves forward with each frame, so the elapsed
            // time stops growing and no spawn comes due.
            if (GameManager.Instance.freezeTime)
            {
                lastSpawnTime += Time.deltaTime;
            }
            if (Time.time - lastSpawnTime > curSpawnCD)
            {
                lastSpawnTime = Time.time;

                curSpawnCD = Random.Range(minSpawnCD, maxSpawnCD);

                // The int overload excludes the upper bound, so direction is 0 or 1 with equal
                // chance.
                int direction = Random.Range(0, 2);
                var enemy = Instantiate(EnemyPrefab);
                if (direction == 0)
                {
                    enemy.transform.position = new Vector3(bottomLeftPoint.x, bottomLeftPoint.y + 1f, 0f);
                    enemy.SendMessage("SetDirection", Vector3.right, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    // Both sides use bottomLeftPoint.y + 1, so every enemy spawns at one height, 3
                    // units above the bottom of the view.
                    enemy.transform.position = new Vector3(topRightPoint.x, bottomLeftPoint.y + 1f, 0f);
                    enemy.SendMessage("SetDirection", Vector3.left, SendMessageOptions.DontRequireReceiver);
                }

                enemy.SendMessage("SetSpeed", Random.Range(minSpeed, maxSpeed), SendMessageOptions.DontRequireReceiver);
            }
            yield return null;
        }
    }

    void OnGameStart()
    {
        Init();
        StartCoroutine(Spawn());
    }

    void OnGameOver()
    {
        // This ends the Spawn loop. OnGameStart must run again to restart it.
        StopAllCoroutines();
    }

    void OnFreezeTime()
    {
        StartCoroutine(DoTimePause());
    }

    IEnumerator DoTimePause()
    {
        yield return new WaitForSeconds(5f);
    }
}
