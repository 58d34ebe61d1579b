/*
 * A component on each main-city NPC that does two jobs. Every frame it alternates the model
 * between a looping idle clip and an occasional one-shot clip, driven by a random 2 to 5 timer.
 * When PlayNpcBehaviour is called, it picks a random talk id from its config and either opens the
 * plot panel for the NPC's function module or starts a plain NPC talk plot. CityModuleNpc calls
 * InitData and InitAnims after adding the component.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// npc的主城功能跳转
/// </summary>
public class CityNpcController : MonoBehaviour
{
    //控制的变量
    #region variable
    public enum NpcType
    {
        /// <summary>
        /// Values below 100 are plain talkers. The config's int NPC type is cast straight to this
        /// enum, so these numbers must match the table.
        /// </summary>
        Talk_Npc = 0,   //说话npc,
        //模块
        BOUNTY_NPC = 100,    //悬赏模块
        MAIL_NPC = 101,//邮件系统模块
        ARENA_NPC = 102,  //竞技场系统
        GUILD_NPC = 103,      //工会系统

        EQUIP_NPC = 110,  //装备系统
        RUNE_NPC = 111,    //符文系统

        GEM_BOX_NPC = 120,  //魔法宝箱系统
        SHOP_SECRET_NPC = 121,         //神秘商店系统
        SHOP_ACTIVITY_NPC = 122, //活动商店系统
        OPERATE_NPC = 123, //运营活动系统
        SpringDrop_NPC = 200,    // 天降豪礼系统
    }
    public NpcType m_type;
    public string m_roleID;
    public CityNpcConfig.CityNpcData m_cityNpcData;

    #endregion

    /// <summary>
    /// npc的动画管理
    /// </summary>
    #region AnimationContent
    private Transform m_model;      //人的模型
    private Animation m_modelAnim;  //人的模型的动画组件
    //播放的动画名称
    private bool IsPlayDefault = true;          //默认动画播放
    /// <summary>
    /// Index 0 is the looping idle clip and index 1 is the occasional one-shot clip. UpdateAnims
    /// needs at least two entries.
    /// </summary>
    static string[] m_defNpcAnims = new string[] { "npc_daiji", "npc_xiuxian" };  //主城npc的默认动画
    private string[] m_animNames;           //动画名称
    private float m_animTimer;          //计时器

    //重置动画播放时间
    private void RandomAnimTime()
    {
        // Float Range is inclusive at both ends, so the wait is between 2 and 5.
        m_animTimer = UnityEngine.Random.Range(2f, 5f);     //重置计时器
    }

    /// <summary>
    /// 初始化动画
    /// </summary>
    /// <param name="model"></param>
    public void InitAnims(Transform model)
    {
        m_model = model;
        if (m_model != null)
        {
            m_modelAnim = m_model.GetComponent<Animation>();
            if (m_modelAnim == null)
            {
                // Without an Animation the method returns early, leaving m_animNames null and the
                // timer unset.
                Debuger.LogError("角色model层上动画组件，不能播放待机动画！角色名称：" + base.name);
                return;
            }
        }
        else
        {
            Debuger.LogError("角色层上缺少model对象！角色名称：" + base.name);
            return;
        }
        //目前所有的npc的动画都一样
        m_animNames = m_defNpcAnims;
        foreach (var str in m_animNames)
        {
            if (m_modelAnim[str] == null)
            {
                Debuger.LogError("主城npc ：" + base.name + "缺少动画动作：" + str);
            }
        }
        if (m_animNames.Length > 0 && m_modelAnim[m_animNames[0]] != null)
        {
            m_modelAnim.wrapMode = WrapMode.Loop;
            m_modelAnim.Play(m_animNames[0]);
        }
        RandomAnimTime();
    }

    /// <summary>
    /// 更新动画播放顺序
    /// </summary>
    private void UpdateAnims()
    {
        // m_modelAnim is tested first, so after a failed InitAnims, which leaves both fields
        // unset, the method returns here before m_animNames is read.
        if (m_modelAnim == null || m_animNames.Length < 2)
        {
            return;
        }
        m_animTimer -= Time.deltaTime;
        if (m_animTimer > 0)
        {
            return;
        }
        if (IsPlayDefault)
        {
            // Int Range excludes 5, so r is 1 to 4, and r == 4 is a one-in-four chance each time
            // the timer runs out.
            var r = UnityEngine.Random.Range(1, 5);
            //做一个25%的概率有两个动作轮换
            if (r == 4)
            {
                if (m_modelAnim[m_animNames[1]] != null)
                {
                    m_modelAnim.wrapMode = WrapMode.Once;
                    m_modelAnim.CrossFade(m_animNames[1], 0.5f);
                    // The timer is not reset here. The branch below waits for the one-shot clip to
                    // stop, not for the timer.
                    IsPlayDefault = false;
                }
            }
            else
            {
                // On a miss, the loop clip keeps playing and the next roll comes after a fresh 2
                // to 5 wait.
                RandomAnimTime();
            }
        }
        else
        {
            // isPlaying turns false once the one-shot clip ends, which is when the loop is
            // restored and a new wait begins.
            if (!m_modelAnim.isPlaying)
            {
                if (m_modelAnim[m_animNames[0]] != null)
                {
                    m_modelAnim.CrossFade(m_animNames[0], 0.5f);
                    m_modelAnim.wrapMode = WrapMode.Loop;
                    IsPlayDefault = true;
                }
                RandomAnimTime();
            }
        }
    }
    #endregion

    #region InterfaceContent
    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="data"></param>
    public void InitData(string roleId, CityNpcConfig.CityNpcData data)
    {
        m_roleID = roleId;
        m_cityNpcData = data;
        if (data != null)
        {
            m_type = m_cityNpcData.m_npcModuleType;
        }
    }

    /// <summary>
    /// 播放npc的一组行为
    /// </summary>
    public void PlayNpcBehaviour()
    {
        ShowModuleDialog();
    }

    /// <summary>
    /// 展示npc的功能模块对话
    /// </summary>
    void ShowModuleDialog()
    {
        if (m_cityNpcData == null)
        {
            return;
        }
        string id = m_cityNpcData.GetRandomTalkId();

        // An NPC with no talk id shows nothing at all, not even the fallback dialog.
        if (string.IsNullOrEmpty(id))
        {
            return;
        }
        m_type = m_cityNpcData.m_npcModuleType;
        //根据id找到相关配置表对话信息
        if (SystemManager.CheckModuleOpened(m_cityNpcData.m_sysModuleType))
        {
            // Only reached when the module for m_sysModuleType is open; otherwise the plain talk
            // below runs.
            switch (m_type)
            {
                case NpcType.BOUNTY_NPC:    //跳转到悬赏活动界面
                case NpcType.MAIL_NPC:      //跳转到邮件界面
                case NpcType.Talk_Npc:
                    // These types break out of the switch and fall back to the plain talk plot
                    // below.
                    break;
                case NpcType.ARENA_NPC:     //最基础的界面ui模块跳转
                case NpcType.GUILD_NPC:
                case NpcType.EQUIP_NPC:
                case NpcType.RUNE_NPC:
                case NpcType.GEM_BOX_NPC:       //魔法宝箱
                case NpcType.SHOP_SECRET_NPC:   //神秘商店
                case NpcType.SHOP_ACTIVITY_NPC: //活动商店
                case NpcType.OPERATE_NPC:       //运营活动
                    {
                        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_open);
                        // The plot panel receives the talk id, NPC type, entry name and module
                        // parameter, in that order.
                        MainThread.instance.nguiManager.ShowPanel("plot", new object[] { id, m_type, m_cityNpcData.m_entryName, m_cityNpcData.m_moduleParam });
                    }
                    return;
                case NpcType.SpringDrop_NPC:
                    {
                        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_open);
                        if (NGUIManager.instance.springDropAgent.IsOpen())
                        {
                            MainThread.instance.nguiManager.ShowPanel("plot", new object[] { id, m_type, m_cityNpcData.m_entryName, m_cityNpcData.m_moduleParam });
                        }
                        else
                        {
                            ShowNpcDialog(id);
                        }
                        return;
                    }
            }
        }
        //没有开启功能模块或普通对话 从对话表读取对话信息
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_open);
        // Also reached for an int type outside the enum's named values, and for any closed module.
        ShowNpcDialog(id);
    }

    /// <summary>
    /// 展示剧情界面
    /// </summary>
    /// <param name="talkId"></param>
    private void ShowNpcDialog(string talkId)
    {
        if (!string.IsNullOrEmpty(talkId))
        {
            List<string> ids = new List<string>();
            ids.Add(talkId);
            // The single talk id is wrapped in a list to start an npc_talk plot, with null as the
            // last argument.
            PlotManager.StartPlot(ids, PlotManager.PlotType.npc_talk, null);
        }
    }
    #endregion
    #region Unity
    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        OnStart();
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        UpdateAnims();  //更新自身行为动画变化
    }
    #endregion

    public virtual void OnStart()
    {

    }

    public virtual void OnUpdate()
    {

    }
}
