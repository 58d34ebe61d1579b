/*
 * Runs the chat window. Its world, guild, team and private tabs are contentEx states 0 to 3, and
 * it owns the matching red point markers. InitImp registers the panel with the shared chat agent
 * and wires the tab buttons, and OnDispose clears that registration. UpdatePanel picks the
 * starting tab from parms: null goes to world, a JSONObject opens a private conversation for its
 * "id", and int 1, 2 or 3 selects world, guild or team, with any other int falling back to world.
 * Awake publishes the component through the static instance so other code can reach the open
 * panel.
 */
using UnityEngine;
using JALVIVO;

    public class UIChatPanel : UIPanelBase
    {

        /// <summary>
        /// Assigned in Awake and cleared in OnDesdroy.
        /// </summary>
        public static UIChatPanel instance;

        //ui
        #region Button
        public UIButton button_toWorld;
        public UIButton button_toGuild;
        public UIButton button_toTeam;
        public UIButton button_toPrivate;
        public UIButton button_openShieldList;//屏蔽名单界面
    #endregion

        public UIItemEx contentEx;

    #region ChatContens
    
        public UIChatWorld chatWorld;
        public UIChatGuild chatGuild;
        public UIChatTeam chatTeam;
        public UIChatPrivate chatPrivate;
        public UIChatPlayerData chatPlayerData;
        public UIChatExpression chatExpression;
        public UIChatShieldList chatShieldList;
        #endregion

        //红点
        public GameObject redpoint_world;
        public GameObject redpoint_guild;
        public GameObject redpoint_private;

         private UIChatAgent chatAgent;
        private bool isFirst = true;




        public static void Open(object parms)
        {
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_CHAT), parms);
        }

        protected override void InitImp(MainThread thread, object parms)
        {
            // mainThread must be set here because ToGuild later reads its hint panel through it.
            mainThread = thread;
            isLayerOne = false;
            chatAgent = mainThread.nguiManager.chatAgent;
            chatAgent.InitPanel(this);

            EventDelegate.Set(button_toWorld.onClick, ToWorld);
            EventDelegate.Set(button_toGuild.onClick, ToGuild);
            EventDelegate.Set(button_toTeam.onClick, ToTeam);
            EventDelegate.Set(button_toPrivate.onClick,ToPrivate);
            EventDelegate.Set(button_openShieldList.onClick,OpenShieldList);
        }

        public override void UpdatePanel(object parms)
        {
            // Red points are recalculated and the main city flag for chat is hidden on every open,
            // before the tab is chosen.
            chatAgent.SetRedPointShowByOpenPanel();

            MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.Chat);


            if (parms == null)
            {
                ToWorld();
                return;
            }

            // A parms value that is neither null, a JSONObject nor an int matches no branch, so
            // the previously shown tab stays selected.
            if (parms is JSONObject)
            {
                var oneData = (JSONObject)parms;
                // The JSONObject is also handed on whole, so it must carry the fields the private
                // content's Init reads, such as those UIChatPlayerData builds.
                ToPrivateContent(oneData.getLong("id"), oneData);
            }
            else if (parms is int)
            {
                var type = (int)parms;
                switch (type)
                {
                    case 1:
                        ToWorld();
                        break;
                    case 2:
                        ToGuild();
                        break;
                    case 3:
                        ToTeam();
                        break;
                    default:
                        ToWorld();
                        break;
                }
            } 
        }

        protected override void OnDispose()
        {
            // Undoes the InitPanel(this) call made in InitImp.
            chatAgent.InitPanel(null);
            base.OnDispose();
        }

        public override void ClosePanel()
        {
            base.ClosePanel();

            chatAgent.ResetRedPointState();
        }

        //用于选到私聊并显示私聊对象内容
        public void ToPrivateContent(long id,JSONObject jsonObj)
        {
            redpoint_private.SetActive(false);
        // Switches straight to the private state without calling chatPrivate.Init, so no
        // online-state request is sent on this path.
        contentEx.SetState(3, true, true);

        // Clears any draft left from a previous conversation before the new partner is loaded.
        chatPrivate.chatPrivateContent.m_editInput.value = string.Empty;

            chatPrivate.ReceiveSearchResult(id,jsonObj);
        }

        private void ToWorld()
        {
            if (redpoint_world.activeSelf)
            {
                redpoint_world.SetActive(false);
            }
            contentEx.SetState(0, true, true);


            chatWorld.Init();
        }

        private void ToGuild()
        {
            // Three outcomes: a guild name opens the tab; no guild and no red point shows the
            // default no-guild hint; no guild but a lit red point clears the marker and explains
            // the player may have been removed or left.
            if (!string.IsNullOrEmpty(GameData.instance.summoner.guildName))
            {
                if (redpoint_guild.activeSelf)
                {
                    redpoint_guild.SetActive(false);
                }

                contentEx.SetState(1, true, true);
                chatGuild.Init();
            }
            else if (!redpoint_guild.activeSelf)
            {
                ClientCodeMessage.DefaultHint("chat_noany_guild");
            }
            else
            {
                if (redpoint_guild.activeSelf)
                {
                    redpoint_guild.SetActive(false);
                }
                mainThread.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("未加入任何公会，可能已被会长踢出或自己退出"), 0f);
            }
        }


        private void ToTeam()
        {
            // The team tab stays closed until the team module's level condition is met, and only a
            // hint is shown.
            if (!SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.teamLevel))
            {
                ClientCodeMessage.DefaultHint("team_notOpenTips");
                return;
            }

            contentEx.SetState(2, true, true);
            chatTeam.Init();
        }

        private void ToPrivate()
        {
            // Recomputes the private red point from the visible conversation items before showing
            // the tab.
            chatPrivate.SetRedPointActive();

            contentEx.SetState(3, true, true);
            chatPrivate.Init();
        }


        //tips
    public void SetRedPointWorld()
    {
        // SetActive(true) is only called when the marker is inactive, so repeated notifications
        // change nothing.
        if (!redpoint_world.gameObject.activeSelf)
        {
            redpoint_world.SetActive(true);
        }
    }

    public void SetRedPointGuild()
    {
        if (!redpoint_guild.gameObject.activeSelf)
        {
            redpoint_guild.SetActive(true);
        }
    }


    /// <summary>
    /// Unlike the world and guild setters, this one can also turn the marker off.
    /// </summary>
    public void SetRedPointPrivate(bool isActive)
    {
        redpoint_private.SetActive(isActive);
    }

    //打开屏蔽名单
    private void OpenShieldList()
    {

        // Activated before Init so Init runs on an active object.
        chatShieldList.gameObject.SetActive(true);
        chatShieldList.Init();

    }


    void Awake()
    {
        // The last UIChatPanel to wake overwrites the static instance.
        instance = this;
    }

    void OnDesdroy()
    {
        instance = null;
    }
}
