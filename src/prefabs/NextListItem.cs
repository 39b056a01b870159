/*
 * One row of the pending-jobs list, bound to a Town.NextEntry. SetData fills the icon, the class,
 * type and value texts. It then shows the countdown and completion price at once and registers a
 * per-entry TimerController timer that calls OnSecondTick until the entry's end time. Rows can be
 * reused with new data, so any old timer is deregistered before a new one is made, and also when
 * the row is disabled. Complete either opens the coin shop or runs FinishNext for the entry.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class NextListItem : MonoBehaviour
    {
        public Image _icon;
        public Sprite[] _nextListIcons;
        public Text _textClass;
        public Text _textType;
        public Text _textValue;
        public Text _textCountdown;
        public Button _buttonComplete;
        public Text _textComplete;

        private Town.NextEntry _next;
        /// <summary>
        /// Timer for the bound entry; null while none is registered.
        /// </summary>
        TimerController.Timer _timer;

        private void OnDisable()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        public void SetData(Town.NextEntry next)
        {
            _next = next;

            // Reused rows must drop the timer of their previous entry, or two entries would keep
            // writing to the same texts.
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            // Sprite index 0 is for buildings and 1 for every other class, so _nextListIcons needs
            // at least two sprites.
            _icon.sprite = _nextListIcons[GetSpriteIndex(_next)];

            _textClass.text = Models.i18n.Get("nextListClass_" + _next.clazz);

            switch (next.clazz)
            {
                case "building":
                    _textType.text = Models.i18n.Get("building." + _next.type + ".name");
                    _textValue.text = Models.i18n.Get(
                        "nextListValue_" + _next.clazz, "value", next.num.ToString());
                    break;
                case "unitBattle":
                case "unitDefense":
                    _textType.text = Models.i18n.Get("units");
                    _textValue.text = Models.i18n.Get(
                        "nextListValue_" + _next.clazz, "value", (next.num - next.completed).ToString());
                    break;
                default:
                    // An unknown class clears both texts, so a reused row keeps nothing from its
                    // previous entry.
                    _textType.text = string.Empty;
                    _textValue.text = string.Empty;
                    break;
            }

            var totalSecondsTillEnd = (_next.dtEnd - App.ServerNow).TotalSeconds;

            // Calling the tick once by hand fills the countdown and price before the timer's first
            // callback.
            OnSecondTick(totalSecondsTillEnd);

            _timer = TimerController.RegisterTimer(_next.dtEnd, OnSecondTick);
        }

        private void OnSecondTick(double totalSecondsTillEnd)
        {
            // The completion price is fetched again on every tick. Texts are reassigned only when
            // they differ.
            var completeText = Models.i18n.Get("nextListComplete", "price", _next.GetCompletionCoins());
            if (completeText != _textComplete.text) _textComplete.text = completeText;

            var remaining = Utilities.FormatTime(totalSecondsTillEnd);

            if (remaining != _textCountdown.text) _textCountdown.text = remaining;
        }

        public void Complete()
        {
            // With fewer coins than the price, the coin shop opens instead of running the action.
            if (Models.user.coin < _next.GetCompletionCoins())
            {
                scene.ui.UiController.overlay.ShowCoinShop(true);
            }
            else if (Models.town.next.ContainsKey(_next.nextID))
            {
                new FinishNext(new ActionButton(_buttonComplete), _next.nextID).Run();
            }
        }

        public int GetSpriteIndex(Town.NextEntry next)
        {
            return next.clazz == "building" ? 0 : 1;
        }
    }
}
