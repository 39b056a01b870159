/*
 * Lets the player pick the app language from a list box and asks for confirmation first. On yes
 * the choice is saved in DataStore and the app reloads; on no the list goes back to the stored
 * index.
 */
using UnityEngine;
using drataVio;
using drataVio.core;
using drataVio.models;
using UnityEngine.UI;

public class LanguageSettingsEntity : MonoBehaviour
{
	public Image countryFlag;
	public ListBox languageOptions;
	public Text label;

	void Awake()
	{
		label.text = Models.i18n.Get( "settings.language.label" );

        languageOptions.SetValue( DataStore.GetInt( "languageIndex", 0 ) );
        countryFlag.sprite = languageOptions.valueSprite;
        // The handler is attached after the initial SetValue, so restoring the saved index does
        // not reach OnSelectLanguage.
        languageOptions.onValueChanged = OnSelectLanguage;
	}

	public void OnSelectLanguage( ListBox listBox )
	{
		if(	languageOptions.GetSelectedIndex () == -1
            || listBox.valueInt == DataStore.GetInt( "languageIndex", 0 ) ) return;

        Dialog.YesNo( Models.i18n.Get( "settings.language.change.title" ),
		              Models.i18n.Get( "settings.language.change.text" ),
		              ChangeLanguage, ResetLanguage, ResetLanguage );
	}

	void ChangeLanguage()
	{
		countryFlag.sprite = languageOptions.valueSprite;
        // The selected sprite's name is saved as the language key, next to its list index.
        DataStore.SetString( "language", languageOptions.valueSprite.name );
        DataStore.SetInt( "languageIndex", languageOptions.valueInt );
        App.Reload();
	}

	void ResetLanguage()
	{
        languageOptions.SetValue( DataStore.GetInt( "languageIndex", 0 ) );
	}
}
