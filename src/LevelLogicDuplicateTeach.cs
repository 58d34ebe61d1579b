/*
 * Drives the tutorial dungeon's opening. Load requests the cloud effect and the select-player
 * scene prefab, waiting each frame until each callback stores its object, then starts the base
 * load on RoomRoot. After loading, the cloud is attached to the current camera. PlayBegin then
 * runs a timed intro: it hides the battle UI, masks the screen, walks the player to begin_point,
 * steps through custom camera shots, and finally unmasks and sets m_finishInit. IsCanBeginLogic
 * returns m_finishInit, and a win or loss opens the select-player panel.
 */
using UnityEngine;

public class LevelLogicDuplicateTeach : LevelLogicDuplicateNormal
{
	/// <summary>
	/// Reset in OnFinishLoadEnd and set only at the end of PlayBegin, so battle logic waits for the
	/// whole intro.
	/// </summary>
	bool m_finishInit = false;
	UnityEngine.GameObject m_selectPlayerScene;
	UnityEngine.GameObject m_cloudObject;

	public override bool IsCanBeginLogic()
	{
		return m_finishInit;
	}

	public override System.Collections.IEnumerator Load()
	{
        m_cloudObject = null;
        
        ShowCloud();
        // Only LoadCloudEnd sets this field, and only when the prefab loaded.
        while (m_cloudObject == null)
        {
            yield return 0;
        }

        LoadSelectPlayerScene();
        while (m_selectPlayerScene == null)
        {
            yield return 0;
        }
        
        // The base Load runs as a separate coroutine, so this Load finishes without waiting for
        // it.
        RoomRoot.instance.StartCoroutine(base.Load());
	}

	public override void OnFinishLoadEnd()
	{
		m_finishInit = false;
		if (MainThread.instance.m_cameraCtrl.CurCam != null)
		{
			var root = m_cloudObject;
			// Parenting with a zeroed local transform makes the cloud sit on and follow the
			// camera.
			root.transform.parent = MainThread.instance.m_cameraCtrl.CurCam.transform;
			root.transform.localPosition = UnityEngine.Vector3.zero;
			root.transform.localEulerAngles = UnityEngine.Vector3.zero;
			root.transform.localScale = UnityEngine.Vector3.one;
		}

		RoomRoot.instance.StartCoroutine(PlayBegin());
	}

	System.Collections.IEnumerator PlayBegin()
	{
        if (!RoleInput.IsTouchInput)
        {
            RoleInput.ChangeInputType(); //这里就强制把输入类型改回触屏. 因为黑屏要执行逻辑了. 不做这个处理的话, 在PC版. 黑屏下即使按了操作按钮. 角色也不会动
        }
        
        MainThread.instance.nguiManager.battleAgent.GLPanel.ClosePlayerSkills(false);//这一步是不需要的啦. 因为隐藏了也不会点到. 而且过了黑屏后, 这个按钮也会自己打开. 头像碎片引导有时会出问题. 为了避免. 直接强行打开
        MainThread.instance.SetLoading(false);
		// Hidden for the intro and shown again at its end.
		NGUIManager.instance.battleAgent.SetVisible(false);
        if (m_cloudObject != null)
        {
            // The cloud was kept inactive since loading; once shown, its EffectDestroy with time 4
            // applies.
            m_cloudObject.SetActive(true);
        }
		

        yield return 0;
		MainThread.instance.m_cameraCtrl.SetCustom("chushi", false);
		HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);

		BaseRole player = MainThread.instance.roleManager.battlePlayer;
		yield return new WaitForSeconds(1f);

		if (mRoom != null && player != null)
		{
			SceneLogic.RoomArea areaBornPos = mRoom.mSceneLogic.GetArea("begin_point");
			if (areaBornPos == null)
			{
				Debuger.LogError("新手关主角移动目标没找到，区域点：begin_point！！");
			}
			else
			{
				Vector3 pos = areaBornPos.ori;
				// Forces the 寻路 controller to walk to the area's origin point.
				player.baseController.controller.ForceChangeController("寻路", new object[] {
					PathTargetController.MoveType.Point, 
					pos, 
					(float)0
					});
			}
		}

		// The timeline is 1s of mask, the move order, 1s, the chushi01 shot, 0.5s, then camera
		// reset and UI restore.
		yield return new WaitForSeconds(1f);

		MainThread.instance.m_cameraCtrl.SetCustom("chushi01", true);

		yield return new WaitForSeconds(0.5f);

		MainThread.instance.m_cameraCtrl.SetCustom("", true);
		HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
		NGUIManager.instance.battleAgent.SetVisible(true);

		m_finishInit = true;
	}

	public override void OnWinLost(bool win)
	{
		// Replaces the usual result handling with the select-player panel.
		UIPanelBase.Show<UISelectPlayerPanel>();
	}

	public override void OnRelease()
	{
		GameData.instance.summoner.RemoveTeachHero();
	}

	void LoadSelectPlayerScene() {
		PackTool.PrefabLoad.Load("SelectPlayerScene", LoadSelectPlayerSceneEnd);
	}
	
	void LoadSelectPlayerSceneEnd(UnityEngine.GameObject go, object p)
	{
		if (go == null)
		{
			Debuger.LogError("没有找到选人场景对象：SelectPlayerScene");
			return;
		}
		
		// Deactivating the prefab first makes the clone start inactive.
		go.SetActive(false);
		go = UnityEngine.Object.Instantiate(go) as UnityEngine.GameObject;
		
		UISelectPlayerScene selectPlayerScene = go.GetComponent<UISelectPlayerScene>();
		if (NGUIManager.instance != null)
		{
            // The scene component is handed to the select-player agent.
            NGUIManager.instance.selectPlayerAgent.m_selectPlayerScene = selectPlayerScene;
		}
		
		go.transform.parent = PackTool.SceneDestroy.GetDefault().cacheTrans;
		
		m_selectPlayerScene = go;
	}

    void ShowCloud()
    {
        PackTool.PrefabLoad.Load("fx_kaishi_cloud", LoadCloudEnd, null, true);
        BaseRole role = MainThread.instance.roleManager.battlePlayer;
    }

    void LoadCloudEnd(UnityEngine.GameObject go, System.Object param)
    {
        if (go == null)
        {
            Debuger.LogError("没有找到云散开特效：fx_kaishi_cloud");
            return;
        }

        m_cloudObject = go;
        // Kept inactive until PlayBegin activates it.
        m_cloudObject.SetActive(false);

        EffectDestroy des = go.GetComponent<EffectDestroy>();
        if (des == null)
        {
            // Makes sure an enabled EffectDestroy with destroy time 4 is present.
            des = go.AddComponent<EffectDestroy>();
        }
        if (!des.enabled)
        {
            des.enabled = true;
        }
        des.m_destroyTime = 4;
    }
}
