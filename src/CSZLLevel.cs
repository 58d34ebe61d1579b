/*
 * In-battle panel that shows the current difficulty's wave and batch, the hunZhi count, and one
 * upgrade row per hunZhi buff type, and plays fly and hit effects for collected hunZhi. It keeps
 * its own displayed count, m_oldHunZhi, which UpdatePanel seeds from the agent's current info and
 * AddAndUpdateHunZhi raises; costs are compared against that count. UpadateHunZhi recomputes each
 * row's icon, level, description, cost colour and state, counts the rows that can be upgraded, and
 * lights the effect for the highest reachable level. The toggle pauses game time while its value
 * is false and resumes it when true, ignoring the first change event.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSZLLevel : UIPanelBase 
{
    public UISprite m_hardIcon;
    public UILabel m_waveInfo;
    public UILabel m_hunZhiTip;
    public UIPlayTweenEx m_tweenHunZhiTip;
    public UIPlayTweenEx m_tweenHunZhiLabel;
    public UILabel m_hunZhi;
    public UILabel m_hunZhi2;
    public UIItemExGroup m_hunZhiList;
    public Transform m_hunZhiIcon;
    /// <summary>
    /// Indexed by level: UpadateHunZhi turns on only the entry at the highest level any row can
    /// reach, which is index 0 when no row can.
    /// </summary>
    public GameObject[] m_hunZhiFxs;
    public GameObject m_hitHunzhiFx;
    /// <summary>
    /// Supplies the flying effect objects used by PlayHunZhiFly.
    /// </summary>
    public SimplePool m_fxPool;
    public UIToggle m_toggleBox;
    public UIButton m_closeBox;
    public UIPlayTween m_tweenBox;
    public GameObject m_roleHunZhiLevelUpFx;
    public GameObject m_fxToggle;

    public Transform testHunZhiFly;
    /// <summary>
    /// Flight tuning handed to FlyFx.Cxt: m_fromWaitTime is added to each call's delay, and m_radus
    /// bounds two random offsets drawn from [-m_radus, m_radus].
    /// </summary>
    public float m_fromWaitTime = 0.3f;
    public float m_speed = 0.5f;
    public float m_turnSpeed = 1f;
    public float m_radus = 1f;
    public float m_highOffset;
    /// <summary>
    /// Both curves default to running from (0,0) to (1,1).
    /// </summary>
    public AnimationCurve m_speedCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    public AnimationCurve m_turnCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));

    private CSZLAgentNew m_agent;
    /// <summary>
    /// Displayed hunZhi count, kept apart from the info's value; additions and spending in
    /// OnLevelUpHunZhi change it.
    /// </summary>
    private int m_oldHunZhi;

    /// <summary>
    /// Stays false until the first OnToggle call, so that initial event neither pauses nor resumes
    /// the game.
    /// </summary>
    bool toggleInitOver = false;
    /// <summary>
    /// Number of upgradable rows at the last refresh; a rise shows the tip, and any nonzero value
    /// lights m_fxToggle while the toggle is on.
    /// </summary>
    int lastCount = 0;

    public void SetToggleActive(bool active)
    {
        m_toggleBox.gameObject.SetActive(active);
    }

    protected override void InitImp(MainThread thread, System.Object parms)
    {
        mainThread = thread;
        m_agent = NGUIManager.instance.cszlAgentNew;

        // Group click handling is set to none; row clicks go through the handler added in
        // UpdatePanel.
        m_hunZhiList.m_clickType = UIItemExGroup.enClickType.none;
        m_hunZhiList.CheckInit();

        EventDelegate.Add(m_closeBox.onClick, OnCloseBox);
        EventDelegate.Add(m_toggleBox.onChange, OnToggle);
        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public void OnCloseBox()
    {
        // Acts only while the toggle is off: plays the box tween and turns the toggle on.
        if (!m_toggleBox.value)
        {
            m_tweenBox.Play(true);
            m_toggleBox.value = true;
        }
    }

    public void OnToggle()
    {
        // The toggle effect shows only while the toggle is on and at least one row can be
        // upgraded.
        m_fxToggle.SetActive(m_toggleBox.value && lastCount > 0);
        if (m_toggleBox.value)
        {
            m_closeBox.gameObject.SetActive(false);

            if (toggleInitOver)
            {
                MainTime.instance.SetGameStop(false);
            }
        }
        else
        {
            m_closeBox.gameObject.SetActive(true);

            if (toggleInitOver)
            {
                // Pauses only when the game isn't already stopped.
                if (!MainTime.instance.IsGameStop())
                {
                    MainTime.instance.SetGameStop(true);
                }
            }
        }
        if (!toggleInitOver)
        {
            toggleInitOver = true;
        }
    }

    public override void UpdatePanel(System.Object parms)
    {
        m_tweenHunZhiTip.gameObject.SetActive(false);

        // Rows follow the configured type order, and each row gets its type and the level-up click
        // handler.
        List<int> hunZiTypeList = CSZLConfigNew.GetHunZhiTypeList();
        m_hunZhiList.SetGroupItemCount(hunZiTypeList.Count);
        for (int i = 0; i < hunZiTypeList.Count; i++)
        {
            CSZLLevelHunZhiItem item = m_hunZhiList.GetItem<CSZLLevelHunZhiItem>(i);
            item.type = hunZiTypeList[i];
            item.itemEx.AddClick(OnLevelUpHunZhi);
        }

        foreach (var item in m_hunZhiFxs)
        {
            if(item != null)
                item.SetActive(false);
        }
        m_hitHunzhiFx.SetActive(false);
        UpdateWave();

        // Seeds the displayed count before the refresh so the cost checks compare against the
        // current value.
        m_oldHunZhi = m_agent.GetCur().hunZhi;
        UpadateHunZhi();
    }

    void Update()
    {
        // Skips work until InitImp has set the agent; after that the wave label refreshes every
        // frame.
        if (m_agent == null)
            return;
        UpdateWave();
    
    }

    void UpdateWave()
    {
        CSZLHardInfo info = m_agent.GetCur();
        // The label is the info's wave, then the current room's batch; e.g. wave 2, batch 3 gives
        // "2-3 ".
        m_waveInfo.text = string.Format("{0}-{1} ", info.wave, MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.CurrentBatch);
        m_hardIcon.spriteName = info.Cfg.icon;
    }

    public void AddAndUpdateHunZhi(int add)
    {
        m_oldHunZhi += add;
        UpadateHunZhi();
    }

    public void UpadateHunZhi()
    {
        CSZLHardInfo info = m_agent.GetCur();
        m_hunZhi.text = string.Format("x{0}", m_oldHunZhi);
        m_hunZhi2.text = string.Format("[e1a0ff]{0}", m_oldHunZhi);
        
        int canLevelUpCount = 0;
        int maxLevel = 0;
        for (int i = 0; i < m_hunZhiList.Count; i++)
        {
            CSZLLevelHunZhiItem item = m_hunZhiList.GetItem<CSZLLevelHunZhiItem>(i);
            if (item == null)
            {
                Debuger.LogError("界面错误，找不到CSZLLevelHunZhiItem");
                continue;
            }

            CSZLHunZhiConfig cfg = info.GetHunZhiByType(item.type);
            if (cfg == null)
            {
                Debuger.LogError("找不着对应的魂值类型，是不是没有初始化 type:" + item.type);
                continue;
            }
            // The next config comes from the current one's nextId; null means the row is at max
            // level.
            CSZLHunZhiConfig nextCfg = CSZLConfigNew.GetHunZhiCfgById(cfg.nextId);
            
            if (!string.IsNullOrEmpty(cfg.icon))
            {
                UIHelper.SetUISpriteTexture(item.icon, "icon/skill/atlas_skill:" + cfg.icon);
            }
            else
            {
                item.icon.spriteName = string.Empty;
            }
            
            if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
            {
                item.lv.text = string.Format("lvl.{0}", cfg.GetLevel());
            }
            else
            {
                item.lv.text = string.Format("lv.{0}", cfg.GetLevel());
            }

            // The description shows the next level's buff when there is one, otherwise the current
            // buff.
            string buffId = cfg.buffId;
            if (nextCfg != null)
            {
                buffId = nextCfg.buffId;
            }
            BuffPrototype buff = MainThread.instance.buffManager.GetBuffPrototype(buffId);
            if (buff != null)
            {
                item.desc.text = buff.explain;
            }
            else
            {
                Debuger.LogError("找不到魂值状态" + buffId);
            }

            // Max rows show cost 0, use the max state and skip the affordability counting below.
            if (nextCfg == null)
            {
                item.spend.text = "0";
                item.itemEx.SetState((int)CSZLLevelHunZhiItem.State.max);
                continue;
            }


            // Example: two rows costing 10 and 40 with a count of 30 and next levels 2 and 3. Only
            // the first is affordable, so canLevelUpCount=1, maxLevel=2 and m_hunZhiFxs[2] lights
            // up.
            if (cfg.spendHunZhi > m_oldHunZhi)
            {
                item.spend.text = string.Format("[ff0000]{0}", cfg.spendHunZhi);
                item.itemEx.SetState((int)CSZLLevelHunZhiItem.State.normal);
            }
            else
            {
                item.spend.text = string.Format("[3caff1]{0}", cfg.spendHunZhi);
                item.itemEx.SetState((int)CSZLLevelHunZhiItem.State.canAdd);
                canLevelUpCount++;
                
                int canUpLevel = nextCfg.GetLevel();
                if (maxLevel < canUpLevel)
                {
                    maxLevel = canUpLevel;
                }
            }
        }

        // The tip plays only when the count grew since the last refresh; a drop just updates
        // lastCount.
        if (canLevelUpCount > lastCount)
        {
            PlayTip(StrUtil.GetStr("[e4a84d]{0}[FFFFFF]个超神技能达到升级条件", canLevelUpCount));
        }
        lastCount = canLevelUpCount;

        m_fxToggle.SetActive(m_toggleBox.value && lastCount > 0);

        // Only the entry at index maxLevel is switched on and all others off; null entries are
        // skipped.
        for (int i = 0; i < m_hunZhiFxs.Length; i++)
        {
            GameObject item = m_hunZhiFxs[i];
            if (item != null && i == maxLevel)
            {
                item.SetActive(true);
            }
            else if(item != null && i != maxLevel)
            {
                item.SetActive(false);
            }
        }
    }

    public void OnLevelUpHunZhi(UIItemEx itemEx)
    {
        // Panel-side checks run first: a missing config, an empty nextId or a cost above the
        // displayed count each show a hint and stop.
        CSZLLevelHunZhiItem item = itemEx.GetItem<CSZLLevelHunZhiItem>();
        CSZLHardInfo info = m_agent.GetCur();
        CSZLHunZhiConfig cfg = info.GetHunZhiByType(item.type);
        if (cfg == null)
        {
            Debuger.LogError("没有对应的魂值状态");
            return;
        }

        if (string.IsNullOrEmpty(cfg.nextId))
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("已经满级 不能再升级"), 0);
            return;
        }

        if (cfg.spendHunZhi > m_oldHunZhi)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("魂值不足"), 0);
            return;
        }

        info.LevelUpHunZhiBuff(item.type);
        // The info spends from its own hunZhi, and the displayed count drops by the same
        // current-level cost.
        m_oldHunZhi -= cfg.spendHunZhi;
        // Switching the effect off and then on restarts it even if it is still playing.
        item.fxLevelUp.SetActive(false);
        item.fxLevelUp.SetActive(true);

        UpadateHunZhi();
    }

    public void PlayHunZhiFly(Vector3 worldPos, float angle, float delay, Action onEnd)
    {
        // Uses the camera controller's current camera when one is available, else Camera.main; a
        // missing camera, UI camera or guadian child logs an error and aborts.
        Camera cam;
        if (MainThread.instance != null && MainThread.instance.m_cameraCtrl != null)
        {
            cam = MainThread.instance.m_cameraCtrl.CurCam;
        }
        else
        {
            cam = Camera.main;
        }

        if (cam == null)
        {
            Debuger.LogError("场景找不到主相机");
            return;
        }
        Transform camTrans = cam.transform;

        Camera uiCam = UICamera.currentCamera;
        if (uiCam == null)
        {
            Debuger.LogError("场景找不到ui相机");
            return;
        }

        Transform parent = cam.transform.Find("guadian");
        if (parent == null)
        {
            Debuger.LogError("场景找不到guadian 魂值特效不能飞行");
            return;
        }

        // Moves guadian along the ray from the scene camera through the hit effect's screen point,
        // at a fixed distance; guadian then serves as the flight target.
        Ray r = cam.ScreenPointToRay(UICamera.currentCamera.WorldToScreenPoint(m_hitHunzhiFx.transform.position));
        parent.position = camTrans.position + r.direction * 14.4183f;

        GameObject tran = m_fxPool.Get();
        Vector3 endPos =m_hunZhiIcon.position;

        FlyFx fx = tran.GetComponent<FlyFx>();
        if (fx == null)
        {
            fx = tran.AddComponent<FlyFx>();
        }

        // PlayHitHunZhi is appended to the caller's callback before that callback is handed to
        // FlyFx.
        onEnd += PlayHitHunZhi;
        fx.Init(new FlyFx.Cxt(
            new CalcPos(worldPos),
            new CalcPos(parent),
            angle, m_turnSpeed, m_fromWaitTime + delay, m_speed, 
            onEnd, m_speedCurve, m_turnCurve, UnityEngine.Random.Range(-m_radus, m_radus), 
            UnityEngine.Random.Range(-m_radus, m_radus), m_highOffset));
    }

    public void PlayHitHunZhi()
    {
        // Switching off and then on restarts the hit effect; the label tween then replays from
        // scale 1.
        m_hitHunzhiFx.SetActive(false);
        m_hitHunzhiFx.SetActive(true);


        if (!m_tweenHunZhiLabel.gameObject.activeInHierarchy)
        {
            m_tweenHunZhiLabel.gameObject.SetActive(true);
        }
        m_tweenHunZhiLabel.transform.localScale = Vector3.one;
        m_tweenHunZhiLabel.ResetToBeginning();
        m_tweenHunZhiLabel.Play(true);
    }

    public void PlayTip(string tip)
    {
        StartCoroutine(PlayTipCo(tip));
    }

    /// <summary>
    /// Sets the text and restarts the tip tween before the coroutine's single yield.
    /// </summary>
    public IEnumerator PlayTipCo(string tip)
    {
        m_hunZhiTip.text = tip;

        if (!m_tweenHunZhiTip.gameObject.activeInHierarchy)
        {
            m_tweenHunZhiTip.gameObject.SetActive(true);
        }
        m_tweenHunZhiTip.ResetToBeginning();
        m_tweenHunZhiTip.Play(true);

        yield return 0;
    }

}
