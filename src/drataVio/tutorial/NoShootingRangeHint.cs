/// <summary>
/// No shooting range hint.
/// </summary>
namespace drataVio.tutorial
{
    using models;

    public class NoShootingRangeHint : ATutorialStep
    {
        public static string stepName = "noShootingRange";

        public NoShootingRangeHint()
        {
            name = stepName;
            text = Models.i18n.Get("tutorial.step.noShootingRange");
        }

        /// <summary>
        /// Always marks the step completed, and returns true only when the shooting range level is
        /// zero or below; at level 2, for example, it completes silently and returns false.
        /// </summary>
        public override bool Init()
        {
            if (Models.town.buildings["shootingrange"].level > 0)
            {
                Complete();
                return false;
            }
            Complete();
            return true;
        }
    }
}
