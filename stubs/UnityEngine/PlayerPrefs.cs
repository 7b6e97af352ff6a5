// Stand-in for the Unity engine's PlayerPrefs (UnityEngine), written for this project's scripts.
// Values live in memory, are read lazily from <persistentDataPath>/PlayerPrefs.txt and written back by Save().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        // One line per key: the URI-escaped key and the value, tab separated.
        static Dictionary<string, int> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, int>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 2) continue;
                        data[Uri.UnescapeDataString(p[0])] = int.Parse(p[1], CultureInfo.InvariantCulture);
                    }
                }
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void DeleteAll() => Data.Clear();

        public static void Save()
        {
            if (data == null) return;
            var lines = new List<string>();
            foreach (var kv in data)
                lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + kv.Value.ToString(CultureInfo.InvariantCulture));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }

        // Forgets the memory copy, so the next read loads the file again.
        internal static void Forget() => data = null;
    }
}
