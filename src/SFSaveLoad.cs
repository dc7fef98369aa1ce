/*
 * Stores and restores per-profile progress in PlayerPrefs, using keys made of "P", the profile
 * number, then "lvl" or "secret" and a level index. SaveGame writes both static arrays on
 * SFLevelSelection as 1 or 0; LoadGame copies them back and sets the hard-mode flag.
 */
using UnityEngine;

public class SFSaveLoad : MonoBehaviour {
    public static int SaveProfile = 1;
    //Saves the current game for the specificied save profile
    public static void SaveGame(int profile)
    {
        string prof = "P" + profile.ToString();
        // Every index is written, so after a save each key exists and LoadGame can restore all
        // entries.
        for (int i = 0; i < SFLevelSelection.LevelFinished.Length; i++)
        {
            if (SFLevelSelection.LevelFinished[i])
            {
                PlayerPrefs.SetInt(prof +"lvl" + i, 1);
            }
            else
            {
                PlayerPrefs.SetInt(prof + "lvl" + i, 0);
            }

            if (SFLevelSelection.LevelSecret[i])
            {
                PlayerPrefs.SetInt(prof + "secret" + i, 1);
            }
            else
            {
                PlayerPrefs.SetInt(prof + "secret" + i, 0);
            }
        }

        Debug.Log("Game Saved");
    }
    //Loads the game for the specificed profile
    public static void LoadGame(int profile)
    {
        string prof = "P" + profile.ToString();
        // Hard mode depends only on the key existing; its stored value is not read, and SaveGame
        // never writes it.
        if (PlayerPrefs.HasKey(prof + "Hard"))
        {
            SFPlayer.HardMode = true;
        }
        else
        {
            SFPlayer.HardMode = false;
        }
        for (int i =0; i < SFLevelSelection.LevelFinished.Length; i++)
        {
            // When a key is missing the array entry keeps its current value, so loading an empty
            // profile does not clear progress already in memory.
            if(PlayerPrefs.HasKey(prof+"lvl" + i))
            {
                if (PlayerPrefs.GetInt(prof + "lvl" + i) == 1)
                {
                    SFLevelSelection.LevelFinished[i] = true;
                }
                else
                {
                    SFLevelSelection.LevelFinished[i] = false;
                }
            }
            if (PlayerPrefs.HasKey(prof + "secret" + i))
            {
                if (PlayerPrefs.GetInt(prof + "secret" + i) == 1)
                {
                    SFLevelSelection.LevelSecret[i] = true;
                }
                else
                {
                    SFLevelSelection.LevelSecret[i] = false;
                }
            }
        }

        Debug.Log("Game Loaded");
    }
}
