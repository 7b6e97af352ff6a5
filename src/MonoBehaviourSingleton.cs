/*
 * Gives each component type T one lazily found static Instance. The first read searches the scene,
 * logs an error if several exist, and creates a hidden host object if none does.
 */
using UnityEngine;


public class MonoBehaviourSingleton<T> : MonoBehaviour where T : Component
{
    public static T Instance
    {
        get
        {
            // Unity's overloaded null check treats a destroyed instance as null, so the search
            // runs again after the cached one is destroyed.
            if (_instance == null)
            {
                var objs = FindObjectsOfType(typeof(T)) as T[];
                if (objs.Length > 0)
                    _instance = objs[0];
                if (objs.Length > 1)
                {
                    Debug.LogError("There is more than one " + typeof(T).Name + " in the scene.");
                }
                if (_instance == null)
                {
                    GameObject obj = new GameObject();
                    obj.hideFlags = HideFlags.HideAndDontSave;
                    _instance = obj.AddComponent<T>();
                }
            }
            return _instance;
        }
    }
    /// <summary>
    /// Static per closed generic type, so each T keeps its own cache.
    /// </summary>
    private static T _instance;
}
