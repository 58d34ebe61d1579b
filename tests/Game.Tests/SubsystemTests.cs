using System.Linq;
using JALVIVO;
using UnityEngine;
using Xunit;

/// <summary>
/// The subsystems behind the jobs, each through its own entry: rich text, sound, level logic.
/// </summary>
[Collection("EngineLoop")]
public class SubsystemTests
{
    /// <summary>
    /// A notice line as UINoticeManager and the chat hand it over: the markup is cut into runs,
    /// laid left to right on one line in their colours, and a tap on the link runs the
    /// notice-link callback with the link's payload.
    /// </summary>
    [Fact]
    public void RichTextLaysOutColouredRunsAndALinkThatAnswersATap()
    {
        UIFont font = new GameObject("font").AddComponent<UIFont>();
        font.defaultSize = 20;
        NGUISymbolText text = new GameObject("notice").AddComponent<NGUISymbolText>();
        text.Font = font;
        text.width = 600;
        text.height = 40;
        string tapped = null;
        text.SetNoticeLinkFunc(link => tapped = link);
        text.Text = "Gold #cFF0000hot#n now #hgo{notice=7}#h";
        text.Reposition();

        UILabel[] labels = text.GetComponentsInChildren<UILabel>().Where(l => l.gameObject.activeSelf && l.text.Trim().Length > 0).OrderBy(l => l.transform.localPosition.x).ToArray();
        Assert.Equal(new[] { "Gold ", "hot", "now ", "go" }, labels.Select(l => l.text).ToArray());
        Assert.Equal(new Color(1f, 0f, 0f, 1f), labels[1].color);
        Assert.Equal(text.color, labels[2].color);
        Assert.All(labels, l => Assert.Equal(labels[0].transform.localPosition.y, l.transform.localPosition.y));

        Assert.True(labels[1].transform.localPosition.x > labels[0].transform.localPosition.x + labels[0].width);
        UICamera.Notify(labels[1].gameObject, "OnClick", null);
        Assert.Null(tapped);
        UICamera.Notify(labels[3].gameObject, "OnClick", null);
        Assert.Equal("notice=7", tapped);
    }

    /// <summary>
    /// A UI sound of Snd/sndDefine.csv, in the booted game (FMOD set up by MainThread.Init, the
    /// table read by AllConfigLoad): it plays its FMOD event until stopped; an id the table lacks
    /// plays nothing.
    /// </summary>
    [Fact]
    public void UiSoundPlaysItsFmodEventUntilStopped()
    {
        MainCity.Run(typeof(SubsystemTests), nameof(UiSoundScenario));
    }

    static void UiSoundScenario()
    {
        SndManage.SndClip clip = SndManage.PlayEffectSnd("ui_btn_close");
        Assert.Equal("event:/ui/ui_btn_close", clip.sndInfo.file);
        FmodEventData sound = clip.dataImpl;
        Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, sound.getPlaybackState());
        Assert.False(sound.HasFinished());
        Assert.Null(SndManage.PlayEffectSnd("ui_no_such_sound"));

        SndManage.StopEffectSnd(clip);
        Assert.True(sound.HasFinished());
    }

    /// <summary>
    /// The level logic LevelLogicManage makes for a room, by the rows of Room.csv: the main city, the
    /// login scene (which starts the login again after a logout) and a dungeon each get their own.
    /// </summary>
    [Fact]
    public void EachSceneTypeOfRoomCsvGetsItsLevelLogic()
    {
        MainCity.Run(typeof(SubsystemTests), nameof(LevelLogicScenario));
    }

    static void LevelLogicScenario()
    {
        Room room = new Room();
        room.Reset(MapLevelInfo.Get("Zhucheng"));
        Assert.IsType<LevelLogicMainCity>(LevelLogicFactory.GetLevelLogic(room));
        room.Reset(MapLevelInfo.Get("Summoner"));
        Assert.IsType<LevelLogicLogin>(LevelLogicFactory.GetLevelLogic(room));
        room.Reset(MapLevelInfo.Get("10101"));
        LevelLogicBase dungeon = LevelLogicFactory.GetLevelLogic(room);
        Assert.IsType<LevelLogicDuplicateNormal>(dungeon);
        Assert.Same(room, dungeon.mRoom);
    }
}
