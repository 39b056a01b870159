/*
 * Turns inspector sprite arrays into static lookups keyed by sprite name, either as a string or
 * parsed as an int. Each lookup logs an error and falls back to the empty sprite for unknown keys.
 * Awake must run before any code reads the static bundles. Awake also publishes emptySprite and
 * hitOverlay and subscribes to constants changes so that Models.con.InitializeResources reruns;
 * OnDestroy removes that subscription.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using drataVio.models;

namespace scene {
public class ResourceHolder : MonoBehaviour
{

	public Sprite[] achievements;
	/// <summary>
	/// Int-keyed bundles need every sprite name to be a decimal integer such as "12". int.Parse
	/// throws otherwise, which stops Awake and leaves the later bundles unassigned.
	/// </summary>
	public static Bundle<int, Sprite> achievementsNamed;

	public Sprite[] quests;
	public static Bundle<int, Sprite> questsNamed;

	public Sprite[] questRewards;
	public static Bundle<string, Sprite> questRewardsNamed;

	public Sprite[] ranks;
	public static Bundle<int, Sprite> ranksNamed;

	public Sprite[] challengeRanks;
	public static Bundle<int, Sprite> challengeRanksNamed;

	public Sprite[] resources;
	public static Bundle<string, Sprite> resourcesNamed;

	public Sprite[] mapImages;
	public static Bundle<int, Sprite> mapImagesNamed;

	public Sprite[] buildings;
	public static Bundle<string, Sprite> buildingsNamed;

	public Sprite[] buildingIcons;
	public static Bundle<string, Sprite> buildingIconsNamed;

	public Sprite[] units;
	public static Bundle<string, Sprite> unitsNamed;

	public Sprite[] unitIcons;
	public static Bundle<string, Sprite> unitIconsNamed;

	public Sprite[] unitIconsGreen;
	public static Bundle<string, Sprite> unitIconsGreenNamed;

	public Sprite[] unitIconsRed;
	public static Bundle<string, Sprite> unitIconsRedNamed;

	public Sprite[] paymentBgCoins;
	public static Bundle<string, Sprite> paymentBgCoinsNamed;

	public Sprite[] boosterIcons;
	public static Bundle<string, Sprite> boosterIconsNamed;

	public Sprite[] logoGroupBackground;
	public static Bundle<int, Sprite> logoGroupBackgroundNamed;
	
	public Sprite[] logoGroupForeground;
	public static Bundle<int, Sprite> logoGroupForegroundNamed;
	
	public Sprite[] logoGroupMiddle;
	public static Bundle<int, Sprite> logoGroupMiddleNamed;

	public Sprite[] premiumIcons;
	public static Bundle<string, Sprite> premiumIconsNamed;

	public Sprite[] durationIcons;
	public static Bundle<string, Sprite> durationIconsNamed;

	public Sprite[] skinImages;
	public static Bundle<string, Sprite> skinImagesNamed;
	
	public Sprite[] skinIcons;
	public static Bundle<string, Sprite> skinIconsNamed;

	public Sprite[] groupMemberStatus;
	public static Bundle<string, Sprite> groupMemberStatusNamed;

	public Sprite[] decorationImages;
	public static Bundle<int, Sprite> decorationImagesNamed;

	public Sprite[] decorationWareImages;
	public static Bundle<string, Sprite> decorationWareImagesNamed;

	public Sprite[] rewardImages;
	public static Bundle<string, Sprite> rewardImagesNamed;
	
	public Sprite[] avatarBg;
	public static Bundle<int, Sprite> avatarBgNamed;
	
	public Sprite[] avatarFrame;
	public static Bundle<int, Sprite> avatarFrameNamed;
	
	public Sprite[] avatarStars;
	public static Bundle<int, Sprite> avatarStarsNamed;
	
	public Sprite[] avatarItems;
	public static Bundle<int, Sprite> avatarItemsNamed;
	
	public Sprite[] avatarIcons;
	public static Bundle<int, Sprite> avatarIconsNamed;

	/// <summary>
	/// Inspector source for the fallback sprite that every bundle returns on a missing key.
	/// </summary>
	public Sprite _emptySprite;
	public static Sprite emptySprite;

	public Texture2D _hitOverlay;
	public static Texture2D hitOverlay;

	/// <summary>
	/// TranslateSprites is static and reads the fallback through this reference, so it has to be
	/// assigned before the first conversion.
	/// </summary>
	private static ResourceHolder _instance;
	/// <summary>
	/// Kept in a field so OnDestroy can remove the same delegate instance; a new lambda there would
	/// not match it.
	/// </summary>
	private readonly ChangeEventSource<Constants>.ChangeHandlerSimple _constantsChanged = () => Models.con.InitializeResources();

	public void Awake ()
	{
		_instance = this;
		
		// convert bundles to dictionaries
		TranslateSprites (this.achievements, out achievementsNamed);
		TranslateSprites (this.quests, out questsNamed);
		TranslateSprites (this.questRewards, out questRewardsNamed);
		TranslateSprites (this.ranks, out ranksNamed);
		TranslateSprites (this.challengeRanks, out challengeRanksNamed);
		TranslateSprites (this.resources, out resourcesNamed);
		TranslateSprites (this.mapImages, out mapImagesNamed);
		TranslateSprites (this.buildings, out buildingsNamed);
		TranslateSprites (this.buildingIcons, out buildingIconsNamed);
		TranslateSprites (this.units, out unitsNamed);
		TranslateSprites (this.unitIcons, out unitIconsNamed);
		TranslateSprites (this.unitIconsGreen, out unitIconsGreenNamed);
		TranslateSprites (this.unitIconsRed, out unitIconsRedNamed);
		TranslateSprites (this.paymentBgCoins, out paymentBgCoinsNamed);
		TranslateSprites (this.boosterIcons, out boosterIconsNamed);
		TranslateSprites (this.logoGroupBackground, out logoGroupBackgroundNamed);
		TranslateSprites (this.logoGroupMiddle, out logoGroupMiddleNamed);
		TranslateSprites (this.logoGroupForeground, out logoGroupForegroundNamed);
		TranslateSprites (this.premiumIcons, out premiumIconsNamed);
		TranslateSprites (this.durationIcons, out durationIconsNamed);
		TranslateSprites (this.skinImages, out skinImagesNamed);
		TranslateSprites (this.skinIcons, out skinIconsNamed);
		TranslateSprites (this.groupMemberStatus, out groupMemberStatusNamed);
		TranslateSprites (this.decorationImages, out decorationImagesNamed);
		TranslateSprites (this.decorationWareImages, out decorationWareImagesNamed);
		TranslateSprites (this.rewardImages, out rewardImagesNamed);
		TranslateSprites (this.avatarBg, out avatarBgNamed);
		TranslateSprites (this.avatarFrame, out avatarFrameNamed);
		TranslateSprites (this.avatarStars, out avatarStarsNamed);
		TranslateSprites (this.avatarItems, out avatarItemsNamed);
		TranslateSprites (this.avatarIcons, out avatarIconsNamed);
		
		// simple assignments
		emptySprite = _emptySprite;
		hitOverlay = _hitOverlay;

		ChangeEventSource<Constants>.Changed += _constantsChanged;
	}

	public void OnDestroy ()
	{
		ChangeEventSource<Constants>.Changed -= _constantsChanged;
	}
	
	private static void TranslateSprites (Sprite[] origin, out Bundle<string, Sprite> target)
	{
		// Capacity equals the array length. Two sprites with the same name make Dictionary.Add
		// throw.
		target = new Bundle<string, Sprite>(origin.Length, _instance._emptySprite);
		foreach (Sprite sprite in origin) {
			target.Add(sprite.name, sprite);
		}
	}

	private static void TranslateSprites (Sprite[] origin, out Bundle<int, Sprite> target)
	{
		target = new Bundle<int, Sprite> (origin.Length, _instance._emptySprite);
		foreach (Sprite sprite in origin) {
			// Names parse to numbers, so "007" and "7" both map to key 7 and collide.
			target.Add (int.Parse (sprite.name), sprite);
		}
	}

	/// <summary>
	/// Mostly read-only wrapper for Dictionary
	/// </summary>
	public class Bundle<K, V> : IEnumerable<KeyValuePair<K, V>> where V : class
	{
		/// <summary>
		/// The dictionary constructor stores the caller's dictionary directly, so later changes to
		/// it show through the bundle.
		/// </summary>
		private readonly Dictionary<K, V> _dict;
		private readonly V _fallback;
		
		/// <summary>
		/// With the default null fallback, a missing key returns null after logging.
		/// </summary>
		public Bundle(V fallback = null)
		{
			this._dict = new Dictionary<K, V>();
			this._fallback = fallback;
		}

		public Bundle(int capacity, V fallback = null)
		{
			this._dict = new Dictionary<K, V>(capacity);
			this._fallback = fallback;
		}

		public Bundle(Dictionary<K, V> dict, V fallback = null)
		{
			this._dict = dict;
			this._fallback = fallback;
		}

		/// <summary>
		/// Duplicate keys throw rather than overwrite.
		/// </summary>
		public void Add (K k, V v)
		{
			this._dict.Add (k, v);
		}

		/// <summary>
		/// A missing key logs an error and returns the fallback instead of throwing. A null key
		/// still throws from Dictionary.TryGetValue.
		/// </summary>
		public V this [K k]
		{
			get
			{
				V v;
				if (!this._dict.TryGetValue (k, out v))
				{
					Debug.LogError ("couldn't find key '" + k + "'");
					return this._fallback;
				}
				return v;
			}
		}

		public int Count 
		{
			get { return this._dict.Count; }
		}

		#region IEnumerator and IEnumerable implementation

		/// <summary>
		/// Enumerates the underlying dictionary, whose order is unspecified.
		/// </summary>
		public IEnumerator<KeyValuePair<K, V>> GetEnumerator ()
		{
			return this._dict.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return this._dict.GetEnumerator ();
		}

		#endregion
    }
}
}
