using UnityEngine;

/// <summary>
/// Plays sound effects once on the AudioSource beside it.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void PlaySfx(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip);
    }
}
