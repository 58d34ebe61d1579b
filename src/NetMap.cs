/*
 * Static helpers that send level requests: reward type with a time throttle, scene entry, scene
 * rewards and dungeon progress.
 */
using UnityEngine;

public class NetMap
{
  private MainThread mainThread;
  
  public NetMap(MainThread mainThread)
  {
    this.mainThread = mainThread;
  }
  public static bool s_sendReqDupProgressFinish = false;
  private static float m_time1 = 0;
  private static float m_time2 = 0;

  public static void SendReqRewardType(string sceneid, byte type, int index)
  {
    var time = Time.time;
    // Type 1 keeps its own timestamp and every other type shares the second one. A call within 5
    // seconds of the last accepted call for that slot is dropped, e.g. accepted at 10 s, dropped
    // at 14 s, sent at 15.5 s. A stamp of 0 always lets the call through.
    if(type == 1) {
      if(m_time1 != 0f && (time - m_time1) <= 5.0f) return;
      m_time1 = time;
    } else {
      if(m_time2 != 0f && (time - m_time2) <= 5.0f) return;
      m_time2 = time;
    }
    UILevelAgent.SendRequestSceneGiftType(sceneid, type, (byte)index);
  }

  public static void SendReqEnterScene(string scendid, System.Action loadendaction)
  {
    // After a lost battle, the battle info packet is sent before the entry request.
    if (LevelLogicManage.instance.GetState() == LevelLogicManage.State.Lost)
    {
      JSONObject jsonObj = new JSONObject();
      LevelLogicBattle.AddBattleInfo(jsonObj);
      MainThread.instance.net.SocketSend(new Packet(16, 7, jsonObj) );
    }

    UILevelAgent.SendRequstEnterScene(scendid, loadendaction);
  }

  public static void SendReqSceneReward(string sceneid)
  {
    NGUIManager.instance.levelAgent.SendQteRewardRequire();
    bool canRevive = GameData.instance.levelRoleAgent.m_reviveCnt > 0;
    UILevelAgent.SendRequestSceneGift(sceneid, canRevive);
  }

  public static void SendReqDupProgress()
  {
    // The flag is only cleared in this class; nothing here sets it back to true.
    s_sendReqDupProgressFinish = false;
    UILevelAgent.SendRequstSceneProgress();
  }
}
