using UnityEngine;

/// <summary>
/// One page of a TablePanel, tied to its tab.
/// </summary>
public abstract class TablePage : MonoBehaviour
{
    protected TablePanel m_table;
    protected UIItemEx m_tab;
    protected int m_index;

    public virtual void init(TablePanel table, UIItemEx item, int index)
    {
        m_table = table;
        m_tab = item;
        m_index = index;
    }

    public abstract void onShow();
    public abstract void onHide();
}
