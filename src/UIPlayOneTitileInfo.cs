/*
 * Fills the detail view for the selected title: one effect object chosen by effectId, the icon,
 * the description, a label per buff id with that buff's explain text, and a button whose look and
 * action follow the title's state in the shared data. Clicking sends a wear or take-off request
 * through the agent. The state itself changes only when the server reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIPlayOneTitileInfo : MonoBehaviour 
{
    /// <summary>称号的图片</summary>
    public UISprite m_titleSpr;
    /// <summary>称号的描述</summary>
    public UILabel m_getLabel;
    /// <summary>按钮</summary>
    public UIItemEx m_btnEx;
    /// <summary>称号属性提升内容</summary>
    public UIItemExGroup m_grop;
    private TitileNameInfo m_data;
    private UITtileNamePanelShow m_main;
    private TitileNameData m_titleData;
    public UIScrollView m_scrView;
    public List<GameObject> m_effectGo;

    public void Init(TitileNameInfo info,UITtileNamePanelShow main)
    {
        if (info == null)
        {
            return;
        }
        m_main = main;
        m_data = info;

        // Only the object at index effectId is activated; an effectId outside the list leaves all
        // of them off.
        for (int i = 0; i < m_effectGo.Count; i++)
        {
            if (info.effectId == i)
            {
                m_effectGo[info.effectId].SetActive(true);
            }else
            {
                m_effectGo[i].SetActive(false);
            }
        }
        UIHelper.SetUISpriteAtlas(m_titleSpr, info.titleURL);
        m_getLabel.text = info.titleInfomtion;

        m_btnEx.AddClick(OnClick,false);
        SetAttributeAdd();
        SetStateBtn();
        m_scrView.ResetPosition();
    }

    private void SetAttributeAdd()
    {
       
        List<string> strList = new List<string>(m_data.titleStateId);
        m_grop.SetGroupItemCount(strList.Count);
        for (int i = 0; i < strList.Count; i++)
        {
            // Buff ids with no prototype leave their label's text as it was.
            if (MainThread.instance.buffManager.GetBuffPrototype(strList[i]) != null)
            {
                m_grop.GetItem<UILabel>(i).text = MainThread.instance.buffManager.GetBuffPrototype(strList[i]).explain;
            }
        }
    }

    private void SetStateBtn()
    {
        int state = m_main.m_titleData.ReturnTitleState(m_data.titleId);
        switch (state)
        {
            case 1:
                m_btnEx.SetState(0,true,true);
                break;
            case 2:
                m_btnEx.SetState(1, true, true);
                break;
            case 3:
                m_btnEx.SetState(2, true, true);
                break;
        }
    }

    private void OnClick(UIItemEx ex)
    {
        int state = m_main.m_titleData.ReturnTitleState(m_data.titleId);
        // A title in use (1) sends type 2, the value of COMMAND_TITILE_USE, which the agent's
        // reply handler treats as take-off. An available title (2) sends type 1, which it treats
        // as wear. Not-clickable and locked titles send nothing.
        switch (state)
        {
            case 1:
                m_main.m_titleAgent.SendTitleUseOrNo(m_data.titleId,MODULES_TITLENAME.COMMAND_TITILE_USE);
                break;
            case 2:
                m_main.m_titleAgent.SendTitleUseOrNo(m_data.titleId, 1);
                break;
        }
    }
}
