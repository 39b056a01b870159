/*
 * Shows one decoration ware for a visited user: its name, price and image, plus either a buy
 * button or a countdown while the user's visit entry for this ware has an end time. Init registers
 * a listener on user and ware model changes. OnModelChanged then recomputes the coins needed and
 * switches between buy and countdown, keeping at most one countdown timer. Buying goes through a
 * coin confirmation when resources are short and straight to the purchase otherwise; both paths
 * feed the returned user back into this view and the town. OnDisable drops the listener and the
 * timer.
 */
using System;
using UnityEngine;
using drataVio;
using drataVio.models;
using TownDecoration = drataVio.models.Constants.TownDecoration;
using drataVio.models.types;
using drataVio.models.profiles;
using drataVio.core;
using drataVio.core.actions;
using Timer = drataVio.core.TimerController.Timer;
using scene;
using scene.audio;

namespace prefabs
{

    public class VisitDecorationWare : MonoBehaviour
    {
        private static readonly Color _defaultColor = new Color32(235, 235, 235, 255);
        /// <summary>
        /// Colour for the price when resources are short and coins would be spent.
        /// </summary>
        private static readonly Color _warningColor = new Color32(195, 95, 95, 255);

        public GameObject buyWareContainer;
        public GameObject countdownContainer;
        public UnityEngine.UI.Image image;
        public UnityEngine.UI.Text headline;
        public UnityEngine.UI.Text price;
        public UpgradeButton2 btnBuy;
        public UnityEngine.UI.Text countdownText;

        private IUserProfileable _user;
        private TownDecoration _decoration;
        private string _wareType;
        /// <summary>
        /// Coins needed to make up the missing resources, as of the last model change; 0 means the
        /// price is covered.
        /// </summary>
        private int _coinsNeeded;
        private Timer _timer;

        public void Init(IUserProfileable user, TownDecoration decoration, string wareType)
        {
            _user = user;
            _decoration = decoration;
            _wareType = wareType;
            headline.text = Models.i18n.Get("decorationWare.buy.headline." + _wareType);
            price.text = decoration.wares[_wareType].ToString();
            image.sprite = ResourceHolder.decorationWareImagesNamed[_wareType];
            // This registration is undone only in OnDisable.
            Models.AddListener(Models.Types.user | Models.Types.wares, OnModelChanged);
        }

        void OnDisable()
        {
            Models.RemoveListener(OnModelChanged);
            RemoveTimer();
        }

        void OnModelChanged()
        {
            // Dropping the old timer first keeps a single countdown, even when the model changes
            // repeatedly.
            RemoveTimer();
            _coinsNeeded = BuyAndStart.GetCoinsForCost(new Ware(_decoration.wares[_wareType]));
            price.color = _coinsNeeded > 0 ? _warningColor : _defaultColor;
            DateTime until;
            // An entry in townVisits for this ware type means a visit is running until the stored
            // time.
            if (_user.townVisits.TryGetValue(_wareType, out until))
            {
                buyWareContainer.SetActive(false);
                countdownContainer.SetActive(true);
                _timer = TimerController.RegisterTimer(until, OnSecondTick);
                // The text is set at once from server time rather than waiting for the first tick.
                countdownText.text = Models.i18n.Get("decorationWare.countdown", "countdown", Utilities.FormatTime((until - App.ServerNow).TotalSeconds));
            }
            else
            {
                buyWareContainer.SetActive(true);
                countdownContainer.SetActive(false);
            }
        }

        void OnSecondTick(double remaining)
        {
            countdownText.text = Models.i18n.Get("decorationWare.countdown", "countdown", Utilities.FormatTime(remaining));
        }

        void RemoveTimer()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        public void OnBuyButtonClicked()
        {
            Sound.BUTTON.Play();
            string title = Models.i18n.Get("buyAndStart.visit.title");
            string message = string.Empty;
            if (_coinsNeeded > 0)
            {
                // Missing resources are the price minus current money, e.g. 500 - 320 = 180.
                int resourcesNeeded = _decoration.wares[_wareType] - Models.town.wares.money;
                message = Models.i18n.Get("buyAndStart.visit.resources", "num", resourcesNeeded.ToString("N0")) + " " + message;
                message = message + "\n" + Models.i18n.Get("buy.confirm.text", "price", _coinsNeeded.ToString("N0"));
                // The confirmation carries the coin cost, and the buy-and-start action calls
                // UpdateUser on success.
                Dialog.ConfirmBuy(_coinsNeeded,
                    new BuyAndStartDecorationWare(new ActionButton(btnBuy), _user.userID, _decoration.id, _wareType).SetOnSuccess(UpdateUser),
                    title,
                    message);
            }
            else
            {
                // With enough resources, the ware is bought without a confirmation.
                new BuyDecorationWare(new ActionButton(btnBuy), _user.userID, _decoration.id, _wareType).Run(UpdateUser);
            }
        }

        void UpdateUser(GetUser.Result result)
        {
            // Replaces the cached user with the result before redrawing, so the countdown reads
            // the new townVisits.
            _user = result.user;
            OnModelChanged();
            Controllers.town.UpdateOwner(result.user);
        }
    }
}
