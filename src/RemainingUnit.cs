/*
 * Shows one unit type's icon and its "remaining/initial" count, with both drawn in one of three
 * colors chosen from the two numbers.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

public class RemainingUnit : MonoBehaviour
{
    public Image unitIcon;
    public Text unitNumbers;

    public Color32 survivedColor;
    public Color32 killedColor;
    public Color32 naColor;

    public void SetData(string unitType, int initial, int remaining)
    {
        Color32 usedColor = GetUsedColor(initial, remaining);
        unitIcon.sprite = Models.con.units[unitType].typeIcon;
        unitIcon.color = usedColor;
        unitNumbers.gameObject.SetActive(initial > 0);
        unitNumbers.text = remaining.ToString("N0") + "/" + initial.ToString("N0");
        unitNumbers.color = usedColor;
    }

    private Color32 GetUsedColor(int initial, int remaining)
    {
        // A zero initial count is checked first, so 0/0 reads as not applicable rather than
        // killed. For example, 0 of 5 gives killedColor and 3 of 5 gives survivedColor.
        return initial == 0 ? naColor : remaining == 0 ? killedColor : survivedColor;
    }
}
