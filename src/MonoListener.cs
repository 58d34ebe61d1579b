using System;
using UnityEngine;

/// <summary>
/// Tells a callback when its GameObject is disabled or destroyed.
/// </summary>
public class MonoListener : MonoBehaviour
{
    public Action onDisable;
    public Action onDestroy;

    /// <summary>
    /// The object's listener, added on first use.
    /// </summary>
    public static MonoListener Get(GameObject go)
    {
        MonoListener listener = go.GetComponent<MonoListener>();
        if (listener == null)
        {
            listener = go.AddComponent<MonoListener>();
        }
        return listener;
    }

    void OnDisable()
    {
        if (onDisable != null)
        {
            onDisable();
        }
    }

    void OnDestroy()
    {
        if (onDestroy != null)
        {
            onDestroy();
        }
        onDisable = null;
        onDestroy = null;
    }
}
