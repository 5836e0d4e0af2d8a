/*
 * Spawns single lasers one at a time on a random cooldown. Game start refreshes the camera bounds
 * and cooldown through Init and launches a horizontal or vertical coroutine according to
 * laserType; game over stops it. Each laser starts 2 units outside a randomly chosen edge and is
 * sent a target 2 units outside the opposite edge at an independently random coordinate, so its
 * path is usually slanted. The countdown pauses while time is frozen or Laser.LaserCount is above
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserSpawner : MonoBehaviour
{
    public GameObject laserPrefab;
    public float minSpawnCD = 1;
    public float maxSpawnCD = 3;
    public float delay;
    public LaserType laserType;
    private Vector2 bottomLeftPoint;
    private Vector2 topRightPoint;
    private float curSpawnCD;
    /// <summary>
    /// Time the last laser spawned, shifted forward while the countdown is paused; starts at zero.
    /// </summary>
    private float lastSpawnTime;

    // Start is called before the first frame update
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

    /// <summary>
    /// Called from Start and again from OnGameStart, so each game begins with fresh bounds and a
    /// new first cooldown.
    /// </summary>
    void Init()
	{
        bottomLeftPoint = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
        topRightPoint = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
        // Float Random.Range includes both ends, so the cooldown lies anywhere from minSpawnCD to
        // maxSpawnCD seconds.
        curSpawnCD = Random.Range(minSpawnCD, maxSpawnCD);
    }

    IEnumerator SpawnHorizontal()
    {
        yield return new WaitForSeconds(delay);
        while (true)
        {
            // Moving lastSpawnTime forward by each frame's time keeps the elapsed time from
            // growing while frozen or while any laser exists.
            if (GameManager.Instance.freezeTime || Laser.LaserCount > 0)
            {
                lastSpawnTime += Time.deltaTime;
            }
            if (Time.time - lastSpawnTime > curSpawnCD)
            {
                lastSpawnTime = Time.time;
                curSpawnCD = Random.Range(minSpawnCD, maxSpawnCD);
                // Both ends of the path stay at least 2 units inside the top and bottom edges.
                float randomY = Random.Range(bottomLeftPoint.y + 2, topRightPoint.y - 2); //ensure laser are visible
                int randomSide = Random.Range(0, 2);//0:left; 1:right;
                Vector3 spawnPosition;
                Vector3 targetPosition;
                GameObject obj = Instantiate(laserPrefab);
                if (randomSide == 0)
                {
                    spawnPosition = new Vector3(bottomLeftPoint.x - 2, randomY, 0);
                    // Target height is drawn separately from randomY, so the laser crosses at an
                    // angle between the two heights.
                    targetPosition = new Vector3(topRightPoint.x + 2, Random.Range(bottomLeftPoint.y + 2, topRightPoint.y - 2), 0);
                }
                else
                {
                    spawnPosition = new Vector3(topRightPoint.x + 2, randomY, 0);
                    targetPosition = new Vector3(bottomLeftPoint.x - 2, Random.Range(bottomLeftPoint.y + 2, topRightPoint.y - 2), 0);
                }
                obj.transform.position = spawnPosition;
                // DontRequireReceiver avoids an error if the prefab has no SetTargetPosition
                // handler.
                obj.SendMessage("SetTargetPosition", targetPosition,SendMessageOptions.DontRequireReceiver);
            }
            yield return null;
        }
    }

    IEnumerator SpawnVertical()
    {
        yield return new WaitForSeconds(delay);
        while (true)
        {
            if (GameManager.Instance.freezeTime || Laser.LaserCount > 0)
            {
                lastSpawnTime += Time.deltaTime;
            }
            if (Time.time - lastSpawnTime > curSpawnCD)
            {
                lastSpawnTime = Time.time;
                curSpawnCD = Random.Range(minSpawnCD, maxSpawnCD);
                float randomX = Random.Range(bottomLeftPoint.x + 2, topRightPoint.x - 2); //ensure laser are visible
                // The integer range excludes 2, so the side is 0 or 1; with 0 the laser starts
                // below the view and ends above it, with 1 the reverse.
                int randomSide = Random.Range(0, 2);//0:up; 1:down;
                Vector3 spawnPosition;
                Vector3 targetPosition;
                GameObject obj = Instantiate(laserPrefab);
                if (randomSide == 0)
                {
                    spawnPosition = new Vector3(randomX, bottomLeftPoint.y - 2, 0);
                    targetPosition = new Vector3(Random.Range(bottomLeftPoint.x + 2, topRightPoint.x - 2), topRightPoint.y + 2, 0);
                }
                else
                {
                    spawnPosition = new Vector3(randomX , topRightPoint.y + 2, 0);
                    targetPosition = new Vector3(Random.Range(bottomLeftPoint.x + 2, topRightPoint.x - 2), bottomLeftPoint.y - 2, 0);
                }
                obj.transform.position = spawnPosition;
                obj.SendMessage("SetTargetPosition", targetPosition, SendMessageOptions.DontRequireReceiver);
            }
            yield return null;
        }
    }

    void OnGameStart()
    {
        Init();
        if (laserType == LaserType.Horizontal)
        {
            StartCoroutine(SpawnHorizontal());
        }
        else
        {
            StartCoroutine(SpawnVertical());
        }
    }

    void OnGameOver()
    {
        // Ends the spawning loop at once; lasers already spawned are not removed here.
        StopAllCoroutines();
    }

    void OnFreezeTime()
    {
        StartCoroutine(DoTimePause());
    }

    IEnumerator DoTimePause()
    {
        yield return new WaitForSeconds(5.0f);
    }
}
