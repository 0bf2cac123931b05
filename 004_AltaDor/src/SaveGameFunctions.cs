/*
 * Packs selected PlayerPrefs into a newline-separated UTF-8 save and unpacks it again.
 * CreateSaveFile writes a version line, the StoreVirtualizer.getTeeth value, PlayerCharacterType,
 * GlobalStatistics, then three lines per character. ReadSaveFile must consume those lines in
 * exactly the same order. The cloud methods hand the bytes to Platform under one fixed file name.
 */
using UnityEngine;
using System;
using AltaDor.Platform;

public class SaveGameFunctions
{
    public delegate void OnSaveGameReadEvent();
    public delegate void OnSaveGameWrittenEvent();

    /// <summary>
    /// This is written as the first line. ReadSaveFile accepts 4 and above and clears all
    /// PlayerPrefs for anything lower.
    /// </summary>
    private const string SAVE_VERSION = "5";
    private const string SAVE_FILE_NAME = "randomfighters.sav";

    static byte[] CreateSaveFile()
    {
        string charactersValues = "";
        foreach (string character in Enum.GetNames(typeof(CharacterTypeToPrefab.CharacterType)))
        {
            // Void, Moolk and Bonus are skipped. Each other enum name adds its Statistics, Skins
            // and plain-name entries in Enum.GetNames order, so adding or reordering types shifts
            // every later line.
            if (character != Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), CharacterTypeToPrefab.CharacterType.Void)
                && character != Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), CharacterTypeToPrefab.CharacterType.Moolk)
                && character != Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), CharacterTypeToPrefab.CharacterType.Bonus))
            {
                charactersValues += PlayerPrefs.GetString(character + "Statistics", string.Empty) + "\n";
                charactersValues += PlayerPrefs.GetString(character + "Skins", string.Empty) + "\n";
                charactersValues += PlayerPrefs.GetString(character, string.Empty) + "\n";
            }
        }

        string enviroment = SAVE_VERSION;
        enviroment += "\n";
        enviroment += StoreVirtualizer.getTeeth();
        enviroment += "\n";

        enviroment += PlayerPrefs.GetString("PlayerCharacterType");
        enviroment += "\n";

        enviroment += PlayerPrefs.GetString("GlobalStatistics");
        enviroment += "\n";
        enviroment += charactersValues;

        return System.Text.Encoding.UTF8.GetBytes(enviroment);
    }

    public static void ReadSaveFile(byte[] data)
    {
        // Every line ends in "\n", so the split leaves a trailing empty element. Empty data gives
        // a single empty element and is treated as no save.
        string[] savedGame = System.Text.Encoding.UTF8.GetString(data, 0, data.Length).Split(new char[] { '\n' });
        if (savedGame.Length > 1)
        {
            PlayerPrefs.SetInt("ReturningPlayer", 1);
            int counter = 0;

            int versionNumber = 0;
            try
            {
                versionNumber = int.Parse(savedGame[counter]);
                counter++;
                if (versionNumber >= 4)
                {
                    // Version 4 saves carry an extra showAds line right after the version; from
                    // version 5 on, the teeth value follows directly.
                    if (versionNumber == 4)
                    {
                        PlayerPrefs.SetInt("showAds", int.Parse(savedGame[counter]));
                        counter++;
                    }

                    // This line is parsed as an int, so a non-numeric value throws and lands in
                    // the catch below.
                    StoreVirtualizer.setTeeth(int.Parse(savedGame[counter]));
                    counter++;

                    PlayerPrefs.SetString("PlayerCharacterType", savedGame[counter]);
                    counter++;

                    PlayerPrefs.SetString("GlobalStatistics", savedGame[counter]);
                    counter++;

                    foreach (string character in Enum.GetNames(typeof(CharacterTypeToPrefab.CharacterType)))
                    {
                        if (character != Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), CharacterTypeToPrefab.CharacterType.Void)
                            && character != Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), CharacterTypeToPrefab.CharacterType.Moolk)
                            && character != Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), CharacterTypeToPrefab.CharacterType.Bonus))
                        {
                            PlayerPrefs.SetString(character + "Statistics", savedGame[counter]);
                            counter++;
                            PlayerPrefs.SetString(character + "Skins", savedGame[counter]);
                            counter++;
                            PlayerPrefs.SetString(character, savedGame[counter]);
                            counter++;
                        }
                    }
                }
                else
                {
                    PlayerPrefs.DeleteAll();
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed reading savegame data: ");
                Log.Error(e.Message);
            }


        }
        else
        {
            PlayerPrefs.SetInt("ReturningPlayer", 0);
            Log.Debug("savefile is empty");
        }

    }

    public static void SavePlayerPrefsToCloud()
    {
        Platform.WriteSaveGame(SAVE_FILE_NAME, CreateSaveFile());
    }

    public static void LoadPlayerPrefsFromCloud()
    {
        // This only requests the read; the method itself does not call ReadSaveFile.
        Platform.ReadSaveGame(SAVE_FILE_NAME);
    }
}
