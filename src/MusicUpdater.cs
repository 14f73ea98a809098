/*
 * Keeps a UI Toggle in step with the musicOn pref. The pref listener is added before isOn is set
 * from the pref, so any change during that sync writes the pref back and updates the music. The
 * click-sound listener is added afterwards, so the initial sync plays no click.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicUpdater : MonoBehaviour {
    private Toggle toggle;

    private bool isPlaySoundClickOnStart = false;
    private void Start()
    {
        toggle = GetComponent<Toggle>();
        if (toggle == null) return;
        toggle.onValueChanged.AddListener(ToggleSound);
        toggle.isOn = PlayerPrefsX.GetBool("musicOn", true);

        toggle.onValueChanged.AddListener(delegate (bool isOn)
        {
            SoundManager.Instance.PlayMenuClickSound();
        });
    }

    void ToggleSound(bool isOn)
    {
        PlayerPrefsX.SetBool("musicOn", isOn);
        MusicManager.Instance.UpdateMusicStatus();
    }
}
