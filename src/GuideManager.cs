/*
 * Runs a stepped tutorial (guide) system. It turns scripted guide events into plots, arrows,
 * attack prompts and masks, and keeps one progress record per guide enum. GuideTable loads step
 * rows from a CSV into a list per guide, and the static GuideManager reads them to move a guide
 * forward, step back or end it, reporting key steps through the guide agent. A guide may start or
 * continue only while its room or level position is not behind the finished position held by the
 * guide agent. GuideTable.Init must run before any step lookup, and StratOneGuide must create a
 * record before the step methods can act on it. SystemManager answers module open and closed
 * questions through GameModuleConfig.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuideManager {
    #region 引导类型
    /// <summary>
    /// Stored per step from the CSV type column by an int cast. BackStepWhitGuideEnum only steps
    /// back onto a step whose type is freedom (0).
    /// </summary>
    public enum GuideType {
        force = 1,		//强制性引导
        freedom = 0,	//随意引导
        course = 1,		//教程系列
        systemInit = 2,	//系统初始化引导
        plot = 3,		//剧情引导
        skillInit = 4,	//技能装备界面，新手付技能引导
    }
    #endregion
    #region 引导进度消息
    /// <summary>
    /// Live progress of one running guide, stored in guideProgressDic from StratOneGuide until
    /// OverGuide removes it. currentStep starts at 1 and moves only within the steps present in
    /// GuideTable.
    /// </summary>
    public class GuideProgressMsg {
        public GuideEnum guideEnum;//引导Enum
        public int currentStep = 1;//当前进度
        public string typeParm;//触发参数(房间id或者等级)
        public PlotTable.TriggerType triggerType;//触发类型
        /// <summary>
        /// Set once a key step has been reported from GoStepWhitGuideEnum. OverGuide then skips its
        /// own report, so each run of a guide reports its position at most once.
        /// </summary>
        public bool isSendToServer = false;
    }
    #endregion
    public static bool isSkillGuide = false;
    #region 引导流程控制部分
    //全局存引导的数据
    private static Dictionary<GuideEnum, GuideProgressMsg> guideProgressDic = new Dictionary<GuideEnum, GuideProgressMsg>();
    /// <summary>
    /// The end callback, its argument and lastGuideEnum belong only to the most recently started
    /// guide. Each StratOneGuide overwrites all three, so an earlier guide that is still running
    /// loses its callback.
    /// </summary>
    private static Action<PlotTable.PlotInfo> OnGuideEnd = null;
    private static PlotTable.PlotInfo guideEnd_parm = null;
    private static GuideEnum lastGuideEnum = GuideEnum.none;
    // 针对UI event中某些事件，前往指定的引导进度
    public static bool forceMissionRoomSign = false;
    //事件传递
    public static void EventInit()
    {
        //设置引导停止Sign
        CE.GlobalEventSet.SubscribeEvent(CE.eEventType.PLAYER_PATH_FINISH,OnStopGoSign,-1);
        //强制进入关卡房间
        CE.GlobalEventSet.SubscribeEvent(CE.eEventType.guide_force_mission, OnForceEnterMissionRoom, -1);
    }
    /// <summary>
    /// Path-finish handler: whenever the player's path completes, it tells the HUD to stop moving.
    /// </summary>
    private static bool OnStopGoSign(CE.EventArgs eventArgs)
    {
        HudManager.SetStopMove();
        return true;
    }
    /// <summary>
    /// The int.MaxValue finished-room value ends the handler before the flag is touched or the main
    /// city guide is rechecked.
    /// </summary>
    private static bool OnForceEnterMissionRoom(CE.EventArgs eventArgs)
    {
        if (MainThread.instance.nguiManager.guideAgent.curFinishSysRoomID == int.MaxValue)
        {
            // 所有功能均完成，主线房间引导消失通知
            return true;
        }

        if (GameData.instance.summoner.battleRecord.GetRecord("3") == null)//判定是否流放之地通关
        {
            forceMissionRoomSign = true;
        }
        else
        {
            forceMissionRoomSign = false;
        }
        // The flag is set first so that CheckStartGuide reads the value for the current battle
        // record.
        MainThread.instance.nguiManager.mainCityAgent.CheckStartGuide();
        return true;
    }
    //引导参数
    public static void OnGuideEvent(string type, string parm)
    {
        // currentRoom may be null outside a room. Some cases below test it before use, and others
        // use it directly. The parm format depends on the case.
        Room currentRoom = MainThread.instance.roomManager.GetCurrentRoom();
        switch (type) {
            // Replayable plots always play. A non-replayable plot in a moba level plays only while
            // guide "108" is unfinished, and that guide is then recorded as finished. In other
            // rooms the plot is skipped once the room has any recorded star.
            case "trigger_plot":
                OtherTalkTable.OtherTalkInfo otherTalkInfo = OtherTalkTable.GetTriggerPlot(parm);
                if (otherTalkInfo == null) {
                    Debuger.LogError("表里没有" + parm + "此编号剧情");
                    break;
                }
                // Once a moba plot has played, SendGuideFinishedRecord("108") marks it finished,
                // so later triggers reach the warning branch instead of playing it again.
                if (!otherTalkInfo.IsCanReplay) {
                    if (LevelLogicManage.instance.IsMobaLevel()) {
                        if (UIGuideCheckFinish.IsUnfinishGuide("108")) {
                            PlotManager.StartPlot(otherTalkInfo.list, PlotManager.PlotType.talk_plot, null);
                            NGUIManager.instance.uiGuideAgent.SendGuideFinishedRecord("108");
                        } else {
                            Debuger.LogWarning("已播放过moba引导剧情，id:" + parm);
                        }
                        break;
                    } else if (currentRoom != null && currentRoom.mMapLevelInfo != null) {
                        if (currentRoom.mMapLevelInfo.GetRecordStar() > 0) {
                            Debuger.LogWarning("已通关不能播放剧情，id:" + parm);
                            break;
                        }
                    }
                }
                PlotManager.StartPlot(otherTalkInfo.list, PlotManager.PlotType.talk_plot, null);
                break;
            // parm is "area|path", for example "A1|p2" shows the arrow on area A1 with path p2.
            // Once the room already has stars (and plot debug is off), the arrow is shown with a
            // null path instead.
            case "guide_Go"://关卡内导航
				bool isStarReward = false;
                if (!ComGMTest.s_plotDebug && currentRoom != null && currentRoom.mMapLevelInfo != null) {
                    if (currentRoom.mMapLevelInfo.GetRecordStar() > 0) {
                        isStarReward = true;
					}
                }
                // Only exactly two parts are used; any other count shows nothing.
                String[] arrArea_path = parm.Split('|');
                if (arrArea_path.Length == 2) {
                    SceneLogic.RoomArea area = currentRoom.mSceneLogic.GetArea(arrArea_path[0]);
					if(isStarReward)
						area.ShowArrow(true,null,false);
					else
                        area.ShowArrow(true, arrArea_path[1],false);
                }
                break;
            case "guide_attack": //关卡内 点击技能按键的引导流程
                // parm is "a|b" or "a|b|n", where the optional third part is parsed as an integer
                // hero position. For example "x|y|2" passes hero position 2. Other part counts do
                // nothing.
                String[] arrSpell = parm.Split('|');
				if (arrSpell.Length == 2) {
					HudManager.ShowForceAttack(arrSpell[0], arrSpell[1]);
				} else if (arrSpell.Length == 3) {
					int heroPos = Csv.Util.IntParse(arrSpell[2]);
					HudManager.ShowForceAttack(arrSpell[0], arrSpell[1],heroPos);
				}
                break;
            case "skill_guide":
                // The same gate appears in several cases: with plot debug off, a room that already
                // has a recorded star skips the guide. Turning ComGMTest.s_plotDebug on bypasses
                // the gate so guides replay in finished rooms.
                if (!ComGMTest.s_plotDebug && currentRoom != null && currentRoom.mMapLevelInfo != null) {
                    if (currentRoom.mMapLevelInfo.GetRecordStar() > 0) {//通关过房间引导即结束
                        break;
                    }
                }
                String curRoomID = currentRoom.mMapLevelInfo.levelId;
                PlotTable.PlotInfo plotInfo = PlotTable.GetRoomPlotInfo(curRoomID, PlotTable.PlotTrigger.Rooming);
                if (plotInfo != null) {
                    PlotManager.StartPlot(plotInfo.list, PlotManager.PlotType.room_plot, plotInfo);
                }
                break;
            case "guide_spirit":
                if (!ComGMTest.s_plotDebug && currentRoom != null && currentRoom.mMapLevelInfo != null) {
                    if (currentRoom.mMapLevelInfo.GetRecordStar() > 0) {//通关过房间引导即结束
                        break;
                    }
                }
                // parm names a GuideEnum member. Only step 1 of that guide is shown, as a mask
                // with an empty callback, and no progress record is created.
                object spiritGuideObj = Enum.Parse(typeof(GuideEnum), parm);
                if (spiritGuideObj is GuideEnum) {
                    GuideTable.GuideInfo spiritGuideInfo = GuideTable.GetInfo((GuideEnum)spiritGuideObj, 1);
                    if (spiritGuideInfo != null) {
                        HudManager.ShowGuideMask(null, spiritGuideInfo.talkId, spiritGuideInfo.maskAlpha, true, false, true, () => { });
                    }
                }
                break;
            case "guide_autoPlay":
                if (!ComGMTest.s_plotDebug && currentRoom != null && currentRoom.mMapLevelInfo != null) {
                    if (currentRoom.mMapLevelInfo.GetRecordStar() > 0) {//通关过房间引导即结束
                        break;
                    }
                }

                // Auto play is put into state 2 before the mask opens. The mask's callback,
                // battleAgent.AutoPlayGuide, then continues from that state.
                NGUIManager.instance.battleAgent.SetAutoPlayState( 2);//非正常模式-手动

                GuideTable.GuideInfo guideInfo3 = GuideTable.GetInfo(GuideEnum.autoplay_open_guide, 1);//autoPlay引导
                HudManager.ShowGuideMask(null, guideInfo3.talkId, guideInfo3.maskAlpha, true,false,true,NGUIManager.instance.battleAgent.AutoPlayGuide);//autoPlay引导
                break;
            case "guide_newTips":
                if (!ComGMTest.s_plotDebug && currentRoom != null && currentRoom.mMapLevelInfo != null) {
                    if (currentRoom.mMapLevelInfo.GetRecordStar() > 0) {//通关过房间引导即结束
                        break;
                    }
                }
                // parm is either one tip or "touch|remote". For example, "a|b" shows "a" on touch
                // input and "b" otherwise. If the chosen part is empty, nothing is shown.
                if (!string.IsNullOrEmpty(parm)) {
                    String tips_finalParm = parm;
                    String[] arrParms = parm.Split('|');
                    // Only a split into exactly two parts is treated as a touch/remote pair. Any
                    // other count uses the whole parm as the tip.
                    if (arrParms.Length == 2) {//分割参数用于适配触屏和遥控
                        if (RoleInput.IsTouchInput) {
                            tips_finalParm = arrParms[0];
                        } else {
                            tips_finalParm = arrParms[1];
                        }
                    }
                    if (!string.IsNullOrEmpty(tips_finalParm)) {
                        Debuger.LogWarning("开启引导guide_newTips:" + tips_finalParm + ",Time:" + Time.realtimeSinceStartup);
                        HudManager.ShowGuideMaskTips(tips_finalParm);
                    }
                } else {
                    // An empty parm closes any open tip mask and logs an error.
                    HudManager.CloseGuideMaskTips();
                    Debuger.LogError("guide_newTips类型引导参数出错：" + parm);
                }
                break;
            case "guide_closeTips":
                HudManager.CloseGuideMaskTips();
                break;
            case "guide_start":
                if (!string.IsNullOrEmpty(parm)) {
                    String guideID = parm;
                    UIGuideMgr.PlayGuideImmidiately(guideID);
                }
                break;
            default:
                Debuger.LogError("还有事件没处理：" + type);
                break;
        }
    }
    //开始一个引导 名字，结束引导传递参数
    public static void StratOneGuide(GuideEnum p_guideEnum, Action<PlotTable.PlotInfo> p_OnGuideEnd, PlotTable.PlotInfo p_guideEnd_parm) {
        // p_guideEnd_parm is dereferenced without a null check. Both positions are looked up, but
        // only the one matching the trigger type is checked. The check is strict (isGnore false):
        // in the finished room, a guide whose position equals the finished position is refused.
        // For example, finished position 2 and guide position 2 means the guide does not start.
        int roomPos = PlotTable.GetRoomGuideIndexPos(p_guideEnd_parm.triggerParm, p_guideEnum);
        int levelPos = PlotTable.GetLevelGuideIndexPos(p_guideEnd_parm.triggerParm, p_guideEnum);
        // Trigger types other than room and level skip the position check entirely.
        if (p_guideEnd_parm.triggerType == PlotTable.TriggerType.room) {
            if (!CheckRoomValue(p_guideEnd_parm.triggerParm, roomPos, false)) {
                return;
            }
        } else if (p_guideEnd_parm.triggerType == PlotTable.TriggerType.level) {
            if (!CheckLevelValue(p_guideEnd_parm.triggerParm, levelPos, false)) {
                return;
            }
        }
        // A guide that already has a record is refused, so each guide enum runs at most once at a
        // time until OverGuide removes it.
        if (guideProgressDic.ContainsKey(p_guideEnum)) {
            Debuger.LogError(p_guideEnum + "引导已开启，不能再开启;");
            return;
        }
        // These assignments happen only after every check has passed, so a refused start leaves
        // the previous guide's callback in place.
        lastGuideEnum = p_guideEnum;
        OnGuideEnd = p_OnGuideEnd;
        guideEnd_parm = p_guideEnd_parm;

        //创建引导进度数据
        GuideProgressMsg msg = new GuideProgressMsg();
        msg.guideEnum = p_guideEnum;
        msg.triggerType = p_guideEnd_parm.triggerType;
        msg.typeParm = p_guideEnd_parm.triggerParm;
        guideProgressDic.Add(p_guideEnum, msg);

        // The hand tips are hidden and CheckStartGuide runs after the record exists, so the main
        // city UI can find the new guide at step 1.
        if (NGUIManager.instance.mainCityAgent != null) {
            if (NGUIManager.instance.mainCityAgent.lastPanel != null)
                MainThread.instance.nguiManager.mainCityAgent.lastPanel.HideMissionHandTips();
            MainThread.instance.nguiManager.mainCityAgent.CheckStartGuide();
        }
    }
    /// <summary>
    /// Returns false when the guide lies behind the finished progress. Room id "100000" is compared
    /// as room 0, and an id that is not an integer also returns false. For example, with finished
    /// room 5 at position 3: room 6 passes; room 5 at position 3 passes with isGnore true but fails
    /// with isGnore false; room 4 always fails.
    /// </summary>
    private static bool CheckRoomValue(string roomID, int pos, bool isGnore = true) {
        if (roomID == "100000") {
            roomID = "0";
        }
        int finishRoomID = MainThread.instance.nguiManager.guideAgent.curFinishGuideRoomID;//引导房间
        int currRoomID = int.MinValue;
        int finishRoomPos = MainThread.instance.nguiManager.guideAgent.curFinishGuideRoomPos;//引导房间顺序条目
        if (!int.TryParse(roomID, out currRoomID)) {
            Debuger.LogError("curRoomID值切换不成功");
            return false;
        }
        // A finished room id above the guide's room means that room's guides are already behind
        // the player.
        if (finishRoomID > currRoomID) {//房间ID更大，引导不执行
            Debuger.LogError("此(房间)引导不会执行:" + roomID);
            return false;
        } else {
            // isGnore true is the lenient mode, which lets a guide at exactly the finished
            // position pass. It is used by later steps and by OverGuide.
            if (isGnore) {
                if (finishRoomID == currRoomID && finishRoomPos > pos) {//在同一个房间内，引导进度大于引导条目，引导不执行
                    Debuger.LogError("此(房间)引导不会执行:" + roomID);
                    return false;
                }
            } else {
                if (finishRoomID == currRoomID && finishRoomPos >= pos) {//在同一个房间内，引导进度不小于引导条目，引导不执行
                    Debuger.LogError("此(房间)引导不会执行:" + roomID);
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Works like CheckRoomValue, but compares the summoner's current level with the finished guide
    /// level. The lv argument does not take part in the comparison; the guide's position does.
    /// </summary>
    private static bool CheckLevelValue(string lv, int pos, bool isGnore = true) {
        int lastFinishLv = MainThread.instance.nguiManager.guideAgent.curFinishGuideLevel;//引导等级
        int currLv = (int)GameData.instance.summoner.level;
        int finishLvPos = MainThread.instance.nguiManager.guideAgent.curFinishGuideLevelPos;//引导等级顺序条目
        if (lastFinishLv > currLv) {//等级更大，引导不执行
            Debuger.LogError("此(等级)引导不会执行:" + currLv);
            return false;
        } else {
            if (isGnore) {
                if (lastFinishLv == currLv && finishLvPos > pos) {//在同一等级内，引导进度大于引导条目，引导不执行
                    Debuger.LogError("此(等级)引导不会执行:" + currLv);
                    return false;
                }
            } else {
                if (lastFinishLv == currLv && finishLvPos >= pos) {//在同一等级内，引导进度不小于引导条目，引导不执行
                    Debuger.LogError("此(等级)引导不会执行:" + currLv);
                    return false;
                }
            }
        }
        return true;
    }
    //验证引导是否需要执行完成
    public static bool CheckProgressGuide(GuideEnum p_guideEnum) {
        // Returns false when the guide has no record or its trigger is neither room nor level.
        // Step 1 uses the strict check, later steps the lenient one. This lets a guide that has
        // already reported its own position keep passing once the finished position equals that
        // position.
        GuideProgressMsg progressMsg = null;
        if (guideProgressDic.TryGetValue(p_guideEnum, out progressMsg)) {
            bool p_isGnore = true;
            if (progressMsg.currentStep == 1)
                p_isGnore = false;
            if (progressMsg.triggerType == PlotTable.TriggerType.room) {
                int roomPos = PlotTable.GetRoomGuideIndexPos(progressMsg.typeParm, p_guideEnum);
                return CheckRoomValue(progressMsg.typeParm, roomPos, p_isGnore);
            } else if (progressMsg.triggerType == PlotTable.TriggerType.level) {
                int levelPos = PlotTable.GetLevelGuideIndexPos(progressMsg.typeParm, p_guideEnum);
                return CheckLevelValue(progressMsg.typeParm, levelPos, p_isGnore);
            }
        } else {
            return false;
        }
        return false;
    }
    //获取引导状态
    public static GuideProgressMsg GetProgressGuide(GuideEnum p_guideEnum) {
        // Returns null when the guide is not running.
        GuideProgressMsg progressMsg = null;
        guideProgressDic.TryGetValue(p_guideEnum, out progressMsg);
        return progressMsg;
    }
    //获取引导最大步骤
    public static int GetMaxStepWhitGuideEnum(GuideEnum p_guideEnum) {
        // The maximum step is the number of rows loaded for the guide, or 0 when it has none.
        return GuideTable.GetGuideMaxStep(p_guideEnum);
    }
    //===.下一步
    public static bool GoStepWhitGuideEnum() {
        if (lastGuideEnum != GuideEnum.none && lastGuideEnum != GuideEnum.end) {
            GoStepWhitGuideEnum(lastGuideEnum);
            return true;
        } else {
            return false;
        }
    }
    /// <summary>
    /// If the current step is below the maximum, the mask is hidden and the step moves forward when
    /// the next row exists. If the step has reached the maximum, the guide is ended through
    /// OverGuide and false is returned. For example, with max 3 and a key step 2: the call moves to
    /// step 3 and sends the report, and the next call ends the guide.
    /// </summary>
    public static bool GoStepWhitGuideEnum(GuideEnum p_guideEnum) {
        GuideProgressMsg progressMsg = null;
        progressMsg = GetProgressGuide(p_guideEnum);
        if (progressMsg != null) {
            int maxStep = GetMaxStepWhitGuideEnum(p_guideEnum);
            if (progressMsg.currentStep != maxStep) {
                GuideTable.GuideInfo guideinfo = GuideTable.GetInfo(p_guideEnum, progressMsg.currentStep);
                GuideTable.GuideInfo newInfo = GuideTable.GetInfo(p_guideEnum, progressMsg.currentStep + 1);
                // The mask is hidden even when the next row is missing and false is returned.
                HudManager.HideGuideMask();
                if (newInfo != null) {
                    progressMsg.currentStep++;
                    // isKey is read from the step being left, before the increment. A non-room
                    // trigger type sends the level request with the level position.
                    if (!progressMsg.isSendToServer && guideinfo.isKey) {
                        int roomPos;
                        if (progressMsg.triggerType == PlotTable.TriggerType.room) {
                            roomPos = PlotTable.GetRoomGuideIndexPos(progressMsg.typeParm, p_guideEnum);
                            MainThread.instance.nguiManager.guideAgent.SendGuideUpdateReq(progressMsg.typeParm, roomPos);
                        } else {
                            roomPos = PlotTable.GetLevelGuideIndexPos(progressMsg.typeParm, p_guideEnum);
                            MainThread.instance.nguiManager.guideAgent.SendGuideUpdateLevelReq(progressMsg.typeParm, roomPos);
                        }
                        progressMsg.isSendToServer = true;
                    }
                    return true;
                } else {
                    return false;
                }
            } else {
                // Reaching the last step ends the guide, which may fire the stored end callback.
                OverGuide(p_guideEnum);
                return false;
            }
        } else {
            return false;
        }
    }
    //===.返回前一步
    public static bool BackStepWhitGuideEnum(GuideEnum p_guideEnum) {
        // Steps back only from step 2 or later, and only when the previous step exists and is of
        // type freedom. Forced steps cannot be undone.
        GuideProgressMsg progressMsg = null;
        progressMsg = GetProgressGuide(p_guideEnum);
        if (progressMsg != null) {
            if (progressMsg.currentStep > 1) {
                GuideTable.GuideInfo oldInfo = GuideTable.GetInfo(p_guideEnum, progressMsg.currentStep - 1);
                if (oldInfo != null && oldInfo.type == GuideType.freedom) {
                    progressMsg.currentStep--;
                    return true;
                } else {
                    return false;
                }
            } else {
                return false;
            }
        } else {
            return false;
        }
    }
    //指定某一个引导setp，是否在这个进度
    public static bool CheckGuideEnumSetp(GuideEnum p_guideEnum, int p_setp) {
        // True only when the guide is running, passes its room or level check, and sits exactly on
        // p_setp. Asking about step 1 uses the strict check, the same as CheckProgressGuide at
        // step 1.
        GuideProgressMsg progressMsg = null;
        progressMsg = GetProgressGuide(p_guideEnum);
        if (progressMsg != null) {
            bool p_isGnore = true;
            if (p_setp == 1)
                p_isGnore = false;
            if (progressMsg.triggerType == PlotTable.TriggerType.room) {
                int roomPos = PlotTable.GetRoomGuideIndexPos(progressMsg.typeParm, p_guideEnum);
                if (CheckRoomValue(progressMsg.typeParm, roomPos, p_isGnore)) {
                    if (progressMsg.currentStep == p_setp) {
                        return true;
                    } else {
                        return false;
                    }
                } else {
                    return false;
                }
            } else if (progressMsg.triggerType == PlotTable.TriggerType.level) {
                int levelPos = PlotTable.GetLevelGuideIndexPos(progressMsg.typeParm, p_guideEnum);
                if (CheckLevelValue(progressMsg.typeParm, levelPos, p_isGnore)) {
                    if (progressMsg.currentStep == p_setp) {
                        return true;
                    } else {
                        return false;
                    }
                } else {
                    return false;
                }
            } else {
                return false;
            }
        } else {
            return false;
        }
    }
    /// <summary>
    /// 结束引导
    /// </summary>
    /// <param name="p_guideEnum"></param>
    /// <returns>是否执行成功 true：此引导有执行OnGuideEnd回调方法</returns>
    public static bool OverGuide(GuideEnum p_guideEnum) {
        // Ending any other guide clears the stored callback and keeps that guide's record.
        if (lastGuideEnum != p_guideEnum) {
            OnGuideEnd = null;
            return false;
        }
        GuideProgressMsg progressMsg = null;
        if (guideProgressDic.TryGetValue(p_guideEnum, out progressMsg)) {
            int roomPos = PlotTable.GetRoomGuideIndexPos(progressMsg.typeParm, p_guideEnum);
            int levelPos = PlotTable.GetLevelGuideIndexPos(progressMsg.typeParm, p_guideEnum);
            // Both room and level positions are computed, but only the one matching the trigger
            // type is tested. Other trigger types go to the else branch.
            if ((progressMsg.triggerType == PlotTable.TriggerType.room && CheckRoomValue(progressMsg.typeParm, roomPos)) ||
                (progressMsg.triggerType == PlotTable.TriggerType.level && CheckLevelValue(progressMsg.typeParm, levelPos))) {
                if (progressMsg.isSendToServer == false) {
                    int _roomPos;
                    if (progressMsg.triggerType == PlotTable.TriggerType.room) {
                        _roomPos = PlotTable.GetRoomGuideIndexPos(progressMsg.typeParm, p_guideEnum);
                        MainThread.instance.nguiManager.guideAgent.SendGuideUpdateReq(progressMsg.typeParm, _roomPos);
                    } else {
                        _roomPos = PlotTable.GetLevelGuideIndexPos(progressMsg.typeParm, p_guideEnum);
                        MainThread.instance.nguiManager.guideAgent.SendGuideUpdateLevelReq(progressMsg.typeParm, _roomPos);
                    }
                }
                HudManager.HideGuideMask();
                // The record is removed before the callback runs, so the callback can start the
                // same guide again without hitting the duplicate check.
                guideProgressDic.Remove(progressMsg.guideEnum);//删除引导
                if (OnGuideEnd != null) {
                    OnGuideEnd(guideEnd_parm);
                }
                return true;
            } else {
                OnGuideEnd = null;
                return false;
            }
        } else {
            OnGuideEnd = null;
            return false;
        }
    }
    #endregion
}
/// <summary>
/// Holds a fixed world position and size. GetRect maps the position into local space each time,
/// because the local result depends on the transform passed in.
/// </summary>
public class GuideRect {
    private Vector3 _position;
    private float _width;
    private float _height;

    public GuideRect(Vector3 position,float  w,float h)
    {
        _position = position;
        _width = w;
        _height = h;
    }

    public Vector3 position {
        get { return _position; }
    }
    public float width {
        get { return _width; }
    }
    public float height {
        get { return _height; }
    }
    /// <summary>
    /// The position is converted into the local space of trans, and the width and height are copied
    /// unchanged. A null trans gives an all-zero Rect.
    /// </summary>
    public Rect GetRect(Transform trans) {
        Rect rect = new Rect();
        if (trans != null) {
            Vector3 bottomLeft = UIHelper.WorldPointToLocalPoint(trans, _position);
            rect.x = bottomLeft.x;
            rect.y = bottomLeft.y;
            rect.width = _width;
            rect.height = _height;
        }
        return rect;
    }
}

public class GuideTable
{
    /// <summary>
    /// One CSV row of a guide.
    /// </summary>
    public class GuideInfo
    {
        public GuideEnum guideEnum;//引导Enum
        public int step;//步骤，1开始
        public GuideManager.GuideType type;//引导类型
        public string talkId;//talkTable表里ID
        public bool isKey;//是否关键点 ,变更记录点重新进入游戏不会重新播引导
        public float maskAlpha;//遮罩透明度
    }
    /// <summary>
    /// Rows for each guide are kept in file order. GetInfo searches by the step field, but the
    /// maximum step is the row count, so steps should be numbered 1..n without gaps or duplicates.
    /// </summary>
    private static Dictionary<GuideEnum, List<GuideInfo>> guideDic = new Dictionary<GuideEnum, List<GuideInfo>>();
    /// <summary>
    /// Both dictionaries are cleared first, so calling Init again replaces the data instead of
    /// appending to it. Columns are read in a fixed order: enum name, step, type, talk id, isKey,
    /// alpha.
    /// </summary>
    public static void Init()
    {
        skillOpenDic.Clear();
        guideDic.Clear();

        List<GuideEnum> lstKeyEnum = new List<GuideEnum>();

        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/story/guideStep.csv", ',', false, true);
        int index=0;
        for (int i = 0; i < reader.getYCount(); i++)
        {
            // The column index is reset for every row, because each field read advances it.
            index = 0;
            string strEnumName = reader.getStr(i, index++);
            GuideInfo info = new GuideInfo();
            object parsedObj = Enum.Parse(typeof(GuideEnum), strEnumName);
            if (parsedObj is GuideEnum)
            {
                info.guideEnum = (GuideEnum)parsedObj;
            }
            else
            {
                Debuger.LogError("配表里没有此引导ID:" + strEnumName);
                continue;
            }
            
            // The step and type columns must hold integers; int.Parse throws on anything else.
            info.step = int.Parse(reader.getStr(i, index++));
            info.type = (GuideManager.GuideType)(int.Parse(reader.getStr(i, index++)));
            info.talkId = reader.getStr(i, index++);
            // An empty value leaves isKey false. "true" in any letter case sets it. Any other
            // value is logged and left false.
            string isKey = reader.getStr(i, index++);
            if (!string.IsNullOrEmpty(isKey))
            {
                if (isKey.ToLower() == "true")
                {
                    info.isKey = true;

                    // A second key row for the same guide is logged but still marked as key and
                    // added.
                    if(lstKeyEnum.Contains(info.guideEnum))
                       Debuger.LogError("一个引导只能有一个关键点:" + info.guideEnum);
                    else
                        lstKeyEnum.Add(info.guideEnum);
                }
                else
                {
                    Debuger.LogError("isKey配表值出错:" + isKey);
                }
            }
            string alpha = reader.getStr(i, index++);
            // The alpha defaults to 0.5 when the column is empty. A non-empty value that fails
            // float.TryParse sets it to 0, because TryParse writes 0 on failure.
            info.maskAlpha = 0.5f;
            if (!string.IsNullOrEmpty(alpha))
            {
                float.TryParse(alpha, out info.maskAlpha);
            }
            
            AddToDic(info);
        }
        lstKeyEnum.Clear();

        foreach (KeyValuePair<GuideEnum, List<GuideInfo>> item in guideDic)
        {
            // Trims each list's capacity to its row count, since the lists are not grown after
            // loading.
            item.Value.Capacity = item.Value.Count;
        }
    }
    /// <summary>
    /// Cleared by Init and not filled by anything shown here. GetSkillOpenTime uses the indexer,
    /// which throws KeyNotFoundException for a missing index.
    /// </summary>
    private static Dictionary<int, GuideEnum> skillOpenDic = new Dictionary<int, GuideEnum>();
    public static GuideEnum GetSkillOpenTime(int index)
    {
        return skillOpenDic[index];
    }
    //插入新数据
    private static void AddToDic(GuideInfo info)
    {
        // Creates the guide's list on its first row, then appends each row in file order.
        List<GuideInfo> list;
        if (guideDic.ContainsKey(info.guideEnum))
        {
            list = guideDic[info.guideEnum];
        }
        else
        {
            list = new List<GuideInfo>();
            guideDic.Add(info.guideEnum, list);
        }
        list.Add(info);
    }
    //取信息
    public static GuideInfo GetInfo(GuideEnum guideEnum, int step)
    {
        // Linear search for the row whose step field matches. Returns null when the guide or the
        // step is absent.
        if (guideDic.ContainsKey(guideEnum))
        {
            List<GuideInfo> list = guideDic[guideEnum];
            foreach (GuideInfo info in list)
            {
                if (info.step == step)
                {
                    return info;
                }
            }
        }

        // The missing-row error is not logged for the end guide or in single mode.
        if (guideEnum != GuideEnum.end && !Config.instance.IsSingleMode())
        {
            Debuger.LogError("表里没有此引导,检测GuideTable数据表;   "+ guideEnum+"    "+step);
        }

        return null;
    }
    //取引导最大步骤数量
    public static int GetGuideMaxStep(GuideEnum guideEnum)
    {
        // Unknown guides return 0 and log an error, except for end.
        if (guideDic.ContainsKey(guideEnum))
        {
            List<GuideInfo> data = guideDic[guideEnum];
            return data.Count;
        }
        else
        {
            if (guideEnum != GuideEnum.end)
            {
                Debuger.LogError("表里不存在;" + guideEnum + "引导;");
            }   
            return 0;
        }
    }
    /// <summary>
    /// Counts distinct guides, not total steps.
    /// </summary>
    public static int GetGuideMaxIndex()
    {
        return guideDic.Count;
    }
}
/// <summary>
/// 系统功能初始化--和手机GameFunction对应
/// </summary>
public class SystemManager
{
    /// <summary>
    /// Pairs a module with whether its opening animation should be shown on the HUD.
    /// </summary>
    public class OpenSysInfo
    {
        public SystemEnum systemEnum; //系统枚举
        public bool openShow;//是否显示HUD,true就显示系统开启动画
    }
    /// <summary>
    /// Every lookup turns the value into its decimal string as the GameModuleConfig id, for example
    /// Shop (50) becomes "50".
    /// </summary>
    public enum SystemEnum
    {
        other = -1, //服务器检测新开功能时，若布型补框架新加开启系统，组装其他值传给服务器
        none = 0, //none
        mission = 2, //通关
        recruit = 5, //招募---功能开启中
        slave = 6, //奴隶--功能开启中
        dailyBonus = 7, //签到--功能开启中
        social = 8, //社交--功能开启中
        rune = 10, //符文
        summonerHall = 11, //神将榜
        fashion = 12, //时装
        troop = 13, //阵容
        adventure = 14, //征伐--功能开启中
        forge = 15, //合成
        arena = 16, //竞技场--功能开启中
        arenaSort = 17, //竞技场--功能开启中(按店铺)
        climbTower = 18, //爬塔
        hero = 19, //战宠
        skill = 20, //技能
        task = 21, //成就--功能开启中
        king = 22, //王座
        equip = 23, //装备
        slaveTrain = 24, //训练
        equipCompound = 25, //战魂
        monthBonus = 26, //月度签到
        warStudio = 27, //攻防演武
        arenaMainPanel = 28,//竞技场
        chaoShenZhiLu = 29, // 超神之路
        guild = 30, // 帮派
		eliteLevel = 31,	//精英关卡
        goldLevel1 = 32,	//黄金关卡1
        goldLevel2 = 33,	//黄金关卡2
        goldLevel3 = 34,	//黄金关卡3
        smallDragon = 35,	//小龙降世
        searchTreasure = 36, //寻回宝物
        runeRob = 38, //怨气掠夺
        leitaisai = 39,     // 镭台赛
        qiyuShop = 40,		// 奇遇商店
        teamLevel = 41,     //贵族
        TitleName = 42,     //称号
        operateActivities = 45,// 运营活动--功能开启中
        feedLL=46,	//喂养LuckyLuke
		Shop = 50,  //商店
        /// 以上的按钮第34位有功能，不能动---功能开启中
        /// 下面的新按钮不会检测是否为允许服务器新开的功能
        /// 如果想要服务器能新开此功能，需要将枚举值加入上分段
        ShouChong = 51,	//首充
        Mail = 52,  //邮件
        SevenDays = 53, //七天乐
        Chat = 54,  //聊天
        ToStronger = 55, //变强
        Moba = 56,  //moba编队
        HeroAdvanced = 57,  //英雄进阶
        GiftBag = 58,    //礼包
        EquipShop = 59,  //装备商店
        SlaveShop = 60,  //战宠商店
        AdventureGiftBag = 61,  //探险礼包
        equipAdvanced = 62,		//装备进阶
        ChunJieLinkBag = 63,	//春节联动战宠购买礼包
        EquipAwaken = 64,	//装备觉醒
		ItemCompose  = 65,	//合成材料
		CrossFight = 66,	//跨服竞技场
        SuoYaoTa = 67, //魅影之地
        GuildBattle = 68, // 帮派战
        SpringDrag = 69,	//龙之试炼
        OfflineRecovery = 70, //离线回收
        FBActivity = 71,	//副本活动开启
    }

    //判断系统模块是否开启
    public static bool IsModuleOpened(SystemEnum systemEnum)
    {
        // Only tests that the module is not closed. It does not check whether the opening
        // condition has been reached.
        string id = ((int)systemEnum).ToString();
        return !GameModuleConfig.IsClosedModule(id);
    }
    // 功能模块是否达到开启条件 和 开启
    public static bool IsModuleConditionReach(SystemEnum systemEnum)
    {
        // If the config reports the condition as reached, returns true. Otherwise only modules
        // whose condition type is Function fall back to CheckModuleOpened; all others return
        // false.
        string id = ((int)systemEnum).ToString();
        bool isOpen = GameModuleConfig.IsModuleConditionReach(id);
        if (isOpen == true)
        {
            return true;
        }
        else
        {
            ModulePrototype property = GetModulePrototype(systemEnum);
            if (property != null && property.m_condition == (int)GameModuleConfig.ModuleCondition.Function)
            {
                return CheckModuleOpened(systemEnum);
            }
            else
            {
                return false;
            }
        }

    }
    /// <summary>
    /// 获取功能模块的属性
    /// </summary>
    /// <param name="systemEnum">功能模块</param>
    /// <returns></returns>
    public static ModulePrototype GetModulePrototype(SystemEnum systemEnum)
    {
        // Both branches return prop as the lookup left it, so a failed lookup yields whatever the
        // out parameter was set to.
        string id = ((int)systemEnum).ToString();
        ModulePrototype prop = null;
        if (GameModuleConfig.GetModulePrototype(id, out prop))
        {
            return prop;
        }
        else
        {
            return prop;
        }
    }

    /// <summary>
    /// Returns the condition parameter only for level-condition modules. Other modules log an error
    /// and return an empty string.
    /// </summary>
    public static string GetModuleLevelCondition(SystemEnum systemEnum)
    {
        ModulePrototype prop = GetModulePrototype(systemEnum);
        if (prop != null && prop.m_condition == (int)GameModuleConfig.ModuleCondition.Level)
        {
            return prop.m_conditionParam;
        }
        else
        {
            Debuger.LogError("该功能模块不是按等级条件判断的！模块：" + systemEnum.ToString());
            return System.String.Empty;
        }
    }

    //判断某个系统是否开启
    public static bool CheckModuleOpened(SystemEnum systemEnum)
    {
        // The order decides the result: a closed module is always false, and a guide-opened one
        // true. A module with a prototype is false only while the guide agent lists it as
        // unopened. A module with no prototype is treated as open.
        string strSystemId = ((int)systemEnum).ToString();

        //先判断该系统是否被彻底关闭
        if (GameModuleConfig.IsClosedModule(strSystemId))
        {
            return false;
        }
        //其次判断该系统是否已被引导开启
        if (GameModuleConfig.IsGuideOpenedModule(strSystemId))
        {
            return true;
        }
        //最后判断该系统是否未开放
        ModulePrototype prop;
        // Only modules that have a prototype are checked against the guide agent's unopened list.
        if (GameModuleConfig.GetModulePrototype(strSystemId, out prop))
        {
            if (NGUIManager.instance.uiGuideAgent.IsUnopenModule(strSystemId))
            {
                return false;
            }
            return true;
        }
        return true;
    }
}
