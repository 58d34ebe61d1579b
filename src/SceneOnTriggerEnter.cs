/*
 * Opens the map panel when the local player enters this object's trigger, and again on Click while
 * that player is still inside and near enough. Entering stores the player's GameObject, leaving
 * clears it, and Click reads it, so Click does nothing until an entry has happened. OpenMap acts
 * only while the main city panel is on top, and hides the looping arrow marker turned on by
 * ShowArrowFlag.
 */
using UnityEngine;

public class SceneOnTriggerEnter : MonoBehaviour {

    public GameObject arrowFlag;

    /// <summary>
    /// 显示箭头标志
    /// </summary>
    private bool isShowArrowFlag = false;

    /// <summary>
    /// 进入触发点时候的玩家对象 
    /// </summary>
    private GameObject m_roleGO;

    /// <summary>
    /// Set in Awake and reset to null in OnDestroy.
    /// </summary>
    public static SceneOnTriggerEnter instance;
	// Use this for initialization
	void Awake () {
        instance = this;
	}

    void OnDestroy()
    {
        instance = null;
    }

    public void Click()
    {
        if (m_roleGO != null)
        {
            // Distance is measured on the horizontal plane by giving the target the player's
            // height; for example, trigger (0,5,0) and player (12,0,16) give exactly 20, which is
            // not under 20, so the map stays closed.
            Vector3 to_go_pos = gameObject.transform.position;
            to_go_pos.y = m_roleGO.transform.position.y;
            float distance = Vector3.Distance(m_roleGO.transform.position, to_go_pos); //计算触发点与玩家的距离
            if (distance < 20.0f)
            {
                OpenMap();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (m_roleGO == other.gameObject)
        {
            m_roleGO = null;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        RoleController mb = other.gameObject.GetComponent<RoleController>();
        if (mb != null)
        {
            if (mb.character.m_isMe)
            {
                m_roleGO = mb.gameObject;
                OpenMap();
            }
        }
    }


    //打开地图界面
    void OpenMap()
    {
        UIPanelMainCity mainCityPanel = NGUIManager.instance.mainCityAgent != null ? NGUIManager.instance.mainCityAgent.lastPanel : null;
        if (mainCityPanel != null && mainCityPanel.IsTop(null)) //主界面在最上层
        {
            MainThread.instance.roleManager.battlePlayer.baseController.controller.Reset();
            MainThread.instance.nguiManager.SetOffsetZ(true, -700);
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_MAP, null, false);
            if (isShowArrowFlag)
            {
                HideArrowFlag();
            }
        }
    }

    public void ShowArrowFlag()
    {
        if (arrowFlag != null)
        {
            Animation lete = arrowFlag.GetComponent<Animation>();
            lete.wrapMode = WrapMode.Loop;
            arrowFlag.SetActive(true);
            lete.Play();
            isShowArrowFlag = true;
        }
    }

    void HideArrowFlag()
    {
        isShowArrowFlag = false;
        arrowFlag.SetActive(false);
    }
}
