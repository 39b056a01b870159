/*
 * Handlers for an invite-friends popup. The close, Facebook and mail handlers first play the
 * button sound. A Facebook invite goes out as an app request once an access token is obtained. A
 * mail invite opens the mail client with a localized subject and a body that carries the user's
 * name and the game's store URL.
 */
using UnityEngine;
using UnityEngine.UI;
using scene.audio;
using Facebook.Unity;
using drataVio;
using drataVio.models;
using Newtonsoft.Json.Linq;

public class InvitationPopup : MonoBehaviour
{
    public Button btnWhatsApp; 
    public void OnCloseClick()
    {
        Sound.BUTTON.Play();
        // Closing only hides the popup object, so FriendlistPage can show it again by reactivating
        // it.
        gameObject.SetActive(false);
    }

    public void OnFacebookInviteClick()
    {
        Sound.BUTTON.Play();
        var inviteText = Models.i18n.Get("friends.inviteFacebookText", "name", Models.user.name, "storeUrl", Models.con.game.storeUrl);
        // The app request is sent only after the token promise resolves. Any rejection shows the
        // localized not-logged-in error instead, and Done ends the promise chain.
        App.instance.facebook.GetAccessToken().Then((accessToken) =>
        {
            FB.AppRequest(inviteText, null, null, null, null, string.Empty, Models.i18n.Get("friends.inviteFacebookTitle"), null);
        }).Catch(exception =>
        {
            Dialog.Error(Models.i18n.Get("friends.errFbNotLoggedIn"));
        }).Done();
    }

    public void OnMailInviteClick()
    {
        Sound.BUTTON.Play();
        // Subject and body are URL-escaped so spaces and special characters survive in the mailto
        // link; spaces become %20, as mail clients show a form-style + literally.
        var subject = WWW.EscapeURL(Models.i18n.Get("friends.inviteMailTitle")).Replace("+", "%20");
        var body = WWW.EscapeURL(Models.i18n.Get("friends.inviteMailText", "name", Models.user.name, "storeUrl", Models.con.game.storeUrl)).Replace("+", "%20");
        Application.OpenURL("mailto:?subject=" + subject + "&body=" + body);
    }

    public void OnWhatsAppInviteClick()
    {
    }
}
