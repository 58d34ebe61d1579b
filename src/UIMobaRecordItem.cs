/*
 * Holds the widgets of one record row. UIMobaRecord fills them and casts enState to the state
 * index, with win as 0 and lost as 1.
 */
using UnityEngine;

public class UIMobaRecordItem : MonoBehaviour
{
    public UIItemEx itemEx;
    public UILabel time;
    public UILabel name;
    public UILabel lv;
    public UISprite head;
    public UIButton btnShow;
    public UILabel serve;

    public enum enState
    {
        win,
        lost,
    }

    [HideInInspector]
    public MobaAgent.RankInfo rankInfo;
    [HideInInspector]
    public MobaAgent.RankInfo crossInfo;  //跨服信息
}
