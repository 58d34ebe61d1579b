/*
 * Base behaviour for a dropped pickup. Finish applies the pickup to the battle player according to
 * its drop type: it restores a percentage of mp or hp, or records an item through RoleDropManage
 * and shows feedback. RoleDropBaseCreate attaches a RoleDropPickUp component, or reuses one
 * already on the object, hands it the drop data and starts it with the target position.
 */
using UnityEngine;

public class RoleDropBase : MonoBehaviour {

    public RoleDropPrototype m_data;

    public virtual void Begin(object para) { }

    protected void Finish()
    {
        var role = MainThread.instance.roleManager.battlePlayer;
        // Anger and life drops only take effect while the level is not in the Win state; item
        // drops are recorded in any state.
        if (m_data.type == RoleDropPrototype.DropType.Anger)
        {
            if (LevelLogicManage.instance.GetState() != LevelLogicManage.State.Win)
            {
                // value is a percentage of attribute 5. For example, value 20 with attribute 500
                // gives 20 / 100 * 500 = 100.
                float mp = (float)m_data.value / 100 * (role.m_attriAgent.GetRoleAttributInt(5));
                // The amount is passed negated to DecreaseMp, while the same positive amount goes
                // to the add-mp display.
                role.DecreaseMp(-(int)(mp));
                SndManage.PlayUISnd(SndManage.UISndType.ui_btn_skill);
                NGUIManager.instance.battleAgent.PlayAddMp((int)(mp));
            }
        }
        else if (m_data.type == RoleDropPrototype.DropType.Life)
        {
            if (LevelLogicManage.instance.GetState() != LevelLogicManage.State.Win)
            {
                // Same percentage rule, applied to attribute 0. The heal number is only shown when
                // the truncated amount is positive and the role has a title.
                float hp =(float) m_data.value / 100 * (role.m_attriAgent.GetRoleAttributInt(0));
                int addHp = (int)(hp);
                role.AddHp((int)(hp));
                if (addHp > 0 && role.title != null)
                {
                    HudManager.DamageImpl(role.title, null, addHp, HudManager.DamageType.addBlood, role.IsPlayerOrFriend());
                }
                SndManage.PlayUISnd(SndManage.UISndType.ui_btn_skill);
                NGUIManager.instance.battleAgent.PlayAddHp((int)(hp));
            }
        }
        else if (m_data.type == RoleDropPrototype.DropType.Item)
        {
            // PickUpItem checks hadPickUp, so calling Finish again for the same data does not
            // count the item twice.
            RoleDropManage.PickUpItem(m_data);
            if (m_data.itemPrototype != null)
            {
                // Gold-type pickups show a floating count, with the icon chosen by whether the
                // item type is 18. Other items show the prop hint at once through OnPickItemEnd.
                if (RoleDropPrototype.IsGoldPickUpType(m_data.itemPrototype.type))
                {
                    SndManage.PlayGameEventSnd(SndManage.GameEventSndType.ui_hit_gold);
                    string icon;
                    if (m_data.itemPrototype.type == 18)
                    {
                        icon = "ui_common_jingpo_small";
                    }
                    else
                    {
                        icon = "ui_war_jingbidui";
                    }
                    HudManager.ShowGoldPickTips(gameObject.transform.position, m_data.m_dropCount, icon);
                }
                else
                {
                    SndManage.PlayGameEventSnd(SndManage.GameEventSndType.ui_hit_gold);
                    OnPickItemEnd(null);
                }
            }
        }
    }

    protected void OnPickItemEnd(object p)
    {
        if (m_data != null && m_data.type == RoleDropPrototype.DropType.Item)
        {
            if (m_data.itemPrototype != null)
            {
                // Items of type 11 show no prop hint.
                if (m_data.itemPrototype.type!=11)
                MainThread.instance.nguiManager.hintPanel.ShowPropHint(m_data.m_pickName);
            }
        }
    }
    
    public static void RoleDropBaseCreate(GameObject go, RoleDropPrototype data, Vector3 topos)
    {
        // Pooled objects may already carry the component, so it is reused rather than added a
        // second time.
        RoleDropPickUp r = go.GetComponent<RoleDropPickUp>();
        if (r == null)
        {
            r = go.AddComponent<RoleDropPickUp>();
        }
        r.m_data = data;
        r.Begin(topos);
    }
}
