/*
 * Runs the QTE overlay, which moves through the QteUIState stages Tips, Start, Playing and End.
 * PlayQteTips shows a tap prompt. StartQte then loads the enemy's QTE prefab. StartPlaying hands
 * drag gestures to OnDrag, and each drag distance adds to a power value that fills the anger and
 * power bars. SetState stamps lastTime with real time, which drives the prompt timeout, the start
 * delay and the particle simulation. The statics are shared with other HUD classes. SetDestroy
 * reports the result and removes the overlay.
 */
using PackTool;
using System.Collections;
using UnityEngine;

#region QTE界面
public class HUDQteScreen : MonoBehaviour
{
    /// <summary>
    /// Swipe trail effect, assigned only once the pooled fx prefab finishes loading, so code that
    /// uses it checks it for null first.
    /// </summary>
    ParticleSystem particle;
    TrailRenderer trail;
    public HUDQteAnger anger;
    public HUDQtePower power;
    public GameObject arrawObj;
    public GameObject qteTipsBtnObj;
    UIButton qteTipsBtn;
    public UIPanel fxPanel;
    public UIPanel fxPanel_3;
    public UIPanel fxPanel_2;
    public UIPanel fxPanel_1;
    public UIPanel m_handRootPanel;

    /// <summary>
    /// True between a drag's Started and Ended phases; Update uses it to decide whether the trail
    /// follows the finger.
    /// </summary>
    public static bool isTouching = false;
    /// <summary>
    /// Defaults used until Awake reads the battle config.
    /// </summary>
    public static float powerMax = 4, powerMin = 1, powerInterval = 0.02f;
    public static float minDistance = 30;
    public static float inputTime = 3;

    /// <summary>
    /// Accumulated drag power, reset on every enable.
    /// </summary>
    public static float qteInputPower;  //input change
    public static float autoGoldPercent;
    /// <summary>
    /// Power turned into the integer score that feeds the bars and the reported record.
    /// </summary>
    public static int qteByinput;

    float m_timeRecord = 0;

    /// <summary>
    /// Real-time stamp written by SetState, and in Playing also advanced every frame by Update for
    /// particle stepping.
    /// </summary>
    double lastTime = 0;
    /// <summary>
    /// Real time when the last drag ended, used to hide the trail 0.2 s later.
    /// </summary>
    float dieTime = 0;

    GameObject m_tipsEffectObject;

    public enum QteUIState
    {
        Tips = 0,
        Start = 1,
        Playing = 2,
        End = 3,
    }
    QteUIState m_state;

    BaseRole m_qteEnemy;

    /// <summary>
    /// 设置状态
    /// </summary>
    /// <param name="state"></param>
    void SetState(QteUIState state)
    {
        m_state = state;

        // Real time is used so that the timeouts still run while the game's time scale is slowed
        // or paused.
        lastTime = Time.realtimeSinceStartup;
    }

    void Awake()
    {
        UIWidget root = GetComponent<UIWidget>();
        root.SetAnchor(MainThread.instance.nguiManager.gameObject);

        qteTipsBtn = qteTipsBtnObj.GetComponent<UIButton>();
        // The prompt button starts the QTE; StartQte itself ignores clicks outside the Tips state.
        EventDelegate.Add(qteTipsBtn.onClick, StartQte);

        ObjectPool.LoadPrefab("fx_qte_huadong", LoadHuadongFxEnd);

        if (MainThread.instance == null)
        {
            return;
        }
        // These statics keep the values from the config for every later instance.
        powerMax = ConfigBattleLocal.instance.QtePowerMax;
        powerMin = ConfigBattleLocal.instance.QtePowerMin;
        powerInterval = ConfigBattleLocal.instance.QtePowerInterval;
        minDistance = ConfigBattleLocal.instance.QteMinDistance;
        inputTime = ConfigBattleLocal.instance.QteInputTime;
    }
    void LoadTipsEffectEnd(GameObject go, object para)
    {
        if (go == null)
        {
            return;
        }
        m_tipsEffectObject = go;
        // Adds ParticleIgnoreTimeScale if it is not already on the effect, so the tips effect
        // still animates when the game's time scale is changed.
        ParticleIgnoreTimeScale pits = go.GetComponent<ParticleIgnoreTimeScale>();
        if (pits == null)
        {
            go.AddComponent<ParticleIgnoreTimeScale>();
        }
        if (m_handRootPanel != null)
        {
            go.transform.parent = m_handRootPanel.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            UIHelper.SetUIEffectQueue(m_handRootPanel, go);
        }

    }
    void LoadTipsHandEnd(GameObject go, object para)
    {
        if (go == null)
        {
            return;
        }
        if (m_handRootPanel != null)
        {
            go.transform.parent = m_handRootPanel.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            UIHelper.SetUIEffectQueue(m_handRootPanel, go);
        }

    }
    void LoadHuadongFxEnd(GameObject go, object para)
    {
        if (go == null)
        {
            return;
        }
        if (fxPanel == null)
        {
            return;
        }
        go.transform.parent = fxPanel.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        UIHelper.SetUIEffectQueue(fxPanel, go, 1);

        ParticleIgnoreTimeScale pits = go.GetComponent<ParticleIgnoreTimeScale>();
        if (pits == null)
        {
            go.AddComponent<ParticleIgnoreTimeScale>();
        }
        particle = go.GetComponent<ParticleSystem>();
        // A very short lifetime with a very high speed makes the particles act as a thin trail
        // behind the finger; the effect stays hidden until a drag starts.
        particle.startLifetime = 0.1f;
        particle.startSpeed = 10000;
        particle.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        // Each time the overlay is enabled it starts from zero power and the Tips state.
        qteInputPower = 0;
        autoGoldPercent = 0;
        SetPowerPercent(0);
        SetState(QteUIState.Tips);

    }

    void CloseGuideTips()
    {
        // Removes the guide talk shown in guided mode only when one is present.
        if (MainThread.instance.roomManager.isYinDaoType && HUDBigSpirit.s_curHudBigSprite != null)
        {
            HUDBigSpirit.s_curHudBigSprite.Del();
        }
    }

    /// <summary>
    /// 播放Qte提示
    /// </summary>
    public void PlayQteTips(BaseRole role)
    {
        m_qteEnemy = role;
        SetState(QteUIState.Tips); 
        TalkTable.TalkInfo talkInfo;
        var list = new System.Collections.Generic.List<HUDRoot.HUDLayer>();
        list.Add(HUDRoot.HUDLayer.bubble);
        // Only talk bubbles are hidden while the QTE is shown; Update's timeout restores all HUD
        // layers through ClearHide.
        HUDRoot.HideHUD2(list);
        SndManage.PlayQteBg();
        qteTipsBtnObj.SetActive(true);
        ObjectPool.LoadPrefab("fx_ui_qte", LoadTipsEffectEnd);
        ObjectPool.LoadPrefab("Fx_Ui_xinshouzhiyin", LoadTipsHandEnd);
        if (MainThread.instance.roomManager.isYinDaoType)
        {
            talkInfo = TalkTable.Get("1400008");
            if (talkInfo == null)
            {
                Debuger.LogError("没有该对话内容id: 1400008");
            }
            else
            {
                HudManager.ShowBigSpiritTalk(talkInfo);
            }
        }
        // The bars and arrow stay hidden until StartPlaying shows them.
        SetAngerProwerObjectsActive(false);
        if (AutoPlayManage.instance.m_isTestRobot)
        {
            // Restarting the coroutine stops a second prompt from starting a second auto-start.
            StopCoroutine("AutoStartQte");
            StartCoroutine("AutoStartQte");
        }

    }

    IEnumerator AutoStartQte()
    {
        // Waits 1.5 s of real time after the Tips state begins, longer than StartQte's 0.5 s
        // guard.
        while (Time.realtimeSinceStartup < lastTime+1.5)
        {
            yield return 1;
        }
        StartQte();
    }

    /// <summary>
    /// 准备开始
    /// </summary>
    public void StartPlaying()
    {
        // Resets the threshold tracker so that the 33/66/100 effects can play again.
        oldPer = 0;
        SetAngerProwerObjectsActive(true);
        SetState(QteUIState.Playing);

        // The sound either waits sndDelayTime seconds in a coroutine or plays at once when no
        // delay is set.
        if(m_qteEnemy.m_qtetrigger.m_qteInfo.sndDelayTime>0)
        {
            StartCoroutine("PlayQteSound02", m_qteEnemy.m_qtetrigger.m_qteInfo.sndDelayTime);
        } else
        {
            SndManage.PlayEffectSnd(m_qteEnemy.m_qtetrigger.m_qteInfo.snd02,Vector3.zero);
        }

        // SetDestroy closes this same game mask.
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
        //手指滑动
        HUDRoot.dragRecognizer.EventMessageTarget = gameObject;
    }

    IEnumerator PlayQteSound02(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        SndManage.PlayEffectSnd(m_qteEnemy.m_qtetrigger.m_qteInfo.snd02, Vector3.zero);
    }

    void SetAngerProwerObjectsActive(bool active)
    {
        if(arrawObj != null)
            arrawObj.SetActive(active);
        if(anger != null)
            anger.gameObject.SetActive(active);
        if(power != null)
            power.gameObject.SetActive(active);
    }

    void StartQte()
    {
        if (m_state != QteUIState.Tips)
        {
            return;
        }
        // Ignores taps within 0.5 s of entering Tips, so a tap made before the prompt appears does
        // not start the QTE.
        if(Time.realtimeSinceStartup < lastTime + 0.5)
        {
            return;
        }
        qteTipsBtnObj.SetActive(false);
        CloseGuideTips();
        SetState(QteUIState.Start);
        SndManage.PlayUISnd(SndManage.UISndType.ui_qte);
        // GetRand picks the prefab file, and the enemy's modId goes along as the load parameter.
        string fileName = m_qteEnemy.m_qtetrigger.m_qteInfo.GetRand();
        LoadRoleQtePrefab(fileName, m_qteEnemy.prototype.modId);
        
    }

    void LoadRoleQtePrefab(string qteName, string modelName)
    {
        PrefabLoad.Load(qteName, LoadRoleQtePrefabAsyn, modelName);
    }

    void LoadRoleQtePrefabAsyn(GameObject obj, object p)
    {
        //创建资源
        GameObject roleObj = Instantiate(obj) as GameObject;
        // The loaded asset goes back to PrefabLoad and the copy is kept, parked at 10000 on every
        // axis.
        PrefabLoad.Destroy(obj);
        roleObj.transform.position = new Vector3(10000f, 10000f, 10000f);
        roleObj.transform.rotation = Quaternion.identity;
        // The model id handed through PrefabLoad.Load.
        string name = p as string;

       
        //创建脚本
        USC_Init ui = roleObj.GetComponent<USC_Init>();
        //播放动画
        if (m_qteEnemy == null || !MainThread.instance.roleManager.battlePlayer.afterCreateAndAlive)
        {
            ObjectPool.Destroy(roleObj);
            return;
        }
        SndManage.PlayEffectSnd(m_qteEnemy.m_qtetrigger.m_qteInfo.snd01, Vector3.zero);
        ui.ChangeEnemyAndPlay(name);
    }

    public void OnDrag(DragGesture gesture)
    {
        // Drags are ignored in every state but Playing, so gestures before StartPlaying add no
        // power.
        if (m_state != QteUIState.Playing)
        {
            return;
        }
        switch (gesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                //当开始滑动的时候
                startPos = gesture.DeltaMove;
                if (particle != null)
                {
                    particle.gameObject.SetActive(true);
                }
                isTouching = true;
                HUDQtePower.isdraging = true;
                break;
            case ContinuousGesturePhase.Updated:
                //顺滑期间
                if (particle != null)
                {
                    if (particle.gameObject.activeSelf == false)
                    {
                        particle.gameObject.SetActive(true);
                    }
                }
                AddValue(gesture.DeltaMove);
                curPos = gesture.Position;
                break;
            case ContinuousGesturePhase.Ended:
                //滑动结束
                AddValue(gesture.DeltaMove);
                isTouching = false;
                dieTime = Time.realtimeSinceStartup;
                break;
        }
    }

    void AddValue(Vector2 v2)
    {
        float distance = v2.magnitude;
        // Power grows in proportion to the length of the drag. With the defaults, a 60-unit move
        // adds 60 / 30 * 0.02 = 0.04.
        qteInputPower += distance / minDistance * powerInterval;
        SetPowerPercent(qteInputPower);
        startPos = v2;
    }
    int oldPer;
    void SetPowerPercent(float powerValue)
    {
        // Percent of powerMax, capped at 100, then scaled by (powerMax - powerMin). With the
        // defaults, power 0.04 gives 1% and then qteByinput 1 * 3 = 3.
        float percent = powerValue * 100 / powerMax;
        if (percent > 100f)
        {
            percent = 100f;
        }
        qteByinput = (int)(percent * (powerMax - powerMin));
        // Crossing a threshold plays its bar effect. The else-if chain plays at most one effect
        // per call, even when one update crosses several thresholds.
        if(oldPer < 33 && qteByinput>= 33)
        {
            UIHelper.ShowUIEffect(fxPanel_1, "fx_ui_qte_nengliangtiao_1");
        } else if(oldPer < 66 && qteByinput >= 66)
        {
            UIHelper.ShowUIEffect(fxPanel_2, "fx_ui_qte_nengliangtiao_2");
        } else if(oldPer < 100 && qteByinput >= 100)
        {
            UIHelper.ShowUIEffect(fxPanel_3, "fx_ui_qte_nengliangtiao_3");
        }
        oldPer = qteByinput;

        anger.SetAnger(qteByinput);
        power.SetPower(qteByinput);
    }

    /// <summary>
    /// 直接结束
    /// </summary>
    public void SetDisactive()
    {
        qteTipsBtnObj.SetActive(false);
        arrawObj.SetActive(false);
        anger.gameObject.SetActive(false);
        power.gameObject.SetActive(false);
        if (particle != null)
        {
            particle.gameObject.SetActive(false);
        }
        SetState(QteUIState.End);
        UIHelper.PlayerEffect(gameObject, "fx_shanguang_qte");
    }

    /// <summary>
    /// 设置销毁
    /// </summary>
    public void SetDestroy()
    {
        // A result is reported only when the player tapped past the prompt; a timeout in Tips
        // reports nothing.
        if (m_state != QteUIState.Tips)
        {
            SendQteRewardRequire();
        }
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
        AssetsUnLoadLite.Destroy(gameObject);
    }

    /// <summary>
    /// 上报QTE结果
    /// </summary>
    void SendQteRewardRequire()
    {
        // record is the rounded autoGoldPercent percentage plus qteByinput, capped at 100; a zero
        // record is not sent.
        int record = FloatToInt() + qteByinput;
        if (record == 0)
        {
            return;
        }
        if (record > 100)
        {
            record = 100;
        }
        NGUIManager.instance.levelAgent.SetQteRecord(record);
    }

    int FloatToInt()
    {
        // A value of 0.006 becomes round(0.6) = 1.
        float temp = autoGoldPercent * 100;
        int percent = Mathf.RoundToInt(temp);

        return percent;
    }

    void AutoAddGoldPercent()
    {
        autoGoldPercent += 0.006f;
        tempInt++;
    }
    int tempInt = 0;
    void Update()
    {
        switch (m_state)
        {
            case QteUIState.Tips:
                // The prompt waits 3 s, or 6 s in guided mode, before timing out.
                float playTime = 3f;
                if (MainThread.instance.roomManager.isYinDaoType)
                {
                    playTime += 3f;
                }
                if (Time.realtimeSinceStartup > lastTime + playTime)
                {
                    SetDestroy();
                    HUDRoot.ClearHide();
                    SndManage.StopQteBg();
                    CloseGuideTips();
                    if (m_qteEnemy != null && m_qteEnemy.afterCreateAndAlive)
                    {
                        // On timeout the enemy still dies: its NoDamage buff type is set with 0,
                        // and it then takes damage of hp + 1 from the battle player.
                        m_qteEnemy.buffAgent.SetBuffType(BuffBaseAgent.Type.NoDamage, 0);
                        Damage damageQte = new Damage(MainThread.instance.roleManager.battlePlayer, m_qteEnemy.hp + 1, true, false);

                        m_qteEnemy.GotoDead(damageQte, false);
                    }
                }
                break;
            case QteUIState.Playing:
                if (particle != null)
                {
                    // Steps the trail by the real time since the last frame, so that it keeps
                    // animating under a changed time scale; a time scale of 0 freezes it.
                    if (Time.timeScale != 0f)
                    {
                        particle.Simulate((Time.realtimeSinceStartup - (float)lastTime), true, false);
                        lastTime = Time.realtimeSinceStartup;
                    }
                    if (isTouching)
                    {
                        // Turns screen pixels into coordinates centred on the screen, scaled by
                        // the UI root's pixel adjustment. On a 1280x720 screen with adjustment 1,
                        // a touch at (1000, 500) becomes (360, 140).
                        float pixelSizeAdjustment = UIRoot.list.Count == 0 ? 1f : UIRoot.list[0].pixelSizeAdjustment;
                        float halfWidth = ((float)Screen.width) * 0.5f;
                        float halfHeight = ((float)Screen.height) * 0.5f;
                        float localX = (curPos.x - halfWidth) * pixelSizeAdjustment;
                        float localY = (curPos.y - halfHeight) * pixelSizeAdjustment;
                        particle.transform.localPosition = new Vector3(localX, localY, 0f);
                    }
                    else if ((Time.realtimeSinceStartup - dieTime) > 0.2f)
                    {
                        particle.gameObject.SetActive(false);
                    }
                }
                break;
            case QteUIState.End:
                break;
            default:
                break;
        }
    }

    Vector2 startPos = new Vector2();
    Vector2 curPos = new Vector2();
}
#endregion
