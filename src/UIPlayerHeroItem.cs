/*
 * Summary tile for one hero. SetHeroInfo copies the hero list, picks the hero at the given index
 * and shows its name, stage, power and half-body picture. Clicking the tile, whose UIButton is
 * looked up in Start, opens UIPlayerHeroInfoPanel with that list and index, so the panel can page
 * through the same heroes.
 */
using UnityEngine; 
using System.Collections.Generic;

public class UIPlayerHeroItem : MonoBehaviour {

    public GameObject m_heroNameObj;
    public GameObject m_heroIconObj;
    public GameObject m_heroProwerObj;

    public UILabel m_heroName;
    public UILabel m_heroStage;
    public UISprite m_heroIcon;
    public UILabel m_heroPrower;

    private UIButton m_heroInfoBtn;
    private RoleData m_roleData;
    private int m_showIndex;
    private List<RoleData> m_heroRoleList = new List<RoleData>();

    public void SetHeroActive(bool active)
    {
        m_heroNameObj.SetActive(active);
        m_heroStage.gameObject.SetActive(active);
        m_heroIconObj.SetActive(active);
        m_heroProwerObj.SetActive(active);
    }

    public void SetHeroInfo(List<RoleData> roleList, int index)
    {
        // The list is copied into a private one, so later changes to the caller's list do not
        // change what the detail panel pages through.
        m_heroRoleList.Clear();
        if (roleList == null)
        {
            // A null list clears the selection, and OnShowHeroInfo then ignores clicks.
            m_showIndex = -1;
            m_roleData = null;
            return;
        }
        else
        {
            m_heroRoleList.AddRange(roleList);
        }

        m_showIndex = index;
        // index must lie within roleList.
        m_roleData = m_heroRoleList[index];
        m_heroName.text = m_roleData.m_rolePrototype.name;
        if (m_heroStage != null)
        {
            if (m_roleData.stageAgent.m_stage > 0)
            {
                m_heroStage.gameObject.SetActive(true);
                m_heroStage.text = "+" + m_roleData.stageAgent.m_stage;
            }
            else
            {
                m_heroStage.gameObject.SetActive(false);
            }
             
        }
        m_heroPrower.text = m_roleData.m_attriAgent.GetRoleCapacity().ToString();
        UIHelper.SetUISpriteTexture(m_heroIcon, m_roleData.m_rolePrototype.halfPicture);
    }

    private void OnShowHeroInfo()
    {
        if (m_roleData == null || m_heroRoleList.Count == 0)
        {
            return;
        }

        // UIPlayerHeroInfoPanel.UpdatePanel casts this object[] layout back into the list and the
        // index.
        UIPanelBase.Show<UIPlayerHeroInfoPanel>(new object[] { m_heroRoleList, m_showIndex });
    }



    #region Unity Callback
    // Use this for initialization
    void Start()
    {
        m_heroInfoBtn = GetComponent<UIButton>();
        EventDelegate.Add(m_heroInfoBtn.onClick, OnShowHeroInfo);
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion
}
