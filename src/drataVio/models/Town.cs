/*
 * Holds the player's town: buildings, unit counts, queued jobs in next, wares with their limits,
 * and unit training. Building and NextEntry objects read config, texts and the job queue through
 * the shared Models instances. Upgrade checks combine outpost, requirement, level and queue tests.
 * Training points come from the shooting range's primary effect minus the points spent on all
 * units' training.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using drataVio.models.types;
using prefabs;

namespace drataVio.models {
	public sealed class Town: ChangeEventSource<Town> {
		public sealed class Building {
			public string GetName() {
				return
					Models.i18n.Get($"building.{type}.name");
			}

			public Sprite GetProductionIcon() {
				return 
					GetCon().primaryEffectIcon;
			}

			public string GetPrimaryEffect() {
				return
					Models.i18n.Get($"building.{type}.effect", "value", primaryEffect.ToString("N0"));
			}

			public string GetPrimaryEffectGain() {
				// The gain is the next effect minus the current one, formatted with thousands
				// separators and a leading plus sign, and filled into the "value" marker.
				return
					Models.i18n.Get($"building.{type}.effectGain", "value", $"+{nextPrimaryEffect - primaryEffect:N0}");
			}

			public string GetDescription() {
				return
					Models.i18n.Get($"building.{type}.info");
			}

			public NextEntry GetNext() {
				return
					Models.town.GetNextBuilding(type);
			}

			public Constants.Building GetCon() {
				return
					Models.con.buildings[type];
			}

			public string type;
			public int level;
			public int upgradeDuration;
			public Ware upgradeCosts;
			public Dictionary<string, int> buildingRequirements;
			public int energy;
			public float primaryEffect;
			public float nextPrimaryEffect;
		}

		public sealed class NextEntry {
			[System.Runtime.Serialization.OnDeserialized]
			private void OnDeserialized(System.Runtime.Serialization.StreamingContext ctx) {
				// Runs after Json.NET has filled every field, so only a complete entry is passed
				// on. Only unit battle jobs go to the manager.
				if (clazz == "unitBattle") {
					drataVio.models.manager.NextModelManager.UpdateCompleted(this);
				}
			}

			public int GetCompletionCoins() {
				// Measures seconds left until dtEnd by server time and converts them to coins.
				// After dtEnd, the seconds passed in are negative.
				double seconds = (dtEnd - App.ServerNow).TotalSeconds;
				return drataVio.core.BuyAndStart.GetCoinsForTime(seconds);
			}

			public int GetNumLeft() {
				return num - completed;
			}

			public int nextID;
			public string clazz;
			public string type;
			public int num;
			public int total;
			public DateTime dtStart;
			public DateTime dtEnd;
			public int completed;
		}

		public class UnitTraining {
			[JsonConstructor]
			public UnitTraining(
				int power,
				int health,
				int medEvac
			) {
				this.power = power;
				this.health = health;
				this.medEvac = medEvac;
			}

			[JsonIgnore]
			public int total {
				get {
					return power + health + medEvac;
				}
			}

			public UnitTraining Clone() {
				return new UnitTraining(this);
			}

			public bool Equals(UnitTraining t) {
				if (t == null) {
					return false;
				}
				return power == t.power && health == t.health && medEvac == t.medEvac;
			}

			public UnitTraining(UnitTraining ut) : this(ut.power, ut.health, ut.medEvac) { }

			public int power;
			public int health;
			public int medEvac;
		}

		public int townID;
		public Dictionary<string, Building> buildings;

		public Dictionary<string, int> battleUnits;
		public Dictionary<string, int> defenseUnits;
		public Dictionary<string, int> defensePositions;
		public string[] defenseBoosters;
		public Dictionary<string, int> recruitableUnits;

		public Dictionary<int, NextEntry> next;

		public Ware wares;
		public Ware maxWares;
		public Dictionary<string, double> maxProduction;
		public Dictionary<string, UnitTraining> training;

		[Flags]
		public enum FailureReason {
			None = 0,
			Outpost = 1 << 0,
			MaxLevel = 1 << 1,
			Requirements = 1 << 2,
			Upgrading = 1 << 3,
		}

		override public Models.Types type {
			get {
				return Models.Types.town;
			}
		}

		public Dictionary<string, int> GetBattleUnits() {
			var nextUnit = GetNext("unitBattle");
			if (nextUnit == null) {
				return battleUnits;
			} else {
				var units = new Dictionary<string, int>(battleUnits);
				// Units still queued in the battle job are subtracted from the count. For example,
				// 10 units with total 5 and 2 completed gives 10 + 2 - 5 = 7. The change is made
				// on a copy, so battleUnits stays unchanged. The indexer throws if the job's type
				// has no entry.
				units[nextUnit.type] += nextUnit.completed - nextUnit.total;
				return units;
			}
		}

		public Dictionary<string, int> GetDefenseUnits() {
			return defenseUnits;
		}

		public float GetEnergyLevel() {
			int production = 0;
			int consumption = 0;
			foreach (Building b in buildings.Values) {
				if (b.energy >= 0) {
					production += b.energy;
				} else {
					consumption -= b.energy; // negative sign on purpose
				}
			}
			// The ratio is capped at 1. Production 30 and consumption 40 gives 0.75, while any
			// surplus, or no consumption at all, gives 1.
			return production < consumption ? ((float)production / consumption) : 1f;
		}

		public bool IsStorageFull(string resource) {
			return wares[resource] >= maxWares[resource];
		}

		public static void ShowStorageFull(string resource) {
			Dialog.Ok(
				Models.i18n.Get("town.storage.full.title"),
				Models.i18n.Get("town.storage.full.text", "resourcename", Models.i18n.Get(resource))
			);
		}

		public Town.FailureReason MayUpgrade(Building b) {
			// Checks run in a fixed order and the first one that fails is returned, so only one
			// flag is ever set. A null ware type skips the outpost check.
			string wareType = AOutpostSection.SHOP_TO_WARETYPE[b.type];
			if (wareType != null && !Models.map.IsOutpostUnlocked(wareType)) {
				return FailureReason.Outpost;
			}
			if (b.buildingRequirements.Any(e => (buildings[e.Key].level < e.Value))) {
				return FailureReason.Requirements;
			}
			if (b.level >= b.GetCon().maxLevel) {
				return FailureReason.MaxLevel;
			}
			if (b.GetNext() != null) {
				return FailureReason.Upgrading;
			}
			return FailureReason.None;
		}

		public string GetRequirementText(Building b) {
			foreach (var kv in b.buildingRequirements) {
				// Returns the text for the first unmet requirement only, or null when every
				// requirement is met.
				if (Models.town.buildings[kv.Key].level < kv.Value) {
					string bName = Models.i18n.Get("building." + kv.Key + ".name");
					string bLevel = Models.i18n.Get("level") + " " + kv.Value;
					return bName + " " + bLevel + " " + Models.i18n.Get("missing");
				}
			}
			return null;
		}

		public bool IsCoinlessUpgrade(Building b) {
			// An upgrade is coinless only when the current wares cover its costs and no extra job
			// fee is due.
			return b.upgradeCosts <= Models.town.wares && GetJobCoins() == 0;
		}

		public int GetJobCoins() {
			// One building job is allowed, or two with the "jobExtra" premium item. Once the
			// queued building jobs reach that limit, the configured nextJobCoins is charged. For
			// example, one queued job without the item costs nextJobCoins.
			int jobsAllowed = 1 + (Models.user.premiumItems.ContainsKey("jobExtra") ? 1 : 0);
			return ((GetNextBuildingCount() >= jobsAllowed) ? Models.con.game.nextJobCoins : 0);
		}

		private NextEntry GetNextBuilding(string type) {
			return next.Values.FirstOrDefault(n => n.clazz == "building" && n.type == type);
		}

		public NextEntry GetNext(string nextClass) {
			return next.Values.FirstOrDefault(n => n.clazz == nextClass);
		}

		private int GetNextBuildingCount() {
			return next.Values.Count(n => n.clazz == "building");
		}

		public int trainingPointsTotal {
			get {
				// Reads the shared town instance, not this one, and rounds the shooting range's
				// effect to whole points. Throws if there is no "shootingrange" building.
				return Mathf.RoundToInt(Models.town.buildings["shootingrange"].primaryEffect);
			}
		}

		public bool HasTrainingPointsSpent() {
			return training.Values.Any(v => v.total > 0);
		}

		public int trainingPointsSpent {
			get {
				return training.Values.Sum(v => v.total);
			}
		}

		public int trainingPointsFree {
			get {
				return trainingPointsTotal - trainingPointsSpent;
			}
		}
	}
}
