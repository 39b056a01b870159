/*
 * Rates a unit against each unit of the other class as its power toward that unit divided by that
 * unit's power back. Each icon then gets its ratio together with the lowest and highest ratios
 * found.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using drataVio.models;

namespace prefabs {
public class DamageMatrix: MonoBehaviour {
    public DamageMatrixIcon[] icons;
	
    public void ShowWith(Constants.Unit unit) {
        Dictionary<string, float> ratios = new Dictionary<string, float>();
        Constants.Unit[] units = (unit.clazz == "battle" ? Models.con.defenseUnits : Models.con.battleUnits);
        // Starting both at 1 keeps even odds inside [min, max]. For example, power 30 against 20
        // gives a ratio of 1.5.
        float min = 1;
        float max = 1;
        foreach(Constants.Unit u in units) {
            int ucp = unit.power[u.type];
            int ocp = u.power[unit.type];
            float ratio = (float) ucp / ocp;
            ratios.Add(u.type, ratio);
            if(ratio < min) min = ratio;
            if(ratio > max) max = ratio;
        }

        foreach(DamageMatrixIcon icon in icons) {
            string type = (unit.clazz == "battle" ? Models.con.battleUnit2defenseUnit[icon.unitType] : icon.unitType);
            icon.SetRatio(ratios[type], min, max);
        }
    }
}	
}
