namespace drataVio.tutorial
{
	using models;

	public class TrainingHint : ATutorialStep
	{
		public static string stepName = "training";

		public TrainingHint ()
		{
			name = stepName;
			text = Models.i18n.Get ("tutorial.step.training");
		}

		/// <summary>
		/// Returns false uncompleted while the shooting range level is exactly zero; any other
		/// level completes and shows.
		/// </summary>
		public override bool Init()
		{
			if (Models.town.buildings["shootingrange"].level == 0)
				return false;

			Complete();
			return true;
		}
	}
}
