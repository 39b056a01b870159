/*
 * Fills the popup for an expired duration item with a localized title, message and the item's
 * icon. It then activates the object, which plays the feedback sound in OnEnable.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using prefabs;
using scene;

using drataVio.core.serverEvent;
using drataVio.models;
using Models = drataVio.models.Models;


namespace prefabs
{
    public sealed class DurationItemExpiredFeedback : AbstractFeedback<DurationItemExpiredEvent>
    {
        public Image itemIcon;
        public Text titleText;
        public Text textText;

        private void OnEnable()
        {
            scene.audio.Sound.FEEDBACK.Play();
        }

        public override AbstractFeedback InitFromEvent(DurationItemExpiredEvent e)
        {
            SetData(e.type, e.dtEnd);
            return this;
        }
        
        private void SetData(string type, DateTime dtEnd)
        {
            // The item name comes from a key built by appending the type, e.g. type x gives
            // shop_items_duration_title_x, and it is bolded before being put into the header.
            titleText.text = Models.i18n.Get("durationItemExpired.header", "type", Models.i18n.Get("shop_items_duration_title_"+type).Bold());
            // "g" gives the short date and time of the current culture.
            textText.text = Models.i18n.Get("durationItemExpired.message", "dtEnd", dtEnd.ToString("g"));
            itemIcon.sprite = ResourceHolder.durationIconsNamed [type];

            gameObject.SetActive(true);
        }
    }
}
