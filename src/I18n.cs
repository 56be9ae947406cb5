using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts by key in the language of Account.Language, read from Resources/Strings/&lt;Language&gt;, one
/// "key=text" a line. A language without a file falls back to English; a missing key gives the key.
/// </summary>
public static class I18n
{
	private const string FALLBACK_LANGUAGE = "English";

	private static Dictionary<string, string> strings;

	public static string GetString(string key)
	{
		if (strings == null)
		{
			TextAsset file = (Resources.Load("Strings/" + Account.Language) ?? Resources.Load("Strings/" + FALLBACK_LANGUAGE)) as TextAsset;
			strings = new Dictionary<string, string>();

			foreach (string line in file.text.Split('\n'))
			{
				int separator = line.IndexOf('=');
				if (separator > 0)
				{
					strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r');
				}
			}
		}

		string text;
		return strings.TryGetValue(key, out text) ? text : key;
	}
}
