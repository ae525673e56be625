using UnityEngine;

/// <summary>
/// The live instance of a scene behaviour: the newest to wake takes over.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = (T)this;
    }
}
