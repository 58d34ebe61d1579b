/*
 * Loads and saves user settings in PlayerPrefs and mirrors them in static fields. They cover music
 * and sound switches and volumes, visible player count, quality, a guide-level play counter and
 * the language pack. Init covers sound, the guide counter and language; InitScreenMembers and
 * InitQuality are separate calls. Setters update the field, persist it and, for audio, push the
 * new volume to SndManage at once. ChangeAtlasPath is a coroutine that points the two language
 * placeholder atlases at the CN or EN atlases for the current language.
 */
using System.Collections.Generic;
using System.Collections;
using PackTool;
using UnityEngine;

/// 游戏相关系统设置

public class SysSettingLoader
{

    /// <summary>
    /// Switch values use 1 for on and 0 for off; volumes are stored as integers and scaled for
    /// SndManage.
    /// </summary>
    public const int DefaultMembersOpen = 1;
    public const int DefaultMusicOpen = 1;
    public const int DefaultSoundOpen = 1;
    public const int DefaultMusicVolume = 50;
    public const int DefaultSoundVolume = 50;

    #region 质量
    public static int GameQualityValue = 0;
    #endregion

    #region 引导关卡播放过几次
    public static int HasPlayedGuideLevel = 0;
    #endregion

    #region 语言
    public static int MembersOpen = DefaultMembersOpen;
    /// <summary>
    /// Holds DefaultMembersOpen until InitScreenMembers reads the saved count.
    /// </summary>
    public static int MembersCount = DefaultMembersOpen;
    public static int MusicOpen = DefaultMusicOpen;
    public static int SoundOpen = DefaultSoundOpen;
    public static int MusicVolume = DefaultMusicVolume;
    public static int SoundVolume = DefaultSoundVolume;
    #endregion

    #region Atlas显示数据和图片
    static string AtlasPath = "language/";
    static string uiAtlasOne = "atlas_language0";
    static string uiAtlasTwo = "atlas_language1";
    #endregion

    // 游戏中一些设置的初始化
    public static void Init()
    {
        InitSoundData();

        //PlayeringuideNum
        GetHasPlayedGuideLevel();

        //Langugae
        GetLanguage();
    }

    //人物显示
    public static void InitScreenMembers()
    {
        MembersOpen = PlayerPrefs.GetInt("SysSetingMembersOpen", DefaultMembersOpen);
        // Without a saved count, the default comes from Config.instance.NEAR_PLAYER_REAL.
        MembersCount = PlayerPrefs.GetInt("SysSetingMembersCount", Config.instance.NEAR_PLAYER_REAL);

        // A saved count above the configured maximum is clamped, and the clamped value is saved
        // back.
        if (MembersCount > Config.instance.NEAR_PLAYER_REAL_MAX)
        {
            MembersCount = Config.instance.NEAR_PLAYER_REAL_MAX;
            PlayerPrefs.SetInt("SysSetingMembersCount", MembersCount);
        }
    }

    public static void SetMembersOpen(bool isOpen)
    {
        if (isOpen)
        {
            MembersOpen = 1;
            PlayerPrefs.SetInt("SysSetingMembersOpen", 1);
            // Also notifies GlobalRemotePlayer of the new on or off state.
            GlobalRemotePlayer.Instance.SendPlayerChange(true);

        }
        else
        {
            MembersOpen = 0;
            PlayerPrefs.SetInt("SysSetingMembersOpen", 0);
            GlobalRemotePlayer.Instance.SendPlayerChange(false);
        }
    }

    public static void SetMembersCount(int count)
    {
        // Counts are ignored while member display is off, so the saved count keeps its old value.
        if (MembersOpen == 1)
        {
            MembersCount = count;
            PlayerPrefs.SetInt("SysSetingMembersCount", MembersCount);
        }
    }

    //音乐显示
    public static void InitSoundData()
    {
        MusicOpen = PlayerPrefs.GetInt("SysSetingMusicOpen", DefaultMusicOpen);
        SoundOpen = PlayerPrefs.GetInt("SysSetingSoundOpen", DefaultSoundOpen);
        MusicVolume = PlayerPrefs.GetInt("SysSetingMusic", DefaultMusicVolume);
        SoundVolume = PlayerPrefs.GetInt("SysSetingSound", DefaultSoundVolume);

        // Any stored value other than 1 counts as off.
        if (MusicOpen != 1)
        {
            SndManage.SetBGVolume(0);
        }
        else
        {
            // The volume maps by (v-1)/99, so 1 gives 0, 50 gives about 0.495 and 100 gives 1.0;
            // dividing by 99.0f keeps the result fractional.
            SndManage.SetBGVolume((MusicVolume-1) / 99.0f);
        }

        if (SoundOpen != 1)
        {
            SndManage.SetSndVolume(0);
        }
        else
        {
            SndManage.SetSndVolume((SoundVolume-1) / 99.0f);
        }
    }

    public static void SetMusicOpen(bool isOpen)
    {
        if (isOpen)
        {
            MusicOpen = 1;
            PlayerPrefs.SetInt("SysSetingMusicOpen", 1);
            // Turning music back on restores the last stored MusicVolume.
            float volume = (MusicVolume-1) / 99.0f;
            SndManage.SetBGVolume(volume);
        }
        else
        {
            MusicOpen = 0;
            PlayerPrefs.SetInt("SysSetingMusicOpen", 0);
            SndManage.SetBGVolume(0);
        }
    }

    public static void SetMusicVolume(int volume)
    {
        // While music is off, the new volume is dropped rather than kept for later.
        if (MusicOpen == 1)
        {
            MusicVolume = volume;
            PlayerPrefs.SetInt("SysSetingMusic", volume);
            float v = (volume-1) / 99.0f;
            SndManage.SetBGVolume(v);
        }
    }

    /// <summary>
    /// Mirrors SetMusicOpen for sound effects, using SoundVolume and SetSndVolume.
    /// </summary>
    public static void SetSoundOpen(bool isOpen)
    {
        if (isOpen)
        {
            SoundOpen = 1;
            PlayerPrefs.SetInt("SysSetingSoundOpen", 1);
            float v = (SoundVolume-1) / 99.0f;
            SndManage.SetSndVolume(v);
        }
        else
        {
            SoundOpen = 0;
            PlayerPrefs.SetInt("SysSetingSoundOpen", 0);
            SndManage.SetSndVolume(0);
        }
    }

    public static void SetSoundVolume(int volume)
    {
        // As with music, a volume change is ignored while sound is off.
        if (SoundOpen == 1)
        {
            SoundVolume = volume;
            PlayerPrefs.SetInt("SysSetingSound", SoundVolume);
            SndManage.SetSndVolume((SoundVolume-1) / 99.0f);
        }
    }

    //质量
    public static void InitQuality()
    {
        // Defaults to 1 when nothing is saved, although the field holds 0 until this runs.
        GameQualityValue = PlayerPrefs.GetInt("SysSetingQuality", 1);
    }

    public static void ChangeQuality(int qualityValue)
    {
        // PlayerPrefs is written only when the value actually changes.
        if (GameQualityValue != qualityValue)
        {
            GameQualityValue = qualityValue;
            PlayerPrefs.SetInt("SysSetingQuality", GameQualityValue);
        }
    }

    //引导关卡播放过几次
    public static void GetHasPlayedGuideLevel()
    {
        HasPlayedGuideLevel = PlayerPrefs.GetInt("HasPlayedGuideLevel", 0);
    }

    public static void SetHasPlayedGuideLevel()
    {
        // Increments the in-memory value, so GetHasPlayedGuideLevel must have run first or the
        // saved count restarts from 0.
        HasPlayedGuideLevel++;
        PlayerPrefs.SetInt("HasPlayedGuideLevel", HasPlayedGuideLevel);
    }

    //语言
    public static void SetLanguge(int language)
    {
        ComLanguage.instance.SetLanguage(language);
        // Saves ComLanguage's resulting UseLanguage rather than the argument, so whatever
        // SetLanguage settles on is what is stored.
        PlayerPrefs.SetInt("LanguagePackId", (int)ComLanguage.instance.UseLanguage);
    }

    public static void GetLanguage()
    {
        int useId = 0;
        //获取系统语言
        if (UnityEngine.Application.systemLanguage == SystemLanguage.Chinese)
        {
            useId = (int)ComLanguage.Language.CN;
        }
        else
        {
            useId = (int)ComLanguage.Language.EN;
        }

        ComLanguage.instance.SetLanguage(PlayerPrefs.GetInt("LanguagePackId", useId));
    }

    // 这里其实最终都是不需要切换的 因为图集会随着提示内容一起切换加载
    // 当然如果图集中没有提示 则也会找一个默认值
    static IEnumerator ChangeAtlas(string filename, string dstname)
    {
        // Both loads are started before waiting on either, then each is polled once per frame
        // until done.
        var src = NGUIAtlasLoad.LoadAsync(filename);
        var dst = NGUIAtlasLoad.LoadAsync(dstname);

        while (!src.isDone)
        {
            yield return 0;
        }

        while (!dst.isDone)
        {
            yield return 0;
        }

        var src_a = src.load.asset;
        var dst_a = dst.load.asset;

        // The load references are released once the assets are read.
        src.SubRef();
        dst.SubRef();

        if (src_a == null)
        {
            Debuger.ErrorLog("src:{0} is null", filename);
            yield break;
        }

        if (dst_a == null)
        {
            Debuger.ErrorLog("src:{0} is null", dstname);
            yield break;
        }

        // The source atlas points at its target through replacement. It is switched to the
        // destination and the previous replacement destroyed, unless it already points there.
        var del = src_a.replacement;

        if (del == dst_a)
        {
            Debuger.WarningLog("src:{0} del == dst_a!", filename);
            yield break;
        }

        src_a.replacement = dst_a;
        AssetLoad<UIAtlas>.Destroy(del);
    }

    public static IEnumerator ChangeAtlasPath()
    {
        List<Pair<string, string>> replaces = new List<Pair<string, string>>();

        // Any other language leaves the list empty, and the coroutine ends at once.
        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.CN)
        {
            replaces.Add(new Pair<string, string>(AtlasPath + uiAtlasOne, AtlasPath + "cn0/atlas_cn0"));
            replaces.Add(new Pair<string, string>(AtlasPath + uiAtlasTwo, AtlasPath + "cn1/atlas_cn1"));
        }
        else if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
        {
            replaces.Add(new Pair<string, string>(AtlasPath + uiAtlasOne, AtlasPath + "en0/atlas_en0"));
            replaces.Add(new Pair<string, string>(AtlasPath + uiAtlasTwo, AtlasPath + "en1/atlas_en1"));
        }

        for (int i = 0; i < replaces.Count; i++)
        {
            // Each swap is driven to completion in turn by stepping its iterator, yielding one
            // frame per step, so the swaps never overlap.
            var itor = ChangeAtlas(replaces[i].first, replaces[i].second);
            while (itor.MoveNext())
            {
                yield return 0;
            }
        }
    }
}
