using UnityEngine;

/// <summary>
/// The moving background behind the login screen: the "LoginMovie" prefab, put up while the login
/// panel is shown and taken down when it goes.
/// </summary>
public static class LoginMovie
{
    static GameObject s_movie;
    static bool s_show;

    public static void Show()
    {
        s_show = true;
        if (s_movie != null)
        {
            s_movie.SetActive(true);
            return;
        }
        ObjectPool.LoadPrefab("LoginMovie", OnLoaded, null, false);
    }

    public static void Hide()
    {
        s_show = false;
        if (s_movie != null)
        {
            s_movie.SetActive(false);
        }
    }

    static void OnLoaded(GameObject go, object p)
    {
        if (go == null)
        {
            return;
        }
        if (s_movie != null)
        {
            Object.Destroy(go);
            return;
        }
        s_movie = go;
        Object.DontDestroyOnLoad(go);
        go.SetActive(s_show);
    }
}
