// Hash of a string (64-bit FNV-1a, as hex): the PlayerPrefs keys of bought and unlocked in-apps.
using System.Text;

namespace PM.Utils
{
	public static class FastHash
	{
		public static string GenerateFastUniqueHash(string text)
		{
			ulong hash = 14695981039346656037UL;
			foreach (byte b in Encoding.UTF8.GetBytes(text))
			{
				hash ^= b;
				hash *= 1099511628211UL;
			}
			return hash.ToString("X16");
		}
	}
}
