/*
 * Builds a group logo from three layer selectors and mirrors the choice in a preview. A logo is a
 * string of layer indexes in the form "background.middle.foreground", such as "2.1.15". SetImage
 * parses that format, and GetCurrentImage writes it back.
 */
namespace prefabs
{
	using System;

	using drataVio.models;

	public class LogoBuilderPage : Page
	{
		public SimpleLogo         preview;
		public LogoLayerSelector  background;
		public LogoLayerSelector  foreground;
		public LogoLayerSelector  middle;

		private bool _init;

		private void Awake()
		{
			Init();
		}

		private void Init()
		{
			// The guard lets SetImage initialize the selectors even if it runs before Awake.
			if (_init) return;

			background.Init(this, scene.ResourceHolder.logoGroupBackgroundNamed);
			middle.    Init(this, scene.ResourceHolder.logoGroupMiddleNamed);
			foreground.Init(this, scene.ResourceHolder.logoGroupForegroundNamed);

			_init = true;
		}

		public override string GetTitle()
		{
			return Models.i18n.Get("profile.editLogo");

		}

		public void SetImage(string imageString)
		{
			Init();
			try
			{
				var parsed = imageString.Split('.');
				background.SetActive(int.Parse(parsed[0]));
				middle.    SetActive(int.Parse(parsed[1]));
				foreground.SetActive(int.Parse(parsed[2]));
			}
			catch (Exception e)
			{
				// A malformed string, such as one with fewer than three parts, is rethrown with
				// the input in the message, and the preview update below is skipped.
				throw new ArgumentException("cannot parse '" + imageString + "' - " + e.Message, e);
			}

			OnLayerUpdated();
		}

		public string GetCurrentImage()
		{
			return background.active + "." + middle.active + "." + foreground.active;
		}

		public void OnLayerUpdated()
		{
			preview.SetData(background.active, middle.active, foreground.active);
		}
	}
}
