/*
 * Loads the main city. Load opens the main city panel, waits for it, disables its Animator, resets
 * its scale, then opens each preload panel in turn. OnFinishLoad sets the custom camera, plays the
 * player's idle loop and reinitialises role attributes. OnFinishLoadEnd initialises remote players
 * before firing the return-to-city guide event. OnUpdate drives auto-play and remote players each
 * frame, and OnRelease closes the panel.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 主城逻辑
/// </summary>
public class LevelLogicMainCity : LevelLogicBase
{
    bool isLoadEnd;
    /// <summary>
    /// Empty, so the preload loop in Load runs zero times.
    /// </summary>
    UIPanelName.PanelNameType[] preLoadTypes = new UIPanelName.PanelNameType[] {
    };

    public LevelLogicMainCity() {

    }
    
    public override IEnumerator Load()
    {
        float timer = Time.realtimeSinceStartup;
        isLoadEnd = false;
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_MAINCITY));

        //等待主界面
        while (MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_MAINCITY) == null)
        {
            yield return 0;
        }
        
        UIPanelBase mainCity = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_MAINCITY);
        Animator maincityAni = mainCity.GetComponent<Animator>();

        //首次运行时禁用动画, 以免在打开其他界面时, 动画异常
        maincityAni.enabled = false;
        
        mainCity.transform.localScale = Vector3.one;
        foreach (var item in preLoadTypes)
        {
            NGUIManager.ShowAndHidePanelData d = new NGUIManager.ShowAndHidePanelData();
            d.panelName = UIPanelName.GetPanelName(item);
            d.lastType = item;
            d.shouldUpdate = true;
            // Each panel is shown and waited for before the next, and the background camera is
            // disabled after each one.
            yield return MainThread.instance.StartCoroutine(MainThread.instance.nguiManager.ShowPanelAndHidePanelImp(d));
            //主城的背景相机非常之耗费. 加载UI界面的时候. 先禁用这个相机. 使用完后. 再开启它
            MainThread.instance.m_cameraCtrl.DisableCamera(false);

        }
        
        // IsLoadFinish reports this flag once the panel is up and the preload loop is done.
        isLoadEnd = true;
    }
    
    public override bool IsLoadFinish()
    {
        return isLoadEnd;
    }

    public override void OnRelease()
    {
        // Closing the panel on release matches its opening in Load.
        MainThread.instance.nguiManager.ClosePanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_MAINCITY));
    }

    public override void OnFinishLoad()
    {
        Room r = mRoom;
        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Custom);
        MainThread.instance.roleManager.battlePlayer.baseController.AniPlayDaijiLoop(false);
        GameData.instance.summoner.InitRoleAttribute(false);
    }


    public override void OnFinishLoadEnd()
    {
        GlobalRemotePlayer.Instance.MainCityInit();

        //主城有引导界面，所以单独放在这里发送 14000 协议。放到同屏玩家出现前, 不能过早发出
        CE.GlobalEventSet.FireEvent(CE.eEventType.guide_playerGobackCity);

        // Cleared only after remote players and the guide event are set up.
        SummonerDataParse.Clear();
    }

    public override bool UsePathSystem() {
        return false;
    }

    public override void OnUpdate()
    {
        // Auto-play updates before remote players on each frame.
        AutoPlayManage.instance.MainCityUpdate();
        GlobalRemotePlayer.Instance.MainCityUpdate();
    }
}
