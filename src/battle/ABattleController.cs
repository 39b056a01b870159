/*
 * Tracks the unit controllers spawned for a battle in two sides, battle and defense. Each side is
 * keyed by the unit model's type string, so a type appears at most once per side. Placing a unit
 * reuses the side's existing controller for that type by refreshing its data. Otherwise it
 * instantiates a prefab chosen by role and by the type's index in the matching constants array,
 * then warps the unit to a grid slot around that side's spawn point. Removal destroys the game
 * object and drops the key, and subclasses supply the camera and activity behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using scene;

namespace battle {
  public abstract class ABattleController : MonoBehaviour {
    public enum UnitPrefabType {
      ATTACKER,
      DEFENDER,
      NPC
    }

    public AView view;
    public GameObject unitsContainer;
    public GameObject[] unitPrefabs;
    public GameObject[] unitDefenderPrefabs;
    public GameObject[] unitNpcPrefabs;
    public GameObject battleSpawnPoint;
    public GameObject defenseSpawnPoint;

    public ICollection<UnitController> battleUnits { get { return _battleUnits.Values; } }
    public ICollection<UnitController> defenseUnits { get { return _defenseUnits.Values; } }
    private readonly Dictionary<string, UnitController> _battleUnits = new Dictionary<string, UnitController>();
    private readonly Dictionary<string, UnitController> _defenseUnits = new Dictionary<string, UnitController>();

    public abstract bool IsActive();

    public abstract void ResetCamera();

    public abstract void PanCameraToMiddle();

    public abstract void PanCameraToEnd();

    public abstract float GetUnitsRunToPositionDuration();

    public bool IsBattleUnitAssigned(string type) {
      return _battleUnits.ContainsKey(type);
    }

    public bool IsDefenseUnitAssigned(string type) {
      return _defenseUnits.ContainsKey(type);
    }

    public UnitController PlaceBattleUnit(UnitPrefabType type, UnitModel unitModel) {
      return PlaceUnit(_battleUnits, Models.con.battleUnits, battleSpawnPoint.transform, type, unitModel);
    }

    public UnitController PlaceDefenseUnit(UnitPrefabType type, UnitModel unitModel) {
      return PlaceUnit(_defenseUnits, Models.con.defenseUnits, defenseSpawnPoint.transform, type, unitModel);
    }

    /// <summary>
    /// Shared by both sides; the dictionary, constants array and spawn point passed in decide which
    /// side the unit joins.
    /// </summary>
    private UnitController PlaceUnit(
      Dictionary<string, UnitController> units, Constants.Unit[] conUnits, Transform spawnPoint, UnitPrefabType type, UnitModel unitModel
    ) {
      UnitController unit;
      // An existing unit keeps its current position; only its model data is replaced.
      if (units.TryGetValue(unitModel.type, out unit)) {
        unit.SetData(unitModel);
        return unit;
      }

      // The type's index in the constants array picks both the prefab and the grid slot, so each
      // prefab array must follow the order of the constants array.
      int conUnitIndex = Array.FindIndex(conUnits, e => e.type == unitModel.type);
      Vector3 position = spawnPoint.position;

      unit = unitsContainer.AddInstance<UnitController>(GetUnitPrefabByType(type, conUnitIndex));
      unit.SetData(unitModel);
      // Slots form rows of three spaced 0.6 apart, shifted by -0.9 on x and z. For example, index
      // 4 gives column 1 and row 1, so the unit lands 0.3 before the spawn point on both axes,
      // while index 0 lands 0.9 before it.
      unit.WarpToPosition(new Vector3(position.x + .6f * (conUnitIndex % 3) - .9f, position.y, position.z + .6f * Mathf.Floor(conUnitIndex/3) - .9f));

      units.Add(unitModel.type, unit);
      return unit;
    }

    private GameObject GetUnitPrefabByType(UnitPrefabType type, int index) {
      switch (type) {
      case UnitPrefabType.ATTACKER:
        return unitPrefabs[index];
      case UnitPrefabType.DEFENDER:
        return unitDefenderPrefabs[index];
      case UnitPrefabType.NPC:
        return unitNpcPrefabs[index];
      default:
        return null;
      }
    }

    /// <summary>
    /// The key comes from the unit's current model type, so it must still match the type the unit
    /// was stored under.
    /// </summary>
    public void RemoveBattleUnit(UnitController unit) {
      Destroy(unit.gameObject);
      _battleUnits.Remove(unit.model.type);
    }

    public void RemoveDefenseUnit(UnitController unit) {
      Destroy(unit.gameObject);
      _defenseUnits.Remove(unit.model.type);
    }

    /// <summary>
    /// Destroys every object first and then empties both dictionaries, leaving later placements
    /// free to spawn fresh units.
    /// </summary>
    public void RemoveAllUnits() {
      foreach (var unit in _battleUnits.Values) {
        Destroy(unit.gameObject);
      }
      foreach (var unit in _defenseUnits.Values) {
        Destroy(unit.gameObject);
      }
      _battleUnits.Clear();
      _defenseUnits.Clear();
    }

    /// <summary>
    /// An NPC profile takes precedence over everything else. Group war sectors use attacker prefabs
    /// for both sides, and only other sectors use the defender flag.
    /// </summary>
    public UnitPrefabType GetUnitPrefabType(int sectorID, IProfile profile, bool defender) {
      if (profile is NpcProfile) {
        return UnitPrefabType.NPC;
      }
      if (Constants.Sector.IsGroupWar(sectorID)) {
        return UnitPrefabType.ATTACKER;
      }
      return defender ? UnitPrefabType.DEFENDER : UnitPrefabType.ATTACKER;
    }

    /// <summary>
    /// Compares positions by equality and returns null when no battle unit stands on the given
    /// position.
    /// </summary>
    public UnitController GetBattleUnitByPosition(PositionController position) {
      return _battleUnits.Values.FirstOrDefault(e => e.position == position);
    }

    public UnitController GetDefenseUnitByPosition(PositionController position) {
      return _defenseUnits.Values.FirstOrDefault(e => e.position == position);
    }
  }
}
