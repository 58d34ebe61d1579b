/*
 * Two guild-war UI pieces driven by GWStrongData. SHTeamHead renders a stronghold's header: owner
 * state, fill count, edit ability, battle requirement and attribute lines. SHTeamItem renders one
 * team slot, with buttons shown according to ownership and battle state. Both hand their actions
 * to GuildWarMgr. SHTeamItem reuses SHTeamHead.IsCanEditor, so the header and the slots agree on
 * when editing is allowed. Dropping or removing a team first asks for confirmation on the hint
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using JALVIVO;
using GW;
using System;
using System.Text;

#region MyRegion
[Serializable]
public class SHTeamHead
{
    [SerializeField]
    UILabel teamNum;
    [SerializeField]
    UIItemEx itemEx;
    [SerializeField]
    UIItemEx fullState;
    [SerializeField]
    UIItemEx canState;
    [SerializeField]
    UIButton addButton;
    [SerializeField]
    UILabel battle;
    [SerializeField]
    NGUISymbolText attributInfo;
    public enum TeamType
    {
        Self = 0,
        Emery = 1
    }
    public enum TeamState
    {
        nofull = 0,
        full = 1
    }
    public enum CanEditState
    {
        canEditor = 0,
        noEditor = 1
    }
    /// <summary>
    /// The value lives in the canState widget's state index: 0 allows editing, 1 does not.
    /// </summary>
    public CanEditState canEditState
    {
        get { return (CanEditState)this.canState.m_curState;}
        protected set
        {
            this.canState.SetState((int)value,true,true);
        }
    }
    GWStrongData strongData;
    /// <summary>
    /// These are format templates split from the label's authored text on "#n". UpdateData uses
    /// indices 0, 1 and 2, so the text needs at least three parts.
    /// </summary>
    List<string> attributs = new List<string>();
    /// <summary>
    /// Must run before UpdateData. It wires the add button, captures the templates, then clears the
    /// label.
    /// </summary>
    public void Init()
    {
        EventDelegate.Set(addButton.onClick, new EventDelegate.Callback(this.OnAddTeam));
        //初始化属性信息
        string attIno = attributInfo.Text;
        attributs.AddRange(attIno.Split(new string[] { "#n"},StringSplitOptions.None));
        attributInfo.Text = string.Empty;
    }
    public void OnAddTeam()
    {
        Singleton<GuildWarMgr>.Instance.BeginDekaronBattle(GWSelectBattleHero.State.Add,this.strongData,-1);
        UIPanelBase.Update<GWSelectBattleHero>();
    }
    /// <summary>
    /// 根据服务器数据更新界面
    /// </summary>
    public void UpdateData(GWStrongData data)
    {
        strongData = data;
        this.itemEx.SetState(data.currentSelf ? 0 : 1, true, true);
        // Shows the full state (1) once the team count reaches config.teamTotal. For example, 5 of
        // 5 teams shows full.
        this.fullState.SetState(data.Teams.Count >= data.config.teamTotal ? 1 : 0,true, true);
        // Editing is considered only for the player's own stronghold when it is not full. Every
        // other case forces no-edit.
        if (data.currentSelf && !data.isFull)
        {
            this.canEditState = IsCanEditor(data.battleData, data.protectTime) ? CanEditState.canEditor : CanEditState.noEditor;
        }
        else
        {
            this.canEditState = CanEditState.noEditor;
        }
        this.battle.text    = data.battleNeed.ToString();
        this.teamNum.text = string.Format("{0}/{1}",data.Teams.Count,data.config.teamTotal);

        StringBuilder stringBuilder = new StringBuilder();
        GWConfig config = data.config;

        //设置属性信息
        if (!string.IsNullOrEmpty(config.attInfo1_2))
        {
            // Parts are joined with "#n". The first and second attribute lines appear only when
            // their config values are set, while the guild score line is always added.
            stringBuilder.Append(string.Format(this.attributs[0], config.attInfo1_2));
        }
        if (!string.IsNullOrEmpty(config.attInfo2_2))
        {
            stringBuilder.Append("#n");
            stringBuilder.Append(string.Format(this.attributs[1], config.attInfo2_2));
        }
        stringBuilder.Append("#n");
        stringBuilder.Append(string.Format(this.attributs[2], config.guildScore));

        this.attributInfo.Text = stringBuilder.ToString();
    }

    /// <summary>
    /// 当前时间是否可以编辑
    /// </summary>
    /// <param name="protectTime">保护时间</param>
    public static bool IsCanEditor(GWGuildBattleData battleData,long protectTime)
    {
        // Stop and Battled forbid editing, and Prepare allows it. During Battling, a protectTime
        // of -1 allows editing. Otherwise editing is allowed only while the protection end,
        // converted by UIHelper.JavaTicks2DateTime, is still after server time. Any other state
        // allows editing.
        switch (battleData.state)
        {
            case GWBattleMap.State.Stop:
            case GWBattleMap.State.Battled:
                return false;
            case GWBattleMap.State.Prepare:
                return true;
            case GWBattleMap.State.Battling:
                if (protectTime != -1)
                {
                    DateTime date = UIHelper.JavaTicks2DateTime(protectTime);
                    TimeSpan ts = date - ServerTimeSynch.GetServerTime();
                    if (ts.Ticks >0 )
                    {
                        return true;   
                    }
                    else
                    {
                        return false;   
                    }
                }
                return true;
            default:
                return true;
        }
    }
}
#endregion

public class SHTeamItem : MonoBehaviour {
    [SerializeField]
    UILabel Name;
    [SerializeField]
    UILabel Battle;
    [SerializeField]
    UILabel Level;
    [SerializeField]
    UILabel serNum;
    [SerializeField]
    UIHero[] heros;
    [SerializeField]
    UIItemEx itemEx;
    [SerializeField]
    GameObject unBtn;
    [SerializeField]
    GameObject editBtn;
    [SerializeField]
    GameObject removeBtn;
    [SerializeField]
    GameObject battlingRoot;
    [SerializeField]
    GameObject attackBtn;

    /// <summary>
    /// The state is stored as the itemEx widget's index: 0 Self, 1 Red, 2 Blue, 3 Empty.
    /// </summary>
    public State state
    {
        get { return (State)this.itemEx.m_curState; }
        set { this.itemEx.SetState((int)value, true, true); }
    }
    GWStrongData StrongData;
    GWStrongData.Team Team;
    public void OnEdit()
    {
        Singleton<GuildWarMgr>.Instance.BeginDekaronBattle(GWSelectBattleHero.State.Editor, StrongData,Team.teamid);
    }
    public void OnUn()
    {
        // On OK, passes null heroes for this team to GuildWarMgr.SetHeroToLocal.
        MainThread.instance.nguiManager.hintPanel.ShowComfirm(ClientCodeMessage.GetText("guildwar_5"), UIPanelHint.ComfirmType.OKAndCancel, () =>
        {
            Singleton<GuildWarMgr>.Instance.SetHeroToLocal(StrongData, Team.teamid, null);
        }, string.Empty);
    }
    public void OnRemove()
    {
        MainThread.instance.nguiManager.hintPanel.ShowComfirm(ClientCodeMessage.GetText("guildwar_5"), UIPanelHint.ComfirmType.OKAndCancel, () =>
        {
            Singleton<GuildWarMgr>.Instance.RemoveLocalTeam(StrongData, Team.teamid);
        }, string.Empty);
    }
    public void OnBattle()
    {
        if (StrongData != null && Team != null)
        {
            Singleton<GuildWarMgr>.Instance.BeginDekaronBattle(GWSelectBattleHero.State.Dekaron, StrongData, Team.teamid);
        }
    }
    public int TeamId
    {
        get;
        protected set;
    }
    /// <summary>
    /// 增加队伍，呼叫胜区的方法
    /// </summary>
    public void OnAddButton()
    {
        GWStrongHold.instance.OnAddTeam();
    }
    /// <summary>
    /// 根据服务器数据更新界面
    /// </summary>
    public void UpdateData(GWStrongData data,int index)
    {
        // index must be a valid position in data.Teams. A null entry marks an empty slot: TeamId
        // becomes -1, the state becomes Empty, and no labels, icons or buttons are touched.
        this.StrongData = data;
        this.serNum.text = (index + 1).ToString();
        this.Team = data.Teams[index];
        if (Team == null)
        {
            this.TeamId = -1;
            this.state = State.Empty;
            return;
        }
        this.TeamId = Team.teamid;
        this.Name.text = Team.name;
        this.Battle.text = Team.battle.ToString();
        this.Level.text =  "Lv" + Team.level.ToString();
        // Fills icons up to the smaller of the team's hero count and the number of icon slots,
        // then blanks the rest so icons from a previous team disappear. For example, 3 heroes and
        // 5 slots set slots 0 to 2 and clear 3 to 4. A missing role gets an empty sprite.
        int len = Mathf.Min(Team.heros.Count, heros.Length);
        for (int i = 0; i < len;i++ )
        {
            RolePrototype role = RolePrototype.Get(Team.heros[i]);
            UIHelper.SetUISpriteAtlas(this.heros[i].icon, role == null ? string.Empty : role.icon);
        }
        for (int i = len; i < heros.Length; i++ )
        {
            UIHelper.SetUISpriteAtlas(this.heros[i].icon, string.Empty);
        }

        // Every button is hidden first and re-enabled per case below, so none carry over from the
        // previous update.
        unBtn.SetActive(false);
        editBtn.SetActive(false);
        removeBtn.SetActive(false);
        attackBtn.SetActive(false);
        // On the player's own stronghold, their own team gets drop and edit buttons when it is not
        // battling and editing is allowed. An ally team can be removed only by the guild header,
        // under the same conditions. On an enemy stronghold, slots show Red with an attack button
        // while the team is not battling.
        if (data.currentSelf)
        {
            state = Team.isSelf ? State.Self : State.Blue ;
            if (Team.isSelf)
            {
                if (!Team.isBattling && SHTeamHead.IsCanEditor(data.battleData, data.protectTime))
                {
                    unBtn.SetActive(true);
                    editBtn.SetActive(true);
                }
            }
            else
            {
                if (data.isGuildHeader && !Team.isBattling && SHTeamHead.IsCanEditor(data.battleData, data.protectTime))
                    removeBtn.SetActive(true);
            }
        }
        else
        {
            state = State.Red;
            attackBtn.SetActive(!Team.isBattling);
        }
        battlingRoot.SetActive(Team.isBattling);
    }

    [Serializable]
	struct UIHero
    {
        public GameObject root;
        public UISprite icon;
    }
	
	public enum State
	{
		Self		= 0,
		Red			= 1,
		Blue		= 2,
		Empty		= 3
	}
}
