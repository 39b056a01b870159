/*
 * A page that holds TabPage children and shows one at a time behind tab buttons in the window's
 * tab area. Register builds the tab container and one Tab per child transform, only the first time
 * it is called. Show recomputes which tabs are enabled, then activates the tab whose page has the
 * requested tag, or else the first enabled tab. The title and dimensions come from the active
 * page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using UnityEngine;

using drataVio.core;

namespace prefabs {
public class PageCollection : Page {
    /// <summary>
    /// Pairs a TabPage with its button. enabled mirrors the page's IsEnabled as of the last
    /// UpdateTabs and decides whether the button is shown.
    /// </summary>
    public class Tab {
        private readonly PageCollection _pageCollection;
        private readonly TabPage _page;
        private readonly TabButton _tabButton;
        public bool enabled { get; private set; }

        public TabPage page {
            get { return _page; }
        }

        public Tab(PageCollection pageCollection, TabPage page) {
            _pageCollection = pageCollection;
            _page = page;
            // The button is created from the page's tabPrefab under the collection's tab
            // container, so that container must exist before any Tab is built.
            _tabButton = pageCollection._tabContainer.AddInstance<TabButton>(page.tabPrefab);
            _tabButton.SetData(page.tabIconEnabled, page.tabIconDisabled);
            _tabButton.RegisterTarget(this);
            SetActive(false);
        }

        public void OnTabClick() {
            _pageCollection.SetTabActive(this);
            scene.audio.Sound.WINDOW_OPEN.Play();
        }

        public void SetActive(bool active) {
            _tabButton.SetActive(active);
        }

        public void SetEnabled(bool enabled) {
            this.enabled = enabled;
            _tabButton.gameObject.SetActive(enabled);
        }
    }

    public GameObject tabContainerPrefab;

    protected List<Tab> _tabs = new List<Tab>();
    protected GameObject _tabContainer;
    protected Tab _active;

    protected ReadOnlyCollection<Tab> tabs {
        get { return new ReadOnlyCollection<Tab>(_tabs); }
    }

    private void SetTabActive(Tab tab) {
        if(tab == _active) {
            return;
        }

        HideTab();
        _active = tab;
        // The window is updated after _active changes, so its title and size come from the new
        // tab.
        _window.UpdateWindow();
        ShowTab();
    }

    private void ShowTab() {
        _active.page.Show(_active.page.tag);
        _active.SetActive(true);
    }

    private void HideTab() {
        if(_active == null) return;

        _active.SetActive(false);
        _active.page.Hide();
    }

    public override string GetTitle() {
        return _active.page.GetTitle();
    }

    public override void Show(string tag) {
        DoShow(tag);
        _tabContainer.SetActive(true);
        ShowTab();
    }

    public override void Show<T>(string tag, InitDelegate<T> init) {
        DoShow(tag);
        T tp = _active.page as T;
        if(!tp) {
            throw new InvalidOperationException("page w/ tag = " + _active.page.tag + " is not a " + typeof(T));
        }

        init(tp);
        _tabContainer.SetActive(true);
        ShowTab();
    }

    private void DoShow(string tag) {
        base.Show(tag);
        HideTab();

        UpdateTabs();
        // For example, if the tab tagged with the requested tag is disabled, it is skipped and the
        // first enabled tab is used.
        _active = _tabs.FirstOrDefault(e => e.enabled && e.page.CompareTag(tag));
        if(_active == null) {
            _active = _tabs.FirstOrDefault(e => e.enabled);
        }

        if(_active == null) {
            throw new InvalidOperationException("no active tab (tag = " + tag + ")");
        }
    }

    public override void Register(Window window) {
        base.Register(window);
        // Later calls only reparent the page, so the tabs are built once.
        if(_tabContainer != null) return;

        _tabContainer = _window.tabs.AddInstance(tabContainerPrefab);
        _tabContainer.name = name + "Tabs";
        _tabContainer.SetActive(false);

        foreach(Transform child in transform) {
            _tabs.Add(new Tab(this, child.GetComponent<TabPage>()));
        }

        UpdateTabs();
        OnTabsChanged();
    }

    public override void Hide() {
        base.Hide();
        _tabContainer.SetActive(false);
        HideTab();
    }

    public override Rect GetDimensions() {
        return _active.page.GetDimensions();
    }

    public void OnTabsChanged() {
        if(_active != null && _active.enabled) {
            return;
        }

        // First throws when no tab is enabled.
        _active = _tabs.Where(e => e.enabled).First();
    }

    protected void UpdateTabs() {
        foreach(Tab tab in _tabs) {
            tab.SetEnabled(tab.page.IsEnabled());
        }
    }
}
}
