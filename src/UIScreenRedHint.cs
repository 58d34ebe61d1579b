using UnityEngine;

/// <summary>
/// Red screen edge shown while the player's hero is low on health; its object is hidden otherwise.
/// </summary>
public class UIScreenRedHint : MonoBehaviour
{
    public static UIScreenRedHint instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("UIScreenRedHint");
                s_instance = go.AddComponent<UIScreenRedHint>();
            }
            return s_instance;
        }
    }
    static UIScreenRedHint s_instance;

    public GameObject redObj;

    void Awake()
    {
        s_instance = this;
    }

    public void Show(bool show)
    {
        GameObject go = redObj != null ? redObj : gameObject;
        if (go.activeSelf != show)
            go.SetActive(show);
    }
}
