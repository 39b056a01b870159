/*
 * Popup that shows player details and a list of purchasable coin products. Start fills the player
 * fields once. AddProduct instantiates a PaymentProduct row under productContainer and records it
 * by product ID.
 */
using drataVio.core;
using drataVio.models;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace prefabs
{
    public class PaymentPopupPage : MonoBehaviour
    {
        // Prefab
        public GameObject productPrefab;
        // UI objects
        public GameObject productContainer;
        public Text valueUserID;
        public Text valueUsername;
        public Text valueCountry;
        public Text valueCurrency;
        public Text valueCoins;
        public Image imgFlag;

        /// <summary>
        /// Products keyed by productID. Dictionary.Add throws ArgumentException if the same ID is
        /// added twice.
        /// </summary>
        private Dictionary<string,PaymentProduct> products = new Dictionary<string, PaymentProduct>();


        void Start () {
            SetPlayerInfo ();
        }

        public void SetPlayerInfo(){
            valueUserID.text = "todo";
            valueUsername.text = "todo";
            valueCountry.text = "todo";
            valueCurrency.text = "todo";
            valueCoins.text = "todo";
        }

        public void AddProduct(string productID){
            PaymentProduct product = productContainer.AddInstance<PaymentProduct>(productPrefab);
            product.productID = productID;
            // Each added product has its hotView object switched on.
            product.hotView.SetActive (true);
            products.Add (product.productID, product);
        }
    }
}
