namespace drataVio.tutorial
{
	using models;

	/// <summary>
	/// Outpost menu step that completes itself on Init and always reports that it should show.
	/// </summary>
	public class OutpostHint : ATutorialStep
	{
		public static string stepName = "outpostMenu";

		public OutpostHint ()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.outpostMenu");
		}

		public override bool Init()
		{
			Complete();
			return true;
		}
	}
}
