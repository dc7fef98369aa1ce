/*
 * Ends a level: EndLevel starts the music change and camera fade and schedules a scene load two
 * seconds later. Update then clears ghosts and blood projectors, records progress, saves and loads
 * the scene. Entering the trigger with a layer-8 body also marks the level finished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class SFEndLevel : MonoBehaviour {
    string LevelToLoad = "LevelSelection3DGamejoltDemo";
    bool _levelFinished;
    public string LevelOverride;

    float _loadTime;
	
	// Update is called once per frame
	void Update () {
        // _loadTime stays 0 until EndLevel runs, so nothing happens before then.
        if (_loadTime>0 && _loadTime<Time.time)
        {
            GameObject[] ghosts = GameObject.FindGameObjectsWithTag("Ghost");
            foreach (GameObject g in ghosts)
            {
                Destroy(g);
            }

            SFBloodProjector[] projs = FindObjectsOfType<SFBloodProjector>();
            foreach (SFBloodProjector p in projs)
            {
                Destroy(p.gameObject);
            }

            // Only the trigger sets _levelFinished; a direct EndLevel call loads the scene without
            // marking the level finished.
            if (_levelFinished)
            {
                SFLevelSelection.LevelFinished[SFLevelSelection.CurrentLevel] = true;
            }

            // The secret counts as found when no SFSecretCoin is left in the scene.
            if (!FindObjectOfType<SFSecretCoin>())
            {
                SFLevelSelection.LevelSecret[SFLevelSelection.CurrentLevel] = true;
            }
            SFSaveLoad.SaveGame(SFSaveLoad.SaveProfile);
            // A non-empty LevelOverride replaces the default scene name.
            if(LevelOverride==string.Empty) SceneManager.LoadScene(LevelToLoad);
            else SceneManager.LoadScene(LevelOverride);
        }
        
	}
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer==8)
        {
            _levelFinished = true;
            EndLevel();
        }
    }
    public void EndLevel()
    {
        _loadTime = Time.time + 2;
        SFMusicSystem musicsys = FindObjectOfType<SFMusicSystem>();
        musicsys.LevelSelection();

        SFCamera cam = FindObjectOfType<SFCamera>();
        if (cam)
        {
            cam.FadeOut();
        }
    }
}
