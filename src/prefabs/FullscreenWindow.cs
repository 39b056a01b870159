using System;

using UnityEngine;

using scene.audio;

namespace prefabs {
/// <summary>
/// Base for pages shown by the Fullscreen overlay, one at a time, found by their tag.
/// </summary>
public class FullscreenWindow : MonoBehaviour {
    public delegate void InitDelegate<T>(T window) where T : FullscreenWindow;

    public virtual void Show(string tag) {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The type check runs before init, so a mismatch throws and the page stays hidden.
    /// </summary>
    public virtual void Show<T>(string tag, InitDelegate<T> init) where T : FullscreenWindow {
        T window = this as T;
        if(!window) {
            throw new InvalidOperationException("fullscreen w/ tag = " + tag + " is not a " + typeof(T));
        }

        init(window);
        gameObject.SetActive(true);
    }

    public virtual void Hide() {
        gameObject.SetActive(false);
    }

    public virtual void OnCloseClick() {
        Sound.WINDOW_CLOSE.Play();
        Fullscreen.Hide();
    }
}
}
