/*
 * Shows a name label, an optional title sprite and one of four health-bar variants above a role,
 * taking UI depth slots from the shared HUDRoot.nameDepth counter in Awake and handing them back
 * in OnDestroy. SetName or SetNpcName sets up the label and hides every bar. SetBlood then picks
 * one bar as m_curBlood, and LateUpdate reads the role's hp ratio each frame and pushes any change
 * into that bar. When isDisappear is set, a change fades the bar in and the HideBlood coroutine
 * fades it out three seconds later; isShowed carries the visible state between LateUpdate,
 * ShowBlood, HideBlood and OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class HUDNameBar : MonoBehaviour
{
    public UILabel nameLabel;
    public BloodObject m_bloodDefault;
    public BloodObject m_bloodBoss;
    public BloodObject m_blood01;
    public BloodObject m_bloodMoba;
    public UISprite m_titleSpr;
    private static Color greenColor = new Color(0.33f, 1.0f, 0.32f);
    private static Color yellowColor = new Color(1.0f, 0.86f, 0.0f);
    //当前的血条类型
    private BloodObject m_curBlood;

    //角色
    private BaseRole m_baseRole;
    /// <summary>
    /// Last hp ratio pushed to the bar; LateUpdate compares it with the live ratio to spot changes.
    /// </summary>
    private float currentBlood;

    //是否血量会消失
    private bool isDisappear = true;

    //血条是否显示
    private bool isShowed;

    public List<GameObject> m_effectList;

    void OnDestroy()
    {
        // Gives back the three depth slots Awake took for the bars, and two more when a name label
        // exists.
        if (!m_bloodDefault.IsNull())
            HUDRoot.nameDepth -= 3;

        if (nameLabel!=null)
        {
            HUDRoot.nameDepth -= 2;
        }
    }

    void Awake()
    {
        // All four bars share one depth range: SetDepth uses depth, depth+1 and depth+2, so three
        // slots are reserved. Only the default bar's IsNull result decides whether any bar gets a
        // depth.
        if (!m_bloodDefault.IsNull())
        {
            m_bloodDefault.SetDepth(HUDRoot.nameDepth);
            m_bloodBoss.SetDepth(HUDRoot.nameDepth);
            m_blood01.SetDepth(HUDRoot.nameDepth);
            m_bloodMoba.SetDepth(HUDRoot.nameDepth);

            HUDRoot.nameDepth += 3;
        }

        if (nameLabel != null)
        {
            nameLabel.depth = HUDRoot.nameDepth;
            HUDRoot.nameDepth++;
            nameLabel.text = string.Empty;
            nameLabel.gameObject.SetActive(false);
        }

        if (m_titleSpr != null)
        {
            m_titleSpr.depth = HUDRoot.nameDepth;
            HUDRoot.nameDepth++;
            m_titleSpr.gameObject.SetActive(false);
        }

        // Each bar starts hidden; BloodObject.SetActive does nothing when its root object is
        // unassigned.
        m_bloodDefault.SetActive(false);
        m_bloodBoss.SetActive(false);
        m_blood01.SetActive(false);
        m_bloodMoba.SetActive(false);
    }

    //设置名称
    public void SetName(BaseRole baseRole, string nameStr,int showtype)
    {
        nameLabel.gameObject.SetActive(true);
        nameLabel.fontSize = 20;
        nameLabel.text = nameStr;
        // Must be set before ResetTitleName below, which reads the role's summoner data.
        m_baseRole = baseRole;


        switch (baseRole.m_team)
        { 
            case IObject.Team.Enemy:
            case IObject.Team.Neutral_Enemy:
                // Enemy and neutral-enemy names sit 16 units higher; in a MOBA level the player's
                // own name is then set to 15 units, overriding this.
                nameLabel.transform.localPosition = Vector3.up * 16.0f;
                break;
            default:
                nameLabel.transform.localPosition = Vector3.zero;
                break;
        }

        if (LevelLogicManage.instance.IsMobaLevel())
        {
            if (baseRole.m_isMe)
                nameLabel.transform.localPosition = Vector3.up * 15.0f;
        }

        //召唤师称号颜色 区别NPC暂时使用称号显示类型用于区分
        if (showtype == 0)
            nameLabel.color = greenColor;
        else
            nameLabel.color = Color.white;

        ResetTitleName();

        m_bloodDefault.SetActive(false);
        m_bloodBoss.SetActive(false);
        m_blood01.SetActive(false);
        m_bloodMoba.SetActive(false);
    }

    //刷新称号显示 手动设置称号时立即刷新显示
    public void ResetTitleName()
    {
        // titleStr stays empty, and the title sprite is hidden, unless the summoner has a title
        // and the lookup returns info for it.
        string titleStr = string.Empty;
        TitileNameInfo titleInfo = null;

        if (m_baseRole.summonerData != null && m_baseRole.summonerData.titleData != null && m_baseRole.summonerData.titleData.IsHaveTitle)
        {
            titleInfo = TitileNameInfo.GetTitleInfo(m_baseRole.summonerData.titleData.m_currentId);
            if (titleInfo != null)
                titleStr = titleInfo.titleURL;
        }

        if (titleInfo != null)
        {
            // Only the effect whose index equals effectId stays active. For example, effectId 2
            // with four effects turns on index 2 and turns off 0, 1 and 3. An effectId outside the
            // list turns all of them off. When there is no titleInfo, the effects keep their
            // current state.
            for (int i = 0; i < m_effectList.Count; i++)
            {
                if (i == titleInfo.effectId)
                    m_effectList[i].SetActive(true);
                else
                    m_effectList[i].SetActive(false);
            }
        }

        if (!string.IsNullOrEmpty(titleStr))
        {
            m_titleSpr.gameObject.SetActive(true);
            UIHelper.SetUISpriteAtlas(m_titleSpr, titleStr, false);

            if (LevelLogicManage.instance.IsMobaLevel())
            {
                // In a MOBA level, roles on a battle team get their title raised to 64 units.
                if (m_baseRole.m_battleTeam != null)
                    m_titleSpr.gameObject.transform.localPosition = Vector3.up * 64.0f;
            }
        }
        else
        {
            m_titleSpr.gameObject.SetActive(false);
        }
    }

    public void SetNpcName(string nameStr,int type = 0)
    {
        nameLabel.gameObject.SetActive(true);
        nameLabel.fontSize = 18;
        // NPC names grow taller to fit longer text instead of being cut off.
        nameLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        nameLabel.text = nameStr;

        if (type == 0)
            nameLabel.color = yellowColor;
        else
            nameLabel.color = Color.white;
        m_bloodDefault.SetActive(false);
        m_bloodBoss.SetActive(false);
        m_blood01.SetActive(false);
        m_bloodMoba.SetActive(false);
        // Clearing the current bar stops LateUpdate from touching any bar; m_baseRole is left as
        // it was.
        m_curBlood = null;
    }

    public void SetMobaLevel(int level)
    {
        // Needs SetBlood to have run first, since m_curBlood is null before that. Bars without a
        // level label ignore the call.
        m_curBlood.SetLevel(level);
    }

    public void SetIsDisappear(bool p_isDisappear) {
        isDisappear = p_isDisappear;
    }

    //type == 0 默认血条
    //type == 1 小怪血条
    //type == 2 BOSS血条
    public void SetBlood(BaseRole baseRole, int type,bool p_isDisappear)
    {
        //设置血条是否消失
        isDisappear = p_isDisappear;
        m_baseRole = baseRole;

        m_bloodDefault.SetActive(false);
        m_bloodBoss.SetActive(false);
        m_blood01.SetActive(false);
        m_bloodMoba.SetActive(false);
        m_curBlood = null;


        string uiName = string.Empty;
        if (LevelLogicManage.instance.IsMobaLevel() && baseRole.m_battleTeam != null && baseRole.m_mobaData != null)
        {
            // MOBA bars ignore p_isDisappear and are always visible; their sprite depends on
            // whether the role is on the player's team.
            isDisappear = false;
            m_curBlood = m_bloodMoba;
            if (baseRole.m_battleTeam.m_isMeTeam)
                uiName = "ui_moba_xuetiao_01";
            else
                uiName = "ui_moba_xuetiao_02";

            m_curBlood.SetBloodUI(uiName);
            m_curBlood.SetLevel(m_baseRole.m_mobaData.m_level);
        }
        else
        {
            // type 2, and any role whose category is ELITE or BOSS, uses the boss bar with its
            // existing sprite. The small and default bars change sprite by team: the same sprite
            // for Enemy and Neutral_Enemy, another for everyone else.
            switch (type)
            {
                case 1:
                    m_curBlood = m_blood01;
                    switch (baseRole.m_team)
                    {
                        case IObject.Team.Enemy:
                        case IObject.Team.Neutral_Enemy:
                            uiName = "ui_zhandou_xiaoxietiao02";
                            break;
                        default:
                            uiName = "ui_zhandou_xiaoxietiao03";
                            break;
                    }
                    m_curBlood.SetBloodUI(uiName);
                    break;
                case 2:
                    m_curBlood = m_bloodBoss;
                    break;
                default:

                    if (baseRole.prototype.category == RoleManager.RoleCategory.ELITE ||
                        baseRole.prototype.category == RoleManager.RoleCategory.BOSS)
                    {
                        m_curBlood = m_bloodBoss;
                    }
                    else
                    {
                        m_curBlood = m_bloodDefault;
                        switch (baseRole.m_team)
                        {
                            case IObject.Team.Enemy:
                            case IObject.Team.Neutral_Enemy:
                                uiName = "ui_zhandou_xiaoxietiao02";
                                break;
                            default:
                                uiName = "ui_zhandou_xiaoxietiao03";
                                break;
                        }
                        m_curBlood.SetBloodUI(uiName);
                    }
                    break;
            }
        }
        // Cancels a fade-out left pending by an earlier ShowBlood on this component. The string
        // name must match the one used in StartCoroutine.
        StopCoroutine("HideBlood");

        isShowed = false;
        m_curBlood.SetActive(true);
        currentBlood = m_baseRole.getHpMul();
        // A zero max_hp would make the ratio meaningless, so the bar is shown full and a warning
        // is logged with the role id.
        if (m_baseRole.max_hp == 0)
        {
            currentBlood = 1.0f;
            Debuger.LogWarning("该角色血量初始血量为空，roleid:" + m_baseRole.prototype.id);
        }

        m_curBlood.SetBlood(currentBlood);

        if (!isDisappear)
        {
            isShowed = true;
            m_curBlood.Show(true);
        }
        else
        {
            m_curBlood.Hide(true);
        }
    }

    void LateUpdate()
    {
        // Casting to object compares only the reference and skips any overloaded == on BaseRole.
        if (m_curBlood != null && (object)m_baseRole != null)
        {
            float immuneEvent = m_baseRole.buffAgent.GetBuffType(BuffBaseAgent.Type.ImmuneEvent);
            if (isDisappear)
            {
                // A role that is immune to events or cannot trigger events has its bar hidden and
                // emptied once; the return then skips all updates each frame. Setting currentBlood
                // to 0 makes the next comparison with the real ratio differ, so the bar refreshes
                // once the role is eligible again and is no longer at full health.
                if (immuneEvent > 0 || !m_baseRole.CanTriggerEvent())
                {
                    if (isShowed)
                    {
                        m_curBlood.Hide(true);
                        isShowed = false;

                        currentBlood = 0;
                        m_curBlood.SetBlood(currentBlood);
                    }
                    return;
                }
            }


            if (isDisappear)
            {
                // Disappearing bars are never updated at full health, so undamaged roles do not
                // flash their bar. A zero max_hp keeps the bar full every frame.
                if (m_baseRole.max_hp == 0)
                {
                    currentBlood = 1.0f;
                    m_curBlood.SetBlood(currentBlood);
                    return;
                }
                else if (m_baseRole.hp == m_baseRole.max_hp)
                {
                    return;    
                }
            }


            // The comparison is an exact float check, so any hp change pushes a new fill. Bars
            // that never disappear reach this point every frame and simply track the ratio.
            if (currentBlood != m_baseRole.getHpMul())
            {
                currentBlood = m_baseRole.getHpMul();

                m_curBlood.SetBlood(currentBlood);
                if (isDisappear)
                {
                    ShowBlood();
                }
            }
        }
    }

    //显示血条3秒
    private void ShowBlood()
    {
        // Restarting the coroutine makes repeated hits extend the three-second window instead of
        // stacking fades. The 0.2 s fade-in runs only when the bar is not already showing.
        StopCoroutine("HideBlood");
        if (!isShowed)
        {
            isShowed = true;
            m_curBlood.Show(false);
        }
        StartCoroutine("HideBlood");
    }

    IEnumerator HideBlood()
    {
        // Guards against a pending fade on a bar that SetBlood has since made permanent.
        if (!isDisappear)
            yield break;

        yield return new WaitForSeconds(3);
        if (isShowed)
        {
            m_curBlood.Hide(false);
            isShowed = false;
        }
    }

    void OnDisable()
    {
        // Permanent bars keep their state. Disappearing bars are hidden at once and marked not
        // shown, so the next ShowBlood fades them in again.
        if (!isDisappear)
            return;

        //强制重置血条
        isShowed = false;
        if (m_curBlood != null)
            m_curBlood.Hide(true);
    }

    [System.Serializable]
    public class BloodObject
    {
        public GameObject m_bloodObject;
        public UISprite m_bloodSp; //只控制血条alpha值
        public UISprite m_bloodBar;
        public UISprite m_bloodMark;
        public UILabel m_level;

        public bool IsNull()
        {
            // Only the two sprites are required. The mark, level label and root object are each
            // null-checked where they are used.
            if (m_bloodSp == null || m_bloodBar == null)
                return true;
            return false;
        }


        public void SetDepth(int depth)
        {
            m_bloodSp.depth = depth;
            // The level label shares the bar's depth; the mark draws above both.
            m_bloodBar.depth = depth + 1;
            if (m_bloodMark != null)
            {
                m_bloodMark.depth = depth + 2;
            }
            if (m_level != null)
            {
                m_level.depth = depth + 1;
            }
        }
        
        public void SetActive(bool active)
        {
            if (m_bloodObject == null)
                return;
            m_bloodObject.SetActive(active);
        }


        public void SetBloodUI(string name)
        {
            UIHelper.SetUISpriteAtlas(m_bloodBar, name, false);
        }

        public void SetBlood(float precent)
        {
            // Expects a 0 to 1 ratio, as returned by getHpMul.
            m_bloodBar.fillAmount = precent;
        }

        public void SetLevel(int level)
        {
            if (m_level != null) m_level.text = level.ToString();
        }

        public void Show(bool immediate)
        {
            if (immediate)
            {
                m_bloodSp.alpha = 1.0f;
            }
            else
            {
                // Show and Hide change only the alpha of m_bloodSp: fade-in takes 0.2 s, fade-out
                // takes 0.3 s, and immediate sets the value directly.
                TweenAlpha.Begin(m_bloodSp.gameObject, 0.2f, 1.0f);
            }
        }

        public void Hide(bool immediate)
        {
            if (immediate)
            {
                m_bloodSp.alpha = 0.0f;
            }
            else
            {
                TweenAlpha.Begin(m_bloodSp.gameObject, 0.3f, 0.0f);
            }
        }
    }
}
