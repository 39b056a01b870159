/*
 * A single window, reached through UiController, hosts pages keyed by their Unity tag. Awake
 * registers each page and hides the window. Show hides the current page and looks up the new one
 * by the part of the tag before the first dot. It then activates the window, shows the page with
 * the full tag, and sizes the background, title and content from the page's rect. Hide and
 * HideSilently differ only in the close sound.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using scene.ui;
using scene.audio;

namespace prefabs {
public class Window : MonoBehaviour {
    public GameObject title;
    public Text titleText;

    public GameObject content;
    public GameObject tabs;
    public Image background;

    public Page[] pages;
    private Dictionary<string, Page> _pages;
    private Page _current;

    private static Window GetInstance() {
        return UiController.content.window;
    }

    public void OnCloseClick() {
        Sound.WINDOW_CLOSE.Play();
        HideWindow();
    }

    public static bool IsVisible() {
        return GetInstance().gameObject.activeSelf;
    }

    public static void Show(string contentTag) {
        GetInstance().Validate();
        Sound.WINDOW_OPEN.Play();
        GetInstance().ShowWindow(contentTag);
        GetInstance().Validate();
    }

    public static void Show<T>(string contentTag, Page.InitDelegate<T> init) where T : Page {
        if(init == null) throw new ArgumentException("init is null");

        GetInstance().Validate();
        Sound.WINDOW_OPEN.Play();
        GetInstance().ShowWindow<T>(contentTag, init);
        GetInstance().Validate();
    }

    public static void Hide() {
        Window window = GetInstance();
        if(window == null) return;

        window.Validate();
        Sound.WINDOW_CLOSE.Play();
        window.HideWindow();
        window.Validate();
    }

    public static void HideSilently() {
        Window window = GetInstance();
        if(window == null) return;

        window.Validate();
        window.HideWindow();
        window.Validate();
    }

    void Awake() {
        // Dictionary.Add throws on a duplicate key, so each page needs a distinct tag.
        _pages = new Dictionary<string, Page>(pages.Length);
        foreach(Page page in pages) {
            _pages.Add(page.tag, page);
            page.Register(this);
        }
        gameObject.SetActive(false);
        Validate();
    }
    void Validate() {
    }

    public void HideWindow() {
        gameObject.SetActive(false);
        // The check on _current uses Unity object truthiness, so a destroyed page counts as
        // absent.
        if(_current)
            HideCurrent();
    }

    private void HideCurrent() {
        _current.Hide();
        _current = null;
    }

    private void ShowWindow(string tag) {
        Page content = GetOrClosePage(tag);
        if(content == null) return;

        gameObject.SetActive(true);
        content.Show(tag);
        _current = content;
        UpdateWindow();
    }

    private void ShowWindow<T>(string tag, Page.InitDelegate<T> init) where T : Page {
        Page content = GetOrClosePage(tag);
        if(content == null) return;

        gameObject.SetActive(true);
        content.Show<T>(tag, init);
        _current = content;
        UpdateWindow();
    }

    private Page GetOrClosePage(string tag) {
        if(string.IsNullOrEmpty(tag)) {
            throw new ArgumentException("page tag is empty");
        }

        // Hiding happens before the lookup, so a failed lookup still leaves no current page.
        if(_current)
            HideCurrent();

        // For example, the tag "shop.gems" looks up page "shop", and that page still receives
        // "shop.gems" in Show.
        string[] parts = tag.Split('.');
        string pageTag = parts[0];

        Page page;
        if(!_pages.TryGetValue(pageTag, out page)) {
            throw new InvalidOperationException("page not found (tag = " + pageTag + ")");
        }

        return page;
    }

    public void UpdateWindow() {
        // For a PageCollection, the title and size come from its active tab.
        titleText.text = _current.GetTitle();

        Rect contentSize = _current.GetDimensions();
        RectTransform windowRect = background.rectTransform;
        RectTransform titleRect = title.transform as RectTransform;
        RectTransform contentRect = content.transform as RectTransform;

        float width = contentSize.width;
        float height = contentSize.height;
        // For example, a 400×300 page with a 50-high title gives a 400×350 background, a 400×50
        // title and 400×300 content.
        windowRect.sizeDelta = new Vector2(width, height + titleRect.rect.height);
        titleRect.sizeDelta = new Vector2(width, titleRect.rect.height);
        contentRect.sizeDelta = new Vector2(width, height);
    }
}
}
