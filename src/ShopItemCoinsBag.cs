/*
 * Shows the bag badge on a coin product; it is hidden for products that are not bags and for bags
 * whose count is zero.
 */
using drataVio;
using evbetia.core;
using evbetia.core.payment;
using drataVio.models.payment;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCoinsBag : MonoBehaviour {
    public GameObject bagSingle;
    public GameObject bagMulti;

    public Text valueText;

    public void SetData(ISealPaymentProductModel product) {
        if (!product.IsBagProduct()) {
            gameObject.SetActive(false);
            return;
        }
        
        var model = product.GetBagProduct();

        if (model.bagNum == 0) {
            gameObject.SetActive(false);
            return;
        }

        // A bag count of 3 reads "+ 3X". Counts above 1 show the multi image and a count of
        // exactly 1 shows the single one.
        valueText.text = string.Format("+ {0}X", model.bagNum);

        bagMulti.SetActive(model.bagNum > 1);
        bagSingle.SetActive(model.bagNum == 1);

        gameObject.SetActive(true);
    }
}
