/// <summary>
/// Energy hint.
/// </summary>
namespace drataVio.tutorial
{
    using models;

    public class EnergyHint : ATutorialStep
    {
        public static string stepName = "energy";

        public EnergyHint()
        {
            name = stepName;
            text = Models.i18n.Get("tutorial.step.energy");
        }

        /// <summary>
        /// Shows only when the energy level is below 1.0; at 1.0 or more it returns false without
        /// marking completion, so a later call can still show it.
        /// </summary>
        public override bool Init()
        {
            if (Models.town.GetEnergyLevel() >= 1.0f)
                return false;
            
            Complete();
            return true;
        }
    }
}
