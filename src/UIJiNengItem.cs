/*
 * One skill button in the battle skill bar. Init binds the slot id and skill id and wires the
 * click handlers on first use. SetState drives visibility, the grey locked look, the cooldown mask
 * and the guide effect. PlayCD and KeepOnCD start the UIGameCD timer, and OnFinishCD plays a ready
 * effect. A click runs UseJn, which forwards the slot id to UISkillManage.PlaySkill unless a guard
 * blocks it. SetEffect plays the learn-skill sequence: an effect flies along a Bezier curve from
 * the player to this button, then the item is enabled and a callback runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIJiNengItem : MonoBehaviour
{

    /// <summary>
    /// While true, UseJn ignores clicks; Init resets it.
    /// </summary>
    public bool isTexiao = false;
    public UIButton useJiNeng;
    public UIButton lockBtn;
    public UIGameCD controlCD;
    public UIClipSprite icon;
    public GameObject CD;
    public GameObject m_bg;
    public UIPanel uiEffectPanel;
    public UIPanel uiEffectBack;
    public GameObject lockFlag;

    //遍历用
    public int m_depth = 0;

    int id;
    string skillId;

    /// <summary>
    /// Init adds click handlers only while this is still uninit, which lasts until the first
    /// SetState call.
    /// </summary>
    public State state = State.uninit;


    public enum State
    {
        uninit = 0,
        enable = 1,
        disable = 2,
        lockable = 3,
        hide = 4,
        mask = 5,
        zhiyin = 6
    }

    //是否为魔神的技能,用来处理上次
    //魔神的技能不能被打断，释放途中的技能是不能处理的，这时注册这个对象
    bool isMagic = false;

    /// <summary>
    /// Render depth for the effect played when a cooldown finishes.
    /// </summary>
    public int ffDepth;


    /// <summary>
    /// 初始化技能设置
    /// </summary>
    /// <param name="id"></param>
    /// <param name="icon"></param>
    /// <param name="skillId">skillId用于判定技能是用普通技能还是学习技能，用于判定是否可以开启技能
    /// 现在是技能等级低于20才能显示开启，不再根据角色等级+技能id来判定。</param>
    public void Init(int id, string icon, string skillId = "")
    {
        isTexiao = false;
        this.id = id;
        this.skillId = skillId;

        #region 调整“？”的位置，原因锁按钮图片的”？“有一定的偏移向左，而且按钮的碰撞框大小和图片大小不一致
        BoxCollider boxCollider = useJiNeng.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            BoxCollider tempCollider = lockFlag.GetComponent<BoxCollider>();
            if (tempCollider != null)
            {
                tempCollider.size = boxCollider.size;
            }

        }
        #endregion
        if (state == State.uninit)
        {
            useJiNeng.onClick.Add(new EventDelegate(UseJn));
            // Slot 6 is the normal-attack button: it also reacts to press-state changes and hides
            // its background.
            if (id == 6)
            {
                useJiNeng.onChangeState.Add(new EventDelegate(OnNormalAttack));
            }
        }

        if (id == 6 && m_bg != null)
        {
            m_bg.SetActive(false);
        }

        // In slot 4 the lock flag works as a button, so its clicks can reach OnLockEvent; a
        // UIButton is added if the prefab has none.
        if (this.id == 4)
        {
            lockBtn = lockFlag.GetComponent<UIButton>();
            if (lockBtn == null)
            {
                lockBtn = lockFlag.AddComponent<UIButton>();
            }
        }


        if (!string.IsNullOrEmpty(icon))
        {
            UIHelper.SetUISpriteTexture(this.icon, icon);
        }

    }

    public void SetState(State st)
    {
        // Each state change first shows a full CD mask and resets the timer with an empty
        // callback, so any running cooldown is dropped before the new state applies.
        CD.SetActive(true);
        CD.GetComponent<UISprite>().fillAmount = 1;
        controlCD.setTime(0, 0, null, false);
        state = st;
        if (state == State.enable)
        {
            icon.ReplaceShader = null;
            CD.SetActive(false);
            lockFlag.SetActive(false);
            gameObject.SetActive(true);
        }
        else if (state == State.disable || state == State.mask)
        {
            CD.SetActive(true);
            lockFlag.SetActive(false);
            gameObject.SetActive(true);
        }
        else if (state == State.lockable)
        {
            icon.ReplaceShader = Shader.Find("Unlit/Transparent Colored Gray");
            CD.SetActive(false);
            lockFlag.SetActive(true);
            // With a skill id, the label under the lock shows the required level. Example: a limit
            // of 20 shows "20级可学". The value -1, which guide rooms always get, clears the label.
            if (skillId != String.Empty)
            {
                if (lockFlag.transform.FindChild("X") == null)
                {
                    Debuger.LogError("技能图标设置找不到对象 \"X\" ");
                }
                else
                {
                    int limitLvl;
                    if (MainThread.instance.roomManager.isYinDaoType)
                    {
                        limitLvl = -1;
                    }
                    else
                    {
                        limitLvl = SkillLevelEventPrototypeNew.GetLimitLevel(skillId, (int)PropertyUniqueType.SkillLevel);
                    }


                    if (limitLvl == -1)
                    {
                        lockFlag.transform.FindChild("X").GetComponent<UILabel>().text = string.Empty;
                    }
                    else
                    {
                        lockFlag.transform.FindChild("X").GetComponent<UILabel>().text = StrUtil.GetStr("{0}级可学", limitLvl);
                    }
                }
            }
            else
            {
                Transform tempX = lockFlag.transform.FindChild("X");
                if (tempX != null)
                {
                    tempX.GetComponent<UILabel>().text = string.Empty;
                }
            }

            if (lockBtn != null)
            {
                EventDelegate.Add(lockBtn.onClick, OnLockEvent);
            }
            gameObject.SetActive(true);
        }
        else if (state == State.hide)
        {
            CD.SetActive(false);
            lockFlag.SetActive(false);
            gameObject.SetActive(false);
        }
        else if (state == State.zhiyin)
        {
            CD.SetActive(false);
            PlayEffects("Fx_Ui_jinengzhiyin", m_depth);
        }
    }

    /// <summary>
    /// A cdNeed of 0 leaves the button ready; a cd of 0 falls back to cdNeed, so PlayCD(8) sets the
    /// timer to (8, 8).
    /// </summary>
    public void PlayCD(float cdNeed, float cd = 0)
    {
        SetState(State.enable);
        if (cdNeed == 0)
        {
            return;
        }
        CD.SetActive(true);
        if (cd == 0)
        {
            cd = cdNeed;
        }

        controlCD.setTime(cdNeed, cd, OnFinishCD, true);
    }
    /// <summary>
    /// Unlike PlayCD, this always starts the timer, even for a time of 0.
    /// </summary>
    public void KeepOnCD(float time, float maxTime)
    {
        SetState(State.enable);
        controlCD.setTime(time, maxTime, OnFinishCD, true);
    }
    public void OnFinishCD(bool debug)
    {
        CD.SetActive(false);
        CD.GetComponent<UISprite>().fillAmount = 1;
        PlayEffects("fx_ui_jinengcd", ffDepth);
    }

    public void PlayEffect(string effectName)
    {
        ClearEffect();

        uiEffectPanel.gameObject.SetActive(true);
        UIHelper.ShowUIEffect(uiEffectPanel, effectName);
    }

    /// <summary>
    /// The spawned effect is stored in effectObj through the callback so that LateUpdate and UseJn
    /// can find it.
    /// </summary>
    public void PlayEffects(string effectName, int depth = 1)
    {
        ClearEffect();

        uiEffectPanel.gameObject.SetActive(true);
        UIHelper.PlayerEffect(uiEffectPanel.gameObject, effectName, depth, (GameObject go) => { effectObj = go; }, null);
    }
    /// <summary>
    /// Children with FxDelayDestroyManage fade out through DestroyDelay and the rest are destroyed.
    /// Object.Destroy acts at the end of the frame, so childCount stays stable while this loop
    /// runs.
    /// </summary>
    public void ClearEffect()
    {
        for (int i = 0; i < uiEffectPanel.transform.childCount; i++)
        {
            GameObject go = uiEffectPanel.transform.GetChild(i).gameObject;
            FxDelayDestroyManage fx = go.GetComponent<FxDelayDestroyManage>();
            if (fx == null)
            {
                GameObject.Destroy(go);
            }
            else
            {
                fx.DestroyDelay();
            }
        }
    }

    public void PlayEffectBack(string effectName)
    {
        ClearEffectBack();

        uiEffectBack.gameObject.SetActive(true);
        UIHelper.ShowUIEffect(uiEffectBack, effectName);
    }
    /// <summary>
    /// Removes every back-layer effect whose object name starts with fx.
    /// </summary>
    public void DestroyEffectBack(string fx)
    {
        for (int i = 0; i < uiEffectBack.transform.childCount; i++)
        {
            GameObject go = uiEffectBack.transform.GetChild(i).gameObject;
            if (go.name.StartsWith(fx))
            {
                GameObject.Destroy(go);
            }
        }
    }
    public void ClearEffectBack()
    {
        for (int i = 0; i < uiEffectBack.transform.childCount; i++)
        {
            GameObject.Destroy(uiEffectBack.transform.GetChild(i).gameObject);
        }
    }

    GameObject effectObj;
    /// <summary>
    /// The guide effect is hidden while a plot plays in battle and shown again afterwards; the
    /// activeSelf checks avoid setting it again every frame.
    /// </summary>
    void LateUpdate()
    {
        if (state == State.zhiyin)
        {
            if (PlotManager.IsPlaying && LevelLogicManage.instance.IsBattleState())
            {
                if(effectObj != null && effectObj.activeSelf)
                    effectObj.SetActive(false);
            }
            else
            {
                if (effectObj != null && !effectObj.activeSelf)
                    effectObj.SetActive(true);
            }
        }
    }

    public void SetIsMagic(bool isMagic)
    {
        this.isMagic = isMagic;
    }

    /// <summary>
    /// The pressed icon returns to scale 1 and other states enlarge it to 1.05.
    /// </summary>
    void OnNormalAttack()
    {
        RoleInputJoyStick.AttackUIChangeState();
        UIButton curState = UIButton.curSetState;
        if (curState.state == UIButtonColor.State.Pressed)
        {
            icon.transform.localScale = Vector3.one;
        }
        else
        {
            icon.transform.localScale = Vector3.one * 1.05f;
        }
    }

    void OnLockEvent()
    {
        if (state == State.lockable && id == 4)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("battle_1"));
        }
    }

    /// <summary>
    /// Guards run in order: disabled or hidden state, the busy effect flag, then isMagic. The guide
    /// effect is destroyed before the isMagic check, so a blocked click still removes it.
    /// </summary>
    void UseJn()
    {
        if (state == State.disable || state == State.hide)
        {
            return;
        }

        if (isTexiao)
            return;

        if (state == State.zhiyin && effectObj != null)
        {
            GameObject.Destroy(effectObj);
            effectObj = null;
        }

        if (isMagic)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("zhandou_1"));
            return;
        }
        else
        {
            UISkillManage.PlaySkill(id);
        }

        // After a cast, the pending effects on this item are cleared when the shared skill panel
        // in mode 0 is flagged, and the flag is reset so that this runs once.
        if (UIGameJiNeng.panelType == 0 && MainThread.instance.nguiManager.battleAgent.GLPanel.jineng.isTeXiao)
        {
            ClearEffect();
            ClearEffectBack();
            MainThread.instance.nguiManager.battleAgent.GLPanel.jineng.isTeXiao = false;
        }

    }


    System.Action funEnd;
    #region 学习技能特效
    /// <summary>
    /// The item is locked first. Without a battle player it stays locked and funEnd is never
    /// called.
    /// </summary>
    public void SetEffect(System.Action funEnd = null)
    {
        BaseRole me = MainThread.instance.roleManager.battlePlayer;
        this.funEnd = funEnd;
        SetState(UIJiNengItem.State.lockable);
        if (me == null)
        {
            return;
        }
        Vector3 uiPos = UIHelper.WorldToUI(me.transform.position);
        // z is -1 so the flying effect sits in front of the UI plane.
        uiPos.z = -1;
        UIHelper.CreateUIEff(uiEffectPanel, "xuzhang_kaiqijineng_tw", Vector3.one, uiPos, true, ShowEffectAni);
    }
    void ShowEffectAni(GameObject go)
    {
        StartCoroutine(ShowEffectAniCo(go));

    }
    IEnumerator ShowEffectAniCo(GameObject go)
    {
        // Waits one frame before reading go's position.
        yield return 0;
        float maxEffectTime = 0.75f;
        float fEffectTime = 0;

        //Bezier曲线的起点,由go控制,并按照曲线方向播放特效
        Vector3 p0 = go.transform.position;
        //Bezier曲线的终点
        Vector3 p2 = transform.position;
        Vector3 dirV = p2 - p0;
        // The control point lies 30% of the way along the path and is pushed sideways by half the
        // path length on a random side. Example: from (0,0,0) to (10,0,0), p1 is (3,5,0) or
        // (3,-5,0).
        Vector3 p1 = p0 + dirV * 0.3f;
        int centerPYSign = UnityEngine.Random.Range(0, 2);
        if (centerPYSign == 0)
        {
            p1 = p1 + 0.5f * Vector3.Cross(dirV, Vector3.forward);
        }
        else
        {
            p1 = p1 - 0.5f * Vector3.Cross(dirV, Vector3.forward);
        }


        // The flight lasts about 0.75 s. Because the limit is checked before the step, the last
        // step can push t slightly above 1.
        while (fEffectTime <= maxEffectTime)
        {
            fEffectTime += Time.deltaTime;
            float t = fEffectTime / maxEffectTime;
            float t1 = 1 - t;

            go.transform.position = p0 * t1 * t1 + p1 * 2 * t1 * t + p2 * t * t;
            yield return 0;
        }

        // On arrival the unlock effect plays and the button becomes usable before funEnd runs.
        PlayEffect("xuzhang_kaiqijineng_ui");
        SetState(UIJiNengItem.State.enable);
        if (funEnd != null)
        {
            funEnd();
        }

    }

    #endregion
}
