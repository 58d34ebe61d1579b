/*
 * One selectable entry in the team instance list. init fills the name, level range and picture
 * from MapLevelInfo and ConfigTeam. It greys the picture and disables the button when the
 * summoner's level is below the opening level, and it always ends deselected. A click reports the
 * instance id to the owning UIPanelTeamInstance, while select and canelSelect only toggle the
 * highlight sprite.
 */
using UnityEngine;

public class TeamInstanceItem : MonoBehaviour
{
    public UILabel m_lblInstanceName;
    public UILabel m_lblLevel;
    public UIButton m_btnSelect;
    public UIClipSprite m_sreInstancePic;
    public UISprite m_sreSelect;

    public string instanceID { get; set; }  //副本的ＩＤ

    private UIPanelTeamInstance m_uiTeamInstance;

    public void init(string id, UIPanelTeamInstance uiTeamInstance) {
        this.instanceID = id;
        this.m_uiTeamInstance = uiTeamInstance;

        //初始值
        if (m_lblInstanceName != null) {
            MapLevelInfo mapInfo = MapLevelInfo.Get(this.instanceID);
            if (mapInfo != null) {
                m_lblInstanceName.text = mapInfo.levelName;
            }
        }
        int level = (int)GameData.instance.summoner.level;
        ConfigTeam.TeamInstance teamLevelInfo = ConfigTeam.instance.getTeamInstance(this.instanceID);
        if (teamLevelInfo != null) {
            if (m_lblLevel != null) {
                // Shows openLevel-commendatoryLevel, for example 20-30.
                m_lblLevel.text = StrUtil.GetStr("{0}-{1}级", teamLevelInfo.openLevel, teamLevelInfo.commendatoryLevel);
            }
            if (m_sreInstancePic != null) {
                UIHelper.SetSpriteName(m_sreInstancePic, teamLevelInfo.pictureName1);
                // Same rule as the button below: level 19 against openLevel 20 gets the grey
                // shader.
                if (level < teamLevelInfo.openLevel) {
                    m_sreInstancePic.shader = Shader.Find("Unlit/Transparent Colored Gray");
                }else {
                    m_sreInstancePic.shader = Shader.Find("Unlit/Transparent Colored");
                }
            }
        }

        if (m_btnSelect != null && teamLevelInfo != null) {
            // A locked item keeps any onClick it already had; only the enabled flag changes. With
            // no config, the button is left untouched.
            if (level < teamLevelInfo.openLevel) {
                m_btnSelect.enabled = false;
            }else {
                EventDelegate.Set(this.m_btnSelect.onClick, this.onClickSelect);
                m_btnSelect.enabled = true;
            }
        }
        // init always clears the highlight, so reused items start deselected.
        canelSelect();
    }

    public void canelSelect() {
        if (m_sreSelect != null) {
            m_sreSelect.gameObject.SetActive(false);
        }
    }

    public void select() {
        if (m_sreSelect != null) {
            m_sreSelect.gameObject.SetActive(true);
        }
    }

    private void onClickSelect() {
        if (m_uiTeamInstance != null) {
            m_uiTeamInstance.onSelectTeamInstance(instanceID);
        }
    }
}
