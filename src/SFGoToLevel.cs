/*
 * Loads a scene by its build index when GoToLevel is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class SFGoToLevel : MonoBehaviour {

    void GoToLevel(int level)
    {
        SceneManager.LoadScene(level);
    }
}
