/*
 * Stacks one text item per id vertically, hiding every slot first and then filling the slots in
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShowRuneDate : MonoBehaviour
{

    public UIShowRuneText[] m_item_text;

    List<string> m_list_id = new List<string>();
    public void SetData(List<string> list_id)
    {
        // Hidden first so slots filled by a longer earlier list disappear.
        for (int i = 0; i < m_item_text.Length; i++)
        {
            m_item_text[i].gameObject.SetActive(false);
        }

        int index = 0;
        // A null list logs an error and leaves every slot hidden.
        if (list_id == null)
        {
            Debuger.ErrorLog("UIRuneShowData:SetData p_list null");
            return;
        }
        // Needs no more ids than m_item_text has slots.
        for (int i = 0; i < list_id.Count; i++)
        {

            UIShowRuneText text = m_item_text[index];
            text.gameObject.SetActive(true);
            text.SetData(list_id[i]);
            
            // The first item keeps its placed position; each later one is placed from the one
            // before it.
            if (index == 0)
            {
                index++;
                continue;
            }

            UIShowRuneText thisText = m_item_text[index - 1];
            // Each item sits its predecessor's height plus 10 below it: a previous item at y -40
            // with height 30 puts this one at y -80.
            float height = thisText.m_textLine + 10f;
            float tal_height = thisText.transform.localPosition.y;
            text.transform.localPosition = new Vector3(0, -height+tal_height, 0);
            index++;

        }
        
    }

    private int Compare(string a, string b)
    {
        if (a == null || b == null)
            return 0;

        int ai, bi;
        int.TryParse(a, out ai);
        int.TryParse(b, out bi);

        if (ai < bi)
            return -1;
        if (ai > bi)
            return 1;

        return 0;
    }

}
