// Replacement for the PlayerPrefsX script that Unity projects copy in: arrays kept in PlayerPrefs.
// An array is one PlayerPrefs string of its items joined by '|' (an int array of 3, 5 and 10 is "3|5|10").
using System;
using System.Globalization;
using UnityEngine;

public class PlayerPrefsX
{
	static string[] Items(string key)
	{
		string s = PlayerPrefs.GetString(key, "");
		return s.Length == 0 ? new string[0] : s.Split('|');
	}
	static void Store<T>(string key, T[] values, Func<T, string> format)
	{
		string[] s = new string[values.Length];
		for (int i = 0; i < values.Length; i++) s[i] = format(values[i]);
		PlayerPrefs.SetString(key, string.Join("|", s));
	}

	public static bool SetIntArray(string key, int[] values) { Store(key, values, v => v.ToString(CultureInfo.InvariantCulture)); return true; }
	public static bool SetFloatArray(string key, float[] values) { Store(key, values, v => v.ToString("R", CultureInfo.InvariantCulture)); return true; }
	public static bool SetBoolArray(string key, bool[] values) { Store(key, values, v => v ? "1" : "0"); return true; }
	public static bool SetStringArray(string key, string[] values) { Store(key, values, v => v); return true; }

	public static int[] GetIntArray(string key) { return ConvertStringtoIntArray(PlayerPrefs.GetString(key, "")); }
	public static float[] GetFloatArray(string key) { return Array.ConvertAll(Items(key), v => float.Parse(v, CultureInfo.InvariantCulture)); }
	public static bool[] GetBoolArray(string key) { return Array.ConvertAll(Items(key), v => v == "1"); }

	// With no stored array, an array of size items, each the default.
	public static string[] GetStringArray(string key, string defaultValue, int size)
	{
		if (PlayerPrefs.HasKey(key)) return Items(key);
		string[] d = new string[size];
		for (int i = 0; i < size; i++) d[i] = defaultValue;
		return d;
	}
	public static string[] GetStringArray(string key, string defaultValue) { return GetStringArray(key, defaultValue, 0); }

	public static int[] ConvertStringtoIntArray(string s)
	{
		if (string.IsNullOrEmpty(s)) return new int[0];
		return Array.ConvertAll(s.Split('|'), v => int.Parse(v, CultureInfo.InvariantCulture));
	}
}
