using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Saved settings, kept in one JSON file under persistentDataPath and read on first use.
/// </summary>
public static class PlayerPref
{
    /// <summary>
    /// Raised once per scene start, after every Awake, when the saved settings can be read.
    /// </summary>
    public static Action loadSaveComplate;

    /// <summary>
    /// Settings read before any is saved: the markers' opacity out of 20, above ground while in
    /// underground mode and underground while in ground mode.
    /// </summary>
    static readonly Dictionary<string, string> defaults = new Dictionary<string, string> { ["AboveMarkerOpacity"] = "6", ["UnderMarkerOpacity"] = "10" };
    static Dictionary<string, string> values;
    static string loadedPath;

    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "PlayerPref.json"); }
    }

    static Dictionary<string, string> Values
    {
        get
        {
            // Read again when persistentDataPath points at another folder.
            if (values == null || loadedPath != FilePath)
            {
                loadedPath = FilePath;
                values = File.Exists(loadedPath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(loadedPath))
                    : new Dictionary<string, string>();
            }
            return values;
        }
    }

    public static bool HasKey(string key)
    {
        return Values.ContainsKey(key);
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        return HasKey(key) ? bool.Parse(Values[key]) : defaultValue;
    }

    public static void SetBool(string key, bool value)
    {
        SetString(key, value.ToString());
    }

    public static string GetString(string key)
    {
        return HasKey(key) ? Values[key] : "";
    }

    public static void SetString(string key, string value)
    {
        Values[key] = value;
        Save();
    }

    public static float GetFloat(string key)
    {
        string value = HasKey(key) ? Values[key] : defaults.GetValueOrDefault(key, "0");
        return float.Parse(value, CultureInfo.InvariantCulture);
    }

    public static void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
    }
}
