using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the on or the off sprite on the Image of this object.
/// </summary>
public class ToggleSprites : MonoBehaviour
{
    public Sprite onSprite, offSprite;

    public void Toggle(bool on)
    {
        GetComponent<Image>().sprite = on ? onSprite : offSprite;
    }
}
