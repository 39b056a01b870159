namespace drataVio.tutorial
{
	using models;

	/// <summary>
	/// Step for players without a group; Complete is overridden to do nothing, so this class never
	/// records it.
	/// </summary>
	public class GroupWarSectorSolo : ATutorialStep
	{
		public static string stepName = "groupWarSector.solo";

		public GroupWarSectorSolo ()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.groupWarSector.solo");
		}

		public override bool Init()
		{
			return !Models.user.hasGroup;
		}

		public override void Complete()
		{
			//Overridden to be not completed
		}
	}
}
