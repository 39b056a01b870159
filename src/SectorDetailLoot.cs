/*
 * Fills one loot row by setting the resource icon and writing the amount as plain text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SectorDetailLoot : MonoBehaviour
{
    public Image iconImage;
    public Text amountText;

    public void SetData(Sprite sprite, int amount)
    {
        iconImage.sprite = sprite;
        amountText.text = amount.ToString();
    }
}
