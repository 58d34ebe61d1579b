/*
 * Shows the buff text for a rune's current star and records the text height used for stacking.
 */
using UnityEngine;

public class UIShowRuneText : MonoBehaviour
{

    public UILabel m_now_lable;
    public int m_num;
    [HideInInspector]
    public float m_textLine;
    public void SetData(string id)
    {
        // A null id, state info or buff returns early, leaving the label and m_textLine from the
        // previous call.
        if (id == null)
        {
            return;
        }
        RuneNewData rune_data = GameData.instance.summoner.runeNewData;
        int star = rune_data.RuneStar(id);

        RuneStateInfo info = RuneStateInfo.runeInfo(id, star);
        if (info == null)
        {
            return;
        }

        string stateId = info.m_state_id;
        BuffPrototype buffproto = MainThread.instance.buffManager.GetBuffPrototype(stateId);
        if (buffproto == null)
        {
            return;
        }

        m_now_lable.text = buffproto.explain;
        // Read from the first child's widget after the text is set; UIShowRuneDate uses it to
        // space the next item.
        m_textLine = transform.GetChild(0).GetComponent<UIWidget>().localSize.y;
    }
    
}
