using UnityEngine;

/// <summary>
/// Holds the player's score.
/// </summary>
public class GamingUI : MonoBehaviour
{
    public static GamingUI Instance { get; private set; }

    public int score;

    void Awake()
    {
        Instance = this;
    }

    public void AddScore(int value)
    {
        score += value;
    }
}
