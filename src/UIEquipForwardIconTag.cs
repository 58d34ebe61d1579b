/*
 * Shows a forward tag as the config's name followed by its level. It hides itself when there is no
 * config or the config's type is NoForward.
 */
using UnityEngine;

public class UIEquipForwardIconTag : MonoBehaviour
{
    public UILabel tagText;
    public void Init(EquipForwardConfig forwardConfig)
    {

        if (forwardConfig==null || forwardConfig.forwardType == (int)EquipForwardDefine.NoForward)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            tagText.text = forwardConfig.name+forwardConfig.forwardLevel;
        }
    }

}
