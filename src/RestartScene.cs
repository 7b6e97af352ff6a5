/*
 * Checks two inspector-set keys each frame. One reloads the active scene from its build index; the
 * other raises the level and then loads the next one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartScene : MonoBehaviour
{
    public KeyCode restartkeyCode;
    public KeyCode skipkeyCode;

    void Update()
    {
        if(Input.GetKeyDown(restartkeyCode))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        if(Input.GetKeyDown(skipkeyCode))
        {
            LevelManager.Instance.LevelUp();
            LevelManager.Instance.LoadNextLevel();
        }
    }

}
