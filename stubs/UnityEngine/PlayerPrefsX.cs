// Stand-in for the PlayerPrefsX helper, written from its callers: arrays kept in PlayerPrefs as
// text joined by a separator. Int arrays are joined by '|', so they read back as string arrays
// split on '|' too.
using UnityEngine;

public static class PlayerPrefsX
{
	public static void SetIntArray(string key, int[] values)
	{
		PlayerPrefs.SetString(key, string.Join("|", System.Array.ConvertAll(values, v => v.ToString())));
	}

	public static int[] GetIntArray(string key)
	{
		return System.Array.ConvertAll(System.Array.FindAll(GetStringArray(key, '|'), s => s != ""), int.Parse);
	}

	public static void SetStringArray(string key, char separator, string[] values)
	{
		PlayerPrefs.SetString(key, string.Join(separator.ToString(), values));
	}

	public static string[] GetStringArray(string key, char separator)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key).Split(separator) : new string[0];
	}
}
