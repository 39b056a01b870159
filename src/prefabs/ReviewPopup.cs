/*
 * Popup that asks the player for an opinion. One answer leads to a review page that opens the app
 * store, and the other leads to a feedback form sent to the server. Deactivating the popup
 * destroys it, so each instance is used only once.
 */
using drataVio.core.actions;
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.models;

namespace prefabs
{
    public class ReviewPopup : MonoBehaviour
    {
        public GameObject initialPage;
        public GameObject reviewPage;
        public Button submitReview;
        public Button cancelReview;

        public GameObject feedbackPage;
        public InputField feedback;
        public Button submitFeedback;
        public Button cancelFeedback;

        void OnEnable()
        {
            // Each time the popup is shown it starts on the initial page, with the other two pages
            // hidden.
            initialPage.SetActive( true );
            reviewPage.SetActive( false );
            feedbackPage.SetActive( false );
        }

        void OnDisable()
        {
            // Because of this destroy, every close button removes the popup for good.
            Destroy( gameObject );
        }

        public void OnOkButtonClick()
        {
            initialPage.SetActive( false );
            feedbackPage.SetActive( true );
        }

        public void OnGreatButtonClick()
        {
            initialPage.SetActive( false );
            reviewPage.SetActive( true );
        }

        public void OnCancelReviewButtonClick()
        {
            gameObject.SetActive( false );
        }

        public void OnCancelFeedbackButtonClick()
        {
            gameObject.SetActive( false );
        }

        public void OnReviewButtonClick()
        {
            App.OpenStore();
            gameObject.SetActive( false );
        }

        public void OnSubmitFeedbackClick()
        {
            var message = feedback.text.Trim();

            // Feedback made only of whitespace trims to empty and is rejected with an error
            // dialog.
            if( string.IsNullOrEmpty( message ) )
            {
                Dialog.Error( Models.i18n.Get( "review.feedback.length" ) );
                return;
            }

            // The popup closes only after the submission returns a result.
            new SubmitReviewFeedback( new ActionButton( submitFeedback ), message ).Run(
                r =>
                {
                    gameObject.SetActive( false );
                } );
        }
    }
}
