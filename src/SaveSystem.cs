using UnityEngine;

/// <summary>
/// The game's saved values, kept in PlayerPrefs. SaveToDisk writes them out.
/// </summary>
public static class SaveSystem
{
    public static bool HasKey(string key){
        return PlayerPrefs.HasKey(key);
    }

    public static int GetInt(string key){
        return PlayerPrefs.GetInt(key);
    }

    public static void SetInt(string key, int value){
        PlayerPrefs.SetInt(key, value);
    }

    public static void SaveToDisk(){
        PlayerPrefs.Save();
    }
}
