/*
 * One reward line on the liberation screen: an amount of zero hides the item, and any other amount
 * is shown with thousands separators.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class LiberationRewardItem : MonoBehaviour
    {

        public Text amount;
        public string type;

        public void Init(int newAmount)
        {
            if (newAmount == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            amount.text = newAmount.ToString("N0");
            gameObject.SetActive(true);
        }
    }
}
