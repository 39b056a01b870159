/*
 * Lists the purchasable coin packs and selects one when the page opens. The list is rebuilt only
 * when a Payment change event fires while the page is enabled. Refresh then asks the payment
 * controller for products and, once they arrive, marks the pool, adds one pooled item per product
 * and trims it. OnEnable subscribes and then preselects from whatever items the pool holds at that
 * moment.
 */
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.payment;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ShopPageCoins : MonoBehaviour {
        public ShopItemCoins itemPrefab;
        public LayoutGroup   itemContainer;
        
        private GOPool<ShopItemCoins> _shopItemPool;
        
        void Awake() {
            _shopItemPool = GOPool.Create<ShopItemCoins>(itemPrefab);
        }
        
        void OnEnable() {
            ChangeEventSource<Payment>.Changed += Refresh;
            PreSelectOneItem();
        }

        void OnDisable(){
            ChangeEventSource<Payment>.Changed -= Refresh;
        }
        
        void Refresh() {
            GameController.instance.payment.GetProducts().Done(allPurchasableItems => {
                _shopItemPool.Mark();
                foreach(var item in allPurchasableItems) {
                    _shopItemPool.AddTo(itemContainer).SetData(item);
                }
                _shopItemPool.Trim();
            });
        }
        
        /// <summary>
        /// Nothing changes if an item is already selected or the pool is empty. Otherwise the first
        /// item labelled Expire wins, then the first Hot one, then the first Famous one, and
        /// finally the first item if none carries those labels.
        /// </summary>
        private void PreSelectOneItem() {
            if (_shopItemPool.Any(i => i.IsSelected()) || _shopItemPool.Count == 0) return;
            foreach (var item in _shopItemPool.ToList()) {
                if (item.GetModel().GetPaymentLabelType() == PaymentLabelType.Expire) {
                    item.OnClick();
                    return;
                }
            }
            foreach (var item in _shopItemPool.ToList()) {
                if (item.GetModel().GetPaymentLabelType() == PaymentLabelType.Hot) {
                    item.OnClick();
                    return;
                }
            }
            foreach (var item in _shopItemPool.ToList()) {
                if (item.GetModel().GetPaymentLabelType() == PaymentLabelType.Famous) {
                    item.OnClick();
                    return;
                }
            }
            _shopItemPool.First().OnClick();
        }
    }
}
