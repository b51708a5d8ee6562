// Stand-in for the Anti-Cheat Toolkit's ObscuredPrefs: kept in memory, and in the file that the
// environment variable GAME_PREFS names, if set, so that launches count as on a phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        static Dictionary<string, long> values;

        static string FileName => Environment.GetEnvironmentVariable("GAME_PREFS");

        static Dictionary<string, long> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, long>();
                if (FileName != null && File.Exists(FileName))
                {
                    foreach (var line in File.ReadAllLines(FileName).Select(l => l.Split('='))) values[line[0]] = long.Parse(line[1]);
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return (int)GetLong(key);
        }

        public static long GetLong(string key)
        {
            return Values.TryGetValue(key, out long value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            SetLong(key, value);
        }

        public static void SetLong(string key, long value)
        {
            Values[key] = value;
            if (FileName != null) File.WriteAllLines(FileName, values.Select(v => v.Key + "=" + v.Value));
        }

        // A new launch: memory is cleared and the file, if any, is read again.
        internal static void Forget()
        {
            values = null;
        }
    }
}
