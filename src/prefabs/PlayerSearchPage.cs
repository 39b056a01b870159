/*
 * A tab page that searches users by name and shows the results in a paging scroller. Search trims
 * the input, shows the loading hint, and runs SearchUsers from offset 0 with the search button as
 * its action button. The callback records the term as the last search and shows either the results
 * or a no-data hint. The search button is enabled only while the trimmed input is no longer than
 * the maximum user name length.
 */
using UnityEngine;
using UnityEngine.UI;
using scene.audio;
using drataVio.models.profiles;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;

namespace prefabs {
    public class PlayerSearchPage : TabPage
    {
        public InputField searchInput;
        public Button searchButton;
        public PlayerSearchScroller playerSearchScroller;
        public GameObject loadingHint;
        public GameObject noData;

        private string _lastSearchTerm;

        public override string GetTitle()
        {
            return Models.i18n.Get("playerSearch");
        }

        private void OnEnable()
        {
            // A search runs on the first enable, or when the field no longer matches the last
            // answered search. In that case the field is cleared and an empty-term search runs;
            // otherwise the previous results stay.
            if (_lastSearchTerm == null || searchInput.text.Trim() != _lastSearchTerm)
            {
                searchInput.text = string.Empty;
                Search();
            }
        }

        public void OnSearchInputValueChanged()
        {
            var text = searchInput.text.Trim();
            searchButton.interactable = text.Length <= User.MAX_USERNAME_LENGTH;
        }

        public void OnSearchInputEndEdit()
        {
            // End-edit also fires when the field loses focus, so the search runs only when the
            // last typed input ends in a newline.
            if (Input.inputString.EndsWith("\n"))
            {
                OnStartSearchClick();
            }
        }

        public void OnStartSearchClick()
        {
            if (!searchButton.interactable)
            {
                return;
            }
            Sound.BUTTON.Play();
            Search();
        }

        private void Search()
        {
            var searchTerm = searchInput.text.Trim();
            loadingHint.SetActive(true);
            noData.SetActive(false);
            playerSearchScroller.SetActive(false);
            new SearchUsers(new ActionButton(searchButton), searchTerm, 0).Run(result =>
           {
               // Recorded only when results arrive, so OnEnable treats a search that was never
               // answered as not done.
               _lastSearchTerm = searchTerm;
               loadingHint.SetActive(false);
               if (result.users.Length == 0)
               {
                   noData.SetActive(true);
               }
               else
               {
                   // The term is passed with the results so the scroller can request further pages
                   // for it.
                   playerSearchScroller.SetData(result.users, searchTerm);
                   playerSearchScroller.SetActive(true);
               }
           });
        }
    }
}
