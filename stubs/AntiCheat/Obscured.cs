// Stand-in for CodeStage Anti-Cheat Toolkit: ObscuredInt keeps its value masked in memory;
// ObscuredPrefs stores over PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        const int Mask = 0x5A3C96E1;
        readonly int masked;
        readonly bool inited; // a default (never set) value reads 0, as the toolkit's does
        ObscuredInt(int value) { masked = value ^ Mask; inited = true; }
        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.inited ? value.masked ^ Mask : 0;
        public static ObscuredInt operator ++(ObscuredInt v) => new ObscuredInt((int)v + 1);
        public static ObscuredInt operator --(ObscuredInt v) => new ObscuredInt((int)v - 1);
        public override string ToString() => ((int)this).ToString();
        public string ToString(string format) => ((int)this).ToString(format);
    }

    /// <summary>
    /// Keys and values go to PlayerPrefs as they are, unlike the toolkit's ObscuredPrefs, which
    /// stores both encrypted.
    /// </summary>
    public static class ObscuredPrefs
    {
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static void DeleteAll() => PlayerPrefs.DeleteAll();
        public static void Save() => PlayerPrefs.Save();
    }
}
