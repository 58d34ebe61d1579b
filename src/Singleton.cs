/*
 * Provides two lazily created single-instance holders. One is a plain class built with new. The
 * other is a MonoBehaviour that adopts the single existing object of its type or creates a new
 * GameObject for it. ReleaseInstance resets IsCreate and the instance, so the next Instance access
 * creates again.
 */
using UnityEngine;

public class Singleton<T> where T : new()
{
    protected static T sInstance;
    protected static bool IsCreate = false;

    public static T Instance
    {
        get
        {
            if (!IsCreate)
            {
                CreateInstance();
            }
            return sInstance;
        }
    }

    public static void CreateInstance()
    {
        if (IsCreate)
        {
            return;
        }
        IsCreate = true;

        T tmp = default(T);
        // default(T) is null for a reference type, so a class gets a new T; a struct keeps its
        // default value.
        sInstance = (tmp == null) ? new T() : tmp;
    }

    public static void ReleaseInstance()
    {
        sInstance = default(T);
        IsCreate = false;
    }
}

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour
    where T : SingletonMonoBehaviour<T>
{
    protected static T sInstance;

    protected static bool IsCreate = false;

    public static bool isCreate
    {
        get { return IsCreate; }
    }
    public static T Instance
    {
        get
        {
            CreateInstance();
            return sInstance;
        }
    }

    protected virtual void Awake()
    {
        if (sInstance == null)
        {
            // The first instance to wake claims the static field and runs Init; later ones leave
            // it untouched.
            sInstance = this as T;

            IsCreate = true;
            Init();
        }
    }
    protected virtual void Init()
    {

    }
    protected virtual void OnDestroy()
    {
        sInstance = null;
        IsCreate = false;
    }
    void OnApplicationQuit()
    {
        sInstance = null;
        IsCreate = false;
    }

    public static void CreateInstance()
    {
        if (IsCreate)
        {
            return;
        }

        IsCreate = true;

        var list = FindObjectsOfType(typeof(T)) as T[];
        if (list.Length != 0)
        {
            if (list.Length == 1)
            {
                sInstance = list[0];
                sInstance.gameObject.name = typeof(T).Name;
                PackTool.SceneDestroy.SetDontDestroyOnLoad(sInstance.gameObject);
                return;
            }
            else
            {
                // With more than one existing instance, all are destroyed and a fresh one is built
                // below.
                foreach (var v in list)
                {
                    Destroy(v.gameObject);
                }
            }
        }
        var go = new GameObject(typeof(T).Name, typeof(T));
        // Unity runs Awake while the GameObject constructor adds the component, which already
        // stores it and calls Init. This check keeps Init from running twice.
        if (sInstance == null)
        {
            sInstance = go.GetComponent<T>();
            sInstance.Init();
        }
        PackTool.SceneDestroy.SetDontDestroyOnLoad(go);
    }
    public static void ReleaseInstance()
    {
        if (sInstance != null)
        {
            Destroy(sInstance.gameObject);
            sInstance = null;
            IsCreate = false;
        }
    }

}
