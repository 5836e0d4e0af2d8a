/*
 * Spawns timed groups of parallel lasers that cross the screen from edge to edge, then drifts the
 * whole group sideways. It listens to GameManager events: game start reads the camera's world
 * bounds and launches the horizontal or vertical spawning coroutine according to laserType, and
 * game over stops every coroutine this component runs. The running coroutine places lasers one
 * after another into laserList. Update moves that list along moveDirection only once the group is
 * complete and startToMove is set. The spawn countdown stalls while time is frozen or any Laser
 * still exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserSequencer : MonoBehaviour
{
    public GameObject laserPrefab;
    public float minSpawnCD = 5;
    public float maxSpawnCD = 10;
    public int minNum = 3;
    public int maxNum = 5;
    /// <summary>
    /// Seconds waited between placing one laser of a group and the next.
    /// </summary>
    public float sequenceCD = 0.5f;
    public float delay;
    /// <summary>
    /// Upper bound for the random gap between neighbouring lasers, used when limitMaxSpace is set
    /// or a group has a single laser.
    /// </summary>
    public float limitSpace = 3;
    public LaserType laserType;
    private Vector2 bottomLeftPoint;
    private Vector2 topRightPoint;
    private float curSpawnCD;
    private float lastSpawnTime;
    /// <summary>
    /// Thickness of one laser in world units, added to each gap when stacking lasers.
    /// </summary>
    private float laserWidth = 0.4f;
    /// <summary>
    /// Transforms of the group currently being placed or moved; cleared when a new group starts,
    /// without destroying the earlier objects.
    /// </summary>
    private List<Transform> laserList = new List<Transform>();
    public bool limitMaxSpace = false;
    public float moveSpeed;
    private Vector3 moveDirection;
    private bool startToMove = false;

    // Start is called before the first frame update
    void Start()
    {
        // Viewport corners (0,0) and (1,1) mapped to world space give the visible area that every
        // spawn position below is measured from.
        bottomLeftPoint = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
        topRightPoint = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
        curSpawnCD = Random.Range(minSpawnCD, maxSpawnCD);
        // Each subscription is matched by a removal in OnDestroy, so the static events keep no
        // listener from a destroyed object.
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
        if (startToMove)
		{
            for (int i = 0; i < laserList.Count; i++)
            {
                // Entries become null once a laser object is destroyed, so they are skipped rather
                // than moved.
                if (laserList[i] != null)
                {
                    // Frame-rate independent drift of moveSpeed units per second along the
                    // direction chosen when the group finished.
                    laserList[i].position += moveDirection * moveSpeed * Time.deltaTime;
                }
            }
        }
    }

    IEnumerator SpawnHorizontal()
    {
        yield return new WaitForSeconds(delay);
        while (true)
        {
            // Pushing lastSpawnTime forward by the frame time keeps Time.time - lastSpawnTime from
            // growing, so the countdown pauses instead of running on while frozen or while lasers
            // remain.
            if (GameManager.Instance.freezeTime || Laser.LaserCount > 0)
            {
                lastSpawnTime += Time.deltaTime;
            }
            // lastSpawnTime starts at zero, so the first group appears on the first frame after
            // delay in which Time.time exceeds the first cooldown.
            if (Time.time - lastSpawnTime > curSpawnCD)
            {
                lastSpawnTime = Time.time;
                curSpawnCD = Random.Range(minSpawnCD, maxSpawnCD);
                laserList.Clear();
                // Keeps Update from moving the new group until all its lasers are placed.
                startToMove = false;
                // Integer Random.Range excludes the upper bound, so with 3 and 5 a group has 3 or
                // 4 lasers.
                int randomNum = Random.Range(minNum, maxNum);
                float randomY = Random.Range(bottomLeftPoint.y + 2, topRightPoint.y - 2); //ensure laser are visible
                float maxSpace = limitSpace;
                // randomY is nearer the bottom edge here, so the group is stacked upward into the
                // larger free space.
                if (randomY - bottomLeftPoint.y < topRightPoint.y - randomY)
                {
                    if (randomNum > 1 && !limitMaxSpace)
                    {
                        // Sized so the topmost laser ends at topRightPoint.y - 2: with top 5,
                        // randomY 0, width 0.4 and 3 lasers, (5 - 2 - 0 - 1.2) / 2 = 0.9, and at
                        // that gap the third laser sits at 0 + 2 * 1.3 = 2.6 and reaches 3.0.
                        maxSpace = (topRightPoint.y - 2 - randomY - laserWidth * randomNum) / (randomNum - 1);//2 是预留msg发送时间，防止飞出屏幕
                    }
                    float space = Random.Range(laserWidth, maxSpace);
                    // Lasers are placed from the one farthest from randomY back to randomY itself,
                    // sequenceCD seconds apart.
                    for (int i = randomNum - 1; i >= 0; i--)
                    {
                        // A laser whose turn falls during frozen time is skipped, so a group can
                        // end with fewer lasers than randomNum.
                        if (!GameManager.Instance.freezeTime)
                        {
                            GameObject obj = Instantiate(laserPrefab);
                            // Starts 2 units beyond the left edge and is sent a target 2 units
                            // beyond the right edge at the same height, so it sweeps straight
                            // across; DontRequireReceiver avoids an error if the prefab has no
                            // SetTargetPosition handler.
                            obj.transform.position = new Vector3(bottomLeftPoint.x - 2, randomY + i * (space + laserWidth), 0);
                            obj.SendMessage("SetTargetPosition", new Vector3(topRightPoint.x + 2, randomY + i * (space + laserWidth), 0), SendMessageOptions.DontRequireReceiver);
                            laserList.Add(obj.transform);
                            yield return new WaitForSeconds(sequenceCD);
                        }
                    }
                    // The finished group drifts toward the side it was stacked into.
                    moveDirection = Vector3.up;
                }
                else
                {
                    // Mirror of the upward case: the gap is sized so the lowest laser ends at
                    // bottomLeftPoint.y + 2, and the group is stacked and moved downward.
                    if (randomNum > 1 && !limitMaxSpace)
                    {
                        maxSpace = (randomY - (bottomLeftPoint.y + 2) - laserWidth * randomNum) / (randomNum - 1);
                    }
                    float space = Random.Range(laserWidth, maxSpace);
                    for (int i = randomNum - 1; i >= 0; i--)
                    {
                        if (!GameManager.Instance.freezeTime)
                        {
                            GameObject obj = Instantiate(laserPrefab);
                            obj.transform.position = new Vector3(bottomLeftPoint.x - 2, randomY - i * (space + laserWidth), 0);
                            obj.SendMessage("SetTargetPosition", new Vector3(topRightPoint.x + 2, randomY - i * (space + laserWidth), 0), SendMessageOptions.DontRequireReceiver);
                            laserList.Add(obj.transform);
                            yield return new WaitForSeconds(sequenceCD);
                        }
                    }
                    moveDirection = Vector3.down;
                }
                startToMove = true;
            }
            // Yielding one frame makes the countdown check run once per frame.
            yield return null;
        }
    }

    /// <summary>
    /// Same scheme as SpawnHorizontal with the axes swapped: lasers run from below the view to
    /// above it, stacked along x from a random column toward the wider side, then drift right or
    /// left.
    /// </summary>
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
                laserList.Clear();
                startToMove = false;
                int randomNum = Random.Range(minNum, maxNum);
                float randomX = Random.Range(bottomLeftPoint.x + 2, topRightPoint.x - 2);
                float maxSpace = limitSpace;
                if (randomX - bottomLeftPoint.x < topRightPoint.x - randomX)
                {
                    if (randomNum > 1 && !limitMaxSpace)
                    {
                        maxSpace = (topRightPoint.x - 2 - randomX - laserWidth * randomNum) / (randomNum - 1);
                    }
                    float space = Random.Range(laserWidth, maxSpace);
                    for (int i = randomNum - 1; i >= 0; i--)
                    {
                        if (!GameManager.Instance.freezeTime)
                        {
                            GameObject obj = Instantiate(laserPrefab);
                            obj.transform.position = new Vector3(randomX + i * (space + laserWidth), bottomLeftPoint.y - 2, 0);
                            obj.SendMessage("SetTargetPosition", new Vector3(randomX + i * (space + laserWidth), topRightPoint.y + 2, 0), SendMessageOptions.DontRequireReceiver);
                            laserList.Add(obj.transform);
                            yield return new WaitForSeconds(sequenceCD);
                        }
                    }
                    moveDirection = Vector3.right;
                }
                else
                {
                    if (randomNum > 1 && !limitMaxSpace)
                    {
                        maxSpace = (randomX - (bottomLeftPoint.x + 2) - laserWidth * randomNum) / (randomNum - 1);
                    }
                    float space = Random.Range(laserWidth, maxSpace);
                    for (int i = randomNum - 1; i >= 0; i--)
                    {
                        if (!GameManager.Instance.freezeTime)
                        {
                            GameObject obj = Instantiate(laserPrefab);
                            obj.transform.position = new Vector3(randomX - i * (space + laserWidth), bottomLeftPoint.y - 2, 0);
                            obj.SendMessage("SetTargetPosition", new Vector3(randomX - i * (space + laserWidth), topRightPoint.y + 2, 0), SendMessageOptions.DontRequireReceiver);
                            laserList.Add(obj.transform);
                            yield return new WaitForSeconds(sequenceCD);
                        }
                    }
                    moveDirection = Vector3.left;
                }
                startToMove = true;
            }
            yield return null;
        }
    }

    void OnGameStart()
	{
        // Bounds are read again at each game start, so any camera change since Start is taken into
        // account.
        bottomLeftPoint = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
        topRightPoint = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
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
        // Also ends a group partway through placement; lasers already spawned stay, and Update
        // keeps moving them if startToMove was set.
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
