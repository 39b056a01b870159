/*
 * Group search page that runs SearchGroup for the trimmed input and shows a loading hint, then
 * either a no-results hint or the paged result list. On enable it sets the my-group and create
 * buttons by whether the user has a group. It also resets to an empty search unless the input
 * still matches the last completed search.
 */
namespace prefabs
{
	using drataVio.core;
	using UnityEngine;
	using UnityEngine.UI;

	using drataVio.core.actions;
	using drataVio.models;
	using SearchResult = drataVio.core.actions.SearchGroup.Result;
	using drataVio.models.profiles;

	public class SearchPage : FullscreenWindow
	{
		public Button            myGroup;
		public Button            createGroup;
		public GroupListScroller groupListScroller;
		public GameObject        loadingHint;
		public GameObject        noDataHint;
		public SearchResultGroup result;

		public InputField searchInput;
		public Button     searchButton;

		private string _lastSearchTerm;

		private void OnEnable()
		{
			myGroup.SetActive(Models.user.hasGroup);
			createGroup.SetActive(!Models.user.hasGroup);
			// _lastSearchTerm is only set in the search callback, so a page closed before a search
			// returns will search again when reopened.
			if (_lastSearchTerm == null || _lastSearchTerm != searchInput.text.Trim())
			{
				searchInput.text = string.Empty;
				Search();
			}
		}

		private void Search()
		{
			var searchTerm = searchInput.text.Trim();
			loadingHint.SetActive(true);
			groupListScroller.SetActive(false);
			noDataHint.SetActive(false);
			var action = new SearchGroup(new ActionButton(searchButton), 
			                             searchTerm);
			
			action.Run(delegate (SearchResult result)
			{
				
				_lastSearchTerm = searchTerm;
				loadingHint.SetActive(false);
				if (result.groups.Length == 0)
				{
					noDataHint.SetActive(true);
				}
				else
				{
					groupListScroller.SetData(result.groups, searchTerm);
					groupListScroller.SetActive(true);

				}
			});
		}

		public void OnSearchInputValueChanged()
		{
			var searchTerm = searchInput.text.Trim();
			// A term longer than the maximum group name length disables the button, and
			// OnStartSearchClick checks that state.
			searchButton.interactable = searchTerm.Length <= Group.MAX_NAME_LENGTH;
		}

		public void OnSearchInputEndEdit()
		{
			// Ending an edit only starts a search when this frame's typed input ends with a
			// newline, and not when focus is simply lost.
			if (Input.inputString.EndsWith("\n"))
			{
				OnStartSearchClick();
			}
		}

		public void OnStartSearchClick()
		{
			if (!searchButton.interactable) return;

			scene.audio.Sound.BUTTON.Play();
			Search();
		}

		public void ShowGroup(IGroupProfileable group)
		{
			result.DisplayGroup(group);
		}

		public void OnHideResultClick()
		{
			scene.audio.Sound.BUTTON.Play();
			result.SetActive(false);
		}
	}
}
