/*
 * Tab page that lists message threads of one type, such as user or group. It loads the first page
 * again each time it opens, after closing a thread, and after switching whether ignored threads
 * are shown. The type also serves as the readAs identity for the scroller.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;


namespace prefabs
{
  public class ViewThreadsPage : TabPage
  {
    public string type;

    public ThreadScroller threadScroller;
    public GameObject loadingHint;
    public GameObject noDataHint;
    public Text toggleIgnoredCaption;

    public ViewThreadPage threadDisplay;

    private bool _showIgnored;

    /// <summary>
    /// The title key is built from the type, for example messages.threads.group.title.
    /// </summary>
    public override string GetTitle() => Models.i18n.Get("messages.threads." + type + ".title");

    public override bool IsEnabled() {
      if (type == "group") {
        // The group tab is available only to players in a group who hold the mail writing right.
        return Models.user.hasGroup && Models.group.HasUserRight(Group.Rights.WRITE_MAIL);
      }

      return true;
    }

    void OnEnable() {
      Refresh();
    }

    public void OnCloseClick() {
      scene.audio.Sound.BUTTON.Play();
      Refresh();
    }

    public void OnToggleIgnoredClick() {
      _showIgnored = !_showIgnored;
      Refresh();
    }

    private void Refresh() {
      threadDisplay.SetActive(false);
      // Picks the toggleIgnoredActive or toggleIgnoredInactive caption.
      toggleIgnoredCaption.text = Models.i18n.Get("toggleIgnored" + (_showIgnored ? "Active" : "Inactive"));

      loadingHint.SetActive(true);
      threadScroller.SetActive(false);
      noDataHint.SetActive(false);

      // Offset 0 requests the first page. Further pages come from ThreadScroller as the list
      // scrolls.
      new GetThreads(type, _showIgnored, 0)
        .Run(delegate (GetThreads.Result result) {
          loadingHint.SetActive(false);
          // An empty result shows the no-data hint and leaves the scroller hidden.
          if (result.threads.Length == 0) {
            noDataHint.SetActive(true);
          } else {
            threadScroller.SetData(result.threads, _showIgnored, type);
            threadScroller.SetActive(true);
          }
        });
    }
  }
}
