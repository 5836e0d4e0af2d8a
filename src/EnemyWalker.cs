/*
 * Moves an enemy horizontally at the speed and direction the spawner sends through SetSpeed and
 * SetDirection. It fires missiles from a launch point at random intervals and destroys itself once
 * it is more than 10 units past the left or right edge of the view. A time-pause event starts
 * DoTimePause, which eases the speed to zero over one second, holds for 5 seconds, then restores
 * it. Update also slows the enemy and holds the missile timer while the manager's freezeTime is
 * set. Lethal damage, game over or the explosion event each produce an explosion, a sound and
 * destruction, and a kill by damage also shakes the camera and sends SpawnLegacy.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class EnemyWalker : MonoBehaviour 
{

    public GameObject explosionObj;
    public GameObject missileObj;
    public Transform lunchPoint;
    public int health = 1;
    public AudioClip explosionClip;

    private Rigidbody2D rb2d;

    Vector3 bottomLeft;
    Vector3 topRight;

    float curSpeed;

    Vector3 moveDir;

    bool isDead = false;

    float speedBeforeFreezeTime;

    float lastMissileLunchTime;

    float lunchCD;
	void Start () 
    {
        rb2d = GetComponent<Rigidbody2D>();

        bottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
        topRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));

        // The int overload gives 2, 3 or 4. Later intervals come from the float overload (2 to 5).
        // Since lastMissileLunchTime starts at 0, an enemy spawned after Time.time passes this
        // value fires on its first Update.
        lunchCD = Random.Range(2, 5);

        GameManager.gameStartEvent.AddListener(OnGameStart);
        GameManager.gameOverEvent.AddListener(OnGameOver);
        GameManager.explosionEvent.AddListener(OnExplosion);
        GameManager.timePauseEvent.AddListener(OnFreezeTime);
	}

    void OnDestroy()
    {
        GameManager.gameStartEvent.RemoveListener(OnGameStart);
        GameManager.gameOverEvent.RemoveListener(OnGameOver);
        GameManager.explosionEvent.RemoveListener(OnExplosion);
        GameManager.timePauseEvent.RemoveListener(OnFreezeTime);
    }

    void Update()
    {
        if (rb2d.position.x < bottomLeft.x - 10f || rb2d.position.x > topRight.x + 10f)
        {
            Destroy(gameObject);
        }

        if (Time.time - lastMissileLunchTime > lunchCD)
        {
            lastMissileLunchTime = Time.time;
            lunchCD = Random.Range(2.0f, 5.0f);
            if (missileObj != null && lunchPoint != null)
            {
                Instantiate(missileObj, lunchPoint.position, Quaternion.identity);
            }
        }

        // Movement goes through the transform, not the Rigidbody2D, and uses whatever curSpeed the
        // freeze logic left from the previous frame.
        transform.position += moveDir * curSpeed * Time.deltaTime;

        // While frozen, the launch timer is pushed forward so no missile comes due, and speed
        // decays toward zero by 5 × deltaTime of the gap per frame, about 8% at 60 fps. Otherwise
        // curSpeed is reset every frame to speedBeforeFreezeTime.
        if (GameManager.Instance.freezeTime)
        {
            lastMissileLunchTime += Time.deltaTime;
            curSpeed = Mathf.Lerp(curSpeed, 0, 5.0f * Time.deltaTime);
        }
        else
        {
            curSpeed = speedBeforeFreezeTime;
        }
    }
    void FixedUpdate ()
    {

    }

    public void ApplyDamage(int damage)
    {
        // This guard keeps a repeat hit before frame-end destruction from repeating the explosion,
        // shake, sound and kill report.
        if (isDead)
        {
            return;
        }
        health -= damage;

        if (health <= 0)
        {
            isDead = true;

            if (explosionObj != null)
            {
                GameObject explosion = Instantiate(explosionObj, transform.position, Quaternion.identity);
                Destroy(explosion, 3f);
            }
            // DOTween shake: 0.5 s, strength 0.1, vibrato 10, randomness 90, with snapping off,
            // since snapping to integer values would round a 0.1 shake away.
            Camera.main.DOShakePosition(0.5f, 0.1f, 10, 90f, false).SetEase(Ease.Linear);
            SoundManager.Instance.PlaySfx(explosionClip);
            // Calls any SpawnLegacy method on this object's components. DontRequireReceiver makes
            // it a no-op if there is none.
            gameObject.SendMessage("SpawnLegacy", SendMessageOptions.DontRequireReceiver);

            if (SteamAchievement.Instance != null)
            {
                SteamAchievement.Instance.DestroyStuff(name.Replace("(Clone)", string.Empty));
            }
            Destroy(gameObject);
        }
    }

    void OnGameStart()
    {
        bottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
        topRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
    }

    void OnGameOver()
    {
        if (explosionObj != null)
        {
            GameObject explosion = Instantiate(explosionObj, transform.position, Quaternion.identity);
            Destroy(explosion, 3f);
        }
        SoundManager.Instance.PlaySfx(explosionClip);

        Destroy(gameObject);
    }

    void OnExplosion()
    {
        if (explosionObj != null)
        {
            GameObject explosion = Instantiate(explosionObj, transform.position, Quaternion.identity);
            Destroy(explosion, 3f);
        }
        SoundManager.Instance.PlaySfx(explosionClip);

        Destroy(gameObject);
    }

    void OnFreezeTime()
    {
        StartCoroutine(DoTimePause());
    }

    IEnumerator DoTimePause()
    {
        // The saved speed is both the start of the ramp and the value restored at the end, e.g.
        // speed 4 gives curSpeed 3 at 0.25 s and 2 at 0.5 s.
        speedBeforeFreezeTime = curSpeed;
        float startTime = Time.time;
        while (Time.time - startTime < 1)
        {
            curSpeed = Mathf.Lerp(speedBeforeFreezeTime, 0f, (Time.time - startTime) / 1f);
            yield return null;
        }
        curSpeed = 0f;
        yield return new WaitForSeconds(5f);
        curSpeed = speedBeforeFreezeTime;
    }

    public void SetSpeed(float speed)
    {
        curSpeed = speed;
        // Update resets curSpeed to speedBeforeFreezeTime on every unfrozen frame, so without this
        // copy the enemy would be held at the old saved speed, initially 0.
        speedBeforeFreezeTime = curSpeed;
    }

    public void SetDirection(Vector3 direction)
    {
        moveDir = direction;
        // Only a rightward direction negates the x scale to mirror the sprite. Any other direction
        // leaves the scale as it is.
        if (direction == Vector3.right)
        {
            Vector3 temp = transform.localScale;
            temp.x *= -1;
            transform.localScale = temp;
        }
    }
}
