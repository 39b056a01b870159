/// <summary>
/// Group without telegraph hint.
/// </summary>
namespace drataVio.tutorial
{
    using models;

    public class GroupNoTelegraphHint : ATutorialStep
    {
        public static string stepName = "groupNoTelegraph";

        public GroupNoTelegraphHint()
        {
            name = stepName;
            text = Models.i18n.Get("tutorial.step.groupNoTelegraph");
        }

        /// <summary>
        /// Marks the step completed whether or not it shows, and returns true only when the
        /// telegraph level is not above zero, e.g. level 0 shows and level 1 does not.
        /// </summary>
        public override bool Init()
        {
            if (Models.town.buildings["telegraph"].level > 0)
            {
                Complete();
                return false;
            }
            Complete();
            return true;
        }
    }
}
