/*
 * Shows one reward item: its count on the label and its icon looked up by item id.
 */
using UnityEngine;

public class UIGigtIcon : MonoBehaviour
{
    public UILabel m_num;
    public UIClipSprite m_sprt;

    public void Init(string id, int num)
    {
        m_num.text = num.ToString();
        UIHelper.AutoSetItemIconByID(m_sprt, id, true, false);
    }
   
}
