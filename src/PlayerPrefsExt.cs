/*
 * Wraps PlayerPrefs with enum keys. Each key is stored under its member name with a fixed prefix.
 * Every write is saved at once and announced through onPrefChanged, and booleans are kept as 1 or
 * 0.
 */
using UnityEngine;

public static class PlayerPrefsExt {
    public enum PrefKeys {
        Highscore,
        VideoBonus,
        // one per achievement, set once it is complete
        AchievementRing,
        AchievementGiraffe,
        AchievementRhino,
        AchievementZebra,
        AchievementElephant,
        AchievementFreeAnimals,
        AchievementCar,
        AchievementPedestrian,
        AchievementMilitary,
        AchievementWildAnimals
    }

    public delegate void PrefChanged(PrefKeys key, string newValue);
    public static event PrefChanged onPrefChanged;

    public static void LoadPrefs() {
        // Only logs each key's current int value, which is 0 when unset; it changes nothing.
        foreach (PrefKeys key in System.Enum.GetValues(typeof(PrefKeys))) {
            Debug.Log("PlayerPrefsExt > " + key + " = " + GetInt(key, 0));
        }
    }

    public static int GetInt(PrefKeys key, int defaultValue) {
        return PlayerPrefs.GetInt(KeyName(key), defaultValue);
    }

    public static void SetInt(PrefKeys key, int value) {
        PlayerPrefs.SetInt(KeyName(key), value);
        PlayerPrefs.Save();
        if (onPrefChanged != null) {
            onPrefChanged(key, value.ToString());
        }
    }

    public static bool GetBool(PrefKeys key, bool defaultValue) {
        // Any nonzero stored value reads as true, and the default goes in as 1 or 0.
        return GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(PrefKeys key, bool value) {
        SetInt(key, value ? 1 : 0);
    }

    // "PrefKeys.VideoBonus" and so on; AdsManager reads the video bonus under that name directly
    private static string KeyName(PrefKeys key) {
        // Because the member's name is the stored key, renaming a member loses its saved value,
        // while reordering members does not.
        return "PrefKeys." + key;
    }
}
