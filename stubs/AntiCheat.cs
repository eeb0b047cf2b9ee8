// Stand-in for the anti-cheat toolkit's obscured types: ObscuredInt and ObscuredPrefs keep plain
// values in PlayerPrefs. Nothing is hidden and nothing is decoded.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
    public struct ObscuredInt {
        int m_value;
        public static implicit operator ObscuredInt(int value) => new ObscuredInt { m_value = value };
        public static implicit operator int(ObscuredInt value) => value.m_value;
        public static ObscuredInt operator ++(ObscuredInt value) => value.m_value + 1;
    }

    public static class ObscuredPrefs {
        public static int GetInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
    }
}
