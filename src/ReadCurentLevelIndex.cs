using UnityEngine;

/// <summary>
/// Sits beside LevelManager. Start is public so LevelManager.ClearPlayerPref can call it again
/// after the saved data is wiped, which brings CurrentLevelIndex back to the saved (or first) level.
/// </summary>
public class ReadCurentLevelIndex : MonoBehaviour
{
    public void Start()
    {
        // GetLevelIndex re-reads the saved level into CurrentLevelIndex.
        GetComponent<LevelManager>().GetLevelIndex();
    }
}
