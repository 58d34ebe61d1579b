/*
 * Central sound player over FMOD. Init builds the single static instance and loads the sound
 * tables. The Play methods turn an id into an event path and a volume, and register a SndClip in
 * m_clips. UpdateSnd then moves followed clips and drops finished ones. Clips fall into a
 * background group and an effect group, whose volumes change together through SetClipsVolume.
 * Background and ambience each keep a default id, which CheckPlaySceneBG restarts and which
 * cutscene, QTE and USC sounds stop and restore. Outside the two volume setters, UpdateSnd and
 * CheckPlaySceneBG, instance is used without a null check, so Init must run before anything is
 * played or stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SndManage
{
    public enum SndType
    {
        UFO,
        BUFF,
    }

    const int MAX_CHANNEL = 8;

    static SndManage instance;

    List<SndClip> m_clips;
    List<SndClip> m_clipsNeedDel;

    /// <summary>
    /// _bgVolume and _sndVolume hold the user-set group volumes. The _temp fields hold the
    /// effective values that new clips read through s_bgVolume and s_sndVolume. The two differ only
    /// while a temporary lowering is active.
    /// </summary>
    static float _bgVolume = 1;
    static float _tempBgVolume = 1;

    static float _sndVolume = 1;
    static float _tempSndVolume = 1;

    /// <summary>
    /// These count the clips that currently hold a temporary volume. The first one pushes the
    /// lowered value to playing clips, and the group returns to its base volume when the count
    /// falls back to zero.
    /// </summary>
    static int s_setTempBgVolumeCnt = 0;
    static int s_setTempSndVolumeCnt = 0;

    /// <summary>
    /// Reads return the effective, possibly lowered value. Writes set both the base and the
    /// effective value, so a user change also replaces any lowered value for new clips.
    /// </summary>
    static float s_bgVolume
    {
        get { return _tempBgVolume; }
        set { _tempBgVolume = value; _bgVolume = value; }
    }
    static float s_sndVolume
    {
        get { return _tempSndVolume; }
        set { _tempSndVolume = value; _sndVolume = value; }
    }

    SndDefine m_sndDefine;
    SndSkillDefine m_skillSndDefine;
    SndTypeDefine m_typeSndDefine;
    SndWordDefine m_sndWordDefine;
    SndObjectDefine m_objectSndDefine;
    SndModuleAnimDefine m_moduleAnimDefine;


    SndClip m_bgclip;
    SndClip m_ambClip;

    string m_bgDefaultSndId;
    string m_ambDefaultSndId;

    SndClip m_cgClip;
    SndCGDefine.Info m_cgInfo;

    CheckInterval m_intervalCheck;

    public SndManage()
    {
        m_intervalCheck = new CheckInterval(0.5f);

        m_clips = new List<SndClip>();
        m_clipsNeedDel = new List<SndClip>();

        m_sndDefine = new SndDefine();
        m_skillSndDefine = new SndSkillDefine();
        m_typeSndDefine = new SndTypeDefine();
        m_sndWordDefine = new SndWordDefine();
        m_objectSndDefine = new SndObjectDefine();
        m_moduleAnimDefine = new SndModuleAnimDefine();
    }

    /// <summary>
    /// Returns zero when no FMOD listener exists yet, so callers that pass it get a sound at the
    /// origin.
    /// </summary>
    public static Vector3 ListenerPosition
    {
        get
        {
            if (FMOD_Listener.sListener != null)
                return FMOD_Listener.sListener.transform.position;
            else
                return Vector3.zero;
        }
    }

    /// <summary>
    /// A handle for one playing event. It carries the volume group (useBgVolume) and the per-clip
    /// factor that group volume changes are multiplied by. StopSnd nulls dataImpl, so a second call
    /// does nothing.
    /// </summary>
    public class SndClip
    {
        public SndClip(FmodEventData impl, SndDefine.Info info, Transform transTem)
        {
            dataImpl = impl;
            sndInfo = info;
            trans = transTem;
            useBgVolume = false;
            setTempBgVolume = false;
            setTempSndVolume = false;
            volumeScale = 1;
        }

        public FmodEventData dataImpl;
        public SndDefine.Info sndInfo;
        public Transform trans;

        public bool useBgVolume;
        public bool setTempBgVolume;
        public bool setTempSndVolume;
        public float volumeScale;

        public void StopSnd()
        {
            if (dataImpl != null)
            {
                dataImpl.StopFmod(true);
                dataImpl = null;
            }
        }
    }

    // FMod playSound
    public static SndClip PlayEffectSnd(string sndid, Transform trans = null, float volumeFix = 1)
    {
        // volumeFix scales on top of the table volume and is kept in volumeScale, so later group
        // volume changes preserve it.
        return ImplPlaySnd(sndid, Vector3.zero, trans, false, volumeFix);
    }

    public static SndClip PlayEffectSnd(string sndid, Vector3 pos)
    {
        return ImplPlaySnd(sndid, pos);
    }

    public static void StopEffectSnd(SndClip clip)
    {
        if (clip != null)
        {
            clip.StopSnd();
            instance.m_clips.Remove(clip);
        }
    }

    /// <summary>
    /// Besides stopping every tracked clip and resetting both temporary counts, this forgets the
    /// default ids and the cutscene state, so CheckPlaySceneBG has nothing to restart.
    /// </summary>
    public static void StopAll()
    {
        for (int i = 0; i < instance.m_clips.Count; i++)
        {
            instance.m_clips[i].StopSnd();
        }
        instance.m_clips.Clear();

        ResetTempBgVolume();
        ResetTempSndVolume();

        instance.m_bgDefaultSndId = null;
        instance.m_bgclip = null;

        instance.m_ambDefaultSndId = null;
        instance.m_ambClip = null;

        instance.m_cgInfo = null;
        instance.m_cgClip = null;
    }

    static void ResetTempBgVolume()
    {
        s_setTempBgVolumeCnt = 0;
        _tempBgVolume = _bgVolume;
    }

    /// <summary>
    /// Only the first overlapping request changes the playing clips. Later requests only update the
    /// effective value that new background clips pick up.
    /// </summary>
    static void SetTempBGVolume(float volume)
    {
        _tempBgVolume = volume;
        s_setTempBgVolumeCnt++;
        if (s_setTempBgVolumeCnt == 1)
        {
            SetClipsVolume(volume, true);
        }
    }

    /// <summary>
    /// Only UpdateSnd calls this, when a clip flagged setTempBgVolume finishes. At zero or below,
    /// the base volume is restored, while StopAll resets the count directly instead.
    /// </summary>
    static void SubTempBgVolumeCnt()
    {
        s_setTempBgVolumeCnt--;
        if (s_setTempBgVolumeCnt <= 0)
        {
            _tempBgVolume = _bgVolume;
            //恢复原背景音乐音量
            SetClipsVolume(_bgVolume, true);
        }
    }

    static void ResetTempSndVolume()
    {
        s_setTempSndVolumeCnt = 0;
        _tempSndVolume = _sndVolume;
    }

    /// <summary>
    /// Uses the same counting as SetTempBGVolume, but for the effect group.
    /// </summary>
    static void SetTempSndVolume(float volume)
    {
        _tempSndVolume = volume;
        s_setTempSndVolumeCnt++;

        if (s_setTempSndVolumeCnt == 1)
        {
            SetClipsVolume(volume, false);
        }
    }

    static void SubTempSndVolumeCnt()
    {
        s_setTempSndVolumeCnt--;
        if (s_setTempSndVolumeCnt <= 0)
        {
            _tempSndVolume = _sndVolume;
            //恢复原音效音量
            SetClipsVolume(_sndVolume, false);
        }
    }

    /// <summary>
    /// Applies volume scaled by each clip's own volumeScale, so a clip whose table volume was 0.5
    /// keeps half of the group volume after any change.
    /// </summary>
    static void SetClipsVolume(float volume, bool isBg)
    {
        foreach (SndClip clip in instance.m_clips)
        {
            // isBg selects which group is touched: background-group clips for the background
            // calls, and every other clip otherwise.
            if (isBg && clip.useBgVolume)
                clip.dataImpl.SetVolume(volume * clip.volumeScale);
            else if (!isBg && !clip.useBgVolume)
                clip.dataImpl.SetVolume(volume * clip.volumeScale);
        }
    }

    /// <summary>
    /// The value is stored before the instance check, so a volume set before Init still applies to
    /// sounds played later.
    /// </summary>
    public static void SetBGVolume(float volume)
    {
        s_bgVolume = volume;

        if (instance == null)
            return;

        SetClipsVolume(volume, true);
    }

    public static void SetSndVolume(float volume)
    {
        s_sndVolume = volume;

        if (instance == null)
            return;

        SetClipsVolume(volume, false);
    }

    /// <summary>
    /// Creates the instance and loads each sound table, and every other entry point depends on this
    /// having run.
    /// </summary>
    public static void Init()
    {
        instance = new SndManage();
        instance.m_sndDefine.Init();
        instance.m_skillSndDefine.Init();
        instance.m_typeSndDefine.Init();
        instance.m_sndWordDefine.Init();
        instance.m_objectSndDefine.Init();
        instance.m_moduleAnimDefine.Init();
    }

    static SndClip ImplPlaySnd(string sndid, Vector3 pos, Transform trans = null, bool useBgVolume = false, float volumeFix = 1)
    {
        // Returns null when the id has no table entry or FMOD could not play it. Example: table
        // volume 0.5, effect volume 0.8 and volumeFix 1 play at 0.4 and store volumeScale 0.5, so
        // a later SetSndVolume(1) sets 0.5.
        SndDefine.Info info = instance.m_sndDefine.GetSndInfo(sndid);

        float volume = (useBgVolume ? s_bgVolume : s_sndVolume) * volumeFix;
        if (info != null)
        {
            SndClip clip = PlayEventSnd(info.file, info.volume * volume, pos, trans);
            if (clip != null)
            {
                clip.useBgVolume = useBgVolume;
                clip.volumeScale = info.volume * volumeFix;
            }
            return clip;
        }
        return null;
    }

    // 临时调低背景音乐音量的
    static SndClip ImpPlaySndMulBg(string sndid, float bgMul, Vector3 pos, Transform trans = null)
    {
        SndDefine.Info info = instance.m_sndDefine.GetSndInfo(sndid);

        if (info != null)
        {
            // Plays at effect volume and flags the clip so that it lowers the background until it
            // finishes. The lowered value is taken from the base _bgVolume, not the effective one,
            // so overlapping calls do not compound. For example, base 0.8 with bgMul 0.5 gives 0.4
            // however many are active.
            SndClip clip = PlayEventSnd(info.file, info.volume * s_sndVolume, pos, trans);
            if (clip != null)
            {
                clip.useBgVolume = false;
                clip.volumeScale = info.volume;
                clip.setTempBgVolume = true;
                //由于背景音乐会比较大声，所以细调
                SetTempBGVolume(_bgVolume * bgMul);
            }

            return clip;
        }
        return null;
    }

    static SndClip PlayEventSnd(string eventid, float volume, Vector3 pos, Transform trans = null)
    {
        // 在Fmod还未初始化完成之前请不要播放音效
        if (MainThread.instance.isFmodInitFinish == false)
        {
            return null;
        }

        // A null event from the lookup yields no clip and nothing is registered.
        FmodEventData evt = FmodEventData.GetEventData(eventid, string.Empty);

        if (evt != null)
        {
            // A transform overrides pos, and UpdateSnd keeps moving the event to that transform
            // afterwards.
            if (trans != null)
                pos = trans.position;

            evt.PlayFmod(pos, volume);

            // The clip's sndInfo holds only the event path, so StopEventSnd matches on paths, not
            // on table ids.
            SndDefine.Info info = new SndDefine.Info();
            info.file = eventid;
            SndClip clip = new SndClip(evt, info, trans);

            instance.m_clips.Add(clip);

            return clip;
        }
        else
        {
            return null;
        }
    }

    static void StopOneClip(SndClip clip)
    {
        if (clip == null)
            return;

        clip.StopSnd();
        instance.m_clips.Remove(clip);
    }

    static void StopEventSnd(string eventid)
    {
        // Stops only the first clip with this path. Returning right after Remove keeps the foreach
        // from going on over a changed list.
        foreach (SndClip sc in instance.m_clips)
        {
            if (sc.sndInfo.file == eventid)
            {
                sc.StopSnd();
                instance.m_clips.Remove(sc);
                return;
            }
        }
    }

    /// <summary>
    /// Meant to run each frame. It waits until both the studio system and the main thread report
    /// that FMOD is ready.
    /// </summary>
    public static void UpdateSnd()
    {
        if (instance == null)
            return;

        if (FMOD_StudioSystem.instance.HasInit() == false)
            return;

        // 在Fmod还未初始化完成之前跳过本次更新
        if (MainThread.instance.isFmodInitFinish == false)
            return;

        // Finished clips are gathered first and removed in a second pass, so the index loop over
        // m_clips is not disturbed.
        instance.m_clipsNeedDel.Clear();

        for (int i = 0; i < instance.m_clips.Count; ++i)
        {
            var clip = instance.m_clips[i];

            if (clip.dataImpl.HasFinished())
            {
                instance.m_clipsNeedDel.Add(clip);
            }
            else
            {
                if (clip.trans != null)
                {
                    clip.dataImpl.UpdateFmod(clip.trans.position);
                }
            }
        }

        for (int i = 0; i < instance.m_clipsNeedDel.Count; ++i)
        {
            var clip = instance.m_clipsNeedDel[i];
            // Any temporary volume this clip holds is released before the clip is dropped.
            if (clip.setTempBgVolume)
            {
                SubTempBgVolumeCnt();
            }
            if (clip.setTempSndVolume)
            {
                SubTempSndVolumeCnt();
            }
            clip.StopSnd();
            instance.m_clips.Remove(clip);
        }
    }

    #region 声音控制功能 选角度 音效

    // 音效
    public enum GameEventSndType
    {
        ui_stone_broke, //获得钻石
        ui_baffle, //解锁功能
        ui_birth, //火柴人出现
        ui_change_hero, //切换战斗角色
        ui_hit_gold, //释放技能时转动体力条
        ui_more_golds, //增加金币
        ui_less_golds, //减少金币
        battle_lose, //战斗失败
        battle_win,//战斗胜利
        amb_shiqiao,//场景氛围
        op_level00_skillTeach,//教程技能操作引导

    }

    // 声音播放相关
    //===================================================================
    static string[] GameEventSndIDs = new string[]{
        "ui_stone_broke",//获得钻石
		"ui_baffle",//解锁功能
		"ui_birth",//火柴人出现
		"ui_change_hero",//切换战斗角色
		"ui_hit_gold",//释放技能时转动体力条
		"ui_more_golds",//增加金币
		"ui_less_golds",//减少金币
		"battle_lose",//战斗失败
		"battle_win",//战斗胜利
		"amb_shiqiao",//场景氛围
		"op_level00_skillTeach",//教程技能操作引导
    };
    /// <summary>
    /// The array is indexed by the enum value, so both must list the same names in the same order.
    /// </summary>
    public static void PlayGameEventSnd(GameEventSndType sndType)
    {
        ImplPlaySnd(GameEventSndIDs[(int)sndType], ListenerPosition);
    }

    /// <summary>
    /// With a transform, the sound starts at and follows it, and ListenerPosition applies only
    /// without one.
    /// </summary>
    public static void PlayGameEventSnd(GameEventSndType sndType, Transform trans)
    {
        ImplPlaySnd(GameEventSndIDs[(int)sndType], ListenerPosition, trans);
    }

    public static void PlayFxSnd(string sndID)
    {
        ImplPlaySnd(sndID, Vector3.zero);
    }

    /// <summary>
    /// A null transform plays nothing. Follow entries pass the transform so that UpdateSnd tracks
    /// it, while the others fix the sound at the current position. Only looping entries return
    /// their clip, for the caller to stop, and one-shots still play but return null.
    /// </summary>
    public static SndClip PlaySndTypeEff(string id, SndType type, Transform trans)
    {
        if (trans == null)
            return null;

        SndTypeDefine.TypeInfo info = null;
        switch (type)
        {
            case SndType.UFO:
                info = instance.m_typeSndDefine.GetUFOSndInfo(id);
                break;
            case SndType.BUFF:
                info = instance.m_typeSndDefine.GetBuffSndInfo(id);
                break;
        }

        if (info != null)
        {
            SndClip sndClip;
            if (info.isFollow)
                sndClip = PlayEffectSnd(info.sndID, trans);
            else
                sndClip = PlayEffectSnd(info.sndID, trans.position);

            if (info.isLoop)
                return sndClip;
        }
        return null;
    }

    /// <summary>
    /// Object sounds lower the background by m_volumeMul while they play. A positive delay defers
    /// the play through a coroutine on RoomRoot.instance.
    /// </summary>
    public static void PlayObjectSnd(string objectName, Transform trans = null)
    {
        SndObjectDefine.ObjectSndData data = instance.m_objectSndDefine.GetObjectSndData(objectName);
        if (data == null)
            return;

        if (data.m_delayTime <= 0)
        {
            ImpPlaySndMulBg(data.m_sndId, data.m_volumeMul, ListenerPosition, trans);
        }
        else
        {
            RoomRoot.instance.StartCoroutine(ImpPlayObjectSnd(data, trans));
        }
    }

    static IEnumerator ImpPlayObjectSnd(SndObjectDefine.ObjectSndData data, Transform trans)
    {
        yield return new WaitForSeconds(data.m_delayTime);
        ImpPlaySndMulBg(data.m_sndId, data.m_volumeMul, ListenerPosition, trans);
    }

    public static SndSkillDefine.SndInfo GetRoleSkillInfo(string skillid, int stage)
    {
        return instance.m_skillSndDefine.GetSkillSndInfo(skillid, stage);
    }

    public static SndModuleAnimDefine.ModuleAnimSndInfo GetModuleAnimInfo(string moduleId, string animName)
    {
        return instance.m_moduleAnimDefine.GetAnimSndPlayer(moduleId, animName);
    }

    #endregion

    #region 界面音效

    public enum UISndType
    {
        ui_btn_skill,//技能按钮
		ui_btn_confirm,//确定按钮(勾按钮)
		ui_btn_normal,//通用按钮
		ui_btn_close,//闭合类按钮
		ui_btn_open,//打开类按钮
		ui_btn_begin,//开始战斗按钮
		ui_hero_confirm,//卡牌职业技能确认
		ui_open_build,//开启buff落点
		ui_hero_gone,//卡牌职业技能弹出/收起
		ui_herocard_lp,//卡牌界面背景声音
		ui_fuwen_lp,//符文界面背景声音
		ui_stone,//区域卡牌 洗牌
		ui_douhun,//区域卡牌合成
		ui_page,//区域卡牌 翻牌
		ui_card,//区域卡牌 选择卡牌出现
		ui_cheer,//胜利界面
		ui_fail,//战斗失败界面
		ui_star,//战斗胜利界面 星星出现
		ui_count,//战斗失败界面 倒计时
		ui_gear_lp,//区域卡牌 齿轮背景音效
		ui_hero_unlock,//角色界面卡牌解锁音效
		ui_mission_complete,//任务完成得到非活动性宝箱
		ui_open_box,//开宝箱
		ui_sell,//卖
		ui_pickcard,//切换出战卡
		ui_unlock_function,//battle解锁功能
		ui_qte,//QTE界面
		ui_choose_player_light,//选角界面 选择人物亮
		ui_player_levelUp,//角色升级
		BOSS_jinggao,//被Boss锁定
		BOSS_henfu,//坐下弹出规则的符（没坐下之前）
		ui_pk,//pk
		jifang_zhanling, //玩家战令
		difang_zhanling, //敌方战令
    }

    static string[] UISndIDs = new string[]{
        "ui_btn_skill",//技能按钮
		"ui_btn_confirm",//确定按钮(勾按钮)
		"ui_btn_normal",//通用按钮
		"ui_btn_close",//闭合类按钮
		"ui_btn_open",//打开类按钮
		"ui_btn_begin",//开始战斗按钮
		"ui_hero_confirm",//卡牌职业技能确认
		"ui_open_build",//开启buff落点
		"ui_hero_gone",//卡牌职业技能弹出/收起
		"ui_herocard_lp",//卡牌界面背景声音
		"ui_fuwen_lp",//符文界面背景声音
		"ui_stone",//区域卡牌 洗牌
		"ui_douhun",//区域卡牌合成
		"ui_page",//区域卡牌 翻牌
		"ui_card",//区域卡牌 选择卡牌出现
		"ui_cheer",//胜利界面
		"ui_fail",//战斗失败界面
		"ui_star",//战斗胜利界面 星星出现
		"ui_count",//战斗失败界面 倒计时
		"ui_gear_lp",//区域卡牌 齿轮背景音效
		"ui_hero_unlock",//角色界面卡牌解锁音效
		"ui_mission_complete",//任务完成得到非活动性宝箱
		"ui_open_box",//开宝箱
		"ui_sell",//卖
		"ui_pickcard",//切换出战卡
		"ui_unlock_function",//battle解锁功能
		"ui_qte",//QTE界面
		"ui_choose_player_light",//选角界面 选择人物亮
		"ui_player_levelUp",//角色升级
		"BOSS_jinggao",//被Boss锁定
		"BOSS_henfu",//坐下弹出规则的符（没坐下之前）
		"ui_pk",//pk
		"jifang_zhanling",//玩家战令
		"difang_zhanling",//敌方战令
    };

    /// <summary>
    /// The enum value indexes UISndIDs, so the array order must match UISndType.
    /// </summary>
    public static void PlayUISnd(UISndType type)
    {
        ImplPlaySnd(UISndIDs[(int)type], Vector3.zero);
    }

    /// <summary>
    /// Only names listed in UISndIDs are played, and any other name is logged and ignored.
    /// </summary>
    public static void PlayUISnd(string s)
    {
        int index = System.Array.IndexOf(UISndIDs, s);
        if (index == -1)
        {
            Debuger.LogError("没有找到音效:" + s);
            return;
        }

        ImplPlaySnd(s, Vector3.zero);
    }

    #endregion

    #region 人物语音

    public enum SndWordType
    {
        Selected,
        Start,
        Dead,
        Win,
        Hited,
    }

    /// <summary>
    /// Returns null when the role has no entry or the chosen line is empty. Selected and Win start
    /// at the listener and the rest at the origin, and a given transform overrides either.
    /// </summary>
    public static SndClip PlaySndWord(string roleId, SndWordType type, Transform trans = null)
    {
        SndWordDefine.SndWordData data = instance.m_sndWordDefine.GetSndWordData(roleId);
        if (data == null)
            return null;

        SndClip clip = null;

        switch (type)
        {
            case SndWordType.Selected:
                if (!string.IsNullOrEmpty(data.selectedSndId))
                {
                    clip = ImplPlaySnd(data.selectedSndId, ListenerPosition, trans);
                }
                break;
            case SndWordType.Start:
                if (!string.IsNullOrEmpty(data.startSndId))
                {
                    clip = ImplPlaySnd(data.startSndId, Vector3.zero, trans);
                }
                break;
            case SndWordType.Dead:
                if (!string.IsNullOrEmpty(data.deadSndId))
                {
                    clip = ImplPlaySnd(data.deadSndId, Vector3.zero, trans);
                }
                break;
            case SndWordType.Win:
                if (!string.IsNullOrEmpty(data.winSndId))
                {
                    clip = ImplPlaySnd(data.winSndId, ListenerPosition, trans);
                }
                break;
            case SndWordType.Hited:
                if (!string.IsNullOrEmpty(data.hitedSndId))
                {
                    clip = ImplPlaySnd(data.hitedSndId, Vector3.zero, trans);
                }
                break;
        }

        return clip;

    }

    /// <summary>
    /// Uses the current battle player's prototype id and follows its transform. Returns null when
    /// there is no battle player.
    /// </summary>
    public static SndClip PlaySndMyWord(SndWordType type)
    {
        BaseRole role = MainThread.instance.roleManager.battlePlayer;
        if (role == null)
        {
            return null;
        }

        return PlaySndWord(role.prototype.id, type, role.transform);
    }

    /// <summary>
    /// Talk sounds halve the background while they play. A positive delay defers the play through a
    /// coroutine on RoomRoot.instance.
    /// </summary>
    public static void PlayTalkSnd(string sndId, float delayTime = 0)
    {
        if (delayTime <= 0.0f)
        {
            ImpPlaySndMulBg(sndId, 0.5f, Vector3.zero);
        }
        else
        {
            RoomRoot.instance.StartCoroutine(PlayGuideWord(sndId, delayTime));
        }
    }

    static IEnumerator PlayGuideWord(string sndId, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        ImpPlaySndMulBg(sndId, 0.5f, Vector3.zero);
    }

    #endregion

    #region 场景背景音

    /// <summary>
    /// just for common,not for boss
    /// </summary>
    public static void PlayLoginSnd()
    {
        // Only starts when no background clip is held, so a track that is already playing is kept.
        if (instance.m_bgclip == null)
            SetBGDefaultSnd("bg_login");
    }

    public static void PlayWinBG()
    {
        // Unlike SetBGDefaultSnd, this leaves m_bgDefaultSndId unchanged, so StopCgSnd, StopQteBg
        // or StopUSCBg return to the earlier default.
        PlayBGSnd("battle_win");
    }

    public static void PlayFailBG()
    {
        PlayBGSnd("battle_lose");
    }

    public static void PlaySceneBossBG(string bossBgSndID)
    {
        if (!string.IsNullOrEmpty(bossBgSndID))
        {
            SetBGDefaultSnd(bossBgSndID);
        }
    }

    /// <summary>
    /// An empty background id falls back to battle_normal, while an empty ambience id stops the
    /// current ambience.
    /// </summary>
    public static void PlaySceneBG(string bgSndID, string ambSndID)
    {
        if (!string.IsNullOrEmpty(bgSndID))
        {
            SetBGDefaultSnd(bgSndID);
        }
        else
        {
            SetBGDefaultSnd("battle_normal");
        }

        SetAmbDefaultSnd(ambSndID);
    }

    /// <summary>
    /// Every 0.5 s restarts background or ambience when a default id is set but no clip is held,
    /// which covers a first play that failed before FMOD was ready. Background or ambience is not
    /// restarted while a playing cutscene sound holds it stopped.
    /// </summary>
    public static void CheckPlaySceneBG()
    {
        if (instance == null)
        {
            return;
        }
        if (instance.m_intervalCheck.Check())
        {
            // A cutscene counts as playing while its clip still holds an FMOD handle. When it
            // finishes, UpdateSnd's StopSnd nulls dataImpl, and the next check restarts the
            // stopped background or ambience.
            bool cgPlays = instance.m_cgClip != null && instance.m_cgClip.dataImpl != null
                && instance.m_cgInfo != null;
            if (!(cgPlays && instance.m_cgInfo.stopBg) && !string.IsNullOrEmpty(instance.m_bgDefaultSndId) && instance.m_bgclip == null)
            {
                SetBGDefaultSnd(instance.m_bgDefaultSndId);
            }
            if (!(cgPlays && instance.m_cgInfo.stopAmb) && !string.IsNullOrEmpty(instance.m_ambDefaultSndId) && instance.m_ambClip == null)
            {
                SetAmbDefaultSnd(instance.m_ambDefaultSndId);
            }
        }
    }

    public static void StopSceneAllBG()
    {
        StopBGSnd();
        StopAmbSnd();
        // The default ids are cleared after stopping, which keeps CheckPlaySceneBG from restarting
        // them.
        instance.m_bgDefaultSndId = null;
        instance.m_ambDefaultSndId = null;
    }

    public static void PlayBGSnd(string sndid)
    {
        if (string.IsNullOrEmpty(sndid))
            return;

        StopBGSnd();
        // Background clips go in the background volume group and have no transform.
        instance.m_bgclip = ImplPlaySnd(sndid, Vector3.zero, null, true);
    }

    static void StopBGSnd()
    {
        if (instance.m_bgclip != null)
        {
            StopOneClip(instance.m_bgclip);
            instance.m_bgclip = null;
        }
    }

    public static void SetBGDefaultSnd(string sndid)
    {
        // Stopping comes before the empty check, so an empty id silences the background but leaves
        // the earlier default in place for CheckPlaySceneBG to restart.
        StopBGSnd();

        if (string.IsNullOrEmpty(sndid))
        {
            return;
        }

        instance.m_bgDefaultSndId = sndid;
        PlayBGSnd(sndid);
    }

    public static void PlayAmbSnd(string sndId)
    {
        if (string.IsNullOrEmpty(sndId))
            return;

        StopAmbSnd();

        // Ambience also uses the background volume group, so SetBGVolume scales it too.
        instance.m_ambClip = ImplPlaySnd(sndId, Vector3.zero, null, true);
    }

    static void StopAmbSnd()
    {
        if (instance.m_ambClip != null)
        {
            StopOneClip(instance.m_ambClip);
            instance.m_ambClip = null;
        }
    }

    public static void SetAmbDefaultSnd(string sndId)
    {
        // Uses the same order as SetBGDefaultSnd: an empty id stops ambience but keeps the stored
        // default.
        StopAmbSnd();

        if (string.IsNullOrEmpty(sndId))
        {
            return;
        }

        instance.m_ambDefaultSndId = sndId;
        PlayAmbSnd(sndId);
    }

    public static void PlayCgSnd(string cgname)
    {
        // The flagged groups stop at once, and the cutscene sound itself plays after info.delay
        // seconds in a coroutine on RoomRoot.instance.
        SndCGDefine.Info info = SndCGDefine.GetSndId(cgname);
        if (info != null)
        {
            if (info.stopBg)
            {
                StopBGSnd();
            }
            if (info.stopAmb)
            {
                StopAmbSnd();
            }
            RoomRoot.instance.StartCoroutine(ImplCgSnd(info));
        }
    }

    static IEnumerator ImplCgSnd(SndCGDefine.Info info)
    {
        if (info.delay > 0)
        {
            yield return new WaitForSeconds(info.delay);
        }

        // m_cgInfo is still null during the delay, so CheckPlaySceneBG may have restarted
        // background or ambience. They are stopped again once the cutscene clip exists.
        instance.m_cgClip = ImplPlaySnd(info.sndid, Vector3.zero, null, true);
        if (instance.m_cgClip != null)
        {
            instance.m_cgInfo = info;
            if (info.stopBg)
            {
                StopBGSnd();
            }
            if (info.stopAmb)
            {
                StopAmbSnd();
            }
        }
    }

    /// <summary>
    /// Restores only the groups the cutscene stopped, from their default ids. PlayBGSnd and
    /// PlayAmbSnd ignore an empty id.
    /// </summary>
    public static void StopCgSnd()
    {
        if (instance.m_cgClip != null)
        {
            StopOneClip(instance.m_cgClip);
            instance.m_cgClip = null;
        }
        if (instance.m_cgInfo != null)
        {
            if (instance.m_cgInfo.stopBg)
            {
                PlayBGSnd(instance.m_bgDefaultSndId);
            }
            if (instance.m_cgInfo.stopAmb)
            {
                PlayAmbSnd(instance.m_ambDefaultSndId);
            }
            instance.m_cgInfo = null;
        }
    }

    #endregion

    #region 场景切换音乐

    public static void PlayQteBg()
    {
        // Swaps the background for bg_qte and silences ambience without touching the default ids,
        // which StopQteBg then plays again.
        StopBGSnd();
        StopAmbSnd();

        PlayBGSnd("bg_qte");
    }

    public static void StopQteBg()
    {
        // 播放生存的音乐
        StopBGSnd();
        PlayBGSnd(instance.m_bgDefaultSndId);
        PlayAmbSnd(instance.m_ambDefaultSndId);
    }

    // USC动态背景 和 音效 播放 停止接口, 特点 为 直接传入 绝对路径 和 音量 ，无法配置淡入 等效果
    public static SndClip PlayUSCBg(string path, float volume)
    {

        // Takes an FMOD event path directly instead of a table id. The clip becomes m_bgclip in
        // the background group, with the volume kept as volumeScale, so later background volume
        // changes scale it.
        StopBGSnd();
        SndClip clip = PlayEventSnd(path, volume * s_bgVolume, Vector3.zero);
        if (clip != null)
        {
            instance.m_bgclip = clip;
            instance.m_bgclip.useBgVolume = true;
            instance.m_bgclip.volumeScale = volume;
        }

        return clip;
    }

    public static SndClip PlayUSCSound(string path, float volume, Transform trans = null)
    {
        // The position is taken once from trans. The transform is not handed to PlayEventSnd, so
        // the sound stays where it started.
        Vector3 pos = Vector3.zero;
        if (trans != null)
        {
            pos = trans.position;
        }
        SndClip clip = PlayEventSnd(path, volume * s_sndVolume, pos);
        if (clip != null)
        {
            clip.useBgVolume = false;
            clip.volumeScale = volume;
        }

        return clip;
    }

    public static void StopUSCBg(SndClip clip)
    {
        StopOneClip(clip);
        // After the USC clip stops, the default background plays again.
        PlayBGSnd(instance.m_bgDefaultSndId);
    }

    public static void StopUSCSound(SndClip clip)
    {
        StopOneClip(clip);
    }

    #endregion
}
