/*
 * Main game menu page. Each handler plays the click sound, then opens a window by tag, the
 * player's own profile, the achievements view, news, quests or an external site. Logout sends a
 * logout request tied to the logout button and quits the app when it completes.
 */
using Facebook.Unity;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using prefabs.profile;

using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class MenuPage : Page
	{
		public Button logoutButton;
		public GameObject logoutButtonPlaceholder;
		
		public override string GetTitle()
		{
			return Models.i18n.Get("game.menu");
		}

		public void OnContentButtonClick(string contentTag)
		{
			Sound.BUTTON.Play();
			Window.Show(contentTag);
		}

		public void OnShowProfileClick()
		{
			Sound.BUTTON.Play();
			UserHelpers.DisplayProfile(Models.user);
		}

		public void OnShowAchievementsClick()
		{
			Sound.BUTTON.Play();
			// Opens the profile fullscreen with a callback that switches it to achievements.
			Fullscreen.Show<ProfilePagesController>("profile", p => p.ShowAchievements());
		}

		public void OnShowNewsClick()
		{
			Sound.BUTTON.Play();
			Fullscreen.Show("news");
		}

		public void OnShowQuestsClick()
		{
			Sound.BUTTON.Play();
			Fullscreen.Show("quests");
		}
		
		public void OnOpenExternalClick(string type)
		{
			Sound.BUTTON.Play();
			App.OpenExternalSite(type);
		}

		public void OnLogoutButtonClick()
		{
			Sound.BUTTON.Play();
			
			var deviceLogout = new LogoutUser(new ActionButton(logoutButton));
			// App.Quit runs only in the request's result callback.
			deviceLogout.Run(a => App.Quit());
		}
	}
}
