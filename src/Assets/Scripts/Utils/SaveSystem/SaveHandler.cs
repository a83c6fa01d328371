/*
 * Reads and writes PlayerPrefs through one shared instance. Each setter calls PlayerPrefs.Save
 * straight after its write, so a value is on disk even if the game quits at once. The cost is one
 * disk write per call.
 */
using UnityEngine;

namespace Assets.Scripts.Utils.SaveSystem
{
    /// <summary>
    /// Reads and writes PlayerPrefs, saving at once on every write.
    /// </summary>
    public sealed class SaveHandler
    {
        public static SaveHandler Instance { get; } = new SaveHandler();

        public int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        public string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }
    }
}
