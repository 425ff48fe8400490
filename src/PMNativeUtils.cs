// Stand-in for the plugin manager's native bridge (its iOS/Android plugin): there is no device here, so
// no other app is installed, the store opens by URL, the clipboard is kept in memory and no plist is bundled.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace PM.Utils
{
	public static class PMNativeUtils
	{
		static string clipboard = string.Empty;

		public static bool HasAppInstalledByScheme(string scheme)
		{
			return false;
		}

		public static bool CanShowAppstoreInWindow()
		{
			return false;
		}

		public static void CopyToClipboard(string text)
		{
			clipboard = text;
		}

		public static string PasteFromClipboard()
		{
			return clipboard;
		}

		public static string GetDeviceLang()
		{
			return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		}

		public static string GetAppVersion()
		{
			return Application.version;
		}

		public static Dictionary<string, string> GetPlistDict(string name)
		{
			throw new InvalidOperationException("No native bundle here, so no " + name + " plist");
		}
	}
}
