/*
 * UI sections for an outpost screen, each tied to a ware type string such as "cattle" or "gold".
 * Prepare stores the type, activates the section and calls the subclass Refresh, which reads the
 * shared static Models and fills the view. The buildings section uses the lookup tables to
 * initialise four OutpostBuilding views. The hint section shows the stats of the next outpost, the
 * list section requests transports, and the sell section shows stock, price and trend and performs
 * the sale. OutpostBuilding displays a building's level, an info slider and its upgrade state,
 * running a per-second countdown while an upgrade is in progress.
 */
using System.Linq;
using System.Collections.Generic;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using static drataVio.models.Constants;
using UnityEngine;
using UnityEngine.UI;
using scene.ui;
using StringDictionary = System.Collections.Specialized.StringDictionary;

namespace prefabs
{
    public abstract class AOutpostSection : MonoBehaviour
    {

        /// <summary>
        /// These tables turn a ware type into the key of its building in town.buildings. A type not
        /// listed returns null, so the building lookup in Refresh fails.
        /// </summary>
        protected static readonly StringDictionary WARETYPE_TO_PRODUCTION = new StringDictionary
        {
            {"cattle", "cattleProduction"},
            {"gold",   "goldProduction"},
            {"fur",    "furProduction"},
            {"wood",   "woodProduction"}
        };

        protected static readonly StringDictionary WARETYPE_TO_DEPOT = new StringDictionary
        {
            {"cattle", "cattleDepot"},
            {"gold",   "goldDepot"},
            {"fur",    "furDepot"},
            {"wood",   "woodDepot"}
        };

        protected static readonly StringDictionary WARETYPE_TO_TRANSPORT = new StringDictionary
        {
            {"cattle", "cattleTransport"},
            {"gold",   "goldTransport"},
            {"fur",    "furTransport"},
            {"wood",   "woodTransport"}
        };

        /// <summary>
        /// Identity maps from ware type to shop building key and back. ShowStorageFullMessage uses
        /// this table to build the depot name key.
        /// </summary>
        public static readonly StringDictionary WARETYPE_TO_SHOP = new StringDictionary
        {
            {"cattle", "cattle"},
            {"gold",   "gold"},
            {"fur",    "fur"},
            {"wood",   "wood"},
        };

        public static readonly StringDictionary SHOP_TO_WARETYPE = new StringDictionary
        {
            {"cattle", "cattle"},
            {"gold",   "gold"},
            {"fur",    "fur"},
            {"wood",   "wood"},
        };
        
        protected string _type;

        /// <summary>
        /// Must be called before Refresh, because every subclass Refresh reads _type.
        /// </summary>
        public void Prepare(string type)
        {
            _type = type;
            gameObject.SetActive(true);
            Refresh();
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        public abstract void Refresh();
    }

    public class OutpostBuilding : MonoBehaviour
    {
        /// <summary>
        /// The slider fill uses the default colour and switches to the warning colour once the
        /// value reaches its maximum.
        /// </summary>
        private static readonly Color _defaultColor = new Color32(1, 173, 239, 255);
        private static readonly Color _warningColor = new Color32(195, 95, 95, 255);

        public Button outpostButton;
        public Text titleText;
        public Image image;
        public Image icon;
        public Text levelText;
        public Transform upgradeImage;
        public Text upgradeText;
        public Text countdown;
        public GameObject costsContainer;
        public UpgradeResource money;
        public UpgradeResource time;
        public UpgradeButton2 btnUpgrade;
        public Slider additional;
        public Text additionalInfo;
        public Text requirementText;
        
        /// <summary>
        /// _con is the config object from _model.GetCon(). _nextBuilding is only assigned in the
        /// Upgrading case and is read by OnTick. _timer holds the registered countdown so it can be
        /// deregistered.
        /// </summary>
        private drataVio.models.Town.Building _model;
        private Building _con;
        private drataVio.models.Town.NextEntry _nextBuilding;
        private drataVio.core.TimerController.Timer _timer;

        
        /// <summary>
        /// Deregisters the countdown so it does not keep calling OnTick on a disabled object.
        /// </summary>
        private void OnDisable()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        /// <summary>
        /// Only the passed model's type is used. The building is looked up again in the town, and
        /// Refresh repeats that lookup.
        /// </summary>
        public void Init(drataVio.models.Town.Building model)
        {
            SetType(model.type);
            Refresh();
        }

        private void SetType(string type)
        {
            _model = drataVio.models.Models.town.buildings[type];
            _con = _model.GetCon();
        }

        private void Refresh()
        {
            // Deregisters any previous timer first, so repeated refreshes never leave two
            // countdowns running.
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            SetType(_model.type);

            image.sprite = _con.image;
            icon.sprite = _con.icon;
            titleText.text = _model.GetName();
            levelText.text = drataVio.models.Models.i18n.Get("level") + " " + _model.level + (" | " + _con.maxLevel).Color("#878787");

            SetAdditionalInfo();

            // Every optional widget is hidden first, and only the ones matching the upgrade state
            // below are shown again.
            requirementText.SetActive(false);
            btnUpgrade.SetActive(false);
            costsContainer.SetActive(false);
            countdown.SetActive(false);
            upgradeImage.SetActive(false);
            upgradeText.SetActive(false);

            // show upgrade possibilities
            switch (drataVio.models.Models.town.MayUpgrade(_model))
            {
                case drataVio.models.Town.FailureReason.Requirements:
                    requirementText.text = drataVio.models.Models.town.GetRequirementText(_model);
                    requirementText.SetActive(true);
                    break;
                case drataVio.models.Town.FailureReason.MaxLevel:
                    requirementText.text = drataVio.models.Models.i18n.Get("maxLevelReached");
                    requirementText.SetActive(true);
                    break;
                case drataVio.models.Town.FailureReason.Upgrading:
                    _nextBuilding = _model.GetNext();
                    btnUpgrade.SetStyle(UpgradeButton2.Style.COINS);
                    btnUpgrade.SetLabel(drataVio.models.Models.i18n.Get("building.complete"));
                    btnUpgrade.SetActive(true);

                    // OnTick is called once right away, so the progress and countdown texts are
                    // filled before the timer's first callback.
                    var totalTime = (_nextBuilding.dtEnd - App.ServerNow).TotalSeconds;

                    OnTick(totalTime);
                    _timer = TimerController.RegisterTimer(_nextBuilding.dtEnd, OnTick, 1);
                    upgradeImage.SetActive(true);
                    upgradeText.SetActive(true);
                    countdown.SetActive(true);
                    break;
                case drataVio.models.Town.FailureReason.None:
                    btnUpgrade.SetStyle(UpgradeButton2.Style.DEFAULT);
                    btnUpgrade.SetLabel(drataVio.models.Models.i18n.Get("building.upgrade"));
                    btnUpgrade.SetActive(true);
                    money.SetValues(_model.upgradeCosts.money, drataVio.models.Models.town.wares.money);
                    time.SetBuildingTime(_model.upgradeDuration);
                    costsContainer.SetActive(true);
                    break;
            }
        }

        private void OnTick(double remaining)
        {
            // Progress is the elapsed share of the whole upgrade. For example, a 3600 s upgrade
            // with 900 s remaining gives 1 - 900 / 3600 = 0.75, shown as about "75%".
            var totalTime = (_nextBuilding.dtEnd - _nextBuilding.dtStart).TotalSeconds;
            var progress = 1.0d - remaining / totalTime;

            var progressText = progress.ToString("P0");
            if (progressText != upgradeText.text)
            {
                upgradeText.text = progressText;
            }

            var remainingText = drataVio.core.Utilities.FormatTime(remaining);
            if (remainingText != countdown.text)
            {
                countdown.text = remainingText;
            }
        }

        private void SetAdditionalInfo()
        {
            additional.SetActive(false);
            // The fill colour is reset before the class-specific setup. A clazz not handled below
            // leaves the slider hidden.
            additional.fillRect.GetComponent<Image>().color = _defaultColor;

            switch (_con.clazz)
            {
                case "storage":
                    SetStorageAdditional();
                    break;
                case "shelf":
                    SetShelfAdditional();
                    break;
                case "production":
                    SetProductionAdditional();
                    break;
                case "transport":
                    SetTransportAdditional();
                    break;
            }
        }

        private void SetAdditionalSlider(int current, int max, string text)
        {
            // The slider is only shown for built buildings (level above 0). The fill turns to the
            // warning colour when current is not below max, for example 500 of 500.
            additional.SetActive(_model.level > 0);
            additional.maxValue = max;
            additional.value = current;
            additionalInfo.text = text;
            additional.fillRect.GetComponent<Image>().color = current < max ? _defaultColor : _warningColor;
        }

        private void SetProductionAdditional()
        {
            var info = drataVio.models.Models.i18n.Get("outpost.resourceData.text", "prod", _model.primaryEffect.ToString("N0"));
            // Passing 0 of 1 leaves the slider empty in the default colour. Here it only carries
            // the production text.
            SetAdditionalSlider(0, 1, info);
        }

        private void SetShelfAdditional()
        {
            drataVio.models.Wares.BuildingWares buildingWares;
            // Without a wares entry for this building, the slider stays hidden.
            if (!drataVio.models.Models.wares.buildings.TryGetValue(_model.type, out buildingWares))
            {
                return;
            }

            additional.SetActive(_model.level > 0);
            var wares = buildingWares.wares;
            var maxWares = buildingWares.maxWares;
            var info = wares.ToString("N0") + " | " + maxWares.ToString("N0");
            SetAdditionalSlider(wares, maxWares, info);
        }

        private void SetTransportAdditional()
        {
            SetAdditionalSlider(0, 1, _model.primaryEffect.ToString("N0"));
        }

        private void SetStorageAdditional()
        {
            additional.SetActive(_model.level > 0);
            // Reads the town's current and maximum amounts of the resource named by the building's
            // config.
            var storage = drataVio.models.Models.town.wares[_con.resource];
            var storageMax = drataVio.models.Models.town.maxWares[_con.resource];
            var info = storage.ToString("N0") + " | " + storageMax.ToString("N0");
            SetAdditionalSlider(storage, storageMax, info);
        }

        public void OnOutpostBuildingClick()
        {
            BuildingHelper.HandleUpgrade(btnUpgrade, _model);
        }
    }

    public class OutpostSectionBuildings : AOutpostSection
    {
        public OutpostBuilding production;
        public OutpostBuilding storage;
        public OutpostBuilding transport;
        public OutpostBuilding shop;
        public GameObject robberyOverlay;

        /// <summary>
        /// Shows the four buildings for the current ware type. The robbery overlay follows that
        /// ware's transport.
        /// </summary>
        public override void Refresh()
        {
            var town = drataVio.models.Models.town;
            production.Init(town.buildings[WARETYPE_TO_PRODUCTION[_type]]);
            storage.Init(town.buildings[WARETYPE_TO_DEPOT[_type]]);
            transport.Init(town.buildings[WARETYPE_TO_TRANSPORT[_type]]);
            shop.Init(town.buildings[WARETYPE_TO_SHOP[_type]]);
            robberyOverlay.SetActive(drataVio.models.Models.map.transports[_type].IsOutpostBeingRobbed());
        }
        
        public void OnRobberyIconClick()
        {
            Window.Show<OutpostDetailsPage>("outpostDetails", page =>
            {
                // First throws if no outpost sector has the transport's outpost ID.
                page.SetData(drataVio.models.Models.map.outpostSectors.First(x => x.GetOutpostID() == drataVio.models.Models.map.transports[_type].outpostID));
            });
        }
    }

    public class OutpostSectionHint : AOutpostSection
    {
        public Image outpostImage;
        public Text hintText;
        public Button btnStart;
        public CanvasGroup[] revenueStats;
        public CanvasGroup[] riskStats;
        public CanvasGroup[] transportStats;

        public override void Refresh()
        {
            var nextID = drataVio.models.Models.map.GetNextOutpostID();

            var tradeWare = drataVio.models.Models.con.tradeWares[_type];
            SetStat(revenueStats, tradeWare.revenue);
            SetStat(riskStats, tradeWare.risk);

            var outpost = drataVio.models.Models.con.outposts[nextID];
            SetStat(transportStats, outpost.speed);

            outpostImage.sprite = scene.ResourceHolder.mapImagesNamed[nextID];
            // Unlocking needs a positive ID and a user iteration above it. For example, nextID 2
            // with iteration 3 shows the start hint and enables the button, while iteration 2
            // shows the requirement hint.
            var canUnlock = nextID > 0 && drataVio.models.Models.user.iteration > nextID;
            hintText.text = drataVio.models.Models.i18n.Get("outpost.hint." + (canUnlock ? "start" : "required"),
                "state", outpost.name.Color("#01ADEF"));
            btnStart.interactable = canUnlock;
        }

        private static void SetStat(CanvasGroup[] stats, int value)
        {
            // The first value groups are opaque and the rest are dimmed. For example, 5 groups
            // with value 2 gives alphas 1, 1, 0.2, 0.2, 0.2, and a value at or above the length
            // makes all of them opaque.
            for (int i = 0, len = stats.Length; i < len; i++)
            {
                stats[i].alpha = (i < value ? 1.0f : 0.2f);
            }
        }

        public void OnStartButtonClick()
        {
            new AssignOutpost(new ActionButton(new[] { btnStart }), _type, drataVio.models.Models.map.GetNextOutpostID()).Run();
        }
    }

    public class OutpostSectionList : AOutpostSection
    {
        public TransportScroller transportScroller;
        public GameObject loadingHint;
        public GameObject noDataHint;

        public override void Refresh()
        {
            // The loading hint stays up until the response arrives. An empty result then shows the
            // no-data hint instead of the scroller.
            loadingHint.SetActive(true);
            transportScroller.SetActive(false);
            noDataHint.SetActive(false);

            new GetTransports().Run(result =>
            {
                loadingHint.SetActive(false);
                if (result.transports.Length == 0)
                {
                    noDataHint.SetActive(true);
                }
                else
                {
                    transportScroller.SetData(result.transports, false);
                    transportScroller.SetActive(true);
                }
            });
        }
    }

    public class OutpostSectionSell : AOutpostSection
    {
        private static readonly Color _positive = new Color32(0, 170, 61, 255);
        private static readonly Color _negative = new Color32(195, 95, 95, 255);

        public Text sellMessage;
        public Text stored;
        public Image resourceIcon;
        public Text price;
        public Text ratio;
        public Text total;
        public Image tendency;
        public Sprite tendencyUp;
        public Sprite tendencyDown;
        public Button btnSell;
        public Sprite[] resources;

        private Dictionary<string, Sprite> _resources;

        /// <summary>
        /// Builds a name-to-sprite map once, on the first Refresh. Sprite names must equal the ware
        /// type strings for the lookup in Refresh to succeed, and a later sprite with the same name
        /// replaces an earlier one.
        /// </summary>
        private void Init()
        {
            if(_resources == null)
            {
                _resources = new Dictionary<string, Sprite>(resources.Length);
                foreach (var resource in resources)
                {
                    _resources[resource.name] = resource;
                }
            }
        }

        public override void Refresh()
        {
            Init();
            
            var stored = drataVio.models.Models.town.wares[_type];
            var tradePrice = drataVio.models.Models.all.tradePrices[_type];
            // Relative deviation of the current price from the configured average. For example,
            // price 20 with average 10 gives 1, shown as about "+100.00%". A positive value shows
            // green with an up arrow, and a negative value shows red with a down arrow.
            var tradeRatio = tradePrice / drataVio.models.Models.con.tradeWares[_type].average -1;

            sellMessage.text = drataVio.models.Models.i18n.Get("outpost.sell.message",
                "tradeWare", drataVio.models.Models.i18n.Get("outpost.tradeWare." + _type,
                    "num", stored.ToString("N0").Color("#01ADEF")));
            this.stored.text = stored.ToString("N0");
            resourceIcon.sprite = _resources[_type];
            price.text = drataVio.models.Models.all.FormatTradePrice(_type);

            // A ratio of exactly zero hides both the ratio text and the tendency icon.
            var showStats = true;
            if (tradeRatio > 0)
            {
                ratio.text = "+" + tradeRatio.ToString("P2");
                ratio.color = _positive;
                tendency.sprite = tendencyUp;
            }
            else if (tradeRatio < 0)
            {
                ratio.text = tradeRatio.ToString("P2");
                ratio.color = _negative;
                tendency.sprite = tendencyDown;
            }
            else
            {
                showStats = false;
            }
            ratio.SetActive(showStats);
            tendency.SetActive(showStats);

            total.text = (stored*tradePrice).ToString("N0");
            // Selling is only possible with stock above zero.
            btnSell.interactable = stored > 0;
            btnSell.SetActive(false);
            btnSell.SetActive(true);
        }

        public void OnSellButtonClick()
        {
            // Refuses to sell when money is within one unit price of the money cap. For example,
            // with a cap of 10000, a price of 50 and 9950 money, the storage-full notice is shown
            // instead.
            if (drataVio.models.Models.town.wares.money >= drataVio.models.Models.town.maxWares.money - drataVio.models.Models.all.tradePrices[_type])
            {
                drataVio.models.Town.ShowStorageFull("money");
                return;
            }

            // The stock is recorded before the sale so the callback can tell how much was sold. If
            // wares remain afterwards, the message reports the sold amount against the original
            // stock, for example 70 of 100 when 30 are left.
            var old = drataVio.models.Models.town.wares[_type];
            new SellTradeWare(new ActionButton(new[] { btnSell }), _type).Run(a => 
            {
                scene.audio.Sound.TRANSFER_WARES.Play();
                var wares = drataVio.models.Models.town.wares[_type];
                if (wares > 0)
                {
                    ShowStorageFullMessage(old - wares, old);
                }
            });
        }

        private void ShowStorageFullMessage(int wares, int maxWares) 
        {
            Dialog.Ok(drataVio.models.Models.i18n.Get("town.storage.full.title"), drataVio.models.Models.i18n.Get("outpost.unload.partial",
                "wares", wares.ToString("N0"),
                "maxWares", maxWares.ToString("N0"),
                "wareType", drataVio.models.Models.i18n.Get(_type),
                "depotType", drataVio.models.Models.i18n.Get("building." + WARETYPE_TO_SHOP[_type] + ".name")));
        }
    }

    public class OutpostNavItem : MonoBehaviour
    {
        public GameObject enabledState;
        public CanvasGroup disabledState;

        public void Init(string type)
        {
            // The item is enabled only when its GameObject's tag equals the ware type.
            SetState(CompareTag(type));
        }

        private void Enable()
        {
            disabledState.SetActive(false);
            enabledState.SetActive(true);
        }

        private void Disable()
        {
            enabledState.SetActive(false);
            disabledState.SetActive(true);
        }

        public void Hover()
        {
            disabledState.alpha = 1.0f;
        }

        public void Unhover()
        {
            disabledState.alpha = 0.7f;
        }

        public void SetState(bool enable)
        {
            if(enable)
            {
                Enable();
            }
            else
            {
                // A disabled item is always reset to the unhovered alpha of 0.7, so a hover that
                // was left over does not persist.
                Disable();
                Unhover();
            }
        }
    }

    public class OutpostPages : PageCollection { }
}
