// Stand-in for the Obdatec publisher SDK's singleton helper (Obdatec.Extend), written for this project's scripts.
using UnityEngine;

namespace Obdatec.Extend
{
    // The one T: found in the scene, or made on a new object kept across scene loads.
    // TBase is the SDK base class that T builds on.
    public static class MonoSingleton<T, TBase> where TBase : MonoBehaviour where T : TBase, new()
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = UnityEngine.Object.FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
