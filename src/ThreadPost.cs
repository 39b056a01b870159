/*
 * Shows one post of a message thread, aligned right when it is the viewer's own and left
 * otherwise. Init stores the post and fills in the text, then calls Accept on the writer profile
 * with this view. The Visit overload for the writer's kind then sets the icon and the header line.
 * The Visit methods read _post, so they work only after Init has assigned it.
 */
using System;
using drataVio.models;
using drataVio.models.messaging;
using drataVio.models.profiles;
using prefabs;
using UnityEngine;
using UnityEngine.UI;

public class ThreadPost : MonoBehaviour, IProfileView
{
  public Logo writerIcon;
  public Text message;
  public Text nameAndDate;
  public LayoutGroup threadPost;
  public LayoutGroup messageContainer;

  private Post _post;

  public void Init(Post post, bool isOwn)
  {
    _post = post;

    message.text = _post.message;

    _post.writer.Accept(this);

    // Own posts align to the upper right and put the message container first among its siblings.
    // Other posts align left and put it second, so the message and the writer icon swap sides.
    threadPost.childAlignment = isOwn ? TextAnchor.UpperRight : TextAnchor.UpperLeft;
    messageContainer.transform.SetSiblingIndex(isOwn ? 0 : 1);
    messageContainer.childAlignment = isOwn ? TextAnchor.UpperRight : TextAnchor.UpperLeft;
  }

  /// <summary>
  /// Joins the name with the short date and short time of the current culture, comma-separated.
  /// </summary>
  private void SetNameAndDate(string who, DateTime when)
  {
    nameAndDate.text = who + ", " + when.ToString("d") + ", " + when.ToString("t");
  }

  public void Visit(IUserProfile profile)
  {
    // The second argument is true only for a positive user ID.
    writerIcon.SetData(profile, profile.userID > 0);
    SetNameAndDate(profile.name, _post.dt.ToLocalTime());
  }

  public void Visit(INpcProfile profile) {
  }

  /// <summary>
  /// For a post written on behalf of a group, the header names both the user who wrote it and the
  /// group, through a localized template with username and groupname placeholders.
  /// </summary>
  public void Visit(IGroupProfile profile)
  {
    writerIcon.SetData(profile, profile.groupID > 0);
    var text = Models.i18n.Get(
        "messaging.userWriterForGroup",
        "username",
        _post.userWriter.name,
        "groupname",
        GroupHelpers.GroupText(profile));
    SetNameAndDate(text, _post.dt.ToLocalTime());
  }

  public void Visit(IAdminProfile profile)
  {
    writerIcon.SetData(profile);
    SetNameAndDate(Models.i18n.Get("admin"), _post.dt.ToLocalTime());
  }
}
