/*
 * Picks the logo's three layer sprites from ResourceHolder's background, middle and foreground
 * tables; the string form is first split and parsed into those indices.
 */
using UnityEngine;
using UnityEngine.UI;

using scene;

namespace prefabs {
/// <summary>
/// A group logo of three layers, given as "background.middle.foreground" sprite indices, e.g.
/// "1.2.3".
/// </summary>
public class SimpleLogo : MonoBehaviour {
    public Image backgroundImage;
    public Image middleImage;
    public Image foregroundImage;

    public void SetData(string image) {
        // Parts after the third are ignored, while fewer than three parts, or a part that is not
        // an integer, throws.
        string[] parts = image.Split('.');
        SetData(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
    }

    public void SetData(int background, int middle, int foreground) {
        backgroundImage.sprite = ResourceHolder.logoGroupBackgroundNamed[background];
        middleImage.sprite = ResourceHolder.logoGroupMiddleNamed[middle];
        foregroundImage.sprite = ResourceHolder.logoGroupForegroundNamed[foreground];
    }
}
}
