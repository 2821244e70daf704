/*
 * Lazy MonoBehaviour singleton: Instance first looks for an existing T in the scene and otherwise
 * creates a GameObject carrying one. In the editor outside play mode, it destroys that instance
 * and returns null.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }

            if (instance == null)
            {
                GameObject obj = new GameObject(typeof(T).ToString());
                instance = obj.AddComponent<T>();
            }

            if(Application.isEditor && !Application.isPlaying){

                Destroy(instance);
                instance=null;

            }

            return instance;
        }
    }

    protected void RemoveInstance()
    {
        // Clears the cached reference, so the next Instance access searches or creates again.
        Destroy(instance);
        instance = null;
    }

    public static bool exists
    {
        get { return instance != null; }
        set { }
    }
}
