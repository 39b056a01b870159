/*
 * Shows the posts of one thread and lets the player reply as a user or as a group. Init rebuilds
 * the post list from a pool and marks each post as own or other according to the reply identity.
 * It then clears the reply box. A successful reply calls Init again with the posts returned by
 * SendReply.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.messaging;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;
using scene.audio;


namespace prefabs
{
  public class ViewThreadPage : MonoBehaviour
  {
    public Logo userIcon;

    public ThreadPost otherPostPrefab;
    public GameObject postList;

    public GameObject replyField;
    public InputField replyInput;
    public Button replyButton;
    public GameObject replyButtonDisable;

    private Thread _thread;
    private string _replyAs;

    /// <summary>
    /// The pool is static, so all instances share it. It is created on the first Init from that
    /// instance's prefab.
    /// </summary>
    private static GOPool<ThreadPost> _otherPostPool;

    /// <summary>
    /// When replying as the user, a post is own only if written by the player's user.
    /// </summary>
    static readonly ProfileSelector<bool> isOwnUserSelector = new ProfileSelector<bool>()
      .Admin(a => false)
      .Group(g => false)
      .Npc(n => false)
      .User(UserHelpers.IsMyUser);

    /// <summary>
    /// When replying for a group, a post is own only if written by the player's group.
    /// </summary>
    static readonly ProfileSelector<bool> isOwnGroupSelector = new ProfileSelector<bool>()
      .Admin(a => false)
      .Group(GroupHelpers.IsMyGroup)
      .Npc(n => false)
      .User(u => false);

    public void Init(Thread thread, Post[] posts, string replyAs) {
      if (_otherPostPool == null) {
        _otherPostPool = GOPool.Create(otherPostPrefab);
      }

      _thread = thread;
      _replyAs = replyAs;

      userIcon.SetData(Models.user);

      // Threads started by an admin cannot be answered, so the reply field is hidden.
      replyField.SetActive(!(thread.writer is IAdminProfile));

      _otherPostPool.Mark();

      // Any reply identity other than "user" uses the group test.
      var isOwnSelector = _replyAs == "user" ? isOwnUserSelector : isOwnGroupSelector;
      foreach (var post in posts) {
        _otherPostPool.AddTo(postList).Init(post, isOwnSelector.Select(post.writer));
      }

      _otherPostPool.Trim();

      replyInput.text = string.Empty;
      // Calling this here disables the reply button for the now empty input.
      OnReplyValueChanged();
    }

    public void OnReplyValueChanged() {
      var canReply = !string.IsNullOrEmpty(replyInput.text);
      replyButton.interactable = canReply;
      replyButtonDisable.SetActive(!canReply);
    }

    public void OnReplyButtonClick() {
      Sound.BUTTON.Play();
      if (!string.IsNullOrEmpty(replyInput.text)) {
        new SendReply(new ActionButton(replyButton), _thread, replyInput.text, _replyAs)
          .Run(delegate (SendReply.Result result) {
            Init(_thread, result.thread, _replyAs);
          });
      }
    }
  }
}
