using System;
using System.Linq;
using drataVio.models.manager;

namespace drataVio.models {
	/// <summary>Enum-like class that makes calculations easier AND localizable.
	/// It also shields you from changes to those strings.</summary>
	public sealed class UnitClass {
		private readonly string _name;
		private readonly string _nextClass;
		private readonly string _titleID;
		private readonly Constants.Unit _firstUnit;

		/// <summary>
		/// Throws when units is empty, since the first unit is taken.
		/// </summary>
		private UnitClass(string name, string nextClass, string titleID, Constants.Unit[] units) {
			_name = name;
			_nextClass = nextClass;
			_titleID = titleID;
			_firstUnit = units[0];
		}

		/// <summary>Static fields.</summary>
		public static readonly UnitClass BATTLE = new UnitClass("battle", "unitBattle", "title.offense", Models.con.battleUnits);
		public static readonly UnitClass DEFENSE = new UnitClass("defense", "unitDefense", "title.defense", Models.con.defenseUnits);

		/// <returns>_name</returns>
		override public string ToString() {
			return _name;
		}

		/// <returns>the localized title from _titleID</returns>
		public string GetTitle() {
			return Models.i18n.Get(_titleID);
		}

		/// <returns>_firstUnit</returns>
		public Constants.Unit GetFirstUnit() {
			return _firstUnit;
		}

		/// <returns>recruitableUnits[_name]</returns>
		public int GetRecruitableUnitCount() {
			return Models.town.recruitableUnits[_name];
		}

		/// <returns>units (this == BATTLE ? battleUnits : defenseUnits)</returns>
		public int GetUnitCount() {
			// For battle, units still training are already subtracted by GetBattleUnits.
			return ((this == BATTLE) ? Models.town.GetBattleUnits() : Models.town.GetDefenseUnits()).Values.Sum();
		}

		/// <returns>Sum of all units currently in training</returns>
		public int GetNextUnitCount() {
			// Counts only units left to finish across all jobs of this class.
			return Models.town.next.Values.Where(n => n.clazz == _nextClass).Sum(n => n.GetNumLeft());
		}

		/// <returns>GetUnitCount() + GetRecruitableUnitCount() + GetNextUnitCount().</returns>
		public int GetMaxUnitCount() {
			return GetUnitCount() + GetRecruitableUnitCount() + GetNextUnitCount();
		}

		public Town.NextEntry GetNext() {
			return Models.town.GetNext(_nextClass);
		}

		/// <summary>Switch-like factory method.</summary>
		/// <param name="name">"battle" or "defense"</param>
		/// <exception cref="ArgumentException"/>
		public static UnitClass FromString(string name) {
			switch (name) {
			case "battle":
				return BATTLE;
			case "defense":
				return DEFENSE;
			default:
				throw new ArgumentException("name = " + name);
			}
		}

		/// <summary>Switch-like factory method.</summary>
		/// <param name="name">"barracks" or "defense"</param>
		/// <exception cref="ArgumentException"/>
		public static UnitClass FromBuildingType(string name) {
			switch (name) {
			case "barracks":
				return BATTLE;
			case "defense":
				return DEFENSE;
			default:
				throw new ArgumentException("name = " + name);
			}
		}
	}
}
