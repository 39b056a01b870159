/*
 * A static front that routes Show and Hide to the one woken overlay. Before Awake, only the latest
 * Show request is kept and run once the overlay wakes; Hide discards it. Awake registers each page
 * by its tag and deactivates every page and the overlay. GetPage hides the current window,
 * resolves the page, activates the overlay and records the page as current.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace prefabs {
/// <summary>
/// The fullscreen overlay: shows one FullscreenWindow at a time; pages are found by the part of the
/// tag before the first dot. A Show made before the overlay has woken runs when it wakes.
/// </summary>
public class Fullscreen : MonoBehaviour {
    public FullscreenWindow[] pages;

    /// <summary>
    /// Set by Awake; the last overlay to wake receives all calls.
    /// </summary>
    private static Fullscreen _instance;
    /// <summary>
    /// Holds one request only: a second Show before Awake replaces the first.
    /// </summary>
    private static Action<Fullscreen> _pending;

    private Dictionary<string, FullscreenWindow> _pages;
    private FullscreenWindow _current;

    public static void Show(string tag) {
        Run(fullscreen => fullscreen.GetPage(tag).Show(tag));
    }

    public static void Show<T>(string tag, FullscreenWindow.InitDelegate<T> init) where T : FullscreenWindow {
        if(init == null) throw new ArgumentException("init is null");

        Run(fullscreen => fullscreen.GetPage(tag).Show<T>(tag, init));
    }

    public static void Hide() {
        _pending = null;
        if(_instance == null) return;

        _instance.HideWindow();
    }

    private static void Run(Action<Fullscreen> show) {
        if(_instance == null) {
            _pending = show;
            return;
        }
        show(_instance);
    }

    void Awake() {
        _instance = this;
        _pages = new Dictionary<string, FullscreenWindow>(pages.Length);
        foreach(FullscreenWindow page in pages) {
            // Keys are the full tags while lookups use the part before the first dot, so a page
            // tag must have no dot to be found; a duplicate tag makes Add throw.
            _pages.Add(page.tag, page);
            page.gameObject.SetActive(false);
        }
        gameObject.SetActive(false);

        if(_pending != null) {
            Action<Fullscreen> show = _pending;
            // Cleared before running so the request runs once.
            _pending = null;
            show(this);
        }
    }

    private void HideWindow() {
        if(_current) {
            FullscreenWindow current = _current;
            // Cleared before Hide so a HideWindow reached again from the page's Hide finds no
            // current window.
            _current = null;
            current.Hide();
        }
        gameObject.SetActive(false);
    }

    private FullscreenWindow GetPage(string tag) {
        if(string.IsNullOrEmpty(tag)) {
            throw new ArgumentException("fullscreen tag is empty");
        }

        // The old window is hidden before the lookup, so an unknown tag still leaves the overlay
        // closed.
        HideWindow();

        // For "chat.global" this gives "chat"; the page itself receives the whole tag, and
        // ChatPage takes "global" from it.
        string pageTag = tag.Split('.')[0];
        FullscreenWindow page;
        if(!_pages.TryGetValue(pageTag, out page)) {
            throw new InvalidOperationException("fullscreen not found (tag = " + pageTag + ")");
        }

        gameObject.SetActive(true);
        _current = page;
        return page;
    }
}
}
