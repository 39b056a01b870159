/*
 * Female-voiced avatar step that marks itself completed as soon as Init runs and always reports
 * that it should show.
 */
namespace drataVio.tutorial
{
    using models;

    public class AvatarHint : ATutorialStep
    {
        public static string stepName = "avatar";

        public AvatarHint()
        {
            name = stepName;
            useFemaleSpeaker = true;
            text = Models.i18n.Get("tutorial.step.avatar");
        }

        public override bool Init()
        {
            Complete();
            return true;
        }
    }
}
