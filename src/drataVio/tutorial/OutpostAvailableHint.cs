namespace drataVio.tutorial
{
	using System.Linq;
	using models;

	public class OutpostAvailableHint : ATutorialStep
	{
		public static string stepName = "outpostAvailable";

		public OutpostAvailableHint()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.outpostAvailable");
		}

		public override bool Init()
		{
			// Shows once the user's iteration exceeds the smallest configured outpost ID: with a
			// smallest ID of 3, iteration 3 returns false uncompleted and iteration 4 completes.
			if (Models.user.iteration <= Models.con.outposts.Min(x => x.Value.outpostID))
				return false;

			Complete();
			return true;
		}
	}
}
