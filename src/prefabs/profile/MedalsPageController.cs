/*
 * Builds the full medal page once with ids 0 to 24. Each medal is marked unlocked when its id is
 * below the user's iteration, both on Awake and on every user refresh.
 */
using drataVio.core;
using drataVio.models;

namespace prefabs.profile
{
	public class MedalsPageController : UnityEngine.MonoBehaviour, IProfilePage
	{
		public ProfilePagesController _parent;

		public UnityEngine.GameObject medalsContainer;
		public Medal medalPrefab;

		private System.Collections.Generic.List<Medal> _medals;

		/// <summary>
		/// _parent.user must be set before Awake, which reads it through RefreshMedals.
		/// </summary>
		private void Awake()
		{
			_medals = new System.Collections.Generic.List<Medal>();

			// The inclusive bound gives 25 medals.
			for (var i = 0; i <= 24; i++)
			{
				var medal = medalsContainer.AddInstance<Medal>(medalPrefab);
				medal.SetData(i);
				_medals.Add(medal);
			}

			RefreshMedals();
		}

		public void RefreshUser()
		{
			RefreshMedals();
		}

		public void RefreshGroup()
		{
		}

		private void RefreshMedals()
		{
			foreach (var medal in _medals)
			{
				// E.g. iteration 3 unlocks ids 0, 1 and 2.
				medal.Unlocked(medal.medalID < _parent.user.iteration);
			}
		}

		public void OnBackButtonClick()
		{
			scene.audio.Sound.BUTTON.Play();
			_parent.ShowProfile();
		}
	}
}
