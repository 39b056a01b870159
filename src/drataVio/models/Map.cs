/*
 * Holds the map state: regular sectors, transports keyed by outpost type, active battles keyed by
 * sector ID, and the transport, outpost and boss sectors. Sector types read battles and outposts
 * from the shared Models.map instance, not from a parent reference. A special sector gets its
 * outpost ID by subtracting a fixed start ID from its own sector ID. A transport's police
 * incidents are stored as DataStore flags, keyed by incident type and ware type.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace drataVio.models {
	public sealed class Map: ChangeEventSource<Map> {
		private const float LOOT_FACTOR = 0.5f;
		private const int SWITCH_MIN_UNITS = 15;
		public const int ITERATIONS_PER_MAP = 24;

		public Sector[] sectors;
		public Dictionary<string, Transport> transports = new Dictionary<string, Transport>();
		public Dictionary<int, ActiveBattle> activeBattles; // key = sectorID
		public TransportSector[] transportSectors = new TransportSector[0];
		public OutpostSector[] outpostSectors = new OutpostSector[0];
		public BossSector[] bossSectors = new BossSector[0];

		public sealed class ActiveBattle {
			public int sectorID;
			public int battleID;
			public DateTime dtEnd;
		}

		public sealed class Transport {
			public bool IsLoading() {
				return status == "loading";
			}

			public bool IsUnloading() {
				return status == "unloading";
			}
			
			public bool IsActive() {
				return status == "active";
			}

			public bool IsReturn() {
				return status == "return";
			}

			/// <summary>
			/// A blocked transport counts as not moving, even while its status is "active" or
			/// "return".
			/// </summary>
			public bool IsMoving() {
				return !IsBlocked() && (status == "active" || status == "return");
			}

			public bool IsBlocked() {
				return dtBlocked != null;
			}

			public bool IsOutpostBeingRobbed() {
				return Models.map.outpostSectors.Any(x => x.GetOutpostID() == outpostID);
			}

			private string keyFor(string incidentType) {
				if (incidentType == "patrol") {
					return "patrol." + wareType;
				} else if (incidentType == "razzia") {
					return "razzia." + wareType;
				} else {
					throw new System.ArgumentException("incidentType = " + incidentType);
				}
			}

			public void SetPoliceIncident(string incidentType) {
				// The key holds only the incident type and the ware type, so all transports with
				// the same ware type share one flag.
				drataVio.core.DataStore.SetInt(keyFor(incidentType), 1);
			}

			public bool HasPoliceIncident(string incidentType) {
				return drataVio.core.DataStore.GetInt(keyFor(incidentType), 0) == 1;
			}

			public void ClearPoliceIncident(string incidentType) {
				drataVio.core.DataStore.DeleteKey(keyFor(incidentType));
			}

			public int outpostID;
			public string wareType;
			public string status;
			public DateTime? dtStart;
			public DateTime? dtEnd;
			public DateTime? dtBlocked;
			public int amount;
		}

		public abstract class ASector {
			public int sectorID;
			public Dictionary<string, int> units;
			public Dictionary<string, int> positions;

			public bool IsBattleActive() {
				return Models.map.activeBattles.ContainsKey(sectorID);
			}

			public Map.ActiveBattle GetActiveBattle() {
				Map.ActiveBattle res;
				return Models.map.activeBattles.TryGetValue(sectorID, out res) ? res : null;
			}

			/// <summary>
			/// Loot is half the money cost of the first battle unit for each unit in the sector,
			/// rounded to an int. For example, a cost of 100 and 7 units gives 100 * 7 * 0.5 = 350.
			/// </summary>
			public drataVio.models.types.Ware GetSectorLoot() {
				Constants.Unit firstUnit = UnitClass.BATTLE.GetFirstUnit();
				int numUnits = units.Sum(u => u.Value);
				return new drataVio.models.types.Ware(UnityEngine.Mathf.RoundToInt(firstUnit.costs.money * numUnits * LOOT_FACTOR));
			}
		}

		public sealed class Sector : ASector {
			public bool isLiberated;

			/// <summary>
			/// Units are summed over all types, and the sector needs at least 15.
			/// </summary>
			public bool MaySwitchOpponent() {
				int numUnits = units.Sum(u => u.Value);
				return numUnits >= SWITCH_MIN_UNITS;
			}
		}

		public sealed class TransportSector : ASector {
			/// <summary>
			/// Outpost IDs are offsets from the start of the range, so a sector at start ID + 3
			/// belongs to outpost 3.
			/// </summary>
			public int GetOutpostID() {
				return sectorID - Constants.Sector.TRANSPORT_SECTOR_START_ID;
			}
		}

		public sealed class OutpostSector : ASector {
			public DateTime dtEnd;

			public int GetOutpostID() {
				return sectorID - Constants.Sector.OUTPOST_SECTOR_START_ID;
			}
		}

		public sealed class BossSector : ASector {
			public int state;
		}

		override public Models.Types type {
			get {
				return Models.Types.map;
			}
		}

		public bool IsOutpostUnlocked(string outpostType) {
			return transports.ContainsKey(outpostType);
		}

		public bool IsOutpostBlocked(int outpostID) {
			return transportSectors.Any(x => x.GetOutpostID() == outpostID);
		}

		public bool IsOutpostBeingRobbed(int outpostID) {
			return outpostSectors.Any(x => x.GetOutpostID() == outpostID);
		}

		/// <summary>
		/// Finds the transport on the lowest configured outpost ID and returns its ware type.
		/// Returns "fur" when no transport has that ID.
		/// </summary>
		public string GetFirstOutpostType() {
			int min = Models.con.outposts.Keys.Min();
			foreach (var kv in transports.Values) {
				if (kv.outpostID == min) {
					return kv.wareType;
				}
			}
			return "fur";
		}

		public string GetRegionName(int region) {
			return Models.i18n.Get("map.region." + region);
		}

		public int GetNextOutpostID() {
			// With no transports, DefaultIfEmpty makes the assigned maximum 0. The result is the
			// smallest configured ID above that maximum, or 0 if there is none. For example,
			// assigned {1,2} and configured {1,2,3} gives 3.
			int assigned = transports.Values.Select(t => t.outpostID).DefaultIfEmpty().Max();
			return Models.con.outposts.Keys.Where(id => (id > assigned)).DefaultIfEmpty().Min();
		}

		public BossSector GetHalloweenBossSector() {
			foreach (BossSector b in bossSectors) {
				if (b.sectorID == Constants.Sector.HALLOWEEN_BOSS_SECTOR_ID) {
					return b;
				}
			}
			return null;
		}
	}
}
