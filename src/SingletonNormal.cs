/*
 * Thread-safe lazy singleton for plain classes with a public parameterless constructor; the double
 * null check means the lock is taken only until the first instance exists.
 */
using UnityEngine;

public class SingletonNormal<T> where T : class, new()
{
    private static T _instance = null;
    private static readonly object locker = new object();
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (locker)
                {
                    if (_instance == null)
                        _instance = new T();
                }
            }
            return _instance;
        }
    }
}
