/*
 * The game's settings for the PlatformTools layer, read once from the text resource
 * "ConfigurationFile" ("Name=value" lines) when it is shipped. SaveFilesDirectory is the folder under
 * the persistent data path where PlayerPrefsDummyManager writes its save files ("SaveFiles" unless set).
 */
using UnityEngine;

namespace PlatformTools
{
    public class ConfigurationFile
    {
        private static ConfigurationFile configFile;

        public string SaveFilesDirectory = "SaveFiles";

        public static ConfigurationFile GetConfigFile()
        {
            if (configFile == null)
            {
                configFile = new ConfigurationFile();
                TextAsset asset = Resources.Load<TextAsset>("ConfigurationFile");
                if (asset != null)
                {
                    foreach (string line in asset.text.Split('\n'))
                    {
                        string[] pair = line.Trim().Split(new char[] { '=' }, 2);
                        if (pair.Length == 2 && pair[0].Trim() == "SaveFilesDirectory")
                        {
                            configFile.SaveFilesDirectory = pair[1].Trim();
                        }
                    }
                }
            }
            return configFile;
        }
    }
}
