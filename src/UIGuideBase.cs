/*
 * Base class for guide tip widgets: InitGuideObject must run first, because SetObjectActive uses
 * the cached m_go.
 */
using UnityEngine;

public abstract class UIGuideBase : MonoBehaviour
{
    public UILabel m_tipsLabel;


    protected GameObject m_go;


    protected void InitGuideObject()
    {
        m_go = this.gameObject;
    }

    protected void SetObjectActive(bool active)
    {
        m_go.SetActive(active);
    }



    public virtual void ShowTips(string content)
    {

    }

    public virtual void CloseTips()
    {

    }
}
