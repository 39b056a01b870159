/*
 * Bit flags for HUD regions that combine with bitwise OR, where NONE is the empty set.
 */
using System;

namespace drataVio.scene.ui {
	[Flags]
	public enum HUDPart {
		NONE = 0,
		TOP_LEFT = 1 << 0,
		TOP_RIGHT = 1 << 1,
		MIDDLE_LEFT = 1 << 2,
		BOTTOM_LEFT = 1 << 3,
		BOTTOM_RIGHT = 1 << 4,
		BUILDING_MENU = 1 << 5,
		GW_COUNTDOWN = 1 << 6,
		GW_STANDINGS = 1 << 7
	}
}
