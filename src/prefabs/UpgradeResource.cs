using UnityEngine;
using UnityEngine.UI;

using drataVio.core;

namespace prefabs {
/// <summary>
/// One cost of an upgrade: an amount, shown in the missing colour when more is needed than is
/// available, or a building time.
/// </summary>
public class UpgradeResource : MonoBehaviour {
    private static readonly Color _missingColor = new Color32(195, 95, 95, 255);

    public Text value;
    public Color defaultColor = Color.white;

    public void SetValues(int cost, int available) {
        value.text = cost.ToString("N0");
        value.color = cost > available ? _missingColor : defaultColor;
    }

    public void SetBuildingTime(int seconds) {
        value.text = Utilities.FormatTime(seconds);
        value.color = defaultColor;
    }
}
}
