// Stand-in for Unity's value types and static services (the engine is not available here), with
// only the members that src/ and the other stand-ins call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    // Unity's numbers.
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Mathf
    {
        public static bool Approximately(float a, float b)
        {
            return Math.Abs(a - b) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), 1E-45f * 8f);
        }
    }

    public static class Random
    {
        private static System.Random m_Random = new System.Random();

        public static float Range(float fMin, float fMax)
        {
            // NextDouble is below 1, so fMax is never returned here, unlike Unity, whose float
            // Range can return the maximum.
            return fMin + (float)m_Random.NextDouble() * (fMax - fMin);
        }
        // The maximum is excluded.
        public static int Range(int iMin, int iMax)
        {
            return iMax <= iMin ? iMin : m_Random.Next(iMin, iMax);
        }
    }

    public static class Debug
    {
        public static void Log(object o)
        {
            Console.WriteLine(o);
        }
        public static void LogError(object o)
        {
            Console.Error.WriteLine(o);
        }
    }

    // One frame is 1/30 s.
    public static class Time
    {
        /// <summary>
        /// This is a fixed step in this stub, while in Unity deltaTime is the measured length of
        /// each frame.
        /// </summary>
        public const float deltaTime = 1f / 30f;
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Host.m_Keys.Contains(key);
        }
    }

    // The device's sandbox is the folder that the setting GAME_SANDBOX names (./Sandbox without it).
    public static class Application
    {
        private static string Sandbox
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_SANDBOX") ?? "Sandbox"); }
        }

        public static RuntimePlatform platform
        {
            // Always iPhone here, while Unity reports the platform the player runs on.
            get { return RuntimePlatform.IPhonePlayer; }
        }
        public static string dataPath
        {
            get { return Sandbox + "/Game.app/Data"; }
        }
        public static string persistentDataPath
        {
            get { return Sandbox + "/Documents"; }
        }
        internal static string PrefsFile
        {
            get { return Sandbox + "/Library/Preferences/PlayerPrefs.json"; }
        }

        public static void LoadLevelAsync(string strName)
        {
            Host.LoadAsync(strName);
        }
        public static void OpenURL(string strURL)
        {
            // Only printed here, while Unity opens the address in the device's browser.
            Console.WriteLine("[url] " + strURL);
        }
    }

    // Kept in the sandbox; written by Save and when the player quits.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> m_Prefs;

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (m_Prefs == null)
                {
                    try
                    {
                        m_Prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Application.PrefsFile));
                    }
                    catch (Exception)
                    {
                        m_Prefs = new Dictionary<string, string>();
                    }
                }
                return m_Prefs;
            }
        }

        public static bool HasKey(string strKey)
        {
            return Prefs.ContainsKey(strKey);
        }
        public static void DeleteKey(string strKey)
        {
            Prefs.Remove(strKey);
        }
        public static string GetString(string strKey, string strDefault = "")
        {
            return Prefs.TryGetValue(strKey, out string str) ? str : strDefault;
        }
        public static void SetString(string strKey, string strValue)
        {
            Prefs[strKey] = strValue;
        }
        public static int GetInt(string strKey, int iDefault = 0)
        {
            return int.TryParse(GetString(strKey, null), out int i) ? i : iDefault;
        }
        public static void SetInt(string strKey, int iValue)
        {
            SetString(strKey, iValue.ToString());
        }
        public static float GetFloat(string strKey, float fDefault = 0f)
        {
            return float.TryParse(GetString(strKey, null), NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : fDefault;
        }
        public static void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Application.PrefsFile));
                File.WriteAllText(Application.PrefsFile, JsonSerializer.Serialize(Prefs));
            }
            catch (Exception)
            {
            }
        }
    }
}
