/*
 * Lazy singleton that always creates its own GameObject, kept across scene loads; it does not look
 * for a T already in the scene.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject tempSingleton = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(tempSingleton);
                _instance = tempSingleton.AddComponent<T>();
            }

            return _instance;
        }
    }
}
