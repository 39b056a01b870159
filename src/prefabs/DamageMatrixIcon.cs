/*
 * Colours a unit icon from red through yellow to green by its power ratio, and prints the ratio as
 * odds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
public class DamageMatrixIcon: MonoBehaviour {
    public string unitType;

    public Image unitIcon;
    public Text ratioText;

    public void SetRatio(float ratio, float min, float max) {
        if(ratio < 1) {
            // From red at the lowest ratio to yellow at even odds.
            unitIcon.color = Color.Lerp(Color.red, Color.yellow, (ratio - min) / (1 - min));
            // For example, 0.4 prints "1 : 2.5". When min is at most the ratio, as DamageMatrix
            // supplies it, 1 − min is positive in this branch.
            ratioText.text = "1 : " + (1f / ratio).ToString("N1");
        } else if(ratio > 1) {
            unitIcon.color = Color.Lerp(Color.yellow, Color.green, (ratio - 1) / (max - 1));
            ratioText.text = ratio.ToString("N1") + " : 1";
        } else {
            unitIcon.color = Color.white;
            ratioText.text = "1 : 1";
        }
    }
}
}
