/*
 * Shows a boss-name banner for a fixed time. SetBoss hides the banner, stops the player's idle
 * loop, hides the level panel and starts a coroutine. After m_delayPlayTime the coroutine shows
 * the banner, replays its tweens and plays a sound; after m_appearTime it calls PlayEnd. PlayEnd
 * restores the level panel and returns the object to the pool.
 */
using UnityEngine;
using System.Collections;

public class UIBossAppearTips: MonoBehaviour 
{
    public UILabel m_bossName;

    public float m_appearTime = 2.5f;
    public float m_delayPlayTime = 1.6f;

    public UIWidget m_upBg;
    public UIWidget m_downBg;

    bool m_isEnd = false;
    Animator m_anim = null;
    Coroutine m_playCo = null;

    
    public void SetBoss(string bossName, float delayTime)
    {
        m_bossName.text = bossName;
        // A negative delay keeps the value set in the inspector.
        if (delayTime >= 0)
        {
            m_delayPlayTime = delayTime;
        }
        if (m_anim == null)
        {
            m_anim = gameObject.GetComponent<Animator>();
        }
        

        m_isEnd = false;
        gameObject.SetActive(false);

        MainThread.instance.roleManager.battlePlayer.baseController.AniPlayDaijiLoop(false);

        MainThread.instance.nguiManager.battleAgent.SetLevelPanelActive(false);

        // The coroutine is hosted on RoomRoot because this object was just deactivated, and Unity
        // cannot start a coroutine on an inactive object.
        m_playCo = RoomRoot.instance.StartCoroutine(StartPlay());
    }

    IEnumerator StartPlay()
    {
        yield return new WaitForSeconds(m_delayPlayTime);
        gameObject.SetActive(true);

        if (m_anim != null)
        {
            m_anim.enabled = true;
        }


        // 根据要求使用 Tween 播放 boss 出现的字符动画
        UITweener[] tweens = gameObject.GetComponentsInChildren<UITweener>();
        foreach (UITweener tw in tweens)
        {
            tw.ResetToBeginning();
            tw.PlayForward();
        }


		SndManage.PlayUISnd(SndManage.UISndType.BOSS_henfu);

        yield return new WaitForSeconds(m_appearTime);
        PlayEnd();
    }

    public void PlayEnd()
    {
        // The guard lets callers end the banner early without restoring the panel or destroying
        // the object twice.
        if (m_isEnd)
            return;
        
        m_isEnd = true;
        if (m_playCo != null)
        {
            RoomRoot.instance.StopCoroutine(m_playCo);
            m_playCo = null;
        }
        gameObject.SetActive(false);

        MainThread.instance.nguiManager.battleAgent.SetLevelPanelActive(true);

        ObjectPool.Destroy(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // Anchors both background bars to the first UIRoot so they follow the screen edges.
        m_upBg.SetAnchor(UIRoot.list[0].gameObject);
        m_downBg.SetAnchor(UIRoot.list[0].gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
