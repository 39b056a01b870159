/*
 * Shows one thread summary in the infinite thread list and handles its actions. SetData fills the
 * writer icon, name color, participant line, message stub and date. Ignore and unignore calls
 * update the thread's status locally after the request succeeds. Opening a thread fetches its
 * posts with GetThread and passes them to the shared ViewThreadPage. Every action uses the readAs
 * value taken from the owning ThreadScroller in Init.
 */
using System;
using System.Text;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.messaging;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
  public class ThreadItem : InfiniteScroller<Thread>.Entry
  {
    // profile writer
    public Logo writerIcon;
    public Text writerName;
    public Text participantCount;
    public Text participantList;
    // message/thread infos
    public Text messageStub;
    public Text messageDate;
    // buttons
    public Button ignoreThread;
    public Button unignoreThread;
    public Button showThread;
    public CanvasGroup ignoredIndicator;

    private string _readAs;
    private Thread _thread;

    public ViewThreadPage threadDisplay;

    /// <summary>
    /// Picks a display name by profile kind. Admins get the localized admin label, and groups get
    /// the group helper's text.
    /// </summary>
    static readonly ProfileSelector<string> profileNameSelector = new ProfileSelector<string>()
      .Admin(a => Models.i18n.Get("admin"))
      .Group(GroupHelpers.GroupText)
      .Npc(n => n.name)
      .User(u => u.name);

    private static readonly Color unreadColor = new Color32(90, 177, 122, 255);
    private static readonly Color readColor = new Color32(171, 171, 171, 255);

    public override void Init(InfiniteScroller scroller) {
      // This assumes the scroller is a ThreadScroller. Any other type makes the cast null.
      _readAs = (scroller as ThreadScroller).readAs;
    }

    public override void SetData(Thread data) {
      _thread = data;

      writerIcon.SetData(_thread.writer);

      SetStatus(_thread.status);
      SetParticipants(_thread.participants);

      messageStub.text = _thread.message;
      messageDate.text = GetMessageDateTime(_thread.dt);

      SetIgnoreStates(_thread);
    }

    static string GetMessageDateTime(DateTime dt) {
      var localTime = dt.ToLocalTime();

      // A message from today shows only its local time. Older messages show only the short date.
      return localTime.Date == DateTime.Today ? localTime.ToString("t") : localTime.ToString("d");
    }

    void SetStatus(string status) {
      if (status == "unread") {
        MarkUnread();
      } else {
        MarkRead();
      }
    }

    void SetParticipants(IProfile[] participants) {
      // With no participants, the writer's name is shown instead. With one participant, that name
      // is shown alone. In both cases the participant list keeps its earlier text.
      if (participants.Length == 0) {
        writerName.text = profileNameSelector.Select(_thread.writer).Italic();
        participantCount.text = string.Empty;
      } else if (participants.Length == 1) {
        writerName.text = profileNameSelector.Select(participants[0]);
        participantCount.text = string.Empty;
      } else {
        writerName.text = profileNameSelector.Select(participants[0]);
        // For example, three participants show the first name followed by " and 2 others". The
        // full list starts with the first name in bold, then the other two separated by commas.
        participantCount.text = " and " + (participants.Length - 1).ToString("N0") + " others";

        var sb = new StringBuilder(profileNameSelector.Select(participants[0]).Bold());
        for (int i = 1; i < participants.Length; ++i) {
          sb.Append(", ").Append(profileNameSelector.Select(participants[i]));
        }
        participantList.text = sb.ToString();
      }
    }

    void SetIgnoreStates(Thread thread) {
      // Admin threads can be neither ignored nor unignored, and are always drawn at full opacity.
      if (thread.writer is IAdminProfile) {
        ignoreThread.SetActive(false);
        unignoreThread.SetActive(false);

        ignoredIndicator.alpha = 1;
      } else {
        bool ignored = thread.status == "ignored";
        ignoreThread.SetActive(!ignored);
        unignoreThread.SetActive(ignored);

        // Ignored threads fade to 0.35 opacity, and only the unignore button is shown.
        ignoredIndicator.alpha = ignored ? 0.35f : 1;
      }
    }

    public void MarkUnread() {
      writerName.color = unreadColor;
    }

    public void MarkRead() {
      writerName.color = readColor;
    }

    public void OnIgnoreClick() {
      scene.audio.Sound.BUTTON.Play();
      new IgnoreThread(new ActionButton(ignoreThread), _thread.threadID, _readAs, true)
        .Run(delegate (DefaultResult result) {
          _thread.status = "ignored";
          SetIgnoreStates(_thread);
        });
    }

    public void OnUnignoreClick() {
      scene.audio.Sound.BUTTON.Play();
      new IgnoreThread(new ActionButton(unignoreThread), _thread.threadID, _readAs, false)
        .Run(delegate (DefaultResult result) {
          // After an unignore, the status becomes read, even if the thread was unread before it
          // was ignored.
          _thread.status = "read";
          SetIgnoreStates(_thread);
        });
    }

    public void OnThreadItemClick() {
      scene.audio.Sound.BUTTON.Play();
      ShowThread();
    }

    public void ShowThread(){
      new GetThread(new ActionButton(showThread), _thread.threadID, _readAs)
        .Run(delegate (GetThread.Result result) {
          // The thread summary and the fetched posts are handed over together, and the page is
          // shown only after the request returns.
          threadDisplay.Init(_thread, result.thread, _readAs);
          threadDisplay.SetActive(true);
        });
    }

    public void OnShowParticipantsClick() {
      scene.audio.Sound.BUTTON.Play();
      participantList.transform.parent.SetActive(true);
    }

    public void OnHideParticipantsClick() {
      scene.audio.Sound.BUTTON.Play();
      participantList.transform.parent.SetActive(false);
    }
  }
}
