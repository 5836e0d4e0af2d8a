/*
 * Stretches a sprite from its own position to a target and runs a timed beam sequence: a thin,
 * non-colliding warning, then a wider active beam, then a shrink and self-destruction. Its colour
 * cycles through laserColor meanwhile. SetTargetPosition has to be called before Start, because
 * Start reads the target once to aim and scale the sprite. A static counter holds the number of
 * started lasers not yet destroyed. Game-over and explosion events stop its coroutines and destroy
 * it at once.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Laser : MonoBehaviour
{
    public float duration = 2f;
    public float waitTime = 2f;

    public Color[] laserColor;

    SpriteRenderer spRender;
    Collider2D col2D;

    Vector3 targetpos;

    // Use this for initialization
    void Start()
    {

        spRender = GetComponent<SpriteRenderer>();
        col2D = GetComponent<Collider2D>();

        Vector3 relativePos = targetpos - transform.position;

        transform.up = relativePos;

        // The y scale equals the distance to the target, e.g. a target 6 units away gives y scale
        // 6.
        transform.localScale = new Vector3(transform.localScale.x, relativePos.magnitude, 1f);

        GameManager.gameOverEvent.AddListener(OnGameOver);
        GameManager.explosionEvent.AddListener(OnExplosion);

        StartCoroutine(ActivateLaser());
        StartCoroutine(ChangeColor());

        ++laserCount;
    }

    void OnDestroy()
    {
        GameManager.gameOverEvent.RemoveListener(OnGameOver);
        GameManager.explosionEvent.RemoveListener(OnExplosion);

        --laserCount;
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator ActivateLaser()
    {
        // The collider is enabled only while the beam widens to 0.4 and for duration seconds
        // after. Total life is waitTime + duration + 0.5 s, 4.5 s with the defaults.
        col2D.enabled = false;

        transform.localScale = new Vector3(0.1f, transform.localScale.y, 1);
        yield return new WaitForSeconds(waitTime);

        col2D.enabled = true;
        transform.DOScaleX(0.4f, 0.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(duration);

        col2D.enabled = false;
        transform.DOScaleX(0f, 0.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.5f);

        Destroy(gameObject);
    }

    IEnumerator ChangeColor()
    {
        if (laserColor == null)
        {
            yield break;
        }

        while (true)
        {
            // Each colour is tweened over 0.2 s and held for the same 0.2 s, so three colours take
            // 0.6 s per cycle plus the frame yielded below. An empty array just yields once per
            // frame.
            for (int i = 0; i < laserColor.Length; ++i)
            {
                spRender.DOColor(laserColor[i], 0.2f).SetEase(Ease.Linear);
                yield return new WaitForSeconds(0.2f);
            }
            yield return null;
        }
    }

    public void SetTargetPosition(Vector3 targetPosition)
    {
        targetpos = targetPosition;
    }
    void OnGameOver()
    {
        StopAllCoroutines();
        Destroy(gameObject);
    }

    void OnExplosion()
    {
        StopAllCoroutines();
        Destroy(gameObject);
    }

    static int laserCount = 0;
    public static int LaserCount
    {
        get { return laserCount; }
    }
}
