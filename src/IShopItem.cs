/*
 * Contract for a shop entry: purchase checks, display data, selection and click handling.
 */
using UnityEngine;

public interface IShopItem 
{
	bool IsBuyable ();
	void Buy ();
	Sprite GetIcon ();
	string GetIconLabel ();
	string GetDescription ();
	string GetButtonLabel ();
	Color GetDetailButtonColor ();
	void Select ();
	void Unselect ();
	void OnClick ();
	void Refresh ();
}
