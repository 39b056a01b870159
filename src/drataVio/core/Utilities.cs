/*
 * Static helpers for Unity screens: telling taps on the game world apart from taps on UI,
 * formatting durations, timestamps and large numbers with localized words from Models.i18n,
 * checking email input, building button colour blocks, sizing scroll content to a grid layout, and
 * unpacking gzip bytes into UTF-8 text. The methods share no state of their own; they read only
 * the current EventSystem, Input and the localization model.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using drataVio.models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Unity.IO.Compression;

namespace drataVio.core {
public static class Utilities
{
	/// <summary>
	/// True only for a single touch that has just ended while nothing is selected in the
	/// EventSystem and no UI element lies under the pointer.
	/// </summary>
	public static bool IsNonUIClick()
	{
		return Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended && !EventSystem.current.currentSelectedGameObject && !IsPointerOverUIObject();
	}

	/// <summary>
	/// Raycasts through every raycaster of the current EventSystem at the mouse position; any hit
	/// at all counts as "over UI".
	/// </summary>
	public static bool IsPointerOverUIObject()
	{
		var eventDataCurrentPosition = new PointerEventData(EventSystem.current);
		eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
		return results.Count > 0;
	}

	/// <summary>
	/// Matched by IsValidEmail with RegexOptions.IgnoreCase, only after the length bounds have
	/// passed.
	/// </summary>
	private static readonly string VALID_EMAIL_REGEX = @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

	/// <summary>
	/// Shows the two largest non-zero units and drops the rest without rounding: 1 day 3 h 20 min
	/// gives "01d 03h", 2 h 5 min gives "02h 05m", 150 days gives "150d", and zero or negative
	/// gives "00m 00s".
	/// </summary>
	public static string FormatTime(TimeSpan ts) {
		if (ts.TotalSeconds <= 0) {
			return "00m 00s";
		}
		if (ts.Days >= 100) {
			return string.Format("{0}d", ts.Days);
		}
		if (ts.Days >= 1) {
			return string.Format("{0:00}d {1:00}h", ts.Days, ts.Hours);
		}
		if (ts.Hours >= 1) {
			return string.Format("{0:00}h {1:00}m", ts.Hours, ts.Minutes);
		}
		return string.Format("{0:00}m {1:00}s", ts.Minutes, ts.Seconds);
	}

	public static string FormatTime(double seconds) {
		// Non-positive input returns early, before any TimeSpan is built.
		if (seconds <= 0) {
			return "00m 00s";
		}
		return FormatTime(TimeSpan.FromSeconds(seconds));
	}

	/// <summary>
	/// The time uses the current culture's short-time pattern ("t"); the prefix is the localized
	/// "today" or "yesterday", or else the short date ("d"), with a newline instead of a space when
	/// twoLined is set.
	/// </summary>
	public static string GetNaturalTime(DateTime dt, bool twoLined = false) {
		var res = dt.ToString("t");
		if (dt.Date == DateTime.Today) {
			res = Models.i18n.Get("today") + (twoLined ? "\n" : " ") + res;
		} else if (dt.Date == (DateTime.Today.Date - TimeSpan.FromDays(1)).Date) {
			res = Models.i18n.Get("yesterday") + (twoLined ? "\n" : " ") + res;
		} else {
			res = dt.ToString("d") + (twoLined ? "\n" : " ") + res;          
		}
		return res;
	}

	public static bool ShouldValidateEmail(string email) {
		return email.Length > 5 && email.Contains("@");
	}

	public static bool IsValidEmail(string email) {
		// Lengths outside the User bounds fail before the regex runs.
		if (email.Length < User.MIN_EMAIL_LENGTH || email.Length > User.MAX_EMAIL_LENGTH) {
			return false;
		}
		return Regex.IsMatch(email, VALID_EMAIL_REGEX, RegexOptions.IgnoreCase);
	}

	/// <summary>
	/// Below 1000 the value is formatted with N0 (group separators, no decimals). Above that it is
	/// scaled to thousands, millions or billions and floored to 2, 1 or 0 decimals by size: 1234
	/// gives "1.23" plus the thousand suffix, 45678 gives "45.6", 999999 gives "999", and -2500000
	/// gives "-2.50" plus the million suffix. With signed set, only positive values get "+"; zero
	/// gets no sign.
	/// </summary>
	public static string ShortNum(double num, bool signed = false) {
		var absNum = Math.Abs(num);
		if (absNum < 1000) {
			var res = num.ToString("N0");
			return signed && num > 0 ? "+" + res : res;
		}
		// The magnitude is scaled and floored; a negative value gets its sign back at the end.
		var number = absNum;
		string suffix;
		if (absNum < 1000000) {
			number *= 0.001;
			suffix = Models.i18n.Get("shortNum_thousand");
		} else if (absNum < 1000000000) {
			number *= 0.000001;
			suffix = Models.i18n.Get("shortNum_million");
		} else {
			number *= 0.000000001;
			suffix = Models.i18n.Get("shortNum_billion");
		}
		string sNumber;
		if (number < 10) {
			sNumber = (Math.Floor(number*100)*0.01).ToString("F2") + suffix;
		} else if (number < 100) {
			sNumber = (Math.Floor(number*10)*0.1).ToString("F1") + suffix;
		} else {
			sNumber = Math.Floor(number).ToString("F0") + suffix;
		}
		return (num < 0 ? "-" : signed && num > 0 ? "+" : "") + sNumber;
	}

	/// <summary>
	/// Any state colour left null falls back to the normal colour, with a multiplier of 1 and a
	/// 0.15 s fade.
	/// </summary>
	public static ColorBlock SimpleColorBlock(Color normal, Color? highlighted = null, Color? pressed = null, Color? disabled = null) {
		return new ColorBlock() {
			normalColor = normal,
			highlightedColor = highlighted ?? normal,
			pressedColor = pressed ?? normal,
			disabledColor = disabled ?? normal,
			colorMultiplier = 1.0f,
			fadeDuration = 0.15f
		};
	}

	/// <summary>
	/// Height is n cells plus n-1 gaps: 3 items, cell height 100 and spacing 10 give 320. With no
	/// items it returns 0 and leaves the transform untouched.
	/// </summary>
	public static float UpdateScrollableHeight<T>(LayoutGroup scrollable, ICollection<T> items) {
		if (items.Count == 0) {
			return 0;
		}
		var grid = scrollable as GridLayoutGroup;
		var height = items.Count*grid.cellSize.y + (items.Count-1)*grid.spacing.y;
		var transform = scrollable.transform as RectTransform;
		// Only the height changes; the current width is kept.
		transform.sizeDelta = new Vector2(transform.rect.width, height);
		// Sets the y position to minus half the new height, which puts the top edge at the anchor
		// when the pivot is centred.
		transform.anchoredPosition = new Vector2(transform.anchoredPosition.x, -transform.rect.height * 0.5f);
		return height;
	}

	/// <summary>
	/// The horizontal twin of UpdateScrollableHeight: width is n cells plus n-1 gaps along x, and x
	/// is set to half the new width.
	/// </summary>
	public static float UpdateScrollableWidth<T>(LayoutGroup scrollable, ICollection<T> items) {
		if (items.Count == 0) {
			return 0;
		}
		var grid = scrollable as GridLayoutGroup;
		var width = items.Count*grid.cellSize.x + (items.Count-1)*grid.spacing.x;
		var transform = scrollable.transform as RectTransform;
		transform.sizeDelta = new Vector2(width, transform.rect.height);
		transform.anchoredPosition = new Vector2(transform.rect.width * 0.5f, transform.anchoredPosition.y);
		return width;
	}

	/// <summary>
	/// Copies in 16 KiB chunks until Read returns 0. Neither stream is closed or rewound here.
	/// </summary>
	public static void CopyTo(System.IO.Stream src, System.IO.Stream dest)
	{
		byte[] buffer = new byte[4096 * 4];
		int recv = src.Read(buffer, 0, buffer.Length);
		while (recv != 0)
		{
			dest.Write(buffer, 0, recv);
			recv = src.Read(buffer, 0, buffer.Length);
		}
	}

	/// <summary>
	/// Expects gzip-compressed bytes. The output buffer starts at the larger of the input size and
	/// 16 KiB, and the whole output is decoded as UTF-8.
	/// </summary>
	public static string Unzip(byte[] bytes) {
		using (var zipStream = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress)) {
			using (var reader = new MemoryStream(Math.Max(bytes.Length, 4096 * 4))) {
				CopyTo(zipStream, reader);
				return Encoding.UTF8.GetString(reader.ToArray());
			}
		}
	}
}
}
