/*
 * Base for content hosted in a Window. Register parents the page under the window's content area,
 * and Show and Hide toggle the page's object. Close hides the window without the close sound. The
 * generic Show runs the init delegate on the page cast to T before activating it, and throws if
 * the page is not a T.
 */
using System;

using UnityEngine;

namespace prefabs {
public abstract class Page : MonoBehaviour {
    protected Window _window;

    public delegate void InitDelegate<T>(T wc) where T : Page;

    public abstract String GetTitle();

    public virtual void Register(Window window) {
        _window = window;
        transform.SetParent(window.content.transform, false);
    }

    public virtual Rect GetDimensions() {
        return (transform as RectTransform).rect;
    }

    public virtual void Show(String tag) {
        gameObject.SetActive(true);
    }

    public virtual void Show<T>(String tag, InitDelegate<T> init) where T : Page {
        T tp = this as T;
        if(!tp) {
            throw new InvalidOperationException("page w/ tag = " + tag + " is not a " + typeof(T));
        }

        init(tp);
        gameObject.SetActive(true);
    }

    public virtual void Hide() {
        gameObject.SetActive(false);
    }

    public virtual void Close() {
        Window.HideSilently();
    }
}
}
