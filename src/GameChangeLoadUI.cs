/*
 * Preloads a fixed set of main-city UI panels during a level change and exposes a 0 to 1 progress
 * value that the scene-change coroutine polls. AddUIPreLoad starts one async show per panel name.
 * It adds the first-recharge panel when that recharge state is not Done, then yields each frame
 * until the panel manager's loading count drops to zero. When the device has UI preloading off, or
 * the scene is not the main city, progress goes straight to 1.
 */
using System.Collections;
using System.Collections.Generic;
using CE;
using PackTool;

public class GameChangeLoadUI
{
    static string[] s_panelsCity = new string[]{
        "arenaMain"
        , "WarStudioPanel"
        , "yunying"
        , "missionNew"
        , "UIShopInfo"
        , "UIDuiHuanPanel"
        , "paihangbang"
        , "shejiao"
        , "slaveDrawPanel"
        , "EquipInfo"
        , "rune"
        , "heroInfoNew"
        , "SummonerHallNew2"
        , "UIToStrongerPanel",
        };


    public static float progress = 0;
    public static bool s_uiPreLoading = false;
    public static IEnumerator AddUIPreLoad(MapLevelInfo levelInfo)
    {
        if (!DeviceType.isPreLoadUI)
        {
            s_uiPreLoading = false;
            progress = 1;
            yield break;
        }
        progress = 0;

        if (levelInfo.sceneType == MapLevelInfo.SceneType.MainCity)
        {
            int maxCnt = s_panelsCity.Length;
            if (maxCnt != 0)
            {
                s_uiPreLoading = true;

                //添加到加载队列
                foreach (string s in s_panelsCity)
                {
                    MainThread.instance.StartCoroutine(MainThread.instance.nguiManager.ShowPanelAsync(s));
                }
                if (MainThread.instance.nguiManager.shopInfoAgent.firstRechargeState.rechargeState
                    != FirstRechageState.RechargeState.Done)
                {
                    MainThread.instance.StartCoroutine(MainThread.instance.nguiManager.ShowPanelAsync("shouchong"));
                    // The extra panel is counted so that it is part of the progress denominator.
                    maxCnt++;
                }
                //等待加载完成
                while (MainThread.instance.nguiManager.GetCurLoadingCnt() > 0)
                {
                    // For example, the 14 names plus the recharge panel give maxCnt 15; with 5
                    // still loading, progress is 1 - 5/15 ≈ 0.67.
                    progress = 1 - MainThread.instance.nguiManager.GetCurLoadingCnt() / (float)maxCnt;
                    yield return 0;
                }
                // The preloading flag stays true only while this wait loop runs.
                s_uiPreLoading = false;
            }
        }

        progress = 1;
    }

}
