/*
 * Shows other players in the main city as Neutral roles that wander the scene. On init it
 * subscribes to the server's nearby-player push with a player cap, and four socket handlers turn
 * the add and remove lists they receive into created or removed roles flagged with
 * Remote_Player_Flag. Each created role loads asynchronously, then gets optional wings, the
 * noCollierRole layer and a random patrol along the scene's "remote_player_pos" path. Every half
 * second MainCityUpdate shows only the MembersCount nearest idle roles, and Release ends the
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using NetCore;
using UnityEngine;

public class GlobalRemotePlayer : SingletonMonoBehaviour<GlobalRemotePlayer>
{
    public const string Remote_Player_Flag = "remote_player";//主城远程玩家标志
    
    /// <summary>
    /// Release sends a cancel only while this is set, that is, after MainCityInit.
    /// </summary>
    private bool isListening = false;
    /// <summary>
    /// Holds the last show state sent to the server; SendPlayerChange compares against it so an
    /// unchanged value is not sent again.
    /// </summary>
    private bool isShow = false;
    private float m_lastCalcTime = 0f;

    /// <summary>
    /// The handlers are registered in the constructor, so they are in place before MainCityInit
    /// sends the first request.
    /// </summary>
    public GlobalRemotePlayer()
    {
        NetDispatcher.RegisterMessage((int)SocketCmd.NEAR_PLAYER, (int)AuthType.VALIDATED, OnPlayerInfo);
        NetDispatcher.RegisterMessage((int)SocketCmd.NEAR_PLAYER_CHANGE_SHOW, (int)AuthType.VALIDATED, OnPlayerChange);
        NetDispatcher.RegisterMessage((int)SocketCmd.NEAR_PLAYER_CHANGE, (int)AuthType.VALIDATED, OnPlayerChange2);
        NetDispatcher.RegisterMessage((int)SocketCmd.NEAR_PLAYER_LIST, (int)AuthType.VALIDATED, OnPlayerChange3);
    }

    public void MainCityInit()
    {
        // A repeated init is only logged, and the subscription request is still sent again.
        if (isListening)
        {
            Debuger.LogError("GlobalRemotePlayer init() when listening");
        }
        SysSettingLoader.InitScreenMembers();
        // A MembersOpen of 1 requests NEAR_PLAYER_SHOW_DEFAULT players; any other value requests
        // 0.
        SendPlayerInfo(SysSettingLoader.MembersOpen == 1);
        isListening = true;
    }

    public void MainCityUpdate()
    {
        BaseRole hero = MainThread.instance.roleManager.battlePlayer;
        // Runs at most every 0.5 s of real time, so the sort does not happen every frame: after a
        // run at 10.2, the next is at 10.7 or later.
        if(Time.realtimeSinceStartup - m_lastCalcTime < 0.5f || hero.transform == null)
            return;
        m_lastCalcTime = Time.realtimeSinceStartup;
        Vector3 heroPos = hero.transform.position;
        List<BaseRole> list = MainThread.instance.roleManager.GetAllRoleByFlag(Remote_Player_Flag);
        // Sorts nearest first by squared distance, which gives the same order as true distance
        // without square roots.
        list.Sort((BaseRole r1, BaseRole r2) => {
            return (heroPos - r1.transform.position).sqrMagnitude.CompareTo((heroPos - r2.transform.position).sqrMagnitude);
        });

        //根据之前通过服务器下发的人数，选择消失的玩家或者出现玩家
        //因为是排序过的，所以保留靠前的人
        for(int i=0;i<list.Count;i++) {
            BaseRole role = list[i];
            PatrolController controller = role.baseController.controller.GetCurController() as PatrolController;
            if(controller == null)
                continue;
            // Only idle patrollers are toggled, and index i below MembersCount shows the role.
            // With MembersCount 3 and five idle roles, the three nearest get Change(true) and the
            // other two Change(false). Roles that are not patrolling or not idle keep their state
            // but still use up a place in the ranking.
            if(controller.IsIdle)
                role.m_simpleMod.Change(i < SysSettingLoader.MembersCount);
        }
    }

    public void Release()
    {
        // Without a prior MainCityInit there is nothing to cancel, so no packet is sent.
        if(!isListening)
            return;
        SendPlayerCancel();
        isListening = false;
    }

    private void AddRemotePlayer(SummonerData data, string wingName)
    {
        // Refuses to spawn outside the main city or during a room change, and never spawns a
        // player whose name already exists as a role.
        if(!MainThread.instance.IsMainCity() || MainThread.instance.roomManager.isChangeing)
            return;
        Role role = MainThread.instance.roleManager.GetRoleByName(data.name) as Role;
        if(role != null)
            return;
        Room room = MainThread.instance.roomManager.GetCurrentRoom();
        float step = 0f;
        List<Vector3> allPath = room.mSceneLogic.GetPathPoints("remote_player_pos", out step);
        // When the scene has no remote_player_pos path, the fallback is a single point 2 above the
        // born data -1 position, or 2 above the origin if that data is missing.
        if(allPath == null) {
            SceneLogicConfig.BornData p = room.GetBornData(-1);
            Vector3 backupPoint = Vector3.up * 2f;
            if(p != null) {
                backupPoint += p.m_position;
            }
            allPath = new List<Vector3>();
            allPath.Add(backupPoint);
        }
        // Takes a path point, shifts it randomly by up to 3 in x and z, and raises it by 2. For
        // example, Random.value 0.25 gives an x offset of 0.25*6-3 = -1.5.
        Vector3 point = allPath[UnityEngine.Random.Range(0, allPath.Count - 1)] + new Vector3(UnityEngine.Random.value * 6f - 3f, 2f, UnityEngine.Random.value * 6f - 3f);
        // Creates the role on the Neutral team with a random whole-degree yaw; the wing name is
        // passed as the load-end parameter to OnRoleLoadEnd.
        role = Role.Create(data.id.dbid, data.roleData, point, Quaternion.Euler(0f, (float)UnityEngine.Random.Range(0, 360), 0f), IObject.Team.Neutral, false, true);
        role.m_teamFlg = BaseRole.TeamFlg.Other;
        role.SetLoadEnd(OnRoleLoadEnd, wingName);
        role.AddFlag(Remote_Player_Flag);
        // A position that is not bornable is only logged; the role has already been created and
        // stays there.
        if(!PathInit.IsPosCanBorn(point.x, point.z)) {//远程玩家刷出在不可刷位置
            Debuger.LogError("场景=" + Application.loadedLevelName + " 远程玩家出生位置出错:" + point.x + " " + point.z);
        }
    }

    private void OnRoleLoadEnd(IObject role, object p)
    {
        BaseRole br = role as BaseRole;
        string wingName = p as string;
        if(!string.IsNullOrEmpty(wingName)) {
            WingsManage.AddWingByName(br.model, wingName, br.m_roledata, null);
        }
        br.baseController.gameObject.layer = ComLayer.GetLayer("noCollierRole");
        Room room = MainThread.instance.roomManager.GetCurrentRoom();
        float step = 0f;
        List<Vector3> path = room.mSceneLogic.GetPathPoints("remote_player_pos", out step);
        // Patrol needs at least two points; with one point or no path, the role keeps the
        // controller it already had.
        if(path != null && path.Count > 1) {
            br.baseController.controller.ForceChangeController("巡逻", new object[] { path.ToArray(), Config.instance.NEAR_PLAYER_MOVE, PatrolController.PatrolMode.Random, false, true, step });
        }
        //主城结算和切换场景不显示
        if(MainThread.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing) {
            br.m_simpleMod.Load();
        }
    }

    //-----------------------------与服务器交互-----------------------------

    /// <summary>
    /// 玩家取消注册附近玩家推送
    /// </summary>
    private void SendPlayerCancel()
    {
        MainThread.instance.net.SocketSend(new Packet((int)SocketCmd.NEAR_PLAYER_CANCEL, (byte)AuthType.VALIDATED, (JSONObject)null));
    }

    /// <summary>
    /// 玩家注册附近玩家推送
    /// </summary>
    /// <param name="show">是否显示其他玩家</param>
    private void SendPlayerInfo(bool show)
    {
        isShow = show;
        JSONObject json = new JSONObject();
        json.put("playermax", isShow ? Config.instance.NEAR_PLAYER_SHOW_DEFAULT : 0);
        MainThread.instance.net.SocketSend(new Packet((int)SocketCmd.NEAR_PLAYER, (byte)AuthType.VALIDATED, json));
    }

    /// <summary>
    /// 收到附近玩家
    /// </summary>
    private void OnPlayerInfo(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if(code != 0)//登录用户被顶号了
            return;
        if(!MainThread.instance.IsMainCity())
            return;
        if(MainThread.instance.roleManager.battlePlayer == null || RoomManager.testNoRole)//场景有空档
            return;
        JSONArray playerList = packet.jsonObj.getJSONObject("content").getJSONArray("playerList");
        // Runs the spawning as a coroutine on RoomRoot so that it can be spread over several
        // frames.
        RoomRoot.instance.StartCoroutine(CoAddPlayer(playerList));
    }
    private IEnumerator CoAddPlayer(JSONArray playerList)
    {
        yield return 0;
        for(int i = 0; i < playerList.Count(); i++) {
            JSONObject player = playerList.getJSONObject(i);
            SummonerData data = new SummonerData(player.getLong("id"), IObject.Team.Friend, false);
            // The server list can contain the local player; that entry, and any entry with an
            // empty hero id, is logged and skipped.
            if(data.id.dbid == MainThread.instance.roleManager.battlePlayer.dbid) {
                Debuger.LogError(string.Format("GlobalRemotePlayer.服务器下发了主角？？？"));
                continue;
            }
            string roleId = player.getString("currentHeroId");
            if(string.IsNullOrEmpty(roleId)) {
                Debuger.LogError(string.Format("GlobalRemotePlayer.服务器下发了英雄为空的玩家？？？"));
                continue;
            }
            data.roleData.SetRoleId(roleId);
            
            if (player.has("fashionId"))
            {
                data.roleData.fashionData.m_currentInfoID =   player.getString("fashionId");

            }
            if (player.has("titleId"))
            {
                data.titleData.InitStart(data, player.getInt("titleId"));
            }
            data.name = player.getString("name");
            // A missing star field counts as star 0 for the wing lookup.
            string wingName = CalcWingName(roleId, player.has("star") ? player.getInt("star") :0);
            //前6个同一时刻出生
            if(i > 5)
                yield return new WaitForSeconds(UnityEngine.Random.Range(1, 3));
            // Entries from index 6 on first wait Random.Range(1, 3) seconds, which on ints is 1 or
            // 2. So the first six appear together, and the last four of a ten-player list are
            // spread over 4 to 8 seconds. AddRemotePlayer checks the scene state again on each
            // call.
            SingletonMonoBehaviour<GlobalRemotePlayer>.Instance.AddRemotePlayer(data, wingName);
        }
    }

    /// <summary>
    /// An empty string means no wing, and OnRoleLoadEnd then adds none.
    /// </summary>
    public string CalcWingName(string roleId, int star)
    {
        ItemStrongTotalLoad.StrongTotleInfo strongThreeInfo = ItemStrongTotalLoad.GetCurAddId(roleId, star);
        if(strongThreeInfo == null || string.IsNullOrEmpty(strongThreeInfo.swingsName))
            return string.Empty;
        return strongThreeInfo.swingsName;
    }

    /// <summary>
    /// 更改玩家显示
    /// </summary>
    /// <param name="show">是否显示其他玩家</param>
    public void SendPlayerChange(bool show)
    {
        // Sends only on a real change, so repeating the value last sent does nothing.
        if(isShow == show)
            return;
        isShow = show;
        JSONObject json = new JSONObject();
        json.put("playermax", isShow ? Config.instance.NEAR_PLAYER_SHOW_DEFAULT : 0);
        MainThread.instance.net.SocketSend(new Packet((int)SocketCmd.NEAR_PLAYER_CHANGE_SHOW, (byte)AuthType.VALIDATED, json));
    }

    /// <summary>
    /// 附近玩家 增减发生变化
    /// </summary>
    private void OnPlayerChange(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if(code != 0)//登录用户被顶号了
            return;
        if(!MainThread.instance.IsMainCity())
            return;
        // This handler checks "code" and reads its lists under "content"; OnPlayerChange2 and
        // OnPlayerChange3 read their lists at the top level and skip the code check.
        JSONArray rmList = packet.jsonObj.getJSONObject("content").getJSONArray("removeList");
        List<long> noDel = new List<long>();
        for(int i = 0; i < rmList.Count(); i++) {
            long dbid = rmList.getLong(i);
            Role role = MainThread.instance.roleManager.GetRoleByDBID(dbid) as Role;
            if(role != null) {
                MainThread.instance.roleManager.RemoveRole(role);
            } else { 
                noDel.Add(dbid);
            }
        }
        // Up to three unknown ids pass silently; more are logged with their count.
        if(noDel.Count > 3) {
            Debuger.LogError(string.Format("主城远程玩家删除的时候找不到。{0}个", noDel.Count));
        }
        JSONArray addList = packet.jsonObj.getJSONObject("content").getJSONArray("addList");
        // Unlike CoAddPlayer, these additions spawn all at once, with no delay and no check for an
        // empty hero id.
        for(int i = 0; i < addList.Count(); i++) {
            JSONObject player = addList.getJSONObject(i);
            SummonerData data = new SummonerData(player.getLong("id"), IObject.Team.Friend, false);
            if(data.id.dbid == MainThread.instance.roleManager.battlePlayer.dbid)
                continue;
            data.roleData.SetRoleId(player.getString("currentHeroId"));
            data.name = player.getString("name");
            if (player.has("fashionId"))
            {
                data.roleData.fashionData.m_currentInfoID =   player.getString("fashionId");
           
            }
            if (player.has("titleId"))
            {
                data.titleData.InitStart(data, player.getInt("titleId"));
            }
            string wingName = CalcWingName(data.roleData.roleid, player.has("star") ? player.getInt("star"):0);
            SingletonMonoBehaviour<GlobalRemotePlayer>.Instance.AddRemotePlayer(data, wingName);
        }
    }

    /// <summary>
    /// Handles adds and removals like OnPlayerChange, except that ids with no matching role are
    /// ignored without being counted or logged.
    /// </summary>
    private void OnPlayerChange2(Packet packet)
    {
        if(!MainThread.instance.IsMainCity())
            return;
        JSONArray rmList = packet.jsonObj.getJSONArray("removeList");
        for(int i = 0; i < rmList.Count(); i++) {
            long dbid = rmList.getLong(i);
            Role role = MainThread.instance.roleManager.GetRoleByDBID(dbid) as Role;
            if(role != null) {
                MainThread.instance.roleManager.RemoveRole(role);
            }
        }
        JSONArray addList = packet.jsonObj.getJSONArray("addList");
        for(int i = 0; i < addList.Count(); i++) {
            JSONObject player = addList.getJSONObject(i);
            SummonerData data = new SummonerData(player.getLong("id"), IObject.Team.Friend, false);
            if(data.id.dbid == MainThread.instance.roleManager.battlePlayer.dbid)
                continue;
            data.roleData.SetRoleId(player.getString("currentHeroId"));
            data.name = player.getString("name");
            if (player.has("fashionId"))
            {
                data.roleData.fashionData.m_currentInfoID =   player.getString("fashionId");

            }
           
            if (player.has("titleId"))
            {
                data.titleData.InitStart(data, player.getInt("titleId"));
            }
            string wingName = CalcWingName(data.roleData.roleid, player.has("star") ? player.getInt("star") : 0);
            SingletonMonoBehaviour<GlobalRemotePlayer>.Instance.AddRemotePlayer(data, wingName);
        }
    }

    /// <summary>
    /// Has the same body as OnPlayerChange2 and serves the NEAR_PLAYER_LIST command.
    /// </summary>
    private void OnPlayerChange3(Packet packet)
    {
        if(!MainThread.instance.IsMainCity())
            return;
        JSONArray rmList = packet.jsonObj.getJSONArray("removeList");
        for(int i = 0; i < rmList.Count(); i++) {
            long dbid = rmList.getLong(i);
            Role role = MainThread.instance.roleManager.GetRoleByDBID(dbid) as Role;
            if(role != null) {
                MainThread.instance.roleManager.RemoveRole(role);
            }
        }
        JSONArray addList = packet.jsonObj.getJSONArray("addList");
        for(int i = 0; i < addList.Count(); i++) {
            JSONObject player = addList.getJSONObject(i);
            SummonerData data = new SummonerData(player.getLong("id"), IObject.Team.Friend, false);
            if(data.id.dbid == MainThread.instance.roleManager.battlePlayer.dbid)
                continue;
            data.roleData.SetRoleId(player.getString("currentHeroId"));
            data.name = player.getString("name");
            
            if (player.has("fashionId"))
            {
                data.roleData.fashionData.m_currentInfoID =   player.getString("fashionId");

            }
           
            if (player.has("titleId"))
            {
                data.titleData.InitStart(data, player.getInt("titleId"));
            }
            string wingName = CalcWingName(data.roleData.roleid, player.has("star") ? player.getInt("star") : 0);
            SingletonMonoBehaviour<GlobalRemotePlayer>.Instance.AddRemotePlayer(data, wingName);
        }
    }

}
