/*
 * Holds inspector-assigned widgets for one cross-fight ranking row, plus that row's player id.
 */
using UnityEngine;


public class UICrossFightRank : MonoBehaviour
{
    public UILabel m_name;
    public UILabel m_rankNumLabel;
    public UILabel m_serveName;
    public UILabel m_fightLable;
    public UILabel m_score;
    public UISprite m_head;
    
    public UIButton m_lookInfo;

    public UIItemEx m_boolHasMan;

    [HideInInspector]
    public string playId;
}
