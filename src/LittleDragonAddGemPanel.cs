/*
 * Runs the gem-paid buff step. SetUp resets the buttons and labels and wires the gem, cancel and
 * fight buttons. A gem click checks the balance, sets the manager's flags and sends the request.
 * The agent's reply reaches ToUpdateRecive through the callback registered in OnEnable, which runs
 * a count-up, effects and the Title label flight before refreshing both labels. Meanwhile the
 * battle roles' materials animate a "_Strength" value through OnChangeMaterail. That method keeps
 * its timers in two fields that SetUp resets.
 */
using System.Collections;
using System.Collections.Generic;
using PackTool;
using UnityEngine;

public class LittleDragonAddGemPanel : MonoBehaviour
{
    public UIButton gem_button;
    public UIButton cancle_button;
    public UIButton m_to_fight_btn;
    public UILabel gem_add_label;

    public UILabel gold_add_label;

    /// <summary>
    /// Progress bar restarted from the beginning on each successful gem purchase.
    /// </summary>
    public UITweenExProgress m_tiao;
    public GameObject gem_upallow_go;
    public GameObject m_del_lable;

    [Pack]
    public GameObject pre_role_effect;

    public GameObject pre_titile_effct;

    public GameObject pre_tiao_effect;
    public GameObject light_go;
    public GameObject tiao_one;
    public GameObject tiao_two;

    UILittleDragonPanel main_panel;
    public Transform tween_begin_pos;
    public Transform tween_target_pos;

    int gem_add_buff_begin = 100;
    int gem_add_buff_end = 150;

    public UITweenExNum gem_add_buff_tween;
    public TweenPosition gem_add_tween;

    float need_gold;
    float need_gem;

    public UIRoleMods m_mods;
    public UIItemEx m_pre_go;

    [HideInInspector]
    public bool isFromDragon = false;

    /// <summary>
    /// Length of Title's fly-and-shrink tweens; Title waits 0.6 s, this plus 0.1, before hiding the
    /// label.
    /// </summary>
    float upallow_duration = 0.5f;

    /// <summary>
    /// ClearPreDate treats the first three entries as one group (isShowQian) and the rest as
    /// another (isShowHou).
    /// </summary>
    public List<GameObject> m_list_pref;

    Vector3 beginPosition = new Vector3(-260, 162.7f, 0);

    /// <summary>
    /// Timers for the material curve in OnChangeMaterail; every material passed through
    /// ChangeMaterialNew advances these same two fields, and SetUp puts them back to 0.1 and 6.
    /// </summary>
    float timeChang = 0.1f;
    float timeChangTwo = 6f;

    /// <summary>
    /// SetBtnState runs before IsAddShowPanel, so the default button layout is in place before the
    /// flag checks adjust it; both preview groups start hidden and the timers restart for this
    /// opening.
    /// </summary>
    public void SetUp(UILittleDragonPanel main_panel)
    {
        this.main_panel = main_panel;
        SetBtnState();
        need_gem = UILittleDragonCfg.GetAddBuffValue(UILittleDragonCfg.kgem_buff_cost);

        gem_add_label.text = string.Format("{0}%", UILittleDragonManager.Instance.gem_add_buff_value);
        gold_add_label.text = string.Format("{0}%", UILittleDragonManager.Instance.gold_add_buff_value);
        IsAddShowPanel();

        cancle_button.onClick.Clear();
        cancle_button.onClick.Add(new EventDelegate(ToMainPanel));

        gem_button.onClick.Clear();
        gem_button.onClick.Add(new EventDelegate(AddBuffWithGem));

        m_to_fight_btn.onClick.Clear();
        m_to_fight_btn.onClick.Add(new EventDelegate(ToFight));

        ClearPreDate(false, false);

        timeChang = 0.1f;
        timeChangTwo = 6f;
        m_pre_go.SetState(0, true, true);

        ShowRole();
    }

    /// <summary>
    /// Shares the agent's single callback field with the add-buff panel: the last panel enabled
    /// receives the reply, and disabling either panel clears the field.
    /// </summary>
    void OnEnable()
    {
        MainThread.instance.nguiManager.littleDragonAgent.reCallUpDragonEnter = ToUpdateRecive;
    }
    void OnDisable()
    {
        MainThread.instance.nguiManager.littleDragonAgent.reCallUpDragonEnter = null;
    }

    void ShowMode()
    {
        m_mods.ShowAndFresh(false);
    }
    /// <summary>
    /// Plays the model animation once and, 3 s later, clears the adding flag; the stop-tween step
    /// called here has an empty body in this class.
    /// </summary>
    void StopAddGoldBuffClick()
    {
        m_mods.PlayAni("xiuxian_xiugai", WrapMode.Once);
        MoveAndStopGoldBuffTween();
        StartCoroutine(DelayAndGo());
    }
    IEnumerator DelayAndGo()
    {
        yield return new WaitForSeconds(3f);
        StopGoldAdd();
    }

    void MoveAndStopGoldBuffTween()
    {

    }

    public void RefreshButtons()
    {

    }

    void StopGoldAdd()
    {
        UILittleDragonManager.Instance.is_adding_buff_state = false;
    }
    void StopGemAdd()
    {
        StartCoroutine(DelayStopGemAdd());
    }
    IEnumerator DelayStopGemAdd()
    {
        yield return new WaitForSeconds(1f);

        UILittleDragonManager.Instance.is_adding_buff_state = false;
    }

    /// <summary>
    /// Money id 1 is compared with the configured cost. If it is short, a hint with the cost is
    /// shown and nothing else changes. Otherwise the stop layout appears and the bar restarts. The
    /// stored gem value is the configured max times 100, e.g. 0.5 becomes 50. The request is sent
    /// with arguments 1 and 0.5.
    /// </summary>
    public void AddBuffWithGem()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        if (need_gem > GameData.instance.summoner.money.GetById(1))
        {
            string str = ClientCodeMessage.GetText("little_dragonet_Gem_1", need_gem);
            MainThread.instance.nguiManager.hintPanel.ShowHint(str);
            return;
        }

        BtnStopState();
        m_tiao.ResetToBeginning();
        m_tiao.PlayForward();
        m_del_lable.gameObject.SetActive(true);
        UILittleDragonManager.Instance.is_adding_buff_state = true;
        UILittleDragonManager.Instance.gem_add_buff_value = (int)(UILittleDragonCfg.GetAddBuffValue(UILittleDragonCfg.kgem_buff_max_add) * 100);
        UILittleDragonManager.Instance.is_gem_add_buff = true;
        MainThread.instance.nguiManager.littleDragonAgent.SendAddBuff(1, 0.5f);
    }
    /// <summary>
    /// Reply handler; RefreshButtons has an empty body here, so only the EnableGemAdd sequence has
    /// an effect.
    /// </summary>
    void ToUpdateRecive()
    {
        StartCoroutine(EnableGemAdd());
        RefreshButtons();
    }
    public void UpdateLable()
    {
        gem_add_label.text = string.Format("{0}%", UILittleDragonManager.Instance.gem_add_buff_value);
        gold_add_label.text = string.Format("{0}%", UILittleDragonManager.Instance.gold_add_buff_value);
    }
    void EnableGoldAdd()
    {
    }
    /// <summary>
    /// After 1.45 s moves the label to tween_begin_pos at full size and counts it from 0 to the
    /// stored gem value over 1 s. It then starts the effects and Title and marks the gem buff as
    /// added.
    /// </summary>
    IEnumerator EnableGemAdd()
    {
        yield return new WaitForSeconds(1.45f);
        m_del_lable.gameObject.SetActive(false);
        gem_upallow_go.SetActive(true);
        gem_upallow_go.transform.position = tween_begin_pos.position;
        gem_upallow_go.transform.localScale = new Vector3(1f, 1f, 0f);
        ComLayer.SetLayerInHierarchy(gem_upallow_go, 14);
        gem_add_buff_tween.from = 0;
        gem_add_buff_tween.to = UILittleDragonManager.Instance.gem_add_buff_value;
        gem_add_buff_tween.duration = 1f;
        PlayOnceTween(gem_add_buff_tween);
        gem_add_buff_tween.enabled = true;

        EffectPlay();

        StartCoroutine(Title());
        UILittleDragonManager.Instance.m_IsAddGem = true;
    }

    /// <summary>
    /// Unlike the add-buff panel's cancel, this always goes straight to the entry panel regardless
    /// of buff flags.
    /// </summary>
    void ToMainPanel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        main_panel.OptPanel(LittleDragonOptPanelType.AddGemPanel, LittleDragonOptPanelType.EntryPanel);
    }
    /// <summary>
    /// isFromDragon chooses between returning to the entry panel and starting the battle at once.
    /// </summary>
    void CloseTwo()
    {
        if (isFromDragon == false)
        {
            main_panel.OptPanel(LittleDragonOptPanelType.AddBuffPanel, LittleDragonOptPanelType.EntryPanel);
        }
        else
        {
            main_panel.entry_panel.EnterBattle();
        }
    }

    /// <summary>
    /// Closes the whole dragon panel and clears both buff flags, so the next opening starts with
    /// neither buff marked.
    /// </summary>
    void ImplClose()
    {
        main_panel.ClosePanel();
        UILittleDragonManager.Instance.is_gold_add_buff = false;
        UILittleDragonManager.Instance.is_gem_add_buff = false;
        gameObject.SetActive(false);
    }
    void BackToNormal()
    {
    }
    public void AllAddGold()
    {
    }


    /// <summary>
    /// Preview state follows team size: 3 gives 1, and 1 first sets 1 then overrides it with 3. Any
    /// other count uses slots 3 and 4 for roles 0 and 1 with state 2.
    /// </summary>
    void ShowRole()
    {
        m_mods.gameObject.SetActive(true);
        SummonerData m_dataSummoner = GameData.instance.summoner;
        for (int i = 0; i < m_mods.mPoss.Count; i++)
        {
            m_mods.Set(i, null, true, true, false, false, true);
        }

        if (m_dataSummoner.GetBattleList().Count == 3 || m_dataSummoner.GetBattleList().Count == 1)
        {
            m_pre_go.SetState(1, true, true);
            m_mods.Set(new List<string>(m_dataSummoner.GetBattleList()), false, false);
            if (m_dataSummoner.GetBattleList().Count == 1)
            {
                m_pre_go.SetState(3, true, true);
            }

        }
        else
        {
            m_mods.Set(3, GameData.instance.summoner.GetBattleRoleDataByID(0).roleid, true, false, false, false, true);
            m_mods.Set(4, GameData.instance.summoner.GetBattleRoleDataByID(1).roleid, true, false, false, false, true);
            m_pre_go.SetState(2, true, true);
        }

    }
    IEnumerator AddBuffEffect(GameObject mainObj, GameObject effect_obj, float t)
    {
        yield return new WaitForSeconds(t);
        GameObject buff_Obj = NGUITools.AddChild(mainObj, effect_obj);
        effect_obj.SetActive(true);
    }

    IEnumerator AppearObj(GameObject obj, float t, bool isActive)
    {
        yield return new WaitForSeconds(t);
        obj.SetActive(isActive);
    }
    IEnumerator AppearBox(BoxCollider box)
    {
        yield return new WaitForSeconds(3f);
        box.enabled = true;

    }
    IEnumerator StopTween(TweenPosition tween)
    {
        yield return new WaitForSeconds(1f);
        tween.enabled = false;
    }

    /// <summary>
    /// Every call adds another effect copy under light_go and restarts the role material animation.
    /// </summary>
    void EffectPlay()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_cheer);
        GameObject go = NGUITools.AddChild(light_go.gameObject, pre_role_effect);
        pre_role_effect.SetActive(true);
        PlayRoleEffect();
        pre_tiao_effect.SetActive(true);
    }

    void IsAddShowPanel()
    {

        if (UILittleDragonManager.Instance.m_IsAdd || UILittleDragonManager.Instance.is_gold_add_buff)
        {
            AllAddGold();
            gem_upallow_go.SetActive(false);
        }
    }

    private void PlayOnceTween(UITweenExNum tweenEx)
    {
        tweenEx.ResetToBeginning();
        tweenEx.PlayForward();
    }

    public void SetBtnState()
    {
        gem_button.gameObject.SetActive(true);
        m_to_fight_btn.gameObject.SetActive(true);
        tiao_one.SetActive(true);
        tiao_two.SetActive(false);
        gem_upallow_go.SetActive(false);
        pre_tiao_effect.SetActive(false);
        m_del_lable.SetActive(false);
    }

    void BtnStopState()
    {
        tiao_one.SetActive(false);
        tiao_two.SetActive(true);
        gem_button.gameObject.SetActive(false);
    }

    void ToFight()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        m_mods.Hide();
        main_panel.entry_panel.CheckFight();
    }

    //title
    IEnumerator Title()
    {
        // Starts 1.5 s after EnableGemAdd began, about 2.95 s after the reply, so the label flies
        // only once the count-up has ended; the labels refresh after the 0.6 s flight.
        yield return new WaitForSeconds(1.5f);
        PlayRoleMan();
        TweenPosition tween = TweenPosition.Begin(gem_upallow_go, upallow_duration, tween_target_pos.position, true);
        tween.from = tween_begin_pos.position;
        tween.ResetToBeginning();
        tween.PlayForward();

        TweenScale tweenScale = TweenScale.Begin(gem_upallow_go, upallow_duration, new Vector3(0.2f, 0.2f, 0f));
        tweenScale.from = new Vector3(1f, 1f, 0f);
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
        yield return new WaitForSeconds(upallow_duration + 0.1f);
        gem_upallow_go.SetActive(false);
        pre_titile_effct.SetActive(true);
        UpdateLable();
    }
    IEnumerator ShowLable()
    {
        yield return new WaitForSeconds(2f);
    }
    /// <summary>
    /// Index 0 to 2 follow isShowQian and index 3 onward follow isShowHou; an empty list does
    /// nothing.
    /// </summary>
    void ClearPreDate(bool isShowQian, bool isShowHou)
    {
        for (int i = 0; i < m_list_pref.Count; i++)
        {
            if (i < 3)
            {
                m_list_pref[i].SetActive(isShowQian);
            }
            else
            {
                m_list_pref[i].SetActive(isShowHou);
            }
        }

    }
    #region 材质
    /// <summary>
    /// For 3 roles, shows the first group and changes materials 0 to 2. For 1 role, shows only
    /// entry 0 and changes material 0. Otherwise it changes materials 0 and 1 without touching the
    /// groups, which PlayRoleMan shows later.
    /// </summary>
    void PlayRoleEffect()
    {
        m_pre_go.SetState(0, true, true);
        SummonerData m_dataSummoner = GameData.instance.summoner;
        if (m_dataSummoner.GetBattleList().Count == 3)
        {
            ClearPreDate(true, false);
            for (int i = 0; i < 3; i++)
            {
                ChangeMaterialNew(i);
            }
        }
        else if (m_dataSummoner.GetBattleList().Count == 1)
        {
            m_list_pref[0].SetActive(true);
            ChangeMaterialNew(0);
        }
        else
        {
            ChangeMaterialNew(0);
            ChangeMaterialNew(1);
        }

    }
    /// <summary>
    /// Shows the same group as PlayRoleEffect, except that the two-role case reveals the second
    /// group.
    /// </summary>
    void PlayRoleMan()
    {
        SummonerData m_dataSummoner = GameData.instance.summoner;
        if (m_dataSummoner.GetBattleList().Count == 3)
        {
            ClearPreDate(true, false);
        }
        else if (m_dataSummoner.GetBattleList().Count == 1)
        {
            m_list_pref[0].SetActive(true);
        }
        else
        {
            ClearPreDate(false, true);
        }
    }
    string GetRoleModelId(int i)
    {
        return GameData.instance.summoner.GetBattleRoleDataByID(i).GetCurFashion();
    }
    /// <summary>
    /// Uses role i's current fashion id and hands OnChangeMaterail to the model as the per-material
    /// callback.
    /// </summary>
    void ChangeMaterialNew(int i)
    {
        EffectManage.OnChangeMaterail change = null;
        change = OnChangeMaterail;
        m_mods.ChangeMaterial(GetRoleModelId(i), change);
    }

    /// <summary>
    /// Strength follows the timer upward from 0.1 to 6, taking about 5.9 s of frame time. It then
    /// holds at 6 while the timer moves from 6 to 8. Afterwards timeChangTwo counts down from 6 and
    /// strength follows it to 2, then stays at 2. Every call returns false.
    /// </summary>
    public bool OnChangeMaterail(Material r, float timePass)
    {
        if (timeChang < 6f)
        {
            timeChang += Time.deltaTime;
            r.SetFloat("_Strength", timeChang);
        }
        else if (timeChang < 8f && timeChang >= 6f)
        {
            timeChang += Time.deltaTime;
            r.SetFloat("_Strength", 6f);
        }
        else
        {
            // From here timeChang is at least 8 and no longer changes, so only timeChangTwo moves;
            // for example, after 3 more seconds it is 3 and strength is 3.
            timeChangTwo -= Time.deltaTime;
            if (timeChangTwo < 2f)
            {
                r.SetFloat("_Strength", 2f);
            }
            else
            {
                r.SetFloat("_Strength", timeChangTwo);
            }
        }

        return false;
    }
    #endregion
}
