/*
 * A friends tab that keeps its list in step with the user model. While the page is enabled it
 * subscribes to User.Changed, and each change rebuilds the scroller rows from the current friend
 * list. Disabling unsubscribes, so a hidden page stops refreshing. The add-friend button opens the
 * invitation popup.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;
using scene.audio;

namespace prefabs {
public class FriendlistPage : TabPage
{
    public GameObject addFriendButtonPrefab;

    public FriendlistScroller friendlistScroller;

    public InvitationPopup invitationPopup;

    private void OnEnable()
    {
        User.Changed += OnUserChange;
    }

    private void OnDisable()
    {
        User.Changed -= OnUserChange;
    }

    private void OnUserChange()
    {
        Refresh();
    }

    private void Refresh()
    {
        friendlistScroller.SetData(FriendlistScroller.ToRows(Models.user.friendList), false);
    }

    public void OnAddFriendButtonClick()
    {
        Sound.BUTTON.Play();
        ShowInvitationPopup();
    }


    private void ShowInvitationPopup()
    {
        invitationPopup.SetActive(true);
    }

    public override string GetTitle()
    {
        return Models.i18n.Get("friends");
    }
}
}
