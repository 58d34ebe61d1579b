/*
 * Holds the widgets of one opponent row, which UIMobaMain.UpdatePanel fills by index: labels, rank
 * state, hero icon slots, and the show and fight buttons.
 */
using UnityEngine;

public class UIMobaMainItem : MonoBehaviour
{
    public UIItemEx itemEx;
    public UILabel fight;
    public UILabel name;
    public UILabel rank;
    public UIButton btnShow;
    public UIButton btnFight;
    [HideInInspector]
    public MobaAgent.FighterInfo fightInfo;

    public System.Collections.Generic.List<UISprite> heros = new System.Collections.Generic.List<UISprite>();
}
