/*
 * Fills one save-slot button at startup: if the key made of "P", the profile number and "lvl1"
 * exists, it swaps the new-game label for a details panel that shows counts of finished levels and
 * found secrets read from PlayerPrefs, and marks hard-mode profiles.
 */
using UnityEngine;
using UnityEngine.UI;

public class SFProfileButton : MonoBehaviour {
    public int ProfileNumber;
    public Transform NewGameText;
    public Transform ProfileDetails;
    public Text LevelsFinished;
    public Text SecretsFound;
    public Text Mode;

	// Use this for initialization
	void Start () {
        string name = "P" + ProfileNumber.ToString();

		if (PlayerPrefs.HasKey(name + "lvl1"))
        {
            NewGameText.gameObject.SetActive(false);
            ProfileDetails.gameObject.SetActive(true);

            int totalLevels = 0;

            // Both loops use the LevelFinished length as the level count; a missing key reads as
            // 0, so that level is not counted.
            for (int i = 0; i < SFLevelSelection.LevelFinished.Length; i++)
            {
                if (PlayerPrefs.GetInt(name+"lvl"+i) == 1)
                {
                    totalLevels++;
                }
            }

            LevelsFinished.text = "LEVELS FINISHED: " + totalLevels;

            int totalSecrets = 0;

            for (int i = 0; i < SFLevelSelection.LevelFinished.Length; i++)
            {
                if (PlayerPrefs.GetInt(name + "secret" + i) == 1)
                {
                    totalSecrets++;
                }
            }

            SecretsFound.text = "SECRETS FOUND : " + totalSecrets;

            // Mode text and colour change only for hard profiles; otherwise they keep their scene
            // values.
            if (PlayerPrefs.HasKey("P" + ProfileNumber.ToString() + "Hard"))
            {
                Mode.text = "HELL";
                Mode.color = Color.red;
            }

        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
