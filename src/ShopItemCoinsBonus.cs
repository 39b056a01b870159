/*
 * Bonus percentage badge. The text is always set, but the badge is shown only above
 * BONUS_DISPLAY_PERCENT, so a 4% bonus stays hidden and a 5% bonus appears.
 */
using drataVio;
using evbetia.core;
using evbetia.core.payment;
using drataVio.models.payment;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCoinsBonus : MonoBehaviour {
    public const int BONUS_DISPLAY_PERCENT = 4;

    public Text bonusText;

    public void SetData(ISealPaymentProductModel product) {
        bonusText.text = string.Format("{0}%", product.GetBonus());
        gameObject.SetActive(product.GetBonus() > BONUS_DISPLAY_PERCENT);
    }
}
