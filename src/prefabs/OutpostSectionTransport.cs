/*
 * Drives the transport panel of the outpost page for one ware type. Refresh maps _type to depot,
 * transport and shop building keys, reads that type's Transport from the map model, and fills the
 * message, progress, direction arrows, incident overlay and action button from the transport's
 * state. While the transport is timed, SetProgress registers a timer whose ProgressTick updates
 * the countdown and the coin price in the caption, and stores the seconds in _remaining for the
 * click handler. OnButtonClick re-reads the state and starts a load, unloads into town storage
 * with a storage-full check, or asks to buy completion, mirroring the branches of AdjustButton.
 */
using System.Linq;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using static drataVio.models.Wares;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using Transport = drataVio.models.Map.Transport;

namespace prefabs
{
    public class OutpostSectionTransport : AOutpostSection
    {
        public Text transportMessage;
        public Image outpostState;
        public Text progressText;
        public Image progressBg;
        public GameObject toDistrict;
        public GameObject toOutpost;
        public Button button;
        public Text buttonCaption;
        public GameObject roadblockOverlay;
        public GameObject robberyOverlay;
        public GameObject razziaOverlay;
        public GameObject patrolOverlay;

        /// <summary>
        /// Tints for the button and progress bar. _blue and _green equal the hex colors "#01ADEF"
        /// and "#00AA3D" used for highlighted text in SetMessageText.
        /// </summary>
        private static readonly Color _gold = new Color32(222,136,0,255);
        private static readonly Color _green = new Color32(0,170,61,255);
        private static readonly Color _grey = new Color32(135,135,135,255);
        private static readonly Color _blue = new Color32(1,173,239,255);
        private static readonly Color _transparent = new Color32(255,255,255,0);

        /// <summary>
        /// Seconds left as passed to the last ProgressTick. OnButtonClick prices completion from
        /// this value, not from a fresh clock read.
        /// </summary>
        private double _remaining;

        /// <summary>
        /// The countdown for this section. Every SetProgress deregisters the previous one first, so
        /// at most one timer callback per section is registered at a time.
        /// </summary>
        private drataVio.core.TimerController.Timer _timer;

        private string _depot = null;
        private string _transport = null;
        private string _shop = null;

        public override void Refresh()
        {
            // These keys are used later to read depot stock, transport capacity and level, and the
            // shop building's name.
            _depot = WARETYPE_TO_DEPOT[_type];
            _transport = WARETYPE_TO_TRANSPORT[_type];
            _shop = WARETYPE_TO_SHOP[_type];

            Transport transport = Models.map.transports[_type];

            outpostState.sprite = ResourceHolder.mapImagesNamed[transport.outpostID];
            SetMessageText(transport);
            SetProgress(transport);
            SetDirection(transport);
            AdjustStatus(transport);
            AdjustButton(transport);
        }

        private void SetMessageText(Transport transport)
        {
            BuildingWares depot;
            // Stock in the depot, or 0 when the depot has no entry. The amount shown is the
            // smaller of stock and transport capacity: 1,200 wares with capacity 500 shows 500.
            int available = Models.wares.buildings.TryGetValue(_depot, out depot) ? depot.wares : 0;
            float capacity = Models.town.buildings[_transport].primaryEffect;
            float amount = Mathf.Min(available, capacity);
            string outpostName = Models.con.outposts[transport.outpostID].name;

            // Overwrite in case transport completed before activation
            if (transport.dtEnd != null)
            {
                amount = transport.amount;
            }

            // transport.status picks the message key. Three placeholders get colored sub-strings:
            // the ware amount, the shop building's name and the outpost's name.
            transportMessage.text = Models.i18n.Get("outpost.transport.message." + transport.status,
                "tradeWare",Models.i18n.Get("outpost.tradeWare."+_type, "num", amount.ToString("N0").Color("#01ADEF")),
                "targetBuilding",Models.i18n.Get("outpost.targetBuilding."+_type,"building",Models.town.buildings[_shop].GetName().Color("#00AA3D")),
                "state", outpostName.Color("#01ADEF"));
        }

        private void SetProgress(Transport transport)
        {
            // Dropping the old timer before anything else keeps repeated refreshes from stacking
            // tick callbacks.
            if (_timer != null) {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
            // A moving transport gets a blue bar with bold text. Otherwise the background is fully
            // transparent and the text is normal weight.
            if (transport.IsMoving()) {
                progressBg.color = _blue;
                progressText.fontStyle = FontStyle.Bold;
            } 
            else {
                progressBg.color = _transparent;
                progressText.fontStyle = FontStyle.Normal;
            }

            if (transport.IsLoading()) {
                progressText.text = Models.i18n.Get("outpost.transport.progress.maxDuration",
                    "duration", Utilities.FormatTime(Models.con.outposts[transport.outpostID].duration));
            } 
            else if (transport.IsUnloading()) {
                progressText.text = Models.i18n.Get("outpost.tradeWare."+_type, "num", transport.amount.ToString("N0"));
            } 
            else {
                // Every state other than loading or unloading is treated as timed, so dtEnd must
                // hold a value here. The first tick runs at once so the text is set before the
                // timer's first callback.
                double remaining = (transport.dtEnd.Value - App.ServerNow).TotalSeconds;
                ProgressTick(remaining);

                _timer = TimerController.RegisterTimer(transport.dtEnd.Value, ProgressTick);
            }
        }

        private void ProgressTick(double remaining)
        {
            _remaining = remaining;
            string remainingText = Utilities.FormatTime(_remaining);
            // Assigning only on change keeps each tick from re-setting unchanged text.
            if(remainingText!=progressText.text) {
                progressText.text = remainingText;
            }

            // The coin price is recomputed from the same remaining seconds, so the caption's price
            // follows the countdown.
            string buttonText = Models.i18n.Get("outpost.transport.complete","coins",BuyAndStart.GetCoinsForTime(_remaining));
            if(buttonText!=buttonCaption.text) {
                buttonCaption.text = buttonText;
            }
        }

        private void SetDirection(Transport transport)
        {
            // Each arrow follows its own predicate, so both, one or neither may be visible.
            toDistrict.SetActive(transport.IsActive());
            toOutpost.SetActive(transport.IsReturn());
        }

        private void AdjustStatus(Transport transport)
        {
            // All overlays are cleared first. Then at most one is shown, in priority order:
            // robbery, roadblock, razzia, patrol.
            robberyOverlay.SetActive(false);
            roadblockOverlay.SetActive(false);
            razziaOverlay.SetActive(false);
            patrolOverlay.SetActive(false);

            if (transport.IsOutpostBeingRobbed()) {
                robberyOverlay.SetActive(true);
            }
            else if (transport.IsBlocked()) {
                roadblockOverlay.SetActive(true);
            }
            else if (transport.HasPoliceIncident("razzia")) {
                razziaOverlay.SetActive(true);
            }
            else if (transport.HasPoliceIncident("patrol")) {
                patrolOverlay.SetActive(true);
            }
        }

        private void AdjustButton(Transport transport)
        {
            // If no branch below matches, the button keeps whatever color, caption and
            // interactable state it had before. Start is enabled only when the transport
            // building's level is above 0 and the depot holds at least one ware.
            if (transport.IsLoading()) {
                button.GetComponent<Image>().color = _green;
                buttonCaption.text = Models.i18n.Get("outpost.transport.start");
                button.interactable = Models.town.buildings[_transport].level>0 
                    && Models.wares.buildings.TryGetValue(_depot, out var depot) 
                    && depot.wares>0;
            }
            else if (transport.IsUnloading()) {
                button.GetComponent<Image>().color = _green;
                buttonCaption.text = Models.i18n.Get("outpost.transport.unload");
                button.interactable = transport.amount > 0;
            }
            else if(transport.IsOutpostBeingRobbed()) {
                button.GetComponent<Image>().color = _grey;
                buttonCaption.text = Models.i18n.Get("outpost.transport.robbed");
                button.interactable = false;
            }
            else if (transport.IsBlocked()) {
                button.GetComponent<Image>().color = _grey;
                buttonCaption.text = Models.i18n.Get("outpost.transport.blocked");
                button.interactable = false;
            }
            else if (transport.IsMoving()) {
                button.GetComponent<Image>().color = _gold;
                // Once dtEnd has passed, remaining is 0 or negative and the buy button is
                // disabled.
                double remaining = (transport.dtEnd.Value - App.ServerNow).TotalSeconds;
                buttonCaption.text = Models.i18n.Get("outpost.transport.complete","coins",BuyAndStart.GetCoinsForTime(remaining));
                button.interactable = remaining > 0;
            }
        }

        public void OnButtonClick()
        {
            // State is read from the model at click time rather than taken from the last Refresh.
            Transport transport = Models.map.transports[_type];

            if(transport.IsLoading()) {
                scene.audio.Sound.BUTTON.Play();
                new StartTransport(new ActionButton(button),_type).Run();
            }
            else if(transport.IsUnloading()) {
                int townWares = Models.town.wares[_type];
                // Unloading is refused up front when town storage is already at or above its cap.
                if(townWares >= Models.town.maxWares[_type]) {
                    Dialog.Ok(Models.i18n.Get("town.storage.full.title"),
                                Models.i18n.Get("town.storage.full.text", 
                                    "resourcename", Models.i18n.Get(_type)));
                    return;
                }
                
                // The load before unloading, kept for the partial-unload message.
                int toUnload = transport.amount;

                var action = new UnloadTransport(_type);
                // If wares remain on the transport after the callback, only part of the load fit.
                // For example, if the town held 800 of 1,000 and the transport carried 500, town
                // stock now minus 800 is 200, and the dialog reports 200 of 500.
                action.Run(success => {
                    Sound.TRANSFER_WARES.Play();
                    if(Models.map.transports[_type].amount > 0) {
                        ShowStorageFullMessage(Models.town.wares[_type] - townWares, toUnload, _type);
                    }
                });

            }
            else if (transport.IsMoving()) {
                // Uses _remaining from the last tick, and FinishTransport receives the same coin
                // count that the confirm dialog shows.
                int coins = BuyAndStart.GetCoinsForTime(_remaining);
                Dialog.ConfirmBuy(coins, new FinishTransport(new ActionButton(button), transport, coins));
            }
        }

        public void OnRoadblockIconClick()
        {
            // The callback hides the fullscreen layer and passes the page the transport sector
            // whose outpost matches this transport. LINQ First throws if no sector matches.
            Window.Show<TransportDetailsPage>("transportDetails", page => {
                Fullscreen.Hide();
                Transport transport = Models.map.transports[_type];
                page.SetData(Models.map.transportSectors.First(x => x.GetOutpostID() == transport.outpostID));
            });
        }

        public void OnRobberyIconClick()
        {
            Window.Show<OutpostDetailsPage>("outpostDetails", page => {
                Fullscreen.Hide();
                Transport transport = Models.map.transports[_type];
                page.SetData(Models.map.outpostSectors.First(x => x.GetOutpostID() == transport.outpostID));
            });
        }

        public void OnRazziaIconClick()
        {
            // The overlay is hidden immediately, and the named incident is cleared on the model's
            // transport.
            razziaOverlay.SetActive(false);
            Models.map.transports[_type].ClearPoliceIncident("razzia");
        }

        public void OnPatrolIconClick()
        {
            patrolOverlay.SetActive(false);
            Models.map.transports[_type].ClearPoliceIncident("patrol");
        }

        /// <summary>
        /// Builds the partial-unload dialog. OnButtonClick passes the count actually moved as wares
        /// and the load before unloading as maxWares. The depot label comes from the name of the
        /// ware's shop building.
        /// </summary>
        public static void ShowStorageFullMessage(int wares, int maxWares, string wareType)
        {
            Dialog.Ok(Models.i18n.Get("town.storage.full.title"),
                Models.i18n.Get("outpost.unload.partial",
                    "wares", wares.ToString("N0"),
                    "maxWares", maxWares.ToString("N0"),
                    "wareType", Models.i18n.Get(wareType),
                    "depotType", Models.i18n.Get("building."+WARETYPE_TO_SHOP[wareType]+".name")
                ));
        }
    }
}
