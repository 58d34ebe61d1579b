/*
 * Displays one lineup slot: a hero's icon, its order number and its fight value, or nothing when
 * the slot is empty.
 */
using UnityEngine;

public class UIArenaArrayItem : MonoBehaviour
{
    public UILabel m_numLable;
    public UISprite m_titleSpr;
    public int m_posNum = 0;
    public UILabel m_fight;
    public GameObject m_go;
    [HideInInspector]
    public int m_atcualPos = 0;
    [HideInInspector]
    public string m_heroId;
    public MyDragArray arenItem;
    /// <summary>
    /// A null heroID hides m_go and disables the drag component so an empty slot cannot be dragged.
    /// Otherwise actual is shown as the slot number, and a negative fight, the default, takes the
    /// value from the role's current capacity instead of the argument.
    /// </summary>
    public void Init(string heroID,int actual = 0,int fight = -1)
    {
        m_heroId = heroID;
        m_atcualPos = actual;
        if (heroID == null)
        {
            m_go.SetActive(false);
            if (arenItem != null)
            {
                arenItem.enabled = false;
            }
        }
        else
        {
            m_go.SetActive(true);
            if (arenItem != null)
            {
                arenItem.enabled = true;
            }
            RolePrototype role = RolePrototype.Get(heroID);
            UIHelper.SetUISpriteTexture(m_titleSpr, role.iconCircle);
            m_numLable.text = actual.ToString();

            string fightStr = string.Empty;
            if (fight < 0)
            {
                var roleData = GameData.instance.summoner.GetRoleData(heroID);
                fightStr = roleData.m_attriAgent.GetRoleCapacity().ToString();
            }
            else
            {
                fightStr = fight.ToString();
            }
            m_fight.text = fightStr;
            
        }
    }
}
