/*
 * Holds the opponent and setup for a battle to be started: sector, profile, unit amounts,
 * positions and skin. The revenge constructor fixes the sector to the revenge sector and copies
 * the original battle ID. Setters are private, so the values stay as the constructor left them.
 */
using drataVio.models.profiles;
using System.Linq;
using drataVio.models;
using Assets.scripts.models;
using System.Collections.Generic;

namespace battle {
  public sealed class BattleTargetModel {
    public BattleTargetModel(int sectorID, IProfile profile, Dictionary<string, int> units, Dictionary<string, int> positions, string skin) {
      this.originalBattleID = 0; // not a revenge
      this.sectorID = sectorID;
      this.profile = profile;
      // The unit and position dictionaries are stored by reference, so later changes made by the
      // caller remain visible here.
      this.units = units;
      this.skin = skin;
      this.positions = positions;
    }

    /// <summary>
    /// Every value is taken from the revenge record, and the sector is always the fixed revenge
    /// sector.
    /// </summary>
    public BattleTargetModel(Revenge revenge) {
      this.sectorID = Constants.Sector.REVENGE_SECTOR_ID;
      this.originalBattleID = revenge.battleID;
      this.profile = revenge.opponent;
      this.units = revenge.units;
      this.positions = revenge.positions;
      this.skin = revenge.skin;
    }

    public int sectorID { get; private set; }
    public IProfile profile { get; private set; }
    public Dictionary<string, int> units { get; private set; }
    public Dictionary<string, int> positions { get; private set; }
    public string skin { get; private set; }
    // from revenge. then its != 0
    public int originalBattleID { get; private set; }
  }
}
