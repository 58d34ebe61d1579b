/*
 * Drives one hero entry in the hall's ranked hero list. Init fills the portrait, capacity and lock
 * look from the summoner's RoleData. A click hands that RoleData and this item to the hall agent,
 * then opens the hero detail panel. LockUpdate can be rerun on its own to refresh the lock look
 * and the new-title marker.
 */
using UnityEngine;


public class EndlessSVItemNew : MonoBehaviour
{
    public UISprite sprSite;
    public UILabel labSite;

    public UIClipSprite head;
    public UISprite sprLock;
    public UILabel labPoint;
    [HideInInspector]
    public RoleData roleData;

    public UIButton uiButton;

    public string roleid;
    public string modelName;
    [HideInInspector]
    public UISprite sprCanOpen;
    public UISprite m_new_title;

    /// <summary>
    /// heroID keys both the portrait lookup and the summoner's RoleData, while roleid and modelName
    /// come from obj. Slot and drag code match list entries to hero slots by this roleid.
    /// </summary>
    public void Init(string heroID, HeroPrototype obj)
    {
        sprSite.gameObject.SetActive(false);
        RolePrototype rp = RolePrototype.Get(heroID);
        UIHelper.SetUISpriteTexture(head, rp.icon, false, null);
        EventDelegate.Set(uiButton.onClick, ShowOnClick);
        RoleData roleData = GameData.instance.summoner.GetRoleData(heroID);
        this.roleData = roleData;
        roleid = obj.roleId;

        labPoint.text = roleData.m_attriAgent.GetRoleCapacity().ToString();
        modelName = obj.modelName;
        LockUpdate();
    }

    void ShowOnClick()
    {
        ShowHeroDes();
    }

    /// <summary>
    /// Does nothing while SummonnerGuild.IsGuild() is true. Otherwise it stores this item and its
    /// RoleData on the hall agent and hides the hall's role models, then opens the detail panel
    /// with isImit passed through.
    /// </summary>
    public void ShowHeroDes(bool isImit = false)
    {
        if(SummonnerGuild.IsGuild())
        {
            return;
        }
        PlaySound();

        MainThread.instance.nguiManager.hallAgentNew.roleData = roleData;
        MainThread.instance.nguiManager.hallAgentNew.itemNow = this;
        NGUIManager.instance.hallAgentNew.uiData.m_mods.Hide();

        UIHeroDetailNew.Open(roleData, isImit);
    }

    void PlaySound()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_begin);
    }

    /// <summary>
    /// Locked roles get the lock sprite, a gray shader on the portrait and a hidden capacity group.
    /// The new-title marker shows only when the hall's isLastLockID is non-empty and equals this
    /// role's id.
    /// </summary>
    public void LockUpdate()
    {
        
        if (roleData != null && roleData.m_isLock)         // locked
        {
            sprLock.gameObject.SetActive(true);
            head.shader = Shader.Find("Unlit/Transparent Colored Gray");
            labPoint.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            sprLock.gameObject.SetActive(false);
            head.shader = Shader.Find("Unlit/Transparent Colored");
            labPoint.transform.parent.gameObject.SetActive(true);
        }

        if (!string.IsNullOrEmpty(NGUIManager.instance.hallAgentNew.uiData.isLastLockID))
        {
            if (NGUIManager.instance.hallAgentNew.uiData.isLastLockID == roleData.roleid)
            {
                m_new_title.gameObject.SetActive(true);
            }
            else
            {
                m_new_title.gameObject.SetActive(false);
            }
        }
        else
        {
            m_new_title.gameObject.SetActive(false);
        }
    }

}
