/*
 * Extension methods wrap a string in rich-text tags, for example "hi".Size(12) returns
 * <size=12>hi</size>.
 */
using UnityEngine;

public static class StringExtensions {

	public static string Bold(this string str) {
		return "<b>" + str + "</b>";
	}

	public static string Italic(this string str) {
		return "<i>" + str + "</i>";
	}

	public static string Size(this string str, int size) {
		return "<size=" + size + ">" + str + "</size>";
	}

	public static string Color(this string str, string hexColor) {
		return "<color=" + hexColor + ">" + str + "</color>";
	}
}
