// Small helpers of the plugin manager: a date kept in PlayerPrefs and a random string (the salt of a
// purchase verification request).
using System;
using System.Text;
using UnityEngine;

namespace PM.Utils
{
	public static class PMUtils
	{
		const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
		static readonly System.Random random = new System.Random();

		public static void PlayerPrefsSetDate(string key, DateTime date)
		{
			PlayerPrefs.SetString(key, date.ToBinary().ToString());
		}

		public static string RandomString(int length)
		{
			StringBuilder sb = new StringBuilder(length);
			for (int i = 0; i < length; i++)
				sb.Append(Chars[random.Next(Chars.Length)]);
			return sb.ToString();
		}
	}
}
