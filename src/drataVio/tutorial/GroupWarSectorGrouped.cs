namespace drataVio.tutorial
{
	using models;

	/// <summary>
	/// Step for players in a group: Init shows and completes it only when the user has a group.
	/// </summary>
	public class GroupWarSectorGrouped : ATutorialStep
	{
		public static string stepName = "groupWarSector.grouped";

		public GroupWarSectorGrouped ()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.groupWarSector.grouped");
		}

		public override bool Init()
		{
			if (!Models.user.hasGroup)
				return false;

			Complete ();
			return true;
		}
	}
}
