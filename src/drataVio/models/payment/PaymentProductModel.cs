/*
 * Describes shop products: a base coin product, a variant that bundles bag items, and a collection
 * variant that pays coins over time after purchase. Bag items format their own localized summary.
 * The collection variant works out days left and whether a collection is due from server time.
 */
using System;

namespace drataVio.models.payment
{
    public class PaymentProductWithBagsModel : PaymentProductModel
    {
        public int bagNum;
        public PaymentBagProductModel[] products;
    }

    public class PaymentBagProductModel
    {
        public int amount;
        public string clazz;
        public string type;

        public string ToLocalizedString()
        {
            string product = string.Empty;
            string imgTitle = string.Empty;
            
            // Each known class picks its own pair of translation keys. Any other class leaves both
            // texts empty.
            if (this.clazz == "booster") {
                product = Models.i18n.Get("booster");
                imgTitle = Models.i18n.Get("booster_" + this.type + "_title");
            }
            else if (this.clazz == "durationItem")
            {
                product = Models.i18n.Get("durationItem");
                imgTitle = Models.i18n.Get("shop_items_duration_title_" + this.type);
            }
            else if (this.clazz == "premiumItem")
            {
                product = Models.i18n.Get("premiumItem");
                imgTitle = Models.i18n.Get("shop_items_premium_title_" + this.type);
            }
            // For example amount 5 with class "booster" gives "5 x <booster text>: <title text>",
            // while an unknown class gives "5 x : ".
            return string.Format("{0} x {1}: {2}", this.amount, product, imgTitle);
        }
    }

    public class PaymentProductModel
    {
        public string productID;
        public string iconID;
        public int coins;
        public int bonus;
        public PaymentLabelType label;
        public DateTime? dtExpire;
    }

    public class PaymentProductCollectionModel : PaymentProductModel
    {
        public int duration;
        public int coinsInstant;
        public int coinsPerCollect;
        public DateTime? dtBought;
        public DateTime? dtNextCollection;

        public int GetDaysLeft()
        {
            // Duration in seconds minus the time since purchase, truncated to whole days. For
            // example 2,592,000 s bought 10.5 days ago gives 19. It is 0 when not bought, and it
            // goes negative once the duration has passed.
            return this.dtBought == null ? 0 : (int) TimeSpan.FromSeconds(this.duration).Subtract(App.ServerNow.Subtract(this.dtBought.Value)).TotalDays;
        }
        public bool IsBought()
        {
            return this.dtBought != null;
        }

        public bool IsCollectible()
        {
            // `dtNextCollection` must be set whenever `dtBought` is. The `&&` skips reading it for
            // products that were not bought.
            return this.IsBought() && this.dtNextCollection.Value <= App.ServerNow;
        }
    }
}
