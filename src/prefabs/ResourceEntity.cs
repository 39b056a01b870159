using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
/// <summary>
/// One resource amount of a loot display, e.g. 12345 shows as "12,345".
/// </summary>
public class ResourceEntity : MonoBehaviour {
    public Text value;

    public void SetValue(int amount) {
        value.text = amount.ToString("N0");
    }
}
}
