/*
 * Duration badge for collection products, hidden for all other products. Once bought, it shows the
 * days left in a horizontal layout; before purchase, it shows the total length in days in a
 * vertical layout.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.models;
using drataVio.models.payment;
using evbetia.core.payment;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
    public class ShopItemCoinsDuration : MonoBehaviour {
        public GameObject verticalContainer;
        public Text verticalText;
        public Text verticalLabel;

        public GameObject horizontalContainer;
        public Text horizontalText;
        public Text horizontalLabel;

        public void SetData(ISealPaymentProductModel product) {
            if (!product.IsCollectionProduct()) {
                gameObject.SetActive(false);
                return;
            }

            var model = product.GetCollectionProduct();
            // Only one of the two containers is active at a time; each branch turns the other one
            // off first.
            if (model.dtBought != null) {
                // item bought
                verticalContainer.SetActive(false);
                horizontalContainer.SetActive(true);

                horizontalText.text = model.GetDaysLeft().ToString("N0");
                horizontalLabel.text = Models.i18n.Get("daysLeft").ToUpper();
            }
            else {
                // item not bought
                horizontalContainer.SetActive(false);
                verticalContainer.SetActive(true);

                // duration is in seconds, so 2592000 gives TotalDays 30 and the text "30".
                verticalText.text = TimeSpan.FromSeconds(model.duration).TotalDays.ToString("N0");
                verticalLabel.text = Models.i18n.Get("days").ToUpper();
            }

            gameObject.SetActive(true);
        }
    }
}
