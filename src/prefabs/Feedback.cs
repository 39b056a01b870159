/*
 * Static shortcuts that forward each call to the feedback controller on App.instance. They only
 * work after App's Awake has set the instance, and they pass return values through unchanged.
 */
using System;
using drataVio;
using drataVio.tutorial;

namespace prefabs
{
    public static class Feedback
    {
        public static void Show() 
        { 
            App.instance.feedback.Show();
        }

        public static void Next()
        {
            App.instance.feedback.Next();
        }

        public static FeedbackController AddFeedbackMessage(string message, Action callback = null)
        {
            return App.instance.feedback.AddFeedbackMessage(message, callback);
        }

        public static void DiscardBattleReport(int battleID)
        {
            App.instance.feedback.DiscardBattleReport(battleID);
        }

        public static FeedbackController AddTutorialStep(ATutorialStep step)
        {
            return App.instance.feedback.AddTutorialStep(step);
        }
    }
}
