/*
 * Serialized view fields of one coin product row, plus the productID that
 * PaymentPopupPage.AddProduct assigns and uses as its dictionary key.
 */
using drataVio.core;
using drataVio.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class PaymentProduct : MonoBehaviour
    {
        // UI Fields
        public Text         valueCoinGain;
        public Text         valueCoinInfo;
        public Text         valuePrice;
        public Text         valueDiscount;
        public Text         valueDiscountInfo;

        public GameObject   hotView;
        public GameObject   discountView;

        public Sprite[]     coinStacks;
        public Image        imgCoinStack;   

        // DATA Fields
        public string       productID;
    }
}
