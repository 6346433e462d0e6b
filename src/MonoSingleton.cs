using UnityEngine;

/// <summary>
/// One object of T for the whole run: the scene's own, or one made on first use, named after T and
/// kept across scene loads. Initialize runs once for that object.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    private bool _initialized = false;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    _instance = go.AddComponent<T>();
                }
                DontDestroyOnLoad(_instance.gameObject);

                // The instance is set before Initialize, so Initialize may reach other singletons
                // that read this one back.
                MonoSingleton<T> singleton = _instance as MonoSingleton<T>;
                if (!singleton._initialized)
                {
                    singleton._initialized = true;
                    singleton.Initialize();
                }
            }
            return _instance;
        }
    }

    protected virtual void Initialize()
    {
    }
}
