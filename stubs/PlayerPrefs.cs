// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): the values live in a plain text file,
// one "key=value" a line, written on each change. The file is the one PLAYERPREFS_PATH names, else
// PlayerPrefs.txt in the working directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class PlayerPrefs {
        static string s_path;
        static Dictionary<string, string> s_values;

        static Dictionary<string, string> Values {
            get {
                // The path is looked up on every access, and a changed PLAYERPREFS_PATH drops the
                // values held and loads the new file; Unity's PlayerPrefs has no such switch.
                var path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.txt";
                if (path != s_path) {
                    s_path = path;
                    s_values = new Dictionary<string, string>();
                    foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0]) {
                        int eq = line.LastIndexOf('=');
                        if (eq > 0)
                            s_values[line[..eq].Trim()] = line[(eq + 1)..].Trim();
                    }
                }
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        static void Set(string key, string value) {
            Values[key] = value;
            File.WriteAllLines(s_path, s_values.Select(p => $"{p.Key}={p.Value}"));
        }
    }
}
