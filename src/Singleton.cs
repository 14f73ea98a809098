/*
 * Finds the instance of T lazily on first access and caches it; if none exists it returns null and
 * searches again on the next access.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
    protected Singleton()
    { }

    static T instance;
    public static T Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<T> ();
            }
            return instance;
        }
    }
}
