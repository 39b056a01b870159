/*
 * Renders one row of the transport history list. SetData caches the entry's result and ware type,
 * then sets the result icon, signed amount, ware icon, message, date and outpost image. The result
 * string chooses the icon, color, sign and message key. TransportScroller is the infinite scroller
 * typed to these entries.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class TransportEntry : InfiniteScroller<GetTransports.TransportEntry>.Entry
    {
        public Image resultIcon;
        public Text resultText;
        public Text amount;
        public Image wareIcon;
        public Text dt;
        public Image stateIcon;

        public Sprite returnIcon;
        public Sprite razziaIcon;
        public Sprite patrolIcon;
        public Sprite blockIcon;
        public Sprite robberyIcon;

        private static readonly Color _successColor = new Color32(235, 235, 235, 255);
        private static readonly Color _failureColor = new Color32(195, 95, 95, 255);
        
        private static readonly Quaternion _rotated = Quaternion.Euler(0, 180, 0);
        private static readonly Quaternion _nonRotated = Quaternion.identity;

        private GetTransports.TransportEntry _data;
        private string _result;
        private string _type;

        public override void SetData(GetTransports.TransportEntry data)
        {
            _data = data;
            _result = _data.result;
            _type = _data.wareType;
            SetResultIcon();
            SetAmount();
            SetWareIcon();
            SetMessage();
            SetDate();
            SetStateIcon();
        }

        private void SetResultIcon()
        {
            // Arrival and unload use building icons keyed by the ware type plus "Transport" or
            // "Depot". Any result not listed here, other than patrol, falls back to the razzia
            // icon.
            if (_result == "arrival") {
                resultIcon.sprite = scene.ResourceHolder.buildingIconsNamed[_type + "Transport"];
            }
            else if (_result == "unload") {
                resultIcon.sprite = scene.ResourceHolder.buildingIconsNamed[_type + "Depot"];
            }
            else if (_result == "return") {
                resultIcon.sprite = returnIcon;
            }
            else if(_result == "block" || _result == "unblock") {
                resultIcon.sprite = blockIcon;
            }
            else if(_result == "robbery") {
                resultIcon.sprite = robberyIcon;
            }
            else {
                resultIcon.sprite = _result == "patrol" ? patrolIcon : razziaIcon;
            }

            // Arrival and return icons are mirrored by a 180° turn around Y. Every other result is
            // set back to identity, so both cases are assigned on every call.
            resultIcon.transform.rotation = _result == "arrival" || _result == "return" ? _rotated : _nonRotated;
        }

        private void SetAmount()
        {
            // Losses are drawn red. A block is red but gets no minus sign, while a robbery of 50
            // shows "-50".
            amount.color = _result == "razzia" 
                        || _result == "patrol"
                        || _result == "block"
                        || _result == "robbery" 
                                ? _failureColor : _successColor;

            amount.text = (_result == "razzia" 
                        || _result == "patrol"
                        || _result == "robbery" 
                            ? "-" 
                            : string.Empty) 
                        + _data.amount 
                            ;
        }

        private void SetMessage()
        {
            resultText.text = Models.i18n.Get("outpost.list.result."+_result);
        }

        private void SetDate()
        {
            // The entry time is converted to local time before it is phrased naturally.
            dt.text = Utilities.GetNaturalTime(_data.dt.ToLocalTime());
        }

        private void SetWareIcon()
        {
            wareIcon.sprite = ResourceHolder.resourcesNamed[_type];
        }

        private void SetStateIcon()
        {
            // Razzia rows use map image 0. Other rows use the outpost of the ware's current
            // transport in the map model, not an outpost stored in the entry.
            if(_result == "razzia") {
                stateIcon.sprite = ResourceHolder.mapImagesNamed[0];
            }
            else {
                stateIcon.sprite = ResourceHolder.mapImagesNamed[Models.map.transports[_type].outpostID];
            }
        }
    }

    public class TransportScroller : InfiniteScroller<GetTransports.TransportEntry> {}
}
