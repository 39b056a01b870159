using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using drataVio.core;

/// <summary>
/// Drop-down list: a label with the selected option and a list of option buttons that opens on
/// click. Picking another option fires onValueChanged; setting the selection from code fires
/// nothing. An index of -1 means no selection.
/// </summary>
public class ListBox : MonoBehaviour
{
	[Serializable]
	public class Option
	{
		public string text;
		public int value;
		public Sprite sprite;
	}

	public delegate void ValueChangedDelegate(ListBox listBox);

	public Text label;
	public GameObject list;
	public Button itemPrefab;
	public Option[] options = new Option[0];
	public ValueChangedDelegate onValueChanged;

	private int _selected = -1;
	private GOPool<Button> _items;

	public int valueInt
	{
		get { return options[_selected].value; }
	}

	public Sprite valueSprite
	{
		get { return options[_selected].sprite; }
	}

	/// <summary>
	/// Options set from texts take their index as value; the selection is cleared.
	/// </summary>
	public void SetOptions(string[] texts)
	{
		options = texts.Select((text, i) => new Option { text = text, value = i }).ToArray();
		SetSelectedIndex(-1);
	}

	/// <summary>
	/// Selects the option with the given value, or nothing when no option has it.
	/// </summary>
	public void SetValue(int value)
	{
		SetSelectedIndex(Array.FindIndex(options, o => o.value == value));
	}

	public int GetSelectedIndex()
	{
		return _selected;
	}

	public void SetSelectedIndex(int index)
	{
		_selected = index;
		label.text = index < 0 ? string.Empty : options[index].text;
	}

	/// <summary>
	/// Opens or closes the list; does nothing while the list box is disabled.
	/// </summary>
	public void OnClick()
	{
		if (!enabled) return;
		if (list.activeSelf)
		{
			list.SetActive(false);
			return;
		}

		if (_items == null) _items = GOPool.Create(itemPrefab);
		_items.Mark();
		for (int i = 0; i < options.Length; i++)
		{
			int index = i;
			Button item = _items.AddTo(list);
			item.GetComponentInChildren<Text>(true).text = options[i].text;
			item.onClick.RemoveAllListeners();
			item.onClick.AddListener(() => Select(index));
		}
		_items.Trim();
		list.SetActive(true);
	}

	private void Select(int index)
	{
		list.SetActive(false);
		if (index == _selected) return;

		SetSelectedIndex(index);
		if (onValueChanged != null) onValueChanged(this);
	}
}
