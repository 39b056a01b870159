/*
 * Holds the game's static configuration as the Constants change source: a JSON-deserialized object
 * of dictionaries and arrays for buildings, units, achievements, quests, shop items, positions and
 * challenge data. A loaded copy is cached on disk for each app version through the file
 * serializer. After deserialization, the battle and defense unit lists are rebuilt from the units
 * map. Sprites are never serialized, so InitializeResources must run after loading, once the
 * scene's resource holder is populated, to attach icons and images to the entries. The nested
 * classes are the record types for single entries, and Sector sorts numeric sector IDs into
 * ranges.
 */
using System.Collections.Generic;
using System.Linq;

namespace drataVio.models {
    public sealed class Constants : ChangeEventSource<Constants> {
        public Constants.Game game;
        public Dictionary<string, Constants.Building> buildings;
        public Dictionary<string, Constants.Unit> units;
        public Dictionary<int, Constants.Achievement> achievements;
        public Dictionary<int, Constants.Quest> quests;
        public int[] ranks;
        public Dictionary<string, Constants.SkinItem> skinItems;
        public Dictionary<string, Constants.BoosterItem> boosterItems;
        public Dictionary<string, Constants.PremiumItem> premiumItems;
        public Dictionary<string, Constants.DurationItem> durationItems;
        public Constants.UnitPosition[] battlePositions;
        public Constants.UnitPosition[] defensePositions;
        public Dictionary<string, Constants.TradeWare> tradeWares;
        public Dictionary<int, Constants.Outpost> outposts;
        public Dictionary<int, Constants.AvatarItem> avatarItems;
        public Dictionary<int, Constants.TownDecoration> townDecorations;
        public Dictionary<int, Dictionary<string, int>> townMapLoot;
        public int[] challengeRanks;
        public int[][] challengeUnits;
        public int[] challengeRankPoints;
        public Dictionary<string, int>[] challengeAwards;
        public Constants.PaymentItem[] paymentItems;
        /// <summary>
        /// The app version is part of the name, so a cache written under one app version is not
        /// loaded under another. The wildcard pattern below matches every version's file and is
        /// passed to SaveOne with it.
        /// </summary>
        private static readonly string SERIALIZATION_FILE = "constants-" + App.APP_VERSION + ".data";
        private static readonly string ALL_SERIALIZATION_FILES = "constants*.data";
        /// <summary>
        /// Fixed order of the six battle unit types. OnDeserialized keeps this order when it builds
        /// battleUnits, and the defense list below plays the same role for defenseUnits.
        /// </summary>
        private static readonly string[] _battleUnits = new string[]{"trooper", "engineer", "support", "assault", "recon", "specops"};
        private static readonly string[] _defenseUnits = new string[]{"trooper2", "gunner", "support2", "assault2", "sniper", "response"};
        /// <summary>
        /// Pairs each battle unit type with its defense counterpart, and the reverse map below
        /// mirrors it exactly. InitializeResources looks up every unit icon key here, so a key
        /// missing from this map throws.
        /// </summary>
        private static readonly Dictionary<string, string> _battleUnit2defenseUnit = new Dictionary<string, string>(){{ "trooper", "trooper2" }, { "engineer", "gunner" }, { "support", "support2" }, { "assault", "assault2" }, { "recon", "sniper" }, { "specops", "response" }};
        private static readonly Dictionary<string, string> _defenseUnit2battleUnit = new Dictionary<string, string>(){{ "trooper2", "trooper" }, { "gunner", "engineer" }, { "support2", "support" }, { "assault2", "assault" }, { "sniper", "recon" }, { "response", "specops" }};
        public override Models.Types type {
            get {
                return Models.Types.con;
            }
        }
        /// <summary>
        /// Returns the static map itself, so every Constants instance hands out the same dictionary
        /// object.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<string, string> battleUnit2defenseUnit {
            get {
                return _battleUnit2defenseUnit;
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<string, string> defenseUnit2battleUnit {
            get {
                return _defenseUnit2battleUnit;
            }
        }
        /// <summary>
        /// Filled by OnDeserialized, not read from JSON, so it stays null on an instance created
        /// directly, such as the fallback from TryReadFromFile.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Constants.Unit[] battleUnits {
            get;
            internal set;
        }
        [Newtonsoft.Json.JsonIgnore]
        public Constants.Unit[] defenseUnits {
            get;
            internal set;
        }
        /// <summary>
        /// InitializeResources sets this in the fixed order online, offline, applicant, so indexes
        /// 0, 1 and 2 select those states.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public UnityEngine.Sprite[] groupMemberStatusIcons {
            get;
            internal set;
        }
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<int, UnityEngine.Sprite> rankIcons {
            get;
            internal set;
        }
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<string, UnityEngine.Sprite> effectIcons {
            get;
            internal set;
        }
        /// <summary>
        /// Falls back to an empty instance when nothing could be loaded. That instance keeps
        /// version -1, so MaybeUpdate ignores it: it never becomes the shared instance and never
        /// fires Changed.
        /// </summary>
        public static Constants TryReadFromFile() {
            Constants constants = new drataVio.core.FileSerializer<Constants>().Load(SERIALIZATION_FILE);
            if (constants == null) {
                return new Constants();
            }
            return constants;
        }
        public void SaveToFile() {
            new drataVio.core.FileSerializer<Constants>().SaveOne(SERIALIZATION_FILE, ALL_SERIALIZATION_FILES, this);
        }
        /// <summary>
        /// Throws KeyNotFoundException for a rank without an icon. It also fails before
        /// InitializeResources has run, because rankIcons is still null then.
        /// </summary>
        public UnityEngine.Sprite GetRankSprite(int rank) {
            return rankIcons[rank];
        }
        /// <summary>
        /// Newtonsoft.Json calls this after it has populated the fields. Join matches each listed
        /// type against Unit.type rather than the dictionary key, and yields units in the order of
        /// the fixed type arrays. Listed types with no matching unit are dropped, and a null units
        /// map throws.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext ctx) {
            battleUnits = _battleUnits.Join(units.Values, type => type, u => u.type, (type, u) => u).ToArray();
            defenseUnits = _defenseUnits.Join(units.Values, type => type, u => u.type, (type, u) => u).ToArray();
        }
        /// <summary>
        /// Needs the resource holder's named sprite maps to be populated and their keys to exist
        /// here. Every unit icon key must be a unit type and a battle type in the pairing map, and
        /// every building image key must be a building. Every building, premium, duration and skin
        /// type also needs an icon. Any miss throws KeyNotFoundException and leaves the remaining
        /// entries without sprites.
        /// </summary>
        public void InitializeResources() {
            foreach (KeyValuePair<string, UnityEngine.Sprite> unitIcon in global::scene.ResourceHolder.unitIconsNamed) {
                units[unitIcon.Key].typeIcon = unitIcon.Value;
                // The defense counterpart shares the battle unit's type icon; for example, the
                // "recon" icon is also set on "sniper".
                units[_battleUnit2defenseUnit[unitIcon.Key]].typeIcon = unitIcon.Value;
            }
            foreach (KeyValuePair<string, UnityEngine.Sprite> buildingImage in global::scene.ResourceHolder.buildingsNamed) {
                buildings[buildingImage.Key].image = buildingImage.Value;
                string resource = buildings[buildingImage.Key].resource;
                // Buildings with an empty resource get no effect icons. A production building with
                // resource "ore" gets "ore" as its primary icon and "oreDepot" as its secondary
                // one. A storage building gets only "oreDepot", and any other class uses the icon
                // named after the building key itself.
                if (!string.IsNullOrEmpty(resource)) {
                    if (buildings[buildingImage.Key].clazz == "production") {
                        buildings[buildingImage.Key].primaryEffectIcon = global::scene.ResourceHolder.resourcesNamed[resource];
                        buildings[buildingImage.Key].secondaryEffectIcon = global::scene.ResourceHolder.resourcesNamed[resource + "Depot"];
                    } else if (buildings[buildingImage.Key].clazz == "storage") {
                        buildings[buildingImage.Key].primaryEffectIcon = global::scene.ResourceHolder.resourcesNamed[resource + "Depot"];
                    } else {
                        buildings[buildingImage.Key].primaryEffectIcon = global::scene.ResourceHolder.resourcesNamed[buildingImage.Key];
                    }
                }
            }
            // Unlike the image loop above, this runs over every building, so each building type
            // needs an entry in the building icon map.
            foreach (Constants.Building building in buildings.Values) {
                building.icon = global::scene.ResourceHolder.buildingIconsNamed[building.type];
            }
            // Builds a new dictionary from the holder's map instead of keeping a reference to it.
            rankIcons = new Dictionary<int, UnityEngine.Sprite>(global::scene.ResourceHolder.ranksNamed.Count);
            foreach (KeyValuePair<int, UnityEngine.Sprite> rankIcon in global::scene.ResourceHolder.ranksNamed) {
                rankIcons.Add(rankIcon.Key, rankIcon.Value);
            }
            foreach (KeyValuePair<string, UnityEngine.Sprite> unitIcon in global::scene.ResourceHolder.unitIconsNamed) {
                units[unitIcon.Key].typeIcon = unitIcon.Value;
            }
            // Booster icons are matched to the dictionary key, not to the item's type field.
            foreach (KeyValuePair<string, UnityEngine.Sprite> boosterIcon in global::scene.ResourceHolder.boosterIconsNamed) {
                boosterItems[boosterIcon.Key].icon = boosterIcon.Value;
            }
            groupMemberStatusIcons = new UnityEngine.Sprite[]{global::scene.ResourceHolder.groupMemberStatusNamed["online"], global::scene.ResourceHolder.groupMemberStatusNamed["offline"], global::scene.ResourceHolder.groupMemberStatusNamed["applicant"]};
            foreach (Constants.PremiumItem premiumItem in premiumItems.Values) {
                premiumItem.icon = global::scene.ResourceHolder.premiumIconsNamed[premiumItem.type];
            }
            foreach (Constants.DurationItem durationItem in durationItems.Values) {
                durationItem.icon = global::scene.ResourceHolder.durationIconsNamed[durationItem.type];
            }
            foreach (Constants.SkinItem skinItem in skinItems.Values) {
                // Each skin type needs both a full image and an icon entry.
                skinItem.image = global::scene.ResourceHolder.skinImagesNamed[skinItem.type];
                skinItem.icon = global::scene.ResourceHolder.skinIconsNamed[skinItem.type];
            }
        }
        [System.Serializable]
        public sealed class Game {
            public int gameID = 211;
            public int sectorChangeCoins;
            public int duelChangeCoins;
            public int nextJobCoins;
            public int hofGroupsCoinsFirst;
            public int hofGroupsCoinsSecond;
            public int hofGroupsCoinsThird;
            public int hofGroupsCoinsTopTen;
            public int hofUsersCoinsFirst;
            public int hofUsersCoinsSecond;
            public int hofUsersCoinsThird;
            public int hofUsersCoinsTopTen;
            public int happeningCoinsFirst;
            public int happeningCoinsSecond;
            public int happeningCoinsThird;
            public int happeningCoinsTopTen;
            public int videoCoins;
            public int groupWarMaxDuration;
            public int groupWarMaxPoints;
            public int groupWarTickSeconds;
            public int revengeSeconds;
            public int resetAllTrainingCoins;
            public int resetUnitTrainingCoins;
            public int maxSkillPower;
            public int maxSkillHealth;
            public int maxSkillMedEvac;
            public string androidAppStore;
            public string iosAppStore;
            public string wpAppStore;
            /// <summary>
            /// Android devices get the Android store link; every other platform, editor included,
            /// gets the iOS link.
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public string storeUrl {
                get {
                    if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
                        return androidAppStore;
                    }
                    return iosAppStore;
                }
            }
        }
        [System.Serializable]
        public sealed class Building {
            public string type;
            public int maxLevel;
            /// <summary>
            /// With empty defaults, a building whose JSON lacks these fields gets no effect icons
            /// in InitializeResources, and the class comparisons there never see null.
            /// </summary>
            public string clazz = string.Empty;
            public string resource = string.Empty;
            [Newtonsoft.Json.JsonIgnore]
            public UnityEngine.Sprite image {
                get;
                internal set;
            }
            [Newtonsoft.Json.JsonIgnore]
            public UnityEngine.Sprite icon {
                get;
                internal set;
            }
            [Newtonsoft.Json.JsonIgnore]
            public UnityEngine.Sprite primaryEffectIcon {
                get;
                internal set;
            }
            [Newtonsoft.Json.JsonIgnore]
            public UnityEngine.Sprite secondaryEffectIcon {
                get;
                internal set;
            }
        }
        [System.Serializable]
        public sealed class Unit {
            public string type;
            public string clazz;
            public drataVio.models.types.Ware costs;
            public int mainLevel;
            public int duration;
            public int health;
            public Dictionary<string, int> power;
            [Newtonsoft.Json.JsonIgnore]
            public UnityEngine.Sprite typeIcon {
                get;
                internal set;
            }
            [Newtonsoft.Json.JsonIgnore]
            public UnityEngine.Sprite image {
                get;
                internal set;
            }
            /// <summary>
            /// Looks up the sprite by unit type in the resource holder's unit map, and throws
            /// KeyNotFoundException for a type with no entry.
            /// </summary>
            public UnityEngine.Sprite GetSkinnedImage(Constants.SkinItem skin) {
                return global::scene.ResourceHolder.unitsNamed[type];
            }
            /// <summary>
            /// The unit counts as unlocked once the town's "main" building level reaches mainLevel;
            /// an equal level is enough.
            /// </summary>
            public bool IsUnlocked() {
                return Models.town.buildings["main"].level >= mainLevel;
            }
            public string GetTitle() {
                return Models.i18n.Get("units_" + type + "_name");
            }
            /// <summary>
            /// Applies the timeUnits premium effect as a percentage only when the user owns that
            /// premium item. Duration 100 with effect -20 gives 100 * (1 + 0.01 * -20) = 80, and
            /// with effect 10 it gives 110. The effect value is read from the shared Constants
            /// instance.
            /// </summary>
            public double GetDuration() {
                return Models.user.premiumItems.ContainsKey("timeUnits") ? duration * (1.0 + 0.01 * Models.con.premiumItems["timeUnits"].effects["time.units"]) : duration;
            }
        }
        [System.Serializable]
        public sealed class Achievement {
            public int acvID;
            public string clazz;
            public string category;
            public string type;
            public string subtype;
            public int[] stages;
            public int[] scores;
            public int[] coinRewards;
            public string GetTitle() {
                return Models.i18n.Get("acv_" + acvID + "_title");
            }
            /// <summary>
            /// Clamps stage into 1..stages.Length before indexing. Stage 0 therefore reads the
            /// first threshold, and stage 9 on a three-stage achievement reads the last one. With
            /// an empty stages array the clamp gives 0 and indexing throws. For acvID 7 and
            /// threshold 1000, it first tries "acv_7_text_1000" and uses "acv_7_text" when TryGet
            /// yields null. Both keys get stageNum formatted with N0 in the current culture, such
            /// as "1,000".
            /// </summary>
            public string GetDescription(int stage) {
                string key = "acv_" + acvID + "_text";
                if (stage < 1) {
                    stage = 1;
                }
                if (stage > stages.Length) {
                    stage = stages.Length;
                }
                int stageValue = stages[stage - 1];
                string stageNum = stageValue.ToString("N0");
                string text = Models.i18n.TryGet(key + "_" + stageValue, "stageNum", stageNum);
                return text ?? Models.i18n.Get(key, "stageNum", stageNum);
            }
            /// <summary>
            /// A single-entry array applies to every stage. Otherwise stage indexes the array
            /// directly from 0 and is not clamped, so an out-of-range stage throws.
            /// </summary>
            public int GetReward(int stage) {
                return coinRewards.Length == 1 ? coinRewards[0] : coinRewards[stage];
            }
            public int GetScore(int stage) {
                return scores.Length == 1 ? scores[0] : scores[stage];
            }
            /// <summary>
            /// Uses the singular label only for exactly 1: a score of 1 gets the singular text and
            /// a score of 2500 gets "2,500" plus the plural text.
            /// </summary>
            public string GetScoreText(int stage) {
                int score = GetScore(stage);
                return score.ToString("N0") + " " + (score == 1 ? Models.i18n.Get("acv.points.sg") : Models.i18n.Get("acv.points.pl"));
            }
            public UnityEngine.Sprite GetIcon() {
                return global::scene.ResourceHolder.achievementsNamed[acvID];
            }
        }
        [System.Serializable]
        public sealed class Quest {
            public int questID;
            public int iconID;
            public bool isDaily;
            public int trackSort;
            public Constants.Quest.QuestReward reward;
            public string GetTitle() {
                return Models.i18n.Get("quest." + questID);
            }
            /// <summary>
            /// Keyed by iconID rather than questID, so several quests can share one icon.
            /// </summary>
            public UnityEngine.Sprite GetIcon() {
                return global::scene.ResourceHolder.questsNamed[iconID];
            }
            public sealed class QuestReward {
                public string clazz;
                public string type;
                public float amount;
            }
        }
        public sealed class SkinItem {
            public string type;
            public int coin;
            public Dictionary<string, double> effects;
            public int sort;
            [Newtonsoft.Json.JsonIgnore]
            public Dictionary<string, UnityEngine.Sprite> effectIcons {
                get;
                internal set;
            }
            [Newtonsoft.Json.JsonIgnore]
            public UnityEngine.Sprite image {
                get;
                internal set;
            }
            [Newtonsoft.Json.JsonIgnore]
            public UnityEngine.Sprite icon {
                get;
                internal set;
            }
        }
        public sealed class BoosterItem {
            public string type;
            public int charges;
            public int coin;
            public Dictionary<string, double> effects;
            [Newtonsoft.Json.JsonIgnore]
            public string title {
                get {
                    return Models.i18n.Get("booster_" + type + "_title");
                }
            }
            [Newtonsoft.Json.JsonIgnore]
            public string description {
                get {
                    return Models.i18n.Get("booster_" + type + "_description");
                }
            }
            [Newtonsoft.Json.JsonIgnore]
            public UnityEngine.Sprite icon {
                get;
                internal set;
            }
        }
        public sealed class PremiumItem {
            public string type;
            public int coin;
            public Dictionary<string, double> effects;
            public int sort;
            [Newtonsoft.Json.JsonIgnore]
            public UnityEngine.Sprite icon {
                get;
                internal set;
            }
        }
        public sealed class DurationItem {
            public string type;
            public int duration;
            public int coin;
            public int sort;
            [Newtonsoft.Json.JsonIgnore]
            public UnityEngine.Sprite icon {
                get;
                internal set;
            }
        }
        public sealed class UnitPosition {
            public int position;
            public double effectValue;
        }
        public sealed class TradeWare {
            public int risk;
            public int revenue;
            public double average;
        }
        public class Outpost {
            public int outpostID;
            public string name;
            public int duration;
            public int speed;
        }
        public class AvatarItem {
            public int id;
            public string sex;
            public string slot;
            public int slotID;
            public string name;
            public int price;
            public System.DateTime? dtStart;
            public System.DateTime? dtEnd;
            /// <summary>
            /// Equality is by id alone, and a null argument throws NullReferenceException.
            /// </summary>
            public bool Equals(Constants.AvatarItem item) {
                return id == item.id;
            }
            /// <summary>
            /// Joins sex, slot and slotID with dots.
            /// </summary>
            public override string ToString() {
                return sex + "." + slot + "." + slotID;
            }
            /// <summary>
            /// Price -1 marks an item as not for sale. Start and end bound a window against server
            /// time: a missing bound is open, and the item is still buyable at exactly dtStart or
            /// dtEnd.
            /// </summary>
            public bool IsBuyable() {
                if (price == -1) {
                    return false;
                }
                if (dtStart.HasValue && App.ServerNow < dtStart.Value) {
                    return false;
                }
                if (dtEnd.HasValue && App.ServerNow > dtEnd.Value) {
                    return false;
                }
                return true;
            }
            /// <summary>
            /// Items the user already owns cost 0. Others return the listed price, even -1 for an
            /// item that is not for sale.
            /// </summary>
            public int GetUserPrice() {
                if (Models.user.avatarItems.ContainsKey(id)) {
                    return 0;
                }
                return price;
            }
        }
        public class TownDecoration {
            public int id;
            public int position;
            public string currency;
            public int price;
            public Dictionary<string, int> wares;
            public string GetName() {
                return Models.i18n.Get("townDecoration_" + id + "_name");
            }
        }
        public class PaymentItem {
            public string productID;
            public Dictionary<string, string> prices;
            /// <summary>
            /// Falls back to the USD price when the currency has no entry, and throws
            /// KeyNotFoundException if USD is missing too.
            /// </summary>
            public string GetPriceByCurrency(string currency) {
                string price;
                return prices.TryGetValue(currency, out price) ? price : prices["USD"];
            }
        }
        /// <summary>
        /// Sector IDs fall into separate numeric ranges that these predicates test.
        /// </summary>
        public static class Sector {
            public const int TOWN_SECTOR_START_ID = 0;
            public const int TOWN_SECTOR_END_ID = 9;
            public const int GROUPWAR_SECTOR_START_ID = 200;
            public const int GROUPWAR_SECTOR_END_ID = 209;
            public const int HALLOWEEN_BOSS_SECTOR_ID = 300;
            public const int DUEL_SECTOR_ID = 500;
            public const int REVENGE_SECTOR_ID = 501;
            public const int TRANSPORT_SECTOR_START_ID = 600;
            public const int TRANSPORT_SECTOR_END_ID = 699;
            public const int OUTPOST_SECTOR_START_ID = 700;
            public const int OUTPOST_SECTOR_END_ID = 799;
            public const int CHALLENGE_SECTOR_START_ID = 1000;
            /// <summary>
            /// Has no upper bound, so any ID from 1000 up counts as a challenge.
            /// </summary>
            public static bool IsChallenge(int sectorID) {
                return sectorID >= CHALLENGE_SECTOR_START_ID;
            }
            public static bool IsGroupWar(int sectorID) {
                return sectorID >= GROUPWAR_SECTOR_START_ID && sectorID <= GROUPWAR_SECTOR_END_ID;
            }
            public static bool IsRevenge(int sectorID) {
                return sectorID == REVENGE_SECTOR_ID;
            }
            public static bool IsDuel(int sectorID) {
                return sectorID == DUEL_SECTOR_ID;
            }
            /// <summary>
            /// Town sectors are 0 through 9, both ends included.
            /// </summary>
            public static bool IsTown(int sectorID) {
                return sectorID >= TOWN_SECTOR_START_ID && sectorID <= TOWN_SECTOR_END_ID;
            }
            /// <summary>
            /// True for 601 through 698; the start and end constants themselves return false.
            /// </summary>
            public static bool IsTransport(int sectorID) {
                return sectorID > TRANSPORT_SECTOR_START_ID && sectorID < TRANSPORT_SECTOR_END_ID;
            }
            /// <summary>
            /// True for 701 through 798; 700 and 799 return false.
            /// </summary>
            public static bool IsOutpost(int sectorID) {
                return sectorID > OUTPOST_SECTOR_START_ID && sectorID < OUTPOST_SECTOR_END_ID;
            }
            public static bool IsHalloweenBoss(int sectorID) {
                return sectorID == HALLOWEEN_BOSS_SECTOR_ID;
            }
        }
    }
}
