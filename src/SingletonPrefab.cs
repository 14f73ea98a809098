using System;
using UnityEngine;

/// <summary>
/// Names the object that SingletonPrefab creates when the scene holds no instance.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class PrefabAttribute : Attribute
{
    public readonly string Name;

    public PrefabAttribute(string name)
    {
        Name = name;
    }
}

/// <summary>
/// Finds the instance in the scene, or creates one when there is none, and keeps the first instance
/// across scene loads; a later duplicate destroys itself.
/// </summary>
public class SingletonPrefab<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            if (instance == null)
            {
                var prefab = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
                instance = new GameObject(prefab != null ? prefab.Name : typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this as T;
        DontDestroyOnLoad(gameObject);
    }
}
