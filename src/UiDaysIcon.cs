/*
 * Holds one day entry's widgets, filled by UISevensDaysPanel; i stores its one-based day.
 */
using UnityEngine;

public class UIdaysIcon : MonoBehaviour
{
    public UIItemEx m_activityEx;
    public GameObject m_goFlag;
    public UILabel m_lable;
    public enum BtnState
    {
        Up,
        Enter,    
    }
    [HideInInspector]
    public int i;
}
