/*
 * Dims or restores each unit icon by whether its type has a positive count, and returns the sum of
 * those counts for the unit total.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UnitImage : MonoBehaviour {
	public Image image;
	public string type;

    public static int SetAvailability(UnitImage[] unitImages, Dictionary<string, int> unitNums) {
        int num;
        int landUnits = 0;

        foreach (UnitImage ui in unitImages) {
            // A type missing from the dictionary leaves num at 0, so its icon is dimmed to alpha
            // 48 and it adds nothing to the total.
            unitNums.TryGetValue(ui.type, out num);
            ui.SetAvailability(num > 0);
            landUnits += num;
        }
        return landUnits;
    }

    private void SetAvailability(bool available) {
        Color32 col = image.color;
        col.a = (byte)(available ? 255 : 48);
        image.color = col;
    }
}
