/*
 * Plays a plot as a list of string ids, one entry at a time, and starts room plots from global
 * events. StartPlot replaces the shared list and index, then calls Play. PlayImpl takes the next
 * id, works out its kind, and hands it to a panel, animation, bubble, guide mask or event player.
 * Each step continues by calling Play again, either at once or from that player's callback, so the
 * static idList, idIndex, isPlaying and currentAnimName are shared across all these callbacks.
 * When the index passes the end of the list, the game pause and camera are restored.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CE;
using UnityEngine;

public class PlotManager
{
	/// <summary>
	/// StartPlot records the type. At the end of a list, every type except npc_talk sends the
	/// camera back to the player.
	/// </summary>
	public enum PlotType
	{
		npc_talk=0,
		room_plot=1,
		room_follow_plot=2,
		talk_plot=3,
		level_plot=4,
		level_follow_plot=5,
	}
    /// <summary>
    /// idIndex always points at the entry after the one now playing, because PlayImpl increments it
    /// before handling the id.
    /// </summary>
    static List<string> idList = new List<string>();
    static int idIndex = 0;

    static bool isPlaying = false;

    private static PlotType _currentPlotType;
    public static string currentAnimName = string.Empty;
    private static PlotTable.PlotInfo curRoomPlotInfo;
    private static PlotType currentPlotType
    {
        get
        {
            return _currentPlotType;
        }
    }
    public static bool IsPlaying
    {
        get
        {
            return isPlaying;
        }
    }

    /// <summary>
    /// Drops the rest of the list without running the end-of-list restore of pause and camera.
    /// </summary>
    public static void CancelPlot()
    {
        if (idList != null)
        {
            idList.Clear();
        }
        idIndex = 0;
        isPlaying = false;
        curRoomPlotInfo = null;
    }
    public static void StartPlot(List<string> p_idList, PlotType type,PlotTable.PlotInfo p_curRoomPlotInfo=null)
    {
        // Logs when idIndex < Count - 1, for example with 3 ids and idIndex 1. With idIndex 2, the
        // last pending id is replaced without a log.
        if (idList != null && idIndex < idList.Count - 1)
        {
            Debuger.LogError(string.Format("**当前剧情还未播放完，被中断了!当前播放的索引：{0}", idIndex));
            Debuger.LogError("**当前剧情列表：" + string.Join("; ", idList.ToArray()));
            Debuger.LogError("**插入剧情列表：" + string.Join("; ", p_idList.ToArray()));
        }
        _currentPlotType = type;
        curRoomPlotInfo = p_curRoomPlotInfo;
        isPlaying = true;
        idList.Clear();
		idList.AddRange(p_idList);
        idIndex = 0;
        Play();
    }
    /// <summary>
    /// Any exception from a step stops playback by clearing isPlaying, and the rest of the list is
    /// not played.
    /// </summary>
    public static void Play()
    {
        try
        {
            PlayImpl();
        }
        catch (Exception)
        {
            isPlaying = false;
			Debuger.LogError("剧情异常");
        }
    }
    static void PlayImpl()
    {
        // Without a main thread instance nothing happens, and isPlaying keeps its current value.
        if (MainThread.instance == null)
        {
            return;
        }

        if (idList == null || idList.Count == 0)
        {
            Debuger.LogError("剧情出错 idList为空");
            isPlaying = false;
            return;
        }

        if (idIndex < idList.Count)
        {
            string id = idList[idIndex];
            idIndex++;
			// Empty entries are skipped by moving straight on to the next one.
			if( string.IsNullOrEmpty(id))
			{
                Play();
				return;
			}
			int intId = 0;
			int type = 0;
            // An id containing '#' is cut to its first six characters and treated as a scene
            // animation pause point (type -2).
            if ( id.IndexOf('#') != -1 )
			{
                id = id.Substring(0, 6);
				type = -2;
			}
            else if (int.TryParse(id, out intId))
            {
                // Integer division gives the kind. For example, "300012" / 100000 = 3
                // (COMMON_BUBBLE), and "1300005" gives 13.
                type = intId / 100000;
            }
            else
            {
                Debuger.LogError("只能填数字id，配置表错误：" + id);
                Play();
                return;
            }

			switch (type)
			{
                // Pauses the game except for animations and opens the plot panel. This step does
                // not call Play itself, so the list waits until Play is called from elsewhere.
                case 1:
					{
						if ( !MainTime.instance.IsGamePause() )
						{
							MainTime.instance.SetGamePauseButAni();												
						}
                        MainThread.instance.nguiManager.ShowPanel("plot", new object[] { id }, false);
					}
					break;
				case PlotPlayType.SCENEANIM_PAUSE:
					{
						currentAnimName = CartoonTable.GetCartoonValue(id);
						// The last callback receives the sequencer. Only when it is not null is
						// the sequencer updated by 1, paused, and the list continued.
						SceneAnimPlayer.Instance.PlayerAnim(currentAnimName, OnAnimPlayEnd,null, (seq)=>
						{
							if( seq != null)
							{
								seq.UpdateSequencer(1f);
								seq.Pause();
								Play();
							}
						});
					}
					break;
			case PlotPlayType.COMMON_SCENEANIM:{
					//过场动画
					if (MainThread.instance.nguiManager.plotAgent.plotTalkPanel != null && MainThread.instance.nguiManager.plotAgent.plotTalkPanel.gameObject.activeSelf)
					{
						MainThread.instance.nguiManager.plotAgent.plotTalkPanel.SetDisappear(null);
					}
                    string currentCurrent = CartoonTable.GetCartoonValue(id);
                    // If the name matches the animation already set, the current sequence is
                    // resumed and the screen mask opened, instead of starting the animation again.
                    // A newly started animation continues the list through OnAnimPlayEnd when it
                    // ends.
                    if (currentAnimName == currentCurrent)
                    {
                        if (SceneAnimPlayer.Instance.current != null)
                        {
                            SceneAnimPlayer.Instance.current.Play();
                        }
						HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game,true);
                    }
                    else
                    {
                        currentAnimName = currentCurrent;
                        SceneAnimPlayer.Instance.PlayerAnim(currentCurrent, OnAnimPlayEnd);
                    }
				}
					break;
                case PlotPlayType.COMMON_BUBBLE:
                    {
                        TalkTable.TalkInfo info = TalkTable.Get(id);
                        if (info == null)
                        {
                            Debuger.LogError("没有此谈话内容,ID：" + id);
                            Play();
                            return;
                        }
                        // A roleId of "-1" or empty shows the bubble over the battle player; any
                        // other id is looked up. In both cases the list moves on at once, without
                        // waiting for the 3 second bubble.
                        if (info.roleId == "-1" || String.IsNullOrEmpty(info.roleId))
                        {
                            HudManager.ShowGuideBubble(MainThread.instance.roleManager.battlePlayer, info.content, 3f, false, false, true);
                            Play();
                            return;
                        }
						BaseRole roomRole = GetPlotBaseRoleByID(info.roleId);
                        if (roomRole != null)
                        {
                            HudManager.ShowGuideBubble(roomRole, info.content, 3f, false, false, true);
							Play();
						}          
                        else
                        {
                            // OnPlotError logs and still calls Play, so a missing speaker skips
                            // this entry instead of stopping the plot.
                            OnPlotError("策划配置问题！找不到说话的人;==3类型:" + info.roleId);
                        }      
                    }
                    break;
                case PlotPlayType.SCENE_BUBBLE:
                    {
                        TalkTable.TalkInfo info = TalkTable.Get(id);
                        if (info == null)
                        {
                            OnPlotError("没有此谈话内容,ID：" + id);
                            return;
                        }
                        // The speaker is looked up by the talk id through the room's scene logic,
                        // not by the entry's roleId.
                        BaseRole roomRole = MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.GetTalkRole(id);
                        if (roomRole != null && roomRole.transform != null && info != null)
                        {
                            HudManager.ShowGuideBubble(roomRole, info.content, 3f, false, false, true);
                            Play();
                        }
                        else
                        {
                            OnPlotError("策划配置问题！找不到说话的人;==12类型:谈话ID：" + id);
                            return;
                        }
                        break;
                    }
                case PlotPlayType.SCENE_BUBBLE_CAMERA:
                    {
                        if (MainThread.instance.nguiManager.plotAgent.plotTalkPanel != null && MainThread.instance.nguiManager.plotAgent.plotTalkPanel.gameObject.activeSelf)
                        {
                            MainThread.instance.nguiManager.plotAgent.plotTalkPanel.SetDisappear(null);
                        }
                        TalkTable.TalkInfo info = TalkTable.Get(id);
                        if (info == null)
                        {
                            OnPlotError("没有此谈话内容,ID：" + id);
                            return;
                        }
                        BaseRole role = null;
						//场景元件说话
						role = MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.GetTalkRole(id);
						if (role == null || role.transform == null)
						{	
							OnPlotError("策划配置问题！找不到说话的人;==13类型:谈话ID：" + id);
							return;
						}
                        // The camera moves to the speaker, and PlayMaoPao shows the bubble one
                        // second later. On success nothing there calls Play, so the list waits for
                        // another caller.
                        MainThread.instance.m_cameraCtrl.FovChange(role.transform, -1, 3, 5, 1f);
                        RoomRoot.instance.StartCoroutine(PlayMaoPao(role, id, info));
                        break;
                    }
                case PlotPlayType.SCENEANIM:
                    {

                        if (!MainTime.instance.IsGamePause())
                        {
                            MainTime.instance.SetGamePauseButAni();
                        }
                        TalkTable.TalkInfo info = TalkTable.Get(id);
                        if (info == null)
                        {
                            OnPlotError("没有此谈话内容,ID：" + id);
                            return;
                        }
                        BaseRole role = null;
						role = GetPlotBaseRoleByID(info.roleId);
                        if (role == null)
                        {
                            OnPlotError("策划配置问题！找转镜头的人;" + info.roleId);
                            return;
                        }
                        MainThread.instance.m_cameraCtrl.FovChange(role.transform, -1, 3, 5, 1f);
                        // Waits one second after the camera move, then opens the plot panel with
                        // this id. As with kind 1, continuing is left to whatever next calls Play.
                        RoomRoot.instance.StartCoroutine(PlayPlotTalk(role, id));
                    }
                    break;
                case PlotPlayType.SCENE_ACTION:
                    {
                        // When the talk panel is showing, the event starts only after the panel's
                        // disappear callback, so the two never overlap. Either way,
                        // PlotEventAgent's completion callback continues the list.
                        if (MainThread.instance.nguiManager.plotAgent.plotTalkPanel != null && MainThread.instance.nguiManager.plotAgent.plotTalkPanel.gameObject.activeSelf)
                        {
                            MainThread.instance.nguiManager.plotAgent.plotTalkPanel.SetDisappear(() =>
                            {
                                PlotEventAgent.Instance.PlayEvent(id, () =>
                                {
                                    Play();
                                });
                            });
                        }
                        else
                        {
                            PlotEventAgent.Instance.PlayEvent(id, () =>
                            {
								Play();
                            });
                        }
                    }
                    break;
            case PlotPlayType.SPRITE_TALK:{
                    HudManager.ShowGuideMask(null, id, 0.2f, true, false, true, () =>
                    {
                        Play();
                    });
                    break;
                }
            case PlotPlayType.BIG_SPRITE_TALK_GUIDE:{
                        HudManager.ShowGuideMask(null, id, 0.2f, true, false, true, () =>
                        {
                            Play();
                            // Play runs before the skill panel's open effect is finished, so the
                            // next entry starts first.
                            if (UISkillManage.JiNengPanel != null)
                            {
                                UISkillManage.JiNengPanel.OnFinishOpenEffect();
                            }
                        });
                        break;
                    }
                default:
                    {
                        Debuger.LogError("还有没处理的PlotManager剧情类型：" + type);
                        // Unknown kinds are logged and passed to OnAnimPlayEnd, which clears
                        // currentAnimName and moves on.
                        OnAnimPlayEnd(null);
                    }
                    break;
            }
        }
        else
        {
            isPlaying = false;

            if (MainThread.instance.nguiManager.plotAgent.plotTalkPanel != null && MainThread.instance.nguiManager.plotAgent.plotTalkPanel.gameObject.activeSelf)
            {
                MainThread.instance.nguiManager.plotAgent.plotTalkPanel.SetDisappear(null);
            }
            // The pause is lifted only when no scene animation or transition is running and the
            // game is currently paused.
            if (!SceneAnimPlayer.Instance.isPlay && !MainTime.instance.IsGuoChangePlaying() && MainTime.instance.IsGamePause())
            {
                MainTime.instance.ResumeGamePause();
            }
            switch (_currentPlotType)
            {
                case PlotType.talk_plot:
				{
					MainThread.instance.m_cameraCtrl.RevertToPlayer();
        		}break;
                case PlotType.room_plot:
				{
					MainThread.instance.m_cameraCtrl.RevertToPlayer();
				}break;
                case PlotType.room_follow_plot:
				{
					MainThread.instance.m_cameraCtrl.RevertToPlayer();
				}break;
				case PlotType.level_plot:
				{
					MainThread.instance.m_cameraCtrl.RevertToPlayer();
				}break;
				case PlotType.level_follow_plot:
				{
					MainThread.instance.m_cameraCtrl.RevertToPlayer();
				}break;
            }
        }
    }
    /// <summary>
    /// Waits one second for the camera move, then checks the speaker again, since it may have been
    /// destroyed. A missing speaker goes to OnPlotError, which continues the list.
    /// </summary>
    static IEnumerator PlayMaoPao(BaseRole baseRole, string id, TalkTable.TalkInfo info)
    {
        yield return new WaitForSeconds(1f);
        if (baseRole == null || baseRole.transform == null)
        {
           
            OnPlotError("找不到说话的人;==13类型:谈话ID：" + id);
            yield break;
        }

        HudManager.ShowGuideBubble(baseRole, info.content, 4f, true, true, true);
    }

    static IEnumerator PlayPlotTalk(BaseRole baseRole, string id)
    {
        yield return new WaitForSeconds(1f);
        MainThread.instance.nguiManager.ShowPanel("plot", new object[] { id }, false);
    }

	/// <summary>
	/// "-1", "-2" and empty ids mean the battle player. Other ids are looked up among plot roles in
	/// the room manager and may return null.
	/// </summary>
	static BaseRole GetPlotBaseRoleByID(string id)
	{
		if(id == "-1" || id == "-2" ||  string.IsNullOrEmpty(id) )
		{
			return MainThread.instance.roleManager.battlePlayer;
		}
		return MainThread.instance.roomManager.GetPlotRoleById(id);
	}

    static void OnAnimPlayEnd(object p)
    {
        // The "begin" animation gets extra handling. The player selection panel is shown before
        // the list continues, and after Play the game camera is disabled and the battle UI hidden.
        bool isBeginAnim = currentAnimName == "begin";
        if(isBeginAnim)
        {
            UISelectPlayerPanel panel = UIPanelBase.Get<UISelectPlayerPanel>();
            if (panel == null || !panel.gameObject.activeSelf)
            {
                UIPanelBase.Show<UISelectPlayerPanel>();
            }
        }
        
        currentAnimName = string.Empty;
        Play();
        if (isBeginAnim)
        {
            
            GameCameraController.instance.DisableCamera(true);
            if (MainThread.instance.nguiManager.battleAgent != null)
            {
                MainThread.instance.nguiManager.battleAgent.SetVisible(false);
            }
        }  
    }

    /// <summary>
    /// Logs and moves on to the next entry, so a bad entry never halts the list.
    /// </summary>
    static void OnPlotError(String errorStr)
    {
        Debuger.LogError(errorStr);
        Play();
    }

	#region 分镜头播放
	public static void EventInit()
    {
        GlobalEventSet.SubscribeEvent(eEventType.plot_enterDuplicate, OnRoomInitCheck, -1);
        GlobalEventSet.SubscribeEvent(eEventType.plot_playerSceneReward, OnRoomPassCheck, -1);
        GlobalEventSet.SubscribeEvent(eEventType.sceneAnimEnd, OnSceneAnimEnd, -1);       
    }

    /// <summary>
    /// A room's init plot plays when there is no battle record for that room, for room "100000", or
    /// in plot debug mode. The handler always returns true.
    /// </summary>
    static bool OnRoomInitCheck(CE.EventArgs eventArgs)
    {
        bool ok = false;
        string roomId = (string)eventArgs.m_obj;
        BattleRecord.Record record = GameData.instance.summoner.battleRecord.GetRecord(roomId);
		if(record == null || roomId == "100000" || ComGMTest.s_plotDebug)
        {
            ok = true;
        }
        PlotTable.PlotInfo info = PlotTable.GetRoomPlotInfo(roomId, PlotTable.PlotTrigger.RoomInit);
        if (ok && info != null)
        {
            StartPlot(info.list, PlotType.room_plot, info);
        }        
        return true;
    }

	static bool OnRoomPassCheck(CE.EventArgs eventArgs)
    {
        bool ok = false;
		string roomId = (string)eventArgs.m_obj;
		BattleRecord.Record record = GameData.instance.summoner.battleRecord.GetRecord(roomId);
		if(record == null || roomId == "100000" || ComGMTest.s_plotDebug)
        {
            ok = true;
        }
        PlotTable.PlotInfo info = PlotTable.GetRoomPlotInfo(roomId, PlotTable.PlotTrigger.RoomPass);
        // Skips the pass plot when it is the same PlotInfo object as the plot started last.
        // StartPlot sets that reference, and CancelPlot clears it.
        if (curRoomPlotInfo != info && ok && info != null)
        {
            StartPlot(info.list, PlotType.room_plot, info);
        }
        return true;
    }

    /// <summary>
    /// This is only a check and never moves the list. If the next pending id is a kind 9 number, it
    /// logs that the animation's trigger points and the list entries don't match.
    /// </summary>
    static bool OnSceneAnimEnd(CE.EventArgs eventArgs)
    {
        if (idList == null )
        {
            Debuger.LogError("过场动画的对话点和动画中填的触发点,列表为空！");
            return false;
        }
        if ( idIndex < idList.Count ) 
        {
            string s = idList[idIndex];
			int intId = 0;
			if (int.TryParse(s, out intId))
			{
				int type = intId / 100000;

				if (type == 9)
				{
                    Debuger.LogError("过场动画的对话点和动画中填的触发点。个数不对应。！");
				}
			}
        }
        return true;
    }
	#endregion

}
