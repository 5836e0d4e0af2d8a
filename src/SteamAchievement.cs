using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Counts what the player destroyed, by prefab name, toward achievements.
/// </summary>
public class SteamAchievement : MonoBehaviour
{
    public static SteamAchievement Instance { get; private set; }

    public Dictionary<string, int> destroyedCount = new Dictionary<string, int>();

    void Awake()
    {
        Instance = this;
    }

    public void DestroyStuff(string stuffName)
    {
        int count;
        destroyedCount.TryGetValue(stuffName, out count);
        destroyedCount[stuffName] = count + 1;
    }
}
