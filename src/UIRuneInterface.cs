/*
 * Declares the callback signatures for the rune UI, and RuneListener, a plain holder with one
 * delegate field per rune UI event. Each field stays null until something assigns it.
 */
using UnityEngine;

public delegate void LowestToHighestHandle(string oldID,string newID);
public delegate void Rune_OnClick(string p_id);

public delegate void Rune_OnClick_R(string rune_id, string hole_id);
public delegate void Rune_Chang(string p_id);
public delegate void RuneUI_Show(object parms);


/// <summary>
/// 符文 Listener功能
/// </summary>
public class RuneListener
{
    //其实是更新符文配置
    public RuneUI_Show RuneUIShow_PRW;
    public RuneUI_Show RuneUIShow_PRS;

    public Rune_OnClick onClickGildCard_R;
    public Rune_OnClick onClickSilverCard_R;

    public Rune_OnClick_R onClickResolve_R;

    public Rune_Chang onClickRuneWithBtn_R;

    public RuneUI_Show updateRune_RHPGrop;

    public LowestToHighestHandle transLowToHightCallback;

}
