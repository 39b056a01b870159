/// <summary>
/// Shopping hint.
/// </summary>
namespace drataVio.tutorial
{
    using models;

    /// <summary>
    /// Keeps the base Init, which returns true without completing; its text comes from the
    /// tutorial.step.shopView key.
    /// </summary>
    public class ShopHint : ATutorialStep
    {
        public static string stepName = "shop";

        public ShopHint()
        {
            name = stepName;
            text = Models.i18n.Get("tutorial.step.shopView");
        }
    }
}
