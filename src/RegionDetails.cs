/*
 * Shows the localized target-details label for the region named by the caller.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

public class RegionDetails : MonoBehaviour
{
    public Text _txtInfo;
    
    public void SetRegion(string name)
    {
        _txtInfo.text = Models.i18n.Get("map.targetDetails", "name", name);
    }
}
