/*
 * Runs the MOBA battle HUD: the battle clock, both team kill counts, the hero experience bar, the
 * death countdown and a queue of kill announcements. The Add methods build a KillingMsg or
 * HeroKillingMsg, bind it to one of the serialized panel wrappers and append it to m_msgList.
 * Update takes the head of the queue and calls Play. Once IsFinished reports that the display time
 * has passed, that panel is hidden and the next message plays, so only one announcement shows at a
 * time. Init resets the HUD for a MOBA level and hides the object otherwise, and BattleEnd empties
 * the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGameMoba : MonoBehaviour {
    public GameObject m_titleObject;

    public UILabel m_battleTime;
    /// <summary>
    /// SetBattleTime skips the update when the requested second equals this value; Init and Start
    /// set it to -1 so the first call with 0 still writes "00:00".
    /// </summary>
    int m_curSecond = 0;

    public GameObject m_changeRoleTipsObj;

    public UILabel m_myKillingNum;
    public UILabel m_enemyKillingNum;

    public GameObject m_curHeroExpObj;
    public UISprite m_curHeroExp;

    public GameObject m_deadCountdownObject;

    //死亡倒计时
    public UISprite m_deadCountdown;
    public UISprite m_deadCountdown1;
    public UISprite m_deadCountdown2;

    #region 击杀信息。

    /// <summary>
    /// 摧毁的信息，待显示的特殊信息。
    /// </summary>
    public UIKillingMsg m_meKillEnemy;
    public UIKillingMsg m_enemyKillMe;

    /// <summary>
    /// 击杀接死亡
    /// </summary>
    public UIKillingMsg m_meFristBloodMsg;
    public UIKillingMsg m_enemyFristBloodMsg;

    /// <summary>
    /// 击杀不死
    /// </summary>
    public UIHeroKillingMsg m_heroKillWithoutDead;
    /// <summary>
    /// 连续击杀
    /// </summary>
    public UIHeroKillingMsg m_heroKillContinue;

    #endregion

    /// <summary>
    /// Announcement now on screen, or null when none is showing; Update uses null to know it may
    /// start the next queued one.
    /// </summary>
    DisplayMsgBase m_curDisplayer = null;
    /// <summary>
    /// Pending announcements in arrival order: the Add methods append to the end and Update always
    /// takes index 0.
    /// </summary>
    List<DisplayMsgBase> m_msgList = new List<DisplayMsgBase>();

    /// <summary>
    /// Pairs the data of one announcement with the panel wrapper (m_msgUI) that renders it, and
    /// records when it started so the queue can time it.
    /// </summary>
    public abstract class DisplayMsgBase
    {
        public UIMobaMsgBase m_msgUI;
        /// <summary>
        /// Value of Time.realtimeSinceStartup when Play last ran; it uses real time, so time spent
        /// while Update is paused still counts toward the display duration.
        /// </summary>
        float m_lastPlayTime = 0;
        /// <summary>
        /// 播放时间，s
        /// </summary>
        public float m_playTime = 1;

        /// <summary>
        /// Besides reporting completion, this hides the panel through Finish, so the panel closes
        /// only when Update polls this. Example: played at 100.0 s with m_playTime 2, the first
        /// poll after 102.0 s hides it and returns true.
        /// </summary>
        public bool IsFinished()
        {
            if (Time.realtimeSinceStartup > m_lastPlayTime + m_playTime)
            {
                m_msgUI.Finish();
                return true;
            }
            return false;
        }

        public void Play()
        {
            // Every announcement lasts two seconds, because this overwrites whatever m_playTime
            // held, including its default of 1.
            m_playTime = 2;
            m_lastPlayTime = Time.realtimeSinceStartup;
            m_msgUI.Play(this);
        }
    }

    public class KillingMsg : DisplayMsgBase
    {
        public string m_leftIcon;
        public string m_rightIcon;

        public string m_content;
        //信息提示
        public MobaRuleConfig.TitleProtatype m_tp;

        /// <summary>
        /// tp is optional; with null, the panel plays no sound for this message.
        /// </summary>
        public void SetKillingData(string leftIcon, string rightIcon, string content, MobaRuleConfig.TitleProtatype tp = null)
        {
            m_leftIcon = leftIcon;
            m_rightIcon = rightIcon;
            m_content = content;
            m_tp = tp;
        }
    }

    public  class HeroKillingMsg : DisplayMsgBase
    {
        public string m_heroIcon;
        public string m_content;
        public MobaRuleConfig.TitleProtatype m_tp;

        public bool m_isMeTeam;

        /// <summary>
        /// tp is dereferenced for its sprite name, so callers must pass a non-null title prototype.
        /// </summary>
        public void SetKillingData(bool isMeTeam, string icon, MobaRuleConfig.TitleProtatype tp)
        {
            m_heroIcon = icon;
            m_content = tp.m_spriteName;
            m_tp = tp;
            m_isMeTeam = isMeTeam;
        }
    }

    /// <summary>
    /// Serialized wrapper around one HUD panel: Play shows it and fills it from a message, and
    /// Finish hides it.
    /// </summary>
    public abstract class UIMobaMsgBase
    {
        public GameObject m_uiObject;

        public virtual void Play(DisplayMsgBase msg) { }

        public virtual void Finish() { }
    }

    [Serializable]
    public class UIKillingMsg : UIMobaMsgBase
    {
        public UISprite m_leftIcon;
        public GameObject m_leftHeadObject;
        public UISprite m_rightIcon;
        public GameObject m_rightHeadObject;

        public UILabel m_killContent;

        /// <summary>
        /// The cast requires a KillingMsg, so a HeroKillingMsg routed here throws
        /// InvalidCastException. An empty icon name hides the matching head frame instead of
        /// showing a blank sprite.
        /// </summary>
        public override void Play(DisplayMsgBase msg)
        {
            m_uiObject.SetActive(true);
            KillingMsg tMsg = (KillingMsg)msg;

            if (String.IsNullOrEmpty(tMsg.m_leftIcon))
            {
                m_leftHeadObject.SetActive(false);
            }
            else
            {
                m_leftHeadObject.SetActive(true);
                UIHelper.SetUISpriteTexture(m_leftIcon, tMsg.m_leftIcon);
            }

            if (String.IsNullOrEmpty(tMsg.m_rightIcon))
            {
                m_rightHeadObject.SetActive(false);
            }
            else
            {
                m_rightHeadObject.SetActive(true);
                UIHelper.SetUISpriteTexture(m_rightIcon, tMsg.m_rightIcon);
            }

            // The sound plays only when a title prototype was attached, which among the Add
            // methods here is only first blood.
            if (tMsg.m_tp != null)
            {
                tMsg.m_tp.PlaySnd();
            }

            m_killContent.text = tMsg.m_content;
        }

        public override void Finish()
        {
            m_uiObject.SetActive(false);
        }
    }

    [Serializable]
    public class UIHeroKillingMsg : UIMobaMsgBase
    {
        public UISprite m_uiHeroCamp;
        public UISprite m_uiHeroIcon;
        public UISprite m_uiContent;

        public override void Play(DisplayMsgBase msg)
        {
            m_uiObject.SetActive(true);
            HeroKillingMsg tMsg = (HeroKillingMsg)msg;

            UIHelper.SetUISpriteTexture(m_uiHeroIcon, tMsg.m_heroIcon);

            // The content is an image named by the title prototype rather than text; SetTextSize
            // is handed to UIHelper as the callback that resizes it.
            UIHelper.SetUISpriteTexture(m_uiContent, tMsg.m_content,false, SetTextSize);

            if (tMsg.m_tp != null)
            {
                tMsg.m_tp.PlaySnd();
            }
            // The camp frame sprite depends only on whether the hero is on the local team.
            if (tMsg.m_isMeTeam)
            {
                m_uiHeroCamp.spriteName = "ui_zhandou_touxiang_01";
            }
            else
            {
                m_uiHeroCamp.spriteName = "ui_zhandou_touxiang_02";
            }
        }

        /// <summary>
        /// 不想用字体，想设置图片的尺寸
        /// </summary>
        private void SetTextSize()
        {
            // Free aspect lets MakePixelPerfect snap the sprite to its native size. BasedOnWidth
            // then locks the ratio so that the width change also scales the height. Example: a
            // native width of 200 becomes 130.
            if (m_uiContent != null)
            {
                //暂时手动设置了。
                m_uiContent.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                m_uiContent.MakePixelPerfect();
                m_uiContent.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                m_uiContent.width = (int)(m_uiContent.width * 0.65f);
            }
        }

        public override void Finish()
        {
            m_uiObject.SetActive(false);
        }
    }

    /// <summary>
    /// Drops both the queue and the current message, then hides the kill panels and the death
    /// countdown. A message mid-display is abandoned without its Finish call, so its panel is
    /// hidden directly here.
    /// </summary>
    void ClearDisplayMsg()
    {
        m_msgList.Clear();
        m_curDisplayer = null;

        m_meKillEnemy.m_uiObject.SetActive(false);
        m_enemyKillMe.m_uiObject.SetActive(false);
        m_heroKillWithoutDead.m_uiObject.SetActive(false);
        m_heroKillContinue.m_uiObject.SetActive(false);

        m_deadCountdownObject.SetActive(false);
    }

    /// <summary>
    /// Formats whole seconds as mm:ss. Example: 125 gives 2 minutes and 5 seconds, shown as
    /// "02:05". Values of 6000 s or more print three minute digits.
    /// </summary>
    public void SetBattleTime( int scecond ) {

        if( m_curSecond == scecond ) {
            return;
        }

        int iM = scecond / 60;
        int iS = scecond % 60;

        m_battleTime.text = string.Format("{0:00}:{1:00}", iM, iS);
    }

    public void SetMyTeamKillingNum(int num)
    {
        m_myKillingNum.text = num.ToString();
    }

    public void SetEnemyTeamKillingNum(int num)
    {
        m_enemyKillingNum.text = num.ToString();
    }

    /// <summary>
    /// The value goes straight into fillAmount, so callers pass a fraction of the bar, 0 for empty
    /// and 1 for full.
    /// </summary>
    public void SetHeroExpPercent(float percent)
    {
        m_curHeroExp.fillAmount = percent;
    }

    /// <summary>
    /// A time of zero or less hides the countdown. Positive values are drawn as digit sprites
    /// rather than a label.
    /// </summary>
    public void SetDeadCountdown(int time)
    {
        if (time <= 0)
        {
            m_deadCountdownObject.SetActive(false);
            return;
        }

        if (m_deadCountdownObject.activeSelf == false)
        {
            m_deadCountdownObject.SetActive(true);
        }
        //这比较奇葩，直接设置图片上的数字。
        if (time >= 10)
        {
            m_deadCountdown.gameObject.SetActive(false);
            m_deadCountdown1.gameObject.SetActive(true);
            m_deadCountdown2.gameObject.SetActive(true);
            m_deadCountdown1.spriteName = "ui_qiyu_shuzi0" + (time / 10);
            m_deadCountdown2.spriteName = "ui_qiyu_shuzi0" + (time % 10);
        }
        else
        {
            m_deadCountdown.gameObject.SetActive(true);
            m_deadCountdown1.gameObject.SetActive(false);
            m_deadCountdown2.gameObject.SetActive(false);
            m_deadCountdown.spriteName = "ui_qiyu_shuzi0" + time;
        }
        //是否可以切换。
        if (m_changeRoleTipsObj != null)
        {
            // The switch-role tip appears only when the local player's team has more than one role
            // to switch to.
            if (MainThread.instance.roleManager.battlePlayer.m_battleTeam.battleLogic.GetRoles().Count > 1)
            {
                m_changeRoleTipsObj.SetActive(true);
            }
            else
            {
                m_changeRoleTipsObj.SetActive(false);
            }
        }
    }

    #region 击杀

    /// <summary>
    /// Queued, not shown at once: the killer's icon goes on the left and the victim's on the right.
    /// </summary>
    public void AddMeKillEnemy(BaseRole me, BaseRole enemy)
    {
        KillingMsg tMsg = new KillingMsg();
        tMsg.m_msgUI = m_meKillEnemy;
        tMsg.SetKillingData(me.prototype.iconCircle, enemy.prototype.iconCircle, StrUtil.GetStr("{0} [b]击杀了[/b] {1}", me.prototype.name, enemy.prototype.name));
        m_msgList.Add(tMsg);
    }

    public void AddEnemyKillMe(BaseRole enemy,  BaseRole me)
    {
        KillingMsg tMsg = new KillingMsg();
        tMsg.m_msgUI = m_enemyKillMe;
        tMsg.SetKillingData(enemy.prototype.iconCircle, me.prototype.iconCircle, StrUtil.GetStr("{0} [b]击杀了[/b] {1}", enemy.prototype.name, me.prototype.name));
        m_msgList.Add(tMsg);
    }

    /// <summary>
    /// isMeTeam picks both the panel and the side named in the text. A SceneAgumentation victim
    /// counts as a tower. For a tower, a killer with a team shows its icon with "destroyed the
    /// enemy's/our tower", and otherwise no icons and both sides are named. Other victims show only
    /// the victim's name and the killing side.
    /// </summary>
    public void AddEnemyKilling(BaseRole source,BaseRole killedHero,bool isMeTeam)
    {
        KillingMsg tMsg = new KillingMsg();
        if (isMeTeam)
        {
            tMsg.m_msgUI = m_meKillEnemy;
        }
        else
        {
            tMsg.m_msgUI = m_enemyKillMe;
        }
        if (killedHero is SceneAgumentation)
        {
            if (source != null && source.m_battleTeam !=null)
            {
                tMsg.SetKillingData(source.prototype.iconCircle, string.Empty, StrUtil.GetStr("摧毁了{0}方防御塔", (isMeTeam ? StrUtil.GetStr("敌"):StrUtil.GetStr("我"))));
            }
            else
            {
                tMsg.SetKillingData(string.Empty, string.Empty, StrUtil.GetStr("{0}军摧毁了{1}方防御塔", (isMeTeam ? StrUtil.GetStr("我") : StrUtil.GetStr("敌")),(isMeTeam ? StrUtil.GetStr("敌") : StrUtil.GetStr("我"))));
            }
        }
        else 
        {
            tMsg.SetKillingData(string.Empty, string.Empty, StrUtil.GetStr(" [b]{0}[/b] 被{1}军击杀 ", killedHero.prototype.name,(isMeTeam? StrUtil.GetStr("我"):StrUtil.GetStr("敌")) ));
        }
        m_msgList.Add(tMsg);
    }
    #endregion

    #region 英雄击杀信息
    //英雄击杀接死亡
    public void AddFristBlood(BaseRole source, BaseRole target)
    {
        KillingMsg tMsg = new KillingMsg();
        // The panel follows the killer's team. The "FirstBlood" title prototype is attached so
        // that Play also plays its sound.
        if (source.isMeTeam)
        {
            tMsg.m_msgUI = m_meFristBloodMsg;
        }
        else
        {
            tMsg.m_msgUI = m_enemyFristBloodMsg;
        }
        MobaRuleConfig.TitleProtatype tp = MobaRuleConfig.GetTitlePrototype("FirstBlood");
        tMsg.SetKillingData(source.prototype.iconCircle, target.prototype.iconCircle, StrUtil.GetStr(" [b]第一滴血[/b] "),tp);
        m_msgList.Add(tMsg);
    }

    /// <summary>
    /// Unlike the KillingMsg builders, this one requires a non-null tp, because its sprite name
    /// becomes the content.
    /// </summary>
    public void AddHeroKillWithoutDead(BaseRole hero,MobaRuleConfig.TitleProtatype tp)
    {
        HeroKillingMsg tMsg = new HeroKillingMsg();
        tMsg.m_msgUI = m_heroKillWithoutDead;

        tMsg.SetKillingData(hero.isMeTeam,hero.prototype.iconCircle, tp);
        m_msgList.Add(tMsg);     
    }

    public void AddHeroKillContinue(BaseRole hero, MobaRuleConfig.TitleProtatype tp)
    {
        HeroKillingMsg tMsg = new HeroKillingMsg();
        tMsg.m_msgUI = m_heroKillContinue;
        tMsg.SetKillingData(hero.isMeTeam, hero.prototype.iconCircle, tp);
        m_msgList.Add(tMsg);
    }

    #endregion


    /// <summary>
    /// 战斗结束。
    /// 1.清除显示图。
    /// </summary>
    public void BattleEnd()
    {
        ClearDisplayMsg();
    }

    /// <summary>
    /// The clock is reset to -1 before SetBattleTime(0) so that the equality check cannot skip the
    /// first draw. Outside a MOBA level the whole HUD object is deactivated, so Update stops
    /// running.
    /// </summary>
    public void Init()
    {
        if ( LevelLogicManage.instance.IsMobaLevel() ) {
            //单机，mp都是战斗。
            gameObject.SetActive( true );
            m_titleObject.SetActive( true );

            m_curSecond = -1;
            SetBattleTime( 0 );
            SetMyTeamKillingNum(0);
            SetEnemyTeamKillingNum(0);

            ClearDisplayMsg();

            m_curHeroExpObj.SetActive(true);
            SetHeroExpPercent(0);
        } else {
            //非单机
            gameObject.SetActive( false );
        }
    }
	
    // Use this for initialization
	void Start () {
        // Same reset as Init, so that the clock shows "00:00" before Init runs.
        m_curSecond = -1;
        SetBattleTime( 0 );
	}
	
	// Update is called once per frame
    void Update()
    {

        // The queue freezes outside battle state and while stopped or paused; already queued
        // messages keep their order and resume later.
        if (!LevelLogicManage.instance.IsBattleState())
        {
            return;
        }
        //暂停或者游戏结束的时候，这边要暂停播放。
        if (MainTime.instance.IsGameStop() || MainTime.instance.IsGamePause())
        {
            return;
        }

        // Idle case: start the head of the queue right away. Remove by reference deletes index 0
        // here, because the head was just taken from there.
        if (m_curDisplayer == null)
        {
            if (m_msgList.Count > 0)
            {
                m_curDisplayer = m_msgList[0];
                m_curDisplayer.Play();
                m_msgList.Remove(m_curDisplayer);
            }
        }
        else
        {
            // When the current message finishes, the next one starts in the same frame; with an
            // empty queue the displayer goes back to null so that the next Add is picked up by the
            // idle branch.
            if (m_curDisplayer.IsFinished())
            {
                if (m_msgList.Count > 0)
                {
                    m_curDisplayer = m_msgList[0];
                    m_curDisplayer.Play();
                    m_msgList.Remove(m_curDisplayer);
                }
                else
                {
                    m_curDisplayer = null;
                }
            }
        }
    }
}
