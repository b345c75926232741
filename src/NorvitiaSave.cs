using UnityEngine;

namespace Norvitia
{
    //---------------------------------------------------------
    // A key-value store on PlayerPrefs. The cloud copy is a stand-in with nothing in it, so a
    // read from the cloud finds nothing there.
    //---------------------------------------------------------
    public class NorvitiaSave
    {
        public string GetString(string key, string defaultValue, bool fromCloud = false, bool checkLocal = false)
        {
            if ((fromCloud && !checkLocal) || !PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }
            return PlayerPrefs.GetString(key);
        }

        public bool GetBool(string key, bool defaultValue, bool fromCloud = false, bool checkLocal = false)
        {
            return GetString(key, defaultValue ? "1" : "0", fromCloud, checkLocal) == "1";
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public void SetBool(string key, bool value)
        {
            SetString(key, value ? "1" : "0");
        }

        public void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
