/*
 * QFramework utility that wraps Unity PlayerPrefs for typed saving and loading by key.
 */
using QFramework;
using UnityEngine;

public class DataBase : IUtility
{
    /// <summary>
    /// Removes every PlayerPrefs key, not only the ones written through this class.
    /// </summary>
    public void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }
    
    public void SaveInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public int LoadInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }


    /// <summary>
    /// PlayerPrefs has no long type, so the value is stored as its decimal string, and LoadLong
    /// parses that string back.
    /// </summary>
    public void SaveLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }

    public long LoadLong(string key, int defaultValue = 0)
    {
        return long.Parse(PlayerPrefs.GetString(key, "0"));
    }

    public void SaveString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public string LoadString(string key, string defaultValue = null)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
}
