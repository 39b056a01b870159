using UnityEngine;
using UnityEngine.UI;

using scene.audio;

namespace prefabs {
/// <summary>
/// The build overlay with its tabbed pages (buildings, decorations); tabs and pages are matched by
/// tag, and the active tab is not clickable.
/// </summary>
public class Build : MonoBehaviour {
    public Button[] tabs;
    public GameObject[] pages;

    void OnEnable() {
        Sound.WINDOW_OPEN.Play();
    }

    public void OnTabClick(string pageTag) {
        Sound.BUTTON.Play();
        ShowPage(pageTag);
    }

    public void ShowPage(string pageTag) {
        foreach(Button tab in tabs) {
            tab.interactable = !tab.CompareTag(pageTag);
        }
        foreach(GameObject page in pages) {
            page.SetActive(page.CompareTag(pageTag));
        }
    }

    public void OnCloseClick() {
        Sound.WINDOW_CLOSE.Play();
        gameObject.SetActive(false);
    }
}
}
