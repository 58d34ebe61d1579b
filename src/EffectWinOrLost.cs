/*
 * A team slot effect that shows a win or lost mark, an attack result animation with two labels, an
 * aura in one of four looks, and a battling indicator. Each look is picked through a UIItemEx
 * state indexed by an enum value. GWBattleMap keeps one hidden instance as a template and hands
 * out clones through Copy, and the map's team slots then drive those clones.
 */
using UnityEngine;

public class EffectWinOrLost : MonoBehaviour {

    public enum State//胜利或失败
    {
        Win,
        Lost,
    }
    public UIItemEx itmeEx;
    public State state
    {
        get { return (State)itmeEx.m_curState; }
        // The state object is activated before its state is set, because Copy leaves it hidden.
        // Win=0 and Lost=1 must match the order of the UIItemEx states.
        set { itmeEx.gameObject.SetActive(true); itmeEx.SetState((int)value); }
    }
    public GameObject team_root;
    public UILabel team_attack;
    public UILabel team_define;
    public UIPlayTween team_tween;
    public UIItemEx team_itemEx;
    public void BeginAttAnim(string attack, string define, bool isWin)
    {
        team_attack.text = attack;
        team_define.text = define;
        team_tween.Play(true);
        // State 0 shows the win look and state 1 the lost look, the same indices as State.Win and
        // State.Lost.
        team_itemEx.SetState(isWin ? 0 : 1);
    }
    public enum AuraType
    {
        Self,//我方光环
        Enemy,//敌方光环
        SelfBig,
        EnemyBig,
    }
    public GameObject auraRoot;
    public UIItemEx auraItemEx;
    public void SetAuraShow(bool isshow,AuraType type)
    {
        // The aura root is optional; without it the call does nothing, for hiding as well as
        // showing.
        if (auraRoot != null)
        {
            auraRoot.SetActive(isshow);
            if (isshow)
            {
                auraItemEx.SetState((int)type);
            }
            
        }
    }
    public GameObject battling;
    public void SetBattling( bool isbattle)
    {
        if (battling != null)
        {
            battling.SetActive(isbattle);
        }
    }
    public EffectWinOrLost Copy(Transform tran)
    {
        // The clone keeps this template's local position and scale under the new parent. It is
        // activated, but its win-or-lost mark starts hidden until state is assigned.
        EffectWinOrLost newObj = Object.Instantiate(this) as EffectWinOrLost;
        Transform trans = this.transform;
        var newTran = newObj.transform;
        newTran.parent = tran;
        newTran.localPosition = trans.localPosition;
        newTran.localScale = trans.localScale;
        newObj.gameObject.SetActive(true);
        newObj.itmeEx.gameObject.SetActive(false);
        return newObj;
    }
}
