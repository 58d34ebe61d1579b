/*
 * Runs the gold-paid buff step of the little-dragon flow. A marker ping-pongs along a bar until
 * the player presses stop. Its position becomes a percentage, which is sent to the agent. The
 * agent's reply reaches DelayAndGo through the reCallUpDragonEnter callback registered in
 * OnEnable. That reply plays a count-up, flies the result label away, refreshes the text and hands
 * over to the gem panel. SetUp must run first, because later steps use main_panel. Progress is
 * shared with the rest of the flow through flags on UILittleDragonManager.Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PackTool;

public class LittleDragonAddBuffPanel : MonoBehaviour
{
    public UIButton gold_button;
    public UIButton gem_button;
    public UIButton cancle_button;
    public UIButton m_touchClose;
    public UILabel gold_add_label;
    public UILabel gem_add_label;
    public GameObject gold_add_root_go;
    public GameObject gem_add_root_go;
    public GameObject add_button_root_go;
    public GameObject gold_add_buff_tip_go;
    public GameObject gold_add_hit;
    public GameObject gold_add_buff_stop;

    public GameObject gold_add_buff_Add_Lable;
    public GameObject gem_upallow_go;

    [Pack]
    public GameObject pre_role_effect;

    public GameObject pre_titile_effct;

    public GameObject pre_tiao_effct;
    public GameObject light_go;
    public GameObject dian_go;
    public GameObject m_del_lable;

    /// <summary>
    /// Duration of the fly-and-shrink tweens in StopGoldAdd; the coroutine waits this plus 0.1,
    /// i.e. 0.6 s, before moving on.
    /// </summary>
    float tween_time = 0.5f;
    UILittleDragonPanel main_panel;

    int gem_add_buff_begin = 100;
    int gem_add_buff_end = 150;

    public UITweenExNum gem_add_buff_tween;

    public TweenPosition gem_add_tween;

    public UITweenExNum gold_add_buff_tweenEX;
    public TweenPosition gold_add_buff_tween;

    /// <summary>
    /// Ends of the ping-pong marker path; MoveAndStopGoldBuffTween treats the end x (260) as the
    /// half-width of a path centred on 0.
    /// </summary>
    Vector3 gold_add_buff_begin_pos = new Vector3(-260, -152.1f, 0);
    Vector3 gold_add_buff_end_pos = new Vector3(260, -152, 0);

    float need_gold;
    float need_gem;

    public UIRoleMods m_mods;

    public Transform tween_begin;
    public Transform tween_end;

    public UIItemEx m_pre_ex;

    public UIButton gold_add_buff_stop_buttun;

    /// <summary>
    /// Read by CloseTwo to choose between returning to the entry panel and starting the battle
    /// straight away.
    /// </summary>
    [HideInInspector]
    public bool isFromDragon = false;

    Vector3 beginPosition = new Vector3(-260, 162.7f, 0);

    /// <summary>
    /// Needs the owning panel, which later steps use to switch panels; reads both costs, fills the
    /// labels from the manager's current values, wires the buttons and resets the result visuals
    /// before the open animation.
    /// </summary>
    public void SetUp(UILittleDragonPanel main_panel)
    {
        this.main_panel = main_panel;
        need_gold = UILittleDragonCfg.GetAddBuffValue(UILittleDragonCfg.kgold_buff_cost);

        need_gem = UILittleDragonCfg.GetAddBuffValue(UILittleDragonCfg.kgem_buff_cost);

        gold_add_label.text = string.Format("{0}%", UILittleDragonManager.Instance.gold_add_buff_value);
        gem_add_label.text = string.Format("{0}%", UILittleDragonManager.Instance.gem_add_buff_value);

        // Clearing before adding keeps repeated SetUp calls from stacking several ToMainPanel
        // handlers on one click.
        cancle_button.onClick.Clear();
        cancle_button.onClick.Add(new EventDelegate(ToMainPanel));

        ShowRole();

        gold_add_buff_stop_buttun.onClick.Clear();
        EventDelegate.Set(gold_add_buff_stop_buttun.onClick, StopAddGoldBuffClick);

        gold_add_buff_Add_Lable.SetActive(false);
        pre_tiao_effct.SetActive(false);
        gold_add_buff_stop.SetActive(true);

        gold_add_buff_tip_go.SetActive(false);

        m_del_lable.SetActive(true);

        m_mods.Hide();
        m_pre_ex.SetState(3, true, true);
        NGUIManager.PlayOpenAni(gameObject, "panel_ani_small_open1");
        // Invoke looks the method up by its string name, so renaming ShowMode breaks this delay
        // without any compile error.
        Invoke("ShowMode", 0.51f);
    }
    /// <summary>
    /// The gem panel assigns the same agent field in its own OnEnable, so whichever panel was
    /// enabled last receives the reply, and disabling either one sets it to null.
    /// </summary>
    void OnEnable()
    {
        MainThread.instance.nguiManager.littleDragonAgent.reCallUpDragonEnter = DelayAndGo;
    }
    void OnDisable()
    {
        MainThread.instance.nguiManager.littleDragonAgent.reCallUpDragonEnter = null;
    }
    void ShowMode()
    {
        m_mods.ShowAndFresh(false);
    }
    void StopAddGoldBuffClick()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        MoveAndStopGoldBuffTween();
    }
    /// <summary>
    /// Reply handler for the gold request: puts the result label at tween_begin and counts it from
    /// 0 to the stored percentage over 1 s. It then adds the role effect and starts StopGoldAdd.
    /// </summary>
    void DelayAndGo()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_cheer);
        pre_tiao_effct.SetActive(true);

        gold_add_hit.SetActive(false);
        gold_add_buff_stop.SetActive(false);
        gold_add_buff_Add_Lable.SetActive(true);
        gold_add_buff_stop.SetActive(false);
        m_del_lable.SetActive(false);
        ComLayer.SetLayerInHierarchy(gold_add_buff_Add_Lable, 14);
        gold_add_buff_Add_Lable.transform.position = tween_begin.position;
        // Scale starts at (1,1,0), the same value StopGoldAdd uses as the shrink tween's starting
        // point.
        gold_add_buff_Add_Lable.transform.localScale = new Vector3(1f, 1f, 0f);

        gold_add_buff_tweenEX.from = 0;
        gold_add_buff_tweenEX.to = UILittleDragonManager.Instance.gold_add_buff_value;
        gold_add_buff_tweenEX.duration = 1f;
        PlayOnceTween(gold_add_buff_tweenEX);
        EffectPlay();
        gold_add_buff_tweenEX.enabled = true;
        
        StartCoroutine(this.StopGoldAdd());
    }
    /// <summary>
    /// Freezes the marker and maps its distance from centre to a bonus: per = (260 - |x|) / 260 *
    /// 0.5 + 0.5. The centre gives 1.0 and either end gives 0.5. For example, x = -130 gives 0.5 *
    /// 0.5 + 0.5 = 0.75.
    /// </summary>
    void MoveAndStopGoldBuffTween()
    {
        gold_add_buff_tween.enabled = false;

        Transform trans = gold_add_buff_tween.transform;
        float x = trans.localPosition.x;
        x = Mathf.Abs(x);
        x = gold_add_buff_end_pos.x - x;
        float per = x / gold_add_buff_end_pos.x;
        per = per * (0.5f) + 0.5f;

        UILittleDragonManager.Instance.gold_add_buff_value = (int)(per * 100);
        // This rounded-up value replaces the truncated one from the line above; for example, per
        // 0.7534 gives 75.34, which is stored as 76.
        UILittleDragonManager.Instance.gold_add_buff_value = (int)Mathf.Ceil((per * 100));
        UILittleDragonManager.Instance.is_gold_add_buff = true;
        // The unrounded fraction goes to the agent, not the stored integer; the gem panel calls
        // the same method with first argument 1.
        MainThread.instance.nguiManager.littleDragonAgent.SendAddBuff(0, per);
    }

    public void RefreshButtons()
    {
        if (main_panel.entry_panel.goto_add_buff_button.isEnabled)
            main_panel.entry_panel.goto_add_buff_button.isEnabled = false;
    }

    /// <summary>
    /// Waits 1.5 s, which outlasts the 1 s count-up, then picks a preview state from team size: 3
    /// gives 0, 1 gives 2, anything else gives 1. It then flies the label to tween_end while
    /// shrinking it to 0.2 and chains ShowLable.
    /// </summary>
    IEnumerator StopGoldAdd()
    {
        yield return new WaitForSeconds(1.5f);
        SummonerData m_dataSummoner = GameData.instance.summoner;
        if (m_dataSummoner.GetBattleList().Count == 3)
        {
            m_pre_ex.SetState(0, true, true);
        }
        else if (m_dataSummoner.GetBattleList().Count == 1)
        {
            m_pre_ex.SetState(2, true, true);
        }
        else
        {
            m_pre_ex.SetState(1, true, true);
        }
        // The true argument makes the target a world position, which is why the start point is
        // also taken from tween_begin.position rather than a local one.
        TweenPosition tween = TweenPosition.Begin(gold_add_buff_Add_Lable, tween_time, tween_end.position, true);
        tween.from = tween_begin.position;
        tween.ResetToBeginning();
        tween.PlayForward();

        TweenScale tweenScale = TweenScale.Begin(gold_add_buff_Add_Lable, tween_time, new Vector3(0.2f, 0.2f, 0f));
        tweenScale.from = new Vector3(1f, 1f, 0f);
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
        yield return new WaitForSeconds(tween_time + 0.1f);
        StartCoroutine(ShowLable());

    }
    /// <summary>
    /// Swaps the flying label for the title effect, shows the tip with the final percentage 0.1 s
    /// later, then after 1 s switches from this panel to the gem panel.
    /// </summary>
    IEnumerator ShowLable()
    {
        gold_add_buff_Add_Lable.SetActive(false);
        pre_titile_effct.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        gold_add_buff_tip_go.SetActive(true);
        gold_add_label.text = string.Format("{0}%", UILittleDragonManager.Instance.gold_add_buff_value);
        yield return new WaitForSeconds(1f);
        main_panel.OptPanel(LittleDragonOptPanelType.AddBuffPanel, LittleDragonOptPanelType.AddGemPanel);
    }
    void StopGemAdd()
    {
    }
    /// <summary>
    /// After 1 s clears the adding flag and leaves only the gem root visible.
    /// </summary>
    IEnumerator DelayStopGemAdd()
    {
        yield return new WaitForSeconds(1f);

        UILittleDragonManager.Instance.is_adding_buff_state = false;
        SetGoldAdd(false);
        SetGemAdd(true);
        SetNormal(false);
    }
    /// <summary>
    /// Sets up a 1.5 s eased ping-pong between the two stored positions; it keeps running until
    /// MoveAndStopGoldBuffTween disables it.
    /// </summary>
    void EnableGoldAdd()
    {
        gold_add_buff_tween.from = gold_add_buff_begin_pos;
        gold_add_buff_tween.to = gold_add_buff_end_pos;
        gold_add_buff_tween.style = UITweener.Style.PingPong;
        gold_add_buff_tween.method = UITweener.Method.EaseInOut;
        gold_add_buff_tween.duration = 1.5f;
        gold_add_buff_tween.enabled = true;
    }
    /// <summary>
    /// After 1.45 s counts the gem label from 0 to the stored gem percentage, marks the gem buff as
    /// added and shows the gem root; on finish it calls StopGemAdd, which does nothing here.
    /// </summary>
    IEnumerator EnableGemAdd()
    {
        yield return new WaitForSeconds(1.45f);

        gem_upallow_go.SetActive(true);
        gem_add_buff_tween.from = 0;
        gem_add_buff_tween.to = UILittleDragonManager.Instance.gem_add_buff_value;
        gem_add_buff_tween.duration = 1f;
        PlayOnceTween(gem_add_buff_tween);
        EventDelegate.Set(gem_add_buff_tween.onFinished, StopGemAdd);
        gem_add_buff_tween.enabled = true;

        EffectPlay();

        UILittleDragonManager.Instance.m_IsAddGem = true;
        SetGemAdd(true);

    }
    public void SetGoldAdd(bool active)
    {
        gold_add_root_go.SetActive(active);
    }

    public void SetGemAdd(bool active)
    {
        gem_add_root_go.SetActive(active);
    }

    public void SetNormal(bool active)
    {
        add_button_root_go.SetActive(active);
    }
    /// <summary>
    /// If either buff flag is already set, the gem panel gets refreshed labels and takes over;
    /// otherwise this panel plays its close animation and reaches ImplClose through OneHandle. In
    /// both branches gem_add_tween is enabled afterwards.
    /// </summary>
    void ToMainPanel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        if (UILittleDragonManager.Instance.m_IsAdd || UILittleDragonManager.Instance.is_gold_add_buff)
        {
            main_panel.add_gem_panel.UpdateLable();
            main_panel.OptPanel(LittleDragonOptPanelType.AddBuffPanel, LittleDragonOptPanelType.AddGemPanel);
        }
        else
        {
            NGUIManager.PlayOpenAni(gameObject, "panel_ani_small_close1");
            m_mods.Hide();
            OneHandle.Do(gameObject, p => { ImplClose(); });
        }
        gem_add_tween.enabled = true;
    }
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
        m_touchClose.GetComponent<BoxCollider>().enabled = false;
        SetGemAdd(false);
        gem_add_tween.enabled = true;
    }
    void ImplClose()
    {
        main_panel.OptPanel(LittleDragonOptPanelType.AddBuffPanel, LittleDragonOptPanelType.EntryPanel);
    }
    void BackToNormal()
    {
        SetNormal(false);
        SetGoldAdd(true);
        SetGemAdd(false);
    }
    public void AllAddGold()
    {
        SetNormal(false);
        SetGoldAdd(false);
        SetGemAdd(true);
    }


    /// <summary>
    /// First clears every model slot. A team of 3 or 1 is then placed from the battle list, while
    /// any other count fills slots 3 and 4 with battle roles 0 and 1.
    /// </summary>
    void ShowRole()
    {
        SummonerData m_dataSummoner = GameData.instance.summoner;
        for (int i = 0; i < m_mods.mPoss.Count; i++)
        {
            m_mods.Set(i, null, true, true, false, false, true);
        }

        if (m_dataSummoner.GetBattleList().Count == 3 || m_dataSummoner.GetBattleList().Count == 1)
        {
            m_mods.Set(new List<string>(m_dataSummoner.GetBattleList()), false, false);
        }
        else
        {
            m_mods.Set(3, GameData.instance.summoner.GetBattleRoleDataByID(0).roleid, true, false, false, false, true);
            m_mods.Set(4, GameData.instance.summoner.GetBattleRoleDataByID(1).roleid, true, false, false, false, true);
        }
    }
    /// <summary>
    /// Adds a copy of effect_obj under mainObj after t seconds, but the activate call targets
    /// effect_obj itself, not the returned copy.
    /// </summary>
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
    }
    IEnumerator StopTween(TweenPosition tween)
    {
        yield return new WaitForSeconds(1f);
        tween.enabled = false;
    }
    /// <summary>
    /// Each call parents one more copy of the effect under light_go; nothing here removes earlier
    /// copies.
    /// </summary>
    void EffectPlay()
    {
        GameObject go = NGUITools.AddChild(light_go.gameObject, pre_role_effect);
        pre_role_effect.SetActive(true);

        
    }

    /// <summary>
    /// The later unconditional lines still run after the flagged branch, so gold_add_buff_stop ends
    /// active, and BackToNormal leaves the gold root showing whichever branch ran.
    /// </summary>
    void IsAddShowPanel()
    {
        if (UILittleDragonManager.Instance.m_IsAdd || UILittleDragonManager.Instance.is_gold_add_buff)
        {
            gold_add_buff_stop.SetActive(false);
            AllAddGold();
            gem_upallow_go.SetActive(false);
        }
        gold_add_buff_stop_buttun.isEnabled = true;
        gold_add_buff_tween.enabled = true;
        gold_add_buff_tip_go.SetActive(false);
        gold_add_buff_stop.SetActive(true);
        gold_add_buff_Add_Lable.SetActive(false);
        BackToNormal();
    }

    private void PlayOnceTween(UITweenExNum tweenEx)
    {
        tweenEx.ResetToBeginning();
        tweenEx.PlayForward();
    }

    /// <summary>
    /// Toggles the marker tween, stop root, cancel button component and hit object together;
    /// cancle_button.enabled switches the UIButton component, not its GameObject.
    /// </summary>
    public void SetBtonState(bool isable)
    {
        main_panel.add_buff_panel.gold_add_buff_tween.enabled = isable;
        gold_add_buff_stop.SetActive(isable);
        cancle_button.enabled = isable;
        gold_add_hit.SetActive(isable);
        
    }

}
