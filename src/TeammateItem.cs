/*
 * Drives one member slot on the team information panel. The three-argument init fills the slot
 * from a TeammateData and lets the player open details on anyone but themselves. The two-argument
 * init shows an empty slot whose button opens the invite panel, but only for a captain.
 * RemoveTeammate sends a removal request under id 7, and TeamAgent.onReceiveRemoveMember handles
 * the reply.
 */
using UnityEngine;

public class TeammateItem : MonoBehaviour
{
    public UILabel m_lblName;
    public UILabel m_lblLevel;
    public UILabel m_lblCapacity;
    public UISprite m_sreIcon;
    public GameObject m_objTeammate;
    public UILabel m_lblIdle;
    public UIButton m_btnTeammate;
    public UIButton m_btnRemove;

    public long teammateID { get; set; }
    public bool isFriend { get; set; }
    public TeammateData.TeammateType teammateType { get; set; }

    private UIPanelTeamInformation m_panel;
    //是否为队长
    public bool m_isCaptain;

    public void init(UIPanelTeamInformation panel, TeammateData data, bool isCaptain) {
        this.m_panel = panel;

        if (m_objTeammate != null) {
            m_objTeammate.SetActive(true);
        }
        if (m_lblIdle != null) {
            m_lblIdle.gameObject.SetActive(false);
        }

        this.teammateID = data.teammateID;
        this.isFriend = data.isFriend;
        this.teammateType = data.type;
        this.m_isCaptain = isCaptain;
        if (m_lblName != null) {
            m_lblName.text = data.name;
        }
        if (m_lblLevel != null) {
            if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN) {
                m_lblLevel.text = "lvl." + data.level;
            }else {
                m_lblLevel.text = "Lv " + data.level;
            }
        }
        if (m_lblCapacity != null) {
            m_lblCapacity.text = data.capacity.ToString();
        }
        RolePrototype prototype = RolePrototype.Get(data.heroId);
        if (prototype != null) {
            UIHelper.SetUISpriteTexture(m_sreIcon, prototype.icon, false, null);
        }
        //拥有删除按钮
        if (m_btnRemove != null) {
            // Always hidden here; this init never shows it again.
            m_btnRemove.gameObject.SetActive(false);
        }
        // The local player's own slot has its button disabled, so it never opens details on
        // itself. Other slots bind the details handler.
        if (teammateID != GameData.instance.summoner.id.dbid) {
            if (m_btnTeammate != null) {
                m_btnTeammate.enabled = true;
                EventDelegate.Set(this.m_btnTeammate.onClick, this.showTeammateInformation);
            }
        }
        else {
            if (m_btnTeammate != null) {
                m_btnTeammate.enabled = false;
            }
        }
    }

    public void init(UIPanelTeamInformation panel, bool isCaptain) {
        this.m_panel = panel;
        this.m_isCaptain = isCaptain;
        // Hides the member view and shows the idle label in its place.
        m_objTeammate.SetActive(false);
        if (m_lblIdle != null) {
            m_lblIdle.gameObject.SetActive(true);
        }
        // Only a captain's empty slot sends invites. For everyone else the button is disabled and
        // the label reads as a free slot.
        if (isCaptain) {
            if (m_btnTeammate != null) {
                m_btnTeammate.enabled = true;
                EventDelegate.Set(this.m_btnTeammate.onClick, this.onInitiate);
            }
            if (m_lblIdle != null) {
                m_lblIdle.text = StrUtil.GetStr("邀请玩家");
            }
        }else {
            if (m_btnTeammate != null) {
                m_btnTeammate.enabled = false;
            }
            if (m_lblIdle != null) {
                m_lblIdle.text = StrUtil.GetStr("空闲位置");
            }
        }
    }

    //发起邀请
    private void onInitiate() {
        NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_TEAMMATE);
    }

    //移除成员
    public static void RemoveTeammate(long teammateId) {
        JSONObject jsonObj = new JSONObject();
        jsonObj.put("memberId", teammateId);
        Packet packet = new Packet(7, 47, jsonObj);
        if (MainThread.instance != null) {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    private void showTeammateInformation() {
        // Passes the name label's current text, false, the stored captain flag and the member type
        // along with the id.
        m_panel.showTeammateInformation(teammateID, m_lblName.text, false, m_isCaptain, teammateType);
    }
}
