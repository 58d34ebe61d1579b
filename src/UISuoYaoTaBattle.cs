/*
 * Battle overlay showing the layer number and fatigue from SuoYaoTaAgent, and a soul progress bar
 * whose effect level follows the fill. PlaySoulFly launches a pooled FlyFx from a world point
 * toward a hidden target under the game camera, which lines up with the UI hit effect. When the
 * flight ends, PlayHitSoul flashes the hit effect and tweens the bar. Boss effects run in named
 * coroutines so StopCoroutine by name can cancel them. ClosePanel and OnDisable turn the effects
 * off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UISuoYaoTaBattle : UIPanelBase {   
    public UILabel m_levelNum;
    public UILabel m_tiredValue;
    public UIButton m_pickBtn;
    public SuoYaoTaPickUpWnd m_pickWnd;

    public UILabel m_soulNum;
    public UISprite m_soulProgress;
    public GameObject m_soulIconObj;
    public GameObject m_iconFx;
    public GameObject[] m_soulFxs;
    public float m_fromWaitTime = 0.3f;
    public float m_speed = 0.5f;
    public float m_turnSpeed = 1.0f;
    public float m_radus = 1.0f;
    public AnimationCurve m_speedCurve = new AnimationCurve(new Keyframe[]{new Keyframe(0f, 0f, 0, 1), new Keyframe(1f,1f,1f,0f)});
    public AnimationCurve m_turnCurve = new AnimationCurve(new Keyframe[]{new Keyframe(0f, 0f, 0, 1), new Keyframe(1f, 1f, 1f, 0f)});
    public SimplePool m_fxPool;
    public SimplePool m_labelPool;
    public GameObject m_soulHitFx;
    public float m_highOffset;
    /// <summary>
    /// Created or found once as child "guadian" of the game camera, then cached.
    /// </summary>
    Transform m_soulTargetObject;
    System.Action CreateBossEvent;

    public static void Open() {
        UIPanelBase.Show<UISuoYaoTaBattle>();    
    }

    /// <summary>
    /// The pick window is hidden whether the panel is being shown or hidden.
    /// </summary>
    public void SetPanelActive(bool active) {
        if (m_pickWnd != null) {
            m_pickWnd.gameObject.SetActive(false);
        }

        gameObject.SetActive(active);
    }

    public void UpdateSoul(bool immidit = false) {
        SuoYaoTaAgent agent = NGUIManager.instance.suoYaoTaAgent;
        if (agent != null) {
            UITweenExProgress trans = m_soulProgress.GetComponent<UITweenExProgress>();
            // Tweens from the current fill to SoulPrecent over 1 second only when the bar is
            // growing. An immediate update, a decrease, or a missing tween sets the fill directly.
            if (!immidit
                && trans != null
                && m_soulProgress.fillAmount < agent.SoulPrecent) {

                trans.from = m_soulProgress.fillAmount;
                trans.to = agent.SoulPrecent;
                trans.duration = 1f;

                trans.ResetToBeginning();
                trans.PlayForward();
            }
            else {
                if(trans != null) {
                    trans.enabled = false;
                }
                m_soulProgress.fillAmount = agent.SoulPrecent;
            }
        }

        // For example, SoulPrecent 0.45 gives 2.25, truncated to level 2, which shows
        // m_soulFxs[2]. A level with no matching entry leaves every effect off.
        int fxLevel = (int) (agent.SoulPrecent * 5);
        SetSoulFxLevel(fxLevel);
    }

    public void PlayBossFx(System.Action bossEvent) {
        CreateBossEvent = bossEvent;
        // Stopping by name first means a repeated call restarts the 2-second wait instead of
        // running twice.
        StopCoroutine("BossFxUpdate");
        StartCoroutine("BossFxUpdate");
    }

    IEnumerator BossFxUpdate() {
        m_iconFx.SetActive(true);
        yield return new WaitForSeconds(2f);
        // If the battle ended during the wait, the icon effect is hidden and the boss callback is
        // never called.
        if(!LevelLogicManage.instance.IsBattleState()) {
            m_iconFx.SetActive(false);
            yield break;
        }
        SetSoulFxLevel(0);
        // Turning the object off and then on re-enables it, so the hit effect starts again on each
        // call.
        m_soulHitFx.SetActive(false);
        m_soulHitFx.SetActive(true);
        m_iconFx.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        // After another 0.5 seconds the boss callback runs, and the bar jumps to the new value
        // without a tween.
        if(CreateBossEvent != null) {
            CreateBossEvent();
            UpdateSoul(true);
        }
    }

    /// <summary>
    /// Only the entry at index lv is active and every other entry is off; null entries are skipped.
    /// </summary>
    void SetSoulFxLevel(int lv) {
        for (int i = 0; i < m_soulFxs.Length; i++) {
            GameObject soul = m_soulFxs[i];
            if (soul != null && i == lv) {
                soul.SetActive(true);
            }
            else if(soul != null && i != lv) {
                soul.SetActive(false);
            }
        }
    }

    public void PlaySoulFly(int soulNum, Vector3 worldPos ,float angle, float delay) {
        // Uses the camera controller's current camera, falling back to Camera.main. It logs and
        // returns if that camera or the UI camera is missing.
        Camera cam = null;
        if(MainThread.instance != null 
            && MainThread.instance.m_cameraCtrl != null) {
            cam = MainThread.instance.m_cameraCtrl.CurCam;
        }
        else {
            cam = Camera.main;
        }

        if(cam == null) {
            Debuger.LogError("场景找不到主相机");
            return;
        }

        Transform camobj = cam.transform;

        if (UICamera.currentCamera == null) {
            Debuger.LogError("场景找不到ui相机");
            return ;
        }

        if(m_soulTargetObject == null) {
            m_soulTargetObject = cam.transform.Find("guadian");
            if(m_soulTargetObject == null) {
                GameObject soulObj = new GameObject("guadian");
                BoxCollider col = soulObj.AddComponent<BoxCollider>();
                soulObj.AddComponent<FootprintComponent2>();
                m_soulTargetObject = soulObj.transform;
                m_soulTargetObject.parent = cam.transform;
            }
        }
         
        // Projects the UI hit effect to a screen point, casts a ray through it from the game
        // camera, and places the target 14.418301 units along that ray. This makes the 3D flight
        // end over the UI effect.
        Vector3 screenPt = UICamera.currentCamera.WorldToScreenPoint(m_soulHitFx.transform.position);
        Ray ray = cam.ScreenPointToRay(screenPt);
        Vector3 screenpos = camobj.position + ray.direction * 14.418301f;
        m_soulTargetObject.position = screenpos;

        // The prefab is moved to layer 0 once, and GetPoolObject copies the prefab's layer to
        // every pooled copy.
        if(m_fxPool.mPrefab.layer != 0) {
            ComLayer.SetLayerInHierarchy(m_fxPool.mPrefab, 0);
        }

        GameObject go = GetPoolObject(m_fxPool.mPrefab);
        if (go != null) {
            Vector3 desPos = m_soulIconObj.transform.position;
            FlyFx fx = go.GetComponent<FlyFx>();
            if(fx == null) {
                fx = go.AddComponent<FlyFx>();
            }
            // Passes m_fromWaitTime + delay (for example 0.3 + 0.2 = 0.5), two random offsets in
            // [-m_radus, m_radus], and PlayHitSoul as the callback.
            fx.Init(new FlyFx.Cxt(new CalcPos(worldPos),
                new CalcPos(m_soulTargetObject), angle, m_turnSpeed, m_fromWaitTime + delay, m_speed, PlayHitSoul,
                m_speedCurve, m_turnCurve,
                Random.Range(-m_radus, m_radus), Random.Range(-m_radus, m_radus),
                m_highOffset));
        }

        go = GetPoolObject(m_labelPool.mPrefab);
        if(go != null) {
            // Restarts the label's position and fade tweens and shows the amount; for example, 3
            // becomes "+3".
            TweenPosition tweenEx = go.GetComponent<TweenPosition>();
            if(tweenEx != null) {
                tweenEx.ResetToBeginning();
                tweenEx.PlayForward();
            }

            TweenAlpha tweenAlpha = go.GetComponent<TweenAlpha>();
            if(tweenAlpha != null) {
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();
            }

            UILabel label = go.GetComponentInChildren<UILabel>();
            if(label != null) {
                label.text = string.Format("+{0}", soulNum);
            }
        }
    }

    GameObject GetPoolObject(GameObject prefab)
    {
        GameObject newObj;
        // Each copy is placed under the prefab's parent with the prefab's local transform and
        // layer, so it appears where the prefab sits.
        newObj = ObjectPool.Instantiate(prefab);
        if (newObj == null)
        {
            return null;
        }

        newObj.SetActive(true);
        newObj.transform.parent = prefab.transform.parent;
        newObj.transform.localPosition = prefab.transform.localPosition;
        newObj.transform.localRotation = prefab.transform.localRotation;
        newObj.transform.localScale = prefab.transform.localScale;
        ComLayer.SetLayerInHierarchy(newObj, prefab.layer);
        return newObj;
    }

    void PlayHitSoul() {
        m_soulHitFx.SetActive(false);
        m_soulHitFx.SetActive(true);
        // Called without immediate, so a larger value tweens the bar upward.
        UpdateSoul();
    }
    

    void OnOpenWindow() {
        // Clicks are ignored while the game is paused.
        if (MainTime.instance.IsGamePause()) {
            return;
        }
        m_pickWnd.OnOpen();
    }

    protected override void InitImp(MainThread thread, object parms) {
        mainThread = thread;
        shouldHideMainCam = false;
        EventDelegate.Add(m_pickBtn.onClick, OnOpenWindow);
    }

    public override void UpdatePanel(object parms) {
        m_pickWnd.gameObject.SetActive(false);
        SuoYaoTaAgent agent = NGUIManager.instance.suoYaoTaAgent;
        m_levelNum.text = StrUtil.GetStr("第{0}层", agent.LayerNum);
        m_tiredValue.text = StrUtil.GetStr("疲劳:{0}", agent.TiredPercentText);
        UpdateSoul(true);
        // The boss start is deferred to a coroutine that waits for loading to finish.
        if (agent.HasBossNum()) {
            StopCoroutine("ActiveBossStart");
            StartCoroutine("ActiveBossStart");
        }
    }

    IEnumerator ActiveBossStart() {
        // Checks once per frame until loading ends. The current logic must then be a
        // LevelLogicSuoYaoTa, or the cast throws.
        while (LevelLogicManage.instance.GetState() == LevelLogicManage.State.Loading) {
            yield return 0;
        }
        LevelLogicSuoYaoTa logic = (LevelLogicSuoYaoTa)LevelLogicManage.instance.m_curlogic;
        logic.PlayActiveBoss();
    }


    void OnDisable() {
        if(m_iconFx != null) {
            m_iconFx.SetActive(false);
        }
        if(m_soulHitFx != null) {
            m_soulHitFx.SetActive(false);
        }
    }

    void OnEnable() {
        if(NGUIManager.instance.suoYaoTaAgent.HasBossNum()) {
            // Re-enabling the panel restarts the boss start when a boss is pending. Stopping by
            // name first keeps only one copy running.
            StopCoroutine("ActiveBossStart");
            StartCoroutine("ActiveBossStart");
        }
    }

    protected override void OnDispose() {
    }
    public override void ClosePanel()
    {
	    base.ClosePanel();
        // Both named coroutines are stopped and the effects cleared, so reopening the panel starts
        // from the base state.
        StopCoroutine("ActiveBossStart");
        StopCoroutine("BossFxUpdate");
        m_iconFx.SetActive(false);
        m_soulHitFx.SetActive(false);
        SetSoulFxLevel(0);
    }
}
