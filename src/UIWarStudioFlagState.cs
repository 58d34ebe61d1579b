/*
 * Shows or hides the flag sprite's GameObject.
 */
using UnityEngine;

public class UIWarStudioFlagState : MonoBehaviour
{
    public UISprite flag;

    public void SetFlagAcitve(bool active)
    {
        flag.gameObject.SetActive(active);
    }
}
