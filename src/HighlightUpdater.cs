/*
 * Binds a UI Toggle to highlight mode: every change calls GameplayManager.ToggleHighlights with
 * the new value and plays a menu click.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class HighlightUpdater : MonoBehaviour {

    private Toggle toggle;
    private bool isPlaySoundClickOnStart = false;

    private void Start()
    {
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener((isOn) =>
        {
            GameplayManager.Instance.ToggleHighlights(isOn);
            SoundManager.Instance.PlayMenuClickSound();
        });
    }
}
