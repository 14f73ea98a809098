/*
 * Plays one main music track picked at random in Awake, at volume 0.6 when the musicOn pref is
 * true and 0 otherwise. UpdateMusicStatus applies that volume and syncs the toggle sprites. FadeIn
 * and FadeOut ramp the volume over one second, and each runs only when the music is on and the
 * volume is at the opposite end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CyneVik.GameConstructor;
using CyneVik;
using UnityEngine.UI;

public class MusicManager : SingletonPrefab<MusicManager>
{
    private enum Fade
    {
        In,
        Out
    }

    private AudioSource m_audioSourceMain;
    AudioSource currentAudioSourceMusic;
    private const float maxMusicVolume = 0.6f;
    public ToggleSprites[] toggleSpriteses;
    protected override void Awake()
    {
        base.Awake();
        m_audioSourceMain = SoundManager.NewAudioSource(gameObject, "Music", 500, 500, maxMusicVolume, MyUtils.GetRandomElement(GameConstructor.Instance.musicMain));
        m_audioSourceMain.enabled = true;
        SetMainMusic();
    }

    public void UpdateMusicStatus()
    {
        // The music volume is not scaled by AudioListener.volume.
        currentAudioSourceMusic.ignoreListenerVolume = true;
        currentAudioSourceMusic.volume = GetVolumeMusic();
        var value = PlayerPrefsX.GetBool("musicOn", true);
        for (int i = 0; i < toggleSpriteses.Length; i++)
        {
            toggleSpriteses[i].Toggle(value);
        }
    }

    float GetVolumeMusic()
    {
        return PlayerPrefsX.GetBool("musicOn", true) ? maxMusicVolume : 0;
    }

    public void SetMainMusic()
    {
        
        currentAudioSourceMusic = m_audioSourceMain;
        currentAudioSourceMusic.enabled = true;

        UpdateMusicStatus();
    }


    public void FadeIn()
    {
        if (currentAudioSourceMusic.volume <= 0 && PlayerPrefsX.GetBool("musicOn", true))
            StartCoroutine(FadeAudio(1, Fade.In));
    }

    public void FadeOut()
    {
        // Fades only when the music is on at its full volume.
        if (currentAudioSourceMusic.volume >= maxMusicVolume && PlayerPrefsX.GetBool("musicOn", true))
            StartCoroutine(FadeAudio(1, Fade.Out));
    }
    /// <summary>
    /// The lerp factor grows by deltaTime / time each frame, so time 1 reaches 1 after about one
    /// second. Mathf.Lerp clamps the factor, so the volume ends exactly at the target.
    /// </summary>
    IEnumerator FadeAudio(float time, Fade fadeType)
    {
        float start = fadeType == Fade.In ? 0.0f : GetVolumeMusic();
        float end = fadeType == Fade.In ? GetVolumeMusic() : 0.0f;
        var i = 0.0f;
        var step = 1.0f / time;
        while (i <= 1.0f)
        {
            i += step * Time.deltaTime;
            currentAudioSourceMusic.volume = Mathf.Lerp(start, end, i);
            yield return new WaitForSeconds(step * Time.deltaTime);
        }

    }

}
