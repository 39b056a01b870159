namespace drataVio.tutorial
{
	using models;

	/// <summary>
	/// Female-voiced profile step that completes itself on Init and always reports that it should
	/// show.
	/// </summary>
	public class ProfileHint : ATutorialStep
	{
		public static string stepName = "profile";

		public ProfileHint ()
		{
			name = stepName;
			useFemaleSpeaker = true;
			text = Models.i18n.Get("tutorial.step.profile");
		}

		public override bool Init()
		{
			Complete();
			return true;
		}
	}
}
