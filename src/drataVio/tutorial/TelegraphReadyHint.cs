/// <summary>
/// Telegraph ready hint.
/// </summary>
namespace drataVio.tutorial
{
	using models;

	public class TelegraphReadyHint : ATutorialStep
	{
		public static string stepName = "telegraphReady";

		public TelegraphReadyHint ()
		{
			name = stepName;
			text = Models.i18n.Get("tutorial.step.telegraphReady");
		}

		/// <summary>
		/// Shows and completes only when the telegraph level is above zero; otherwise it returns
		/// false without recording completion, so later calls can still show it.
		/// </summary>
		public override bool Init()
		{
            if (Models.town.buildings["telegraph"].level <= 0)
				return false;

			Complete();
			return true;
		}
	}
}
