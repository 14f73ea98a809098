using UnityEngine;

/// <summary>
/// Plays the game's sound effects, each from its own clip, on the AudioSource of this object.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    public AudioClip clickBlockSound, unmovedClickSound, droppedBlockSound;
    public AudioClip finishSound, startGameSound, menuClickSound;

    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayClickBlockSound()
    {
        audioSource.PlayOneShot(clickBlockSound);
    }

    public void PlayUnmovedClickSound()
    {
        audioSource.PlayOneShot(unmovedClickSound);
    }

    public void PlayDroppedBlockSound()
    {
        audioSource.PlayOneShot(droppedBlockSound);
    }

    public void PlayFinishSound()
    {
        audioSource.PlayOneShot(finishSound);
    }

    public void PlayStartGameSound()
    {
        audioSource.PlayOneShot(startGameSound);
    }

    public void PlayMenuClickSound()
    {
        audioSource.PlayOneShot(menuClickSound);
    }

    /// <summary>
    /// Makes a child object of parent that plays clip in a loop.
    /// </summary>
    public static AudioSource NewAudioSource(GameObject parent, string name, int minDistance, int maxDistance, float volume, AudioClip clip)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        var source = go.AddComponent<AudioSource>();
        source.minDistance = minDistance;
        source.maxDistance = maxDistance;
        source.volume = volume;
        source.clip = clip;
        source.loop = true;
        source.Play();
        return source;
    }
}
