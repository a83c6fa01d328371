/*
 * Reads and writes JSON data through SaveHandler string storage keyed by file name, falling back
 * to a bundled TextAsset of the same name under Resources. Lists go through the LoadedData wrapper
 * because JsonUtility serializes objects, not bare lists, at the top level.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Utils.SaveSystem;
using UnityEngine;

namespace Assets.Scripts.Utils.JSON
{
    public sealed class JSONManager
    {
        public static bool m_isLoadedFirst;

        public static T LoadObjectData<T>(string filename) where T : class
        {
            string jsonString = SaveHandler.Instance.GetString(filename, "");

            // A non-empty saved string takes priority; otherwise the Resources asset is used, and
            // if neither exists an exception is thrown.
            if (jsonString != String.Empty)
            {
                return JsonUtility.FromJson<T>(jsonString);
            }

            var jsonAsset = Resources.Load<TextAsset>(filename);

            if (jsonAsset != null)
            {
                return JsonUtility.FromJson<T>(jsonAsset.text);
            }

            throw new Exception("error file not found: " + filename);
        }

        public static List<T> LoadObjectsData<T>(string filename)
        {
            string jsonString = SaveHandler.Instance.GetString(filename, "");
            var assetList = new List<T>();
            var savedList = new List<T>();

            if (jsonString != String.Empty)
            {
                savedList = new List<T>(JsonUtility.FromJson<LoadedData<T>>(jsonString).items);
            }

            var jsonAsset = Resources.Load<TextAsset>(filename);

            if (jsonAsset != null)
            {
                assetList = new List<T>(JsonUtility.FromJson<LoadedData<T>>(jsonAsset.text).items);
            }

            // Returns whichever list is longer, and the saved list on a tie. A saved list of 3
            // entries is replaced by an asset list of 5, and with neither source the result is an
            // empty list.
            if(assetList.Count > savedList.Count)
            {
                return assetList;
            }
            else
            {
                return savedList;
            }
        }

        public static void SaveObjectData<T>(string filename, T data) where T : class
        {
            // true makes JsonUtility write indented output.
            string saveString = JsonUtility.ToJson(data, true);

            SaveHandler.Instance.SetString(filename, saveString);
        }

        public static void SaveObjectsData<T>(string filename, List<T> data) where T : class
        {
            string saveString = JsonUtility.ToJson(new LoadedData<T> { items = data }, true);

            SaveHandler.Instance.SetString(filename, saveString);
        }

    }

    /// <summary>
    /// Top-level wrapper whose items field holds the list in both saved and bundled JSON.
    /// </summary>
    [Serializable]
    public sealed class LoadedData<T>
    {
        public List<T> items;
    }
}
