/*
 * Steps one logo layer through a sprite bundle, treating its keys as running from 1 to the
 * bundle's count. After each click it tells the parent builder, so the preview is redrawn.
 */
namespace prefabs
{
	using UnityEngine;
	using UnityEngine.UI;

	using scene;

	public class LogoLayerSelector : MonoBehaviour
	{
		public Image imgLogo;

		public int active
		{
			get { return _active; }
		}

		private LogoBuilderPage                  _parent;
		private ResourceHolder.Bundle<int, Sprite> _bundle;
		private int                                _active = 1;
		private int                                _limit;

		public void Init(LogoBuilderPage parent, ResourceHolder.Bundle<int, Sprite> bundle)
		{
			_parent = parent;
			_bundle = bundle;
			_limit = bundle.Count;
		}

		public void SetActive(int active)
		{
			_active = active;
			Refresh();
		}

		private void Refresh()
		{
			imgLogo.sprite = _bundle[_active];
		}

		public void OnShowNextClick()
		{
			// Indexes wrap around: with 27 sprites, next from 27 gives 1, and previous from 1
			// gives 27.
			_active = (_active >= _limit ? 1 : _active + 1);
			Refresh();
			_parent.OnLayerUpdated();
		}

		public void OnShowPreviousClick()
		{
			_active = (_active <= 1 ? _limit : _active - 1);
			Refresh();
			_parent.OnLayerUpdated();
		}
	}
}
