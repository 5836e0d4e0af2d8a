using UnityEngine;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// Tells every part of the game flow through static events. freezeTime stays on for the 5 s of a
/// time pause, as long as the scripts' DoTimePause wait.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public static UnityEvent gameStartEvent = new UnityEvent();
    public static UnityEvent gameOverEvent = new UnityEvent();
    public static UnityEvent explosionEvent = new UnityEvent();
    public static UnityEvent timePauseEvent = new UnityEvent();

    public bool freezeTime = false;

    void Awake()
    {
        Instance = this;
    }

    public void StartGame()
    {
        gameStartEvent.Invoke();
    }

    public void GameOver()
    {
        gameOverEvent.Invoke();
    }

    /// <summary>
    /// Clears the screen: walkers, missiles and lasers are removed.
    /// </summary>
    public void Explosion()
    {
        explosionEvent.Invoke();
    }

    public void TimePause()
    {
        StartCoroutine(DoTimePause());
    }

    IEnumerator DoTimePause()
    {
        freezeTime = true;
        timePauseEvent.Invoke();
        yield return new WaitForSeconds(5f);
        freezeTime = false;
    }
}
