/*
 * Shows a rune's star-up panel. The static Open stores the rune id and an after-upgrade callback
 * in static fields and then shows the panel; UpThis later reads them to refresh the button state,
 * the current and next star icons, the next-star effect text, the required materials and the
 * equipped marker. Stars run up to 5, and each part reads the star count again from RuneNewData.
 * Clicking the button repeats the max-star and material checks, passes the callback to the rune
 * agent and sends the upgrade request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIRuneIntensify : UIPanelBase
{
    public UIRuneIcon m_lastStar;
    public UIRuneIcon m_nextStar;
    public UILabel m_next_lable;
    public UIItemEx m_intensify_btn;
    public GameObject m_equit_logo;
    public List<GameObject> m_list_star_go;
    public List<GameObject> m_list_star_two;
    public List<UIRuneNeed> m_rune_need;
    /// <summary>
    /// Static, so each Open replaces the callback used by the shown panel.
    /// </summary>
    private static Action toStrengthen;//强化后回调
    

    private static string m_rune_id;
    private int m_now_star = 0;
    RuneNewData m_rune_data;

    public static void Open(string rune_id,Action Strengthen = null)
    {
        toStrengthen = Strengthen;
        m_rune_id = rune_id;
        MainThread.instance.nguiManager.ShowPanel("FuwenIntensify", null, false);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        m_rune_data = GameData.instance.summoner.runeNewData;
        m_intensify_btn.AddClick(OnClickIntensifyBtn);
        this.shouldHideMainCam = false;
    }
    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        UpThis();
    }

    public void UpdateIcon()
    {
        m_nextStar.gameObject.SetActive(false);
        m_now_star = m_rune_data.RuneStar(m_rune_id);
        m_lastStar.SetInit(m_rune_id, 0, false);
        // At 5 stars only the current icon stays visible; the next icon and its star row are
        // skipped.
        if (m_now_star < 5)
        {
            m_nextStar.gameObject.SetActive(true);
            m_nextStar.SetInit(m_rune_id, 0, true);//星级+1
            StarShow();
        }
    }

    public void UpThis()
    {
        SetBtnState();
        UpdateIcon();
        TextShow();
        UpdateMaterial(m_rune_id);
        // Any value other than -1 is treated as equipped.
        if (m_rune_data.IsEquip(m_rune_id) != -1)
        {
            m_equit_logo.SetActive(true);
        }
        else
        {
            m_equit_logo.SetActive(false);
        }
    }

    private void SetBtnState()
    {
        UIRuneAgent agent = MainThread.instance.nguiManager.runeAgent;

        // State 1 covers both max stars and missing materials; only an upgradable rune gets state
        // 0.
        if (isMaxLevel())
        {
            m_intensify_btn.SetState(1);
        }
        else if (RuneBoolUp.CheckInfoItemEnough(m_rune_id))
        {
            m_intensify_btn.SetState(0);
        }
        else
        {
            m_intensify_btn.SetState(1);
        }
    }

    private void StarShow()
    {
        if (m_list_star_go.Count <= 0)
        {
            return;
        }

        // Both rows are hidden first so stars from an earlier count do not remain.
        StarState(5, false);
        StarOther(4, false);
        // Shows the next star count, centered: odd counts use m_list_star_go and even counts use
        // m_list_star_two. A rune at 2 stars shows 3, entries 1 to 3 of m_list_star_go; the rows
        // need at least 5 and 4 entries.
        switch (m_now_star + 1)
        {
            case 1:
                m_list_star_go[2].SetActive(true);
                break;
            case 2:
                m_list_star_two[1].SetActive(true);
                m_list_star_two[2].SetActive(true);
                break;
            case 3:
                m_list_star_go[1].SetActive(true);
                m_list_star_go[2].SetActive(true);
                m_list_star_go[3].SetActive(true);
                break;
            case 4:
                StarOther(4, true);
                break;
            case 5:
                StarState(5, true);
                break;
            default:
                break;
        }
    }

    private void StarState(int num, bool isShow)
    {
        for (int i = 0; i < num; i++)
        {
            m_list_star_go[i].SetActive(isShow);
        }
    }

    private void StarOther(int num, bool isShow)
    {
        for (int i = 0; i < num; i++)
        {
            m_list_star_two[i].SetActive(isShow);
        }
    }

    private void OnClickIntensifyBtn(UIItemEx ex)
    {
        UIRuneAgent agent = MainThread.instance.nguiManager.runeAgent;
        if (isMaxLevel())
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("已达最高星数"));
        }
        else if (RuneBoolUp.CheckInfoItemEnough(m_rune_id))
        {
            // The callback is stored on the agent before the request is sent, so it goes with this
            // upgrade.
            agent.m_acttion = toStrengthen;
            agent.SendUpgrade(m_rune_id, this); 
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("材料不足"));
        }
    }

    /// <summary>
    /// Also refreshes m_now_star as a side effect.
    /// </summary>
    private bool isMaxLevel()
    {
        m_now_star = m_rune_data.RuneStar(m_rune_id);
        if (m_now_star < 5)
        {
            return false;
        }
        return true;
    }

    private void TextShow()
    {
        int star = m_rune_data.RuneStar(m_rune_id);
        // Describes the next star: at 3 stars it reads the state for star 4 and shows that buff's
        // text; at 5 it shows the max-level text.
        if (star + 1 <= 5)
        {
            RuneStateInfo info = RuneStateInfo.runeInfo(m_rune_id, star + 1);
            string stateId = info.m_state_id;
            m_next_lable.text = MainThread.instance.buffManager.GetBuffPrototype(stateId).explain;
        }
        else
        {
            m_next_lable.text = ClientCodeMessage.GetText("rune_hasMaxLevelStart");
        }

    }

    //符文升星配置材料
    private void UpdateMaterial(string itemId)
    {
        RuneNewData rune_data = GameData.instance.summoner.runeNewData;
        int qualityid = ItemQualityLoad.GetQualityIDByItemId(itemId);
        int star = rune_data.RuneStar(itemId);
        if (star < 5)
        {
            // Cost items come from the config keyed by quality and current star, each entry a
            // string that UIRuneNeed parses.
            RuneInfo rune_info = RuneInfo.GetByTwoVariable(qualityid, star);
            // Slots past the item count are hidden.
            for (int i = 0; i < rune_info.m_necost_item.Length; i++)
            {
                m_rune_need[i].gameObject.SetActive(true);
                m_rune_need[i].SetData(rune_info.m_necost_item[i]);
            }
            for (int i = rune_info.m_necost_item.Length; i < m_rune_need.Count; i++)
            {
                m_rune_need[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // At max stars nothing is needed, so every slot is hidden.
            for (int i = 0; i < m_rune_need.Count; i++)
            {
                m_rune_need[i].gameObject.SetActive(false);
            }
        }
    }
}
