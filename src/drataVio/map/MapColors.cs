/*
 * Central palette for map regions, group-war sectors and happening phases, read by the region
 * controllers. Color32 byte components become Color values between 0 and 1. Several entries share
 * one RGB value: conqueredRegion, userRegion, conqueredSector and conqueredByGroup are one blue,
 * currentRegion and conqueredByMe another, and conqueredByOpponent matches happeningActive.
 */
using UnityEngine;

namespace drataVio.map {
	public static class MapColors {
		public static readonly Color defaultRegion = new Color32(146, 240, 146, 1);
		public static readonly Color currentRegion = new Color32(98, 211, 255, 1);
		public static readonly Color conqueredRegion = new Color32(50, 170, 242, 1);
		public static readonly Color groupWarRegion = new Color32(200, 155, 84, 1);
		public static readonly Color userRegion = new Color32(50, 170, 242, 1);
		public static readonly Color outpostRegion = new Color32(68, 240, 68, 1);
		public static readonly Color conqueredOutpostRegion = new Color32(20, 100, 150, 1);
		public static readonly Color freeSector = new Color32(157, 157, 157, 1);
		public static readonly Color battledSector = new Color32(52, 229, 126, 1);
		public static readonly Color conqueredSector = new Color32(50, 170, 242, 1);
		public static readonly Color conqueredByMe = new Color32(98, 211, 255, 1);
		public static readonly Color conqueredByGroup = new Color32(50, 170, 242, 1);
		public static readonly Color conqueredByOpponent = new Color32(195, 95, 95, 1);

		/// <summary>
		/// Happening phase colours, picked by HappeningRegionController's display presets.
		/// </summary>
		public static readonly Color happeningDefault = new Color32(152, 124, 124, 1);
		public static readonly Color happeningWarmup = new Color32(164, 136, 0, 1);
		public static readonly Color happeningActive = new Color32(195, 95, 95, 1);
		public static readonly Color happeningCooldown = new Color32(45, 45, 45, 1);
		
		public static readonly Color challengeRegion = new Color32(227, 148, 148, 1);
	}
}
