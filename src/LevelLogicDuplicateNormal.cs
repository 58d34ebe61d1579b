/*
 * Provides the base logic for normal boss instances. It shows the game_level panel while loading
 * and picks a camera by scene id once loading ends. Wins and losses go to HandeWinLost in
 * LevelLogicDuplicateBase.
 */
using System;
using UnityEngine;

// 啄木鸟第一个技能和普通BOSS
public class LevelLogicDuplicateNormal : LevelLogicDuplicateBase
{
    private bool isLoadDone = false;

    public LevelLogicDuplicateNormal()
        : base()
    {
    }

    /// <summary>
    /// 加载关卡信息
    /// </summary>
    /// <returns></returns>
    public override System.Collections.IEnumerator Load()
    {
        isLoadDone = false;
        MainThread.instance.nguiManager.ShowPanel("game_level", string.Empty);

        // Waits frame by frame for the panel; IsLoadFinish stays false until the panel exists.
        while (MainThread.instance.nguiManager.GetPanel("game_level") == null)
        {
            yield return 0;
        }
        isLoadDone = true;
    }

    /// <summary>
    /// 判断初始化是否完毕
    /// </summary>
    /// <returns></returns>
    public override bool IsLoadFinish()
    {
        //Has load all
        return isLoadDone;
    }

    /// <summary>
    /// 初始化关卡信息完毕,此时场景中的英雄己经创建完成
    /// </summary>
    /// <returns></returns>
    public override void OnFinishLoad()
    {
        base.OnFinishLoad();
        Room room = this.mRoom;

        MapLevelInfo.LevelType levelType = room.mMapLevelInfo.levelType;
        OnNormalInstance(room);
    }

    private void OnNormalInstance(Room room)
    {
        string zoneID = room.mMapLevelInfo.sceneid;
        Transform cameraTransfrom = MainThread.instance.m_cameraCtrl.transform;
        // Scene id "tafang" uses the Tafang camera, "haigang" uses HaiGang, and any other scene
        // uses Zhaodou.
        if (zoneID == "tafang")
        {
            MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Tafang);
        }
        else if (zoneID == "haigang")
        {
            MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.HaiGang);
        }
        else
        {
            MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);
        }
    }

    public override void OnWinLost(bool win)
    {
        HandeWinLost(win);

    }
}
