/*
 * Helpers shared by the HUD, the track lists and the online records: lap time text, the MD5 of a
 * string, the records server's name for a track, and the encoding of a leaderboard field.
 */
using UnityEngine;
using System.Text;

public class HTRUtils
{
	/// <summary>
	/// Seconds as "m:ss.hh", the same text as TrackLoad.formata: 75.456 gives "1:15.45".
	/// </summary>
	public static string FmtTime(float a)
	{
		int totalSegundos = Mathf.FloorToInt(a);
		int t = Mathf.FloorToInt((a - totalSegundos) * 100);
		int s = totalSegundos % 60;
		return (totalSegundos / 60) + ":" + (s < 10 ? "0" : "") + s + "." + (t < 10 ? "0" : "") + t;
	}

	/// <summary>
	/// Lower-case hex MD5 of the UTF-8 bytes of s.
	/// </summary>
	public static string Md5Sum(string s)
	{
		byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(s));
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
			sb.Append(b.ToString("x2"));
		return sb.ToString();
	}

	/// <summary>
	/// The records server's name for a level: "HT", the category digit (1 for Pista00-05, 2 for
	/// Pista06-10, 3 for Pista11-13, 0 for any other level), then the level name.
	/// </summary>
	public static string GetTrackName(string levelName)
	{
		int index = levelName == null || !levelName.StartsWith("Pista") ? -1 : MainScript.getIndex(levelName);
		int categoria = index < 0 || index > 13 ? 0 : (index < 6 ? 1 : (index < 11 ? 2 : 3));
		return "HT" + categoria + levelName;
	}

	/// <summary>
	/// Encodes a leaderboard field for the records server, which reverses it: the Base64 of its
	/// UTF-8 bytes.
	/// </summary>
	public static string Encrypt(string s)
	{
		return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
	}
}
