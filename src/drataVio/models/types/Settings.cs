/*
 * Models named on/off user settings as a fixed set of static instances, each registered by name in
 * a shared dictionary. Each instance reads its value from the user model whenever that model
 * changes, and raises Changed only when the value differs. SetValue never writes the local value;
 * it sends a ModifyUserSystem action, and the local value moves only when UserChanged next reads
 * it.
 */
using System;
using System.Collections.Generic;

namespace drataVio.models.types
{
using UserChange = ChangeEventSource<User>;

public class Settings
{
	public delegate void SettingChanged (bool isEnabled);
	
	/// <summary>
	/// Declared before the static instances because static initializers run in textual order, and
	/// each constructor writes into this dictionary.
	/// </summary>
	public readonly static Dictionary<string, Settings> instance = new Dictionary<string, Settings>();
	
	private readonly string _name;
	private bool _value;

	public readonly static Settings MUSIC = new Settings("music");
	public readonly static Settings SOUND = new Settings("sound");
	public readonly static Settings BUILDING_LEVEL = new Settings("buildingLevel");
	public readonly static Settings PUSH_MESSAGES = new Settings("pushMessages");
	public readonly static Settings FRIENDLIST = new Settings("friendlist");
	public readonly static Settings INFO_OVERLAY = new Settings("info");
	public readonly static Settings CHAT_GLOBAL = new Settings("chat_global");
	public readonly static Settings QUEST_TRACKING = new Settings ("questTracking");

	public event SettingChanged Changed;

	private Settings (string name)
	{
		this._name = name;
		this._value = false;
		
		// Every instance subscribes to user-model changes for its whole lifetime.
		UserChange.Changed += UserChanged;
		instance[name] = this;
	}

	public override string ToString ()
	{
		return this._name;
	}

	public void ToggleValue ()
	{
		this.SetValue (!this._value);
	}
	
	public void SetValue (bool value)
	{
		if (Models.user == null)
		{
			throw new InvalidOperationException ("user model not available");
		}
		
		if (value == this._value)
		{
			return;
		}
		
		// The setting is sent as "1" or "0".
		new core.actions.ModifyUserSystem (this._name, value ? "1" : "0").Run ();
	}

	public bool IsEnabled ()
	{
		return this._value;
	}

	private void UserChanged ()
	{
		bool newValue;
		// The return value is ignored, so on a miss newValue is whatever TryGetValue leaves in it.
		Models.user.settings.TryGetValue(this._name, out newValue);
		if (newValue != this._value)
		{
			this._value = newValue;
			if (this.Changed != null)
			{
				this.Changed (this._value);
			}
		}
	}
}
}
