// The game's texts by key, read from the language file in Resources (Languages/English: one "key=value" a line).
// Only English ships, so the language never changes while the game runs.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Translator
{
	public static event Action<string> LanguageChanged;

	static Dictionary<string, string> strings;

	static Dictionary<string, string> Strings
	{
		get
		{
			if (strings == null)
			{
				strings = new Dictionary<string, string>();
				TextAsset asset = Resources.Load<TextAsset>("Languages/English");
				foreach (string line in asset.text.Split('\n'))
				{
					int i = line.IndexOf('=');
					if (i > 0)
						strings[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
				}
			}
			return strings;
		}
	}

	/// <summary>The text for the key, or an empty string when the language file lacks it.</summary>
	public static string GetString(string key)
	{
		string s;
		return key != null && Strings.TryGetValue(key, out s) ? s : string.Empty;
	}

	/// <summary>As GetString, but never empty: a key without a text shows as itself.</summary>
	public static string GetValidatedString(string key)
	{
		string s = GetString(key);
		return s.Length > 0 ? s : key;
	}
}
