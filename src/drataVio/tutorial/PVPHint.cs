namespace drataVio.tutorial
{
	using models;

	/// <summary>
	/// PvP step that is shown and completed only once the user has at least one rank point.
	/// </summary>
	public class PVPHint : ATutorialStep
	{
		public static string stepName = "pvp";

		public PVPHint ()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.pvp");
		}

		public override bool Init()
		{
			if (Models.user.rankPoints < 1)
				return false;

			Complete ();
			return true;
		}
	}
}
