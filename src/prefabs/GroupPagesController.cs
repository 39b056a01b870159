/*
 * Switches the group screen between the search, create and own-group pages, hiding the others. On
 * enable it shows search when the user has no group or a search result is still open. Otherwise it
 * shows the user's own group, optionally on its group war page.
 */
namespace prefabs
{
	using drataVio.core;
	using drataVio.models;
	using drataVio.models.profiles;

	public class GroupPagesController : FullscreenWindow
	{
		public SearchPage searchPage;
		public CreatePage createPage;
		public MyGroupPage myGroupPage;
		public bool          gotoGroupWarsPage;

		private void OnEnable()
		{
			if (!Models.user.hasGroup || searchPage.result.gameObject.activeSelf)
			{
				ShowSearch();
			}
			else
			{
				ShowMyGroup(gotoGroupWarsPage);
			}
		}

		public void ShowMyGroup(bool showGroupWarsPage = false)
		{
			searchPage.SetActive(false);
			createPage.SetActive(false);

			myGroupPage.Show(showGroupWarsPage);

			if (showGroupWarsPage) {
				// gotoGroupWarsPage is a one-shot request and is cleared once used, so the next
				// enable opens the normal group page.
				gotoGroupWarsPage = false;
			}
		}

		private void ShowSearch()
		{
			myGroupPage.SetActive(false);
			createPage.SetActive(false);
			searchPage.SetActive(true);
		}

		public void ShowGroup(IGroupProfileable group)
		{
			searchPage.ShowGroup(group);
		}

		public void OnShowSearchClick()
		{
			scene.audio.Sound.BUTTON.Play();
			ShowSearch();
		}

		public void OnShowCreateClick()
		{
			scene.audio.Sound.BUTTON.Play();
			if (Models.user.CanCreateGroup()) {
				myGroupPage.SetActive(false);
				searchPage.SetActive(false);
				createPage.SetActive(true);

			} else {
				// Users who can't create a group only get a feedback message, and the current page
				// stays.
				Feedback.AddFeedbackMessage(Models.i18n.Get("tutorial.step.groupNoTelegraph")).Show();
			}
		}

		public void OnShowMyGroupClick(bool showGroupWarsPage = false)
		{
			scene.audio.Sound.BUTTON.Play();
			ShowMyGroup(showGroupWarsPage);
		}
	}
}
