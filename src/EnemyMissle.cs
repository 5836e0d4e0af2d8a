/*
 * Moves a projectile along its local up axis at a fixed speed each physics step, and destroys it
 * once it is more than 10 world units past any edge of the main camera's view. It subscribes to
 * the game manager's game-over and explosion events in Start and unsubscribes in OnDestroy. Either
 * event, or damage that takes health to zero or below, spawns an explosion effect that is removed
 * after 3 seconds, plays a sound and destroys the missile.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnemyMissle : MonoBehaviour 
{
    private Rigidbody2D rb2d;
    public float speed = 5f;
    public int health = 1;
    public GameObject explosionObj;
    private Vector3 bottomLeft;
    private Vector3 topRight;
    public AudioClip explosionClip;

    private bool isDead = false;

	void Start () 
	{
	    rb2d = GetComponent<Rigidbody2D>();

        // The view bounds are read once here, so later camera movement or resizing does not change
        // the off-screen test in Update.
        bottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
        topRight = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));

        GameManager.gameOverEvent.AddListener(OnGameOver);
        GameManager.explosionEvent.AddListener(OnExplosion);
	}
	
    void OnDestroy()
    {
        GameManager.gameOverEvent.RemoveListener(OnGameOver);
        GameManager.explosionEvent.RemoveListener(OnExplosion);
    }

    void Update () 
    {
	    if(rb2d.position.x < bottomLeft.x - 10 || rb2d.position.x > topRight.x + 10 || rb2d.position.y < bottomLeft.y - 10 || rb2d.position.y > topRight.y + 10)
        {
            Destroy(gameObject);
        }
    }
    void FixedUpdate()
    {
        // Each step moves speed × fixedDeltaTime along the facing, e.g. speed 5 at a 0.02 s step
        // gives 0.1 units per step.
        Vector2 movePos = transform.up * speed * Time.fixedDeltaTime;
        movePos += rb2d.position;
        rb2d.MovePosition(movePos);
    }

    public void ApplyDamage(int damage)
    {

        // This guard keeps a second hit, landing before Destroy takes effect at frame end, from
        // spawning another explosion or reporting the kill twice.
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
            SoundManager.Instance.PlaySfx(explosionClip);

            if (SteamAchievement.Instance != null)
            {
                // Unity appends "(Clone)" to instantiated object names, so stripping it reports
                // the prefab's own name.
                SteamAchievement.Instance.DestroyStuff(name.Replace("(Clone)", string.Empty));
            }
            Destroy(gameObject);
        }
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
}
