/*
 * Drives the in-level coffer overlay and exposes end and gold animations for callers to play. Each
 * frame it follows the level logic's state and pushes the remaining time to the game level panel's
 * tower timer. Update does nothing until UpdatePanel finds that the current level logic is a
 * LevelLogicQiyuCoffer. The game level panel is looked up on the first countdown and then reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPanelQiyuCofferDuplicate : UIPanelBase
{
    public JALVIVO.NGUISymbolText goldAni;
    public UILabel goldAni2;
    public UIPlayTweenEx aniEndSucc;
    public UIPlayTweenEx aniEndTimeOut;
    public UIPlayTweenEx aniGold;
    public UIPlayTweenEx aniGold2;
    public UIPanel fxPanel;
    public Transform fxJinbi;
    public UIPanel fxPanel2;
    public Transform fxGuangyun;
    public UIButton touch;
    public SimplePool m_fxPool;
    /// <summary>
    /// Holds the last second count pushed during Fighting. The starting value of -1 guarantees that
    /// the first Fighting frame pushes a value.
    /// </summary>
    int curCountDown = -1;

    QiyuAgent agent;
    bool isFirst = false;
    LevelLogicQiyuCoffer levelLogic;
    UIGameLevelPanel levelPanel = null;

	protected override void OnDispose ()
    {

    }

    protected override void InitImp (MainThread thread, object parms)
    {
        mainThread = thread;
        isLayerOne = false;
        agent = MainThread.instance.nguiManager.qiyuAgent;
    }

    public override void UpdatePanel(object parms = null)
    {
        levelLogic = LevelLogicManage.instance.m_curlogic as LevelLogicQiyuCoffer;
    }

    void Update()
    {
        if (levelLogic == null)
        {
            return;
        }
        if (levelLogic.state == LevelLogicQiyuCoffer.State.Prepare)
        {
            touch.gameObject.SetActive(true);
            // During Prepare the full level time is pushed every frame, without the curCountDown
            // check.
            UpdateCountDown(QiyuConfig.cofferLevelTime);
        }
        else if (levelLogic.state == LevelLogicQiyuCoffer.State.Fighting)
        {
            touch.gameObject.SetActive(false);
            // Seconds left equal the level length minus the logic time elapsed since
            // startFightTime, truncated. For example, a length of 60, a logic time of 105.4 and a
            // start of 50 give (int)4.6 = 4.
            int val = (int)(QiyuConfig.cofferLevelTime - MainTime.instance.logicTimePass + levelLogic.startFightTime);
            if (val != curCountDown)
            {
                curCountDown = val;
                UpdateCountDown(val);
            }
        }
        else if (levelLogic.state == LevelLogicQiyuCoffer.State.End)
        {

        }
        if (!isFirst)
        {
            isFirst = true;
        }
    }

    void UpdateCountDown(int val)
    {
        if (levelPanel == null)
        {
            // The panel is cached after the first lookup, so later frames skip GetPanel.
            levelPanel = MainThread.instance.nguiManager.GetPanel("game_level") as UIGameLevelPanel;
        }
        levelPanel.towerTime.SetLeftTime(val);
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public void PlayEndSuccAni()
    {
        if (!aniEndSucc.gameObject.activeInHierarchy)
        {
            aniEndSucc.gameObject.SetActive(true);
        }
        // Rewinding before Play restarts the tween even if it is already visible or mid-play.
        aniEndSucc.ResetToBeginning();
        aniEndSucc.Play(true);
    }

    public void PlayEndTimeOutAni()
    {
        if(!aniEndTimeOut.gameObject.activeInHierarchy)
        {
            aniEndTimeOut.gameObject.SetActive(true);
        }
        aniEndTimeOut.ResetToBeginning();
        aniEndTimeOut.Play(true);
    }

    public void StopGoldAni()
    {
        aniGold2.gameObject.SetActive(false);
    }

    public void PlayGoldAni2(int gold)
    {
        StartCoroutine(PlayGoldAni2Co(gold));
    }

    public IEnumerator PlayGoldAni2Co(int gold)
    {
        goldAni2.text = gold.ToString();
        if (!aniGold2.gameObject.activeInHierarchy)
        {
            aniGold2.gameObject.SetActive(true);
        }
        aniGold2.ResetToBeginning();
        aniGold2.Play(true);

        // Two pooled effects are taken 0.3 seconds apart after the count tween starts. The
        // coroutine runs on this component, so it stops if this object is deactivated.
        yield return new WaitForSeconds(0.3f);
        m_fxPool.Get();
        yield return new WaitForSeconds(0.3f);
        m_fxPool.Get();
    }
}
