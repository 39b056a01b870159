/*
 * Shows the selected unit's entry. Enable sets the type before activating, so if the object was
 * inactive the entry's OnEnable draws the new type, and then it refreshes the entry with the draft
 * values.
 */
using drataVio.models;
using UnityEngine;

namespace prefabs {
    public class UnitDisplay : MonoBehaviour {
    	public TrainingUnit unit;
    	public void Enable (string unitType, Town.UnitTraining currentTraining) {
    		unit.SetUnitType(unitType);
    		gameObject.SetActive(true);

    		unit.Refresh(currentTraining);
    	}
    	public void Disable () {
    		gameObject.SetActive(false);
    	}
    }
}
