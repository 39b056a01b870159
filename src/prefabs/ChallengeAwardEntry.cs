/*
 * Shows one challenge reward: an icon looked up by reward type and a shortened amount, where -1 is
 * shown as "?".
 */
using drataVio.core;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ChallengeAwardEntry : MonoBehaviour
    {
        public Image iconImage;
        public Text amountText;

        public void SetData(string type, int amount)
        {
            amountText.text = amount == -1 ? "?" : Utilities.ShortNum(amount, false);
            iconImage.sprite = ResourceHolder.rewardImagesNamed[type];
        }
    }
}
