/*
 * Holds the name, icon and value display of one skin effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemSkinEffect : MonoBehaviour {
    public  Text   effectName;
    public  Image  effectIcon;
    public  Text   effectValue;
}
