/*
 * Detail panel for one hero chosen from a list. UpdatePanel takes an object[] holding the hero
 * list and a start index, and SetHeroData refreshes the current hero's name, stage, power, model,
 * fashion, five base attributes, equipment slots and soul-chain buffs. The left and right buttons
 * step through the list with wraparound and refresh everything again. Soul rows are pooled and
 * grown from a hidden template, and the full-attribute popup is a child window filled only when
 * its button is pressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPlayerHeroInfoPanel : UIPanelBase
{
    #region UI
    public UILabel m_heroName;
    public UILabel m_heroState;
    public UILabel m_heroPrower;
    public UIRoleMods m_roleModel;

    public UIButton m_fashionTipsBtn;
    public UILabel m_fashionName;
    public UIClipSprite m_fashionImage;
    public UISprite m_fashionQuality;
    private GameObject m_fashionObject;

    public GameObject m_attributeWindowObject;
    private UIHeroAttributesWindow m_attributeWindow;

    public UILabel[] m_baseAttriNames;
    public UILabel[] m_baseAttriValues;

    /// <summary>
    /// Serializable so that each equipment slot's widgets can be assigned in the inspector as part
    /// of m_equipItems.
    /// </summary>
    [System.Serializable]
    public class UIEquipItem
    {
        public UISprite m_quality;
        public UISprite m_icon;
        public UIButton m_itemBtn;
        public UIEquipForwardIconTag forwardIconTag;

        private Equip m_equipData;
        private RoleData m_roleData;

        public void Init()
        {
            EventDelegate.Add(m_itemBtn.onClick, OnShowEquipInfo);
        }

        /// <summary>
        /// roleData is kept only to build item tips on click; null data hides the icon and quality,
        /// and a click then does nothing.
        /// </summary>
        public void SetData(Equip data, RoleData roleData = null)
        {
            m_equipData = data;
            m_roleData = roleData;

            if (data == null)
            {
                SetItemActive(false);
                return;
            }

            SetItemActive(true);
            string equipIcon = MainThread.instance.itemManager.GetIconByItemId((string)m_equipData.itemid);
            string equipQuality = ItemQualityLoad.GetPropsframeByItemId((string)m_equipData.itemid);

            UIHelper.SetItemIcon(m_icon, equipIcon);
            UIHelper.SetItemIcon(m_quality, equipQuality);

            if (forwardIconTag != null)
            {
                forwardIconTag.Init(m_equipData.forwardData);
            } 
        }

        private void SetItemActive(bool active)
        {
            m_icon.gameObject.SetActive(active);
            m_quality.gameObject.SetActive(active);

            if (forwardIconTag != null)
            {
                forwardIconTag.gameObject.SetActive(active);
            }     
        }

        private void OnShowEquipInfo()
        {
            if (m_equipData == null)
            {
                return;
            }
            ItemTipsData info = new ItemTipsData(m_equipData, "UI_HIGHT", ItemTipsData.GetTipsType.Equip, m_roleData);
            UIItemTipsManager.GetTips(info, ItemTipsType.ItemSmallTips);
        }
    }

    public class UISoulItem
    {
        public GameObject m_go;
        public UILabel m_content;

        private void SetItemActive(bool active)
        {
            m_go.SetActive(active);
        }

        public void SetAttri(AttributeTip.Tip tip)
        {
            if (tip == null)
            {
                SetItemActive(false);
                return;
            }

            SetItemActive(true);
            // Wraps the name and the value in two NGUI color tags so that they render in different
            // colors on one label.
            m_content.text = "[7e94a5]" + tip.uitext + "[ccbe96] " + tip.uiValue;
        }
    }

    public UIEquipItem[] m_equipItems;

    public UIGrid m_soulGrid;
    public GameObject m_soulItemObject;

    public UIButton m_changeLeftBtn;
    public UIButton m_changeRightBtn;
    public UIButton m_showAllAttriBtn;
    #endregion

    private RoleData m_roleData;
    private int m_showIndex;
    private List<RoleData> m_heroRoleList = new List<RoleData>();
    private List<UISoulItem> m_soulAttributesList = new List<UISoulItem>();
    private FashionInfo m_fashionInfo;

    #region Set Data
    private void SetHeroInfo()
    {
        m_heroName.text = m_roleData.m_rolePrototype.name;

        int heroStage = m_roleData.stageAgent.m_stage;
        // The stage shows as +N only when it is above 0: stage 3 gives "+3", and stage 0 gives an
        // empty label.
        if (heroStage > 0)
        {
            m_heroState.text = "+" + heroStage;
        }
        else
        {
            m_heroState.text = string.Empty;
        }
        m_heroPrower.text = m_roleData.m_attriAgent.GetRoleCapacity().ToString();

        m_roleModel.Set(0, m_roleData.GetCurFashion(), m_roleData);
        // The fashion info is stored before the checks, so OnShowFashionTips sees null when the
        // hero has none; when there is info but no quality frame, it stays set while the block is
        // hidden.
        m_fashionInfo = m_roleData.fashionData.GetCurInfo();
        if (m_fashionInfo == null)
        {
            Debuger.LogWarning("没有时装信息");
            m_fashionObject.SetActive(false);
            return;
        }

        string qualityName = ItemQualityLoad.GetPropsframeByItemId(m_fashionInfo.m_prop_id);
        if (string.IsNullOrEmpty(qualityName))
        {
            m_fashionObject.SetActive(false);
            return;
        }

        m_fashionObject.SetActive(true);
        UIHelper.SetItemIcon(m_fashionQuality, qualityName);
        UIHelper.AutoSetItemIconByID(m_fashionImage, m_fashionInfo.m_prop_id);
    }

    private void SetHeroBaseAttributes()
    {
        List<AttributeTip.Tip> baseTips = AttributeTip.GetBaseAttri(m_roleData.m_attriAgent.RoleAttributeFinalClone(false));
        // Exactly five entries are written, so GetBaseAttri must return at least five tips and
        // both label arrays must hold five labels.
        for (int i = 0; i < 5; i++)
        {
            m_baseAttriNames[i].text = baseTips[i].uitext;
            m_baseAttriValues[i].text = "+" + baseTips[i].uiValue;
        }
    }

    private void SetHeroEquips()
    {
        Dictionary<int, Equip> heroEquipData = m_roleData.equipAgent.GetSlotEquips();
        for (int i = 0; i < m_equipItems.Length; i++)
        {
            // Equipment slots are numbered from 1, so element 0 shows slot 1 and element 2 shows
            // slot 3; an empty slot is cleared with SetData(null).
            int equipSlot = (i + 1);

            if (heroEquipData.ContainsKey(equipSlot))
            {
                m_equipItems[i].SetData(heroEquipData[equipSlot], m_roleData);
            }
            else
            {
                m_equipItems[i].SetData(null);
            }
        }
    }

    private void SetSoulAttributes()
    {
        List<string> soulBuffs = m_roleData.GetSoulChaineBuffs();
        // With no buffs, every pooled row is hidden and no rows are created.
        if (soulBuffs == null || soulBuffs.Count == 0)
        {
            if (m_soulAttributesList.Count > 0)
            {
                foreach (UISoulItem soulItem in m_soulAttributesList)
                {
                    soulItem.SetAttri(null);
                }
            }
            
        }
        else
        {
            BuffTips soulChaineTips = new BuffTips(soulBuffs);
            List<AttributeTip.Tip> tips = soulChaineTips.tips;

            // Uses the same pooling as the attribute window: 2 tips with 4 rows refill rows 0 and
            // 1 and hide rows 2 and 3, while 6 tips create rows 4 and 5.
            for (int i = 0; i < tips.Count; i++)
            {
                if (i < m_soulAttributesList.Count)
                {
                    m_soulAttributesList[i].SetAttri(tips[i]);
                }
                else
                {
                    CreateSoulAttri(tips[i]);
                }
            }

            if (tips.Count < m_soulAttributesList.Count)
            {
                for (int i = tips.Count; i < m_soulAttributesList.Count; i++)
                {
                    m_soulAttributesList[i].SetAttri(null);
                }
            }
        }

        m_soulGrid.repositionNow = true;
    }

    private void CreateSoulAttri(AttributeTip.Tip tip)
    {
        // The template was deactivated in InitImp, so the clone starts inactive until SetAttri
        // with a non-null tip activates it.
        GameObject item = Instantiate(m_soulItemObject) as GameObject;
        item.transform.parent = m_soulGrid.transform;
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;

        UISoulItem soulItem = new UISoulItem();
        soulItem.m_go = item;
        soulItem.m_content = item.GetComponent<UILabel>();
        soulItem.SetAttri(tip);
        m_soulAttributesList.Add(soulItem);
    }

    private void SetHeroData()
    {
        SetHeroInfo();
        SetHeroBaseAttributes();
        SetHeroEquips();
        SetSoulAttributes();
    }
    #endregion
    
    #region OVERRIDE 

    protected override void InitImp(MainThread thread, object parms)
    {
        // The fashion block is the image's parent, so SetHeroInfo hides the whole block, not just
        // the image.
        m_fashionObject = m_fashionImage.transform.parent.gameObject;

        m_attributeWindow = m_attributeWindowObject.GetComponent<UIHeroAttributesWindow>();
        m_attributeWindowObject.SetActive(false);

        // The soul template is hidden and never added to the pool, so it serves only as a clone
        // source.
        m_soulItemObject.SetActive(false);
        // Init binds each slot's click handler once here; SetData later only changes the data that
        // the handler reads.
        foreach (UIEquipItem item in m_equipItems)
        {
            item.Init();
        }

        EventDelegate.Add(m_changeLeftBtn.onClick, OnChangeLeftHero);
        EventDelegate.Add(m_changeRightBtn.onClick, OnChangeRightHero);
        EventDelegate.Add(m_showAllAttriBtn.onClick, OnShowHeroAllAttributes);
        EventDelegate.Add(m_fashionTipsBtn.onClick, OnShowFashionTips);
    }

    public override void UpdatePanel(object parms)
    {
        // parms must be an object[] with a List<RoleData> at index 0 and an int index at index 1,
        // as UIPlayerHeroItem sends; the list reference is stored as given.
        object[] data = (object[])parms;
        m_heroRoleList = (List<RoleData>)data[0];
        m_showIndex = (int)data[1];

        m_roleData = m_heroRoleList[m_showIndex];

        SetHeroData();     
    }

    /// <summary>
    /// Does nothing for 0 or 1 heroes; otherwise it steps back and wraps, so with 3 heroes, index 0
    /// goes to 2.
    /// </summary>
    private void OnChangeLeftHero()
    {
        if (m_heroRoleList.Count <= 1)
        {
            return;
        }

        m_showIndex--;
        if (m_showIndex < 0)
        {
            m_showIndex = m_heroRoleList.Count - 1;
        }
        m_roleData = m_heroRoleList[m_showIndex];

        SetHeroData();
    }

    /// <summary>
    /// Mirrors the left step: with 3 heroes, index 2 wraps to 0.
    /// </summary>
    private void OnChangeRightHero()
    {
        if (m_heroRoleList.Count <= 1)
        {
            return;
        }
        m_showIndex++;
        if (m_showIndex >= m_heroRoleList.Count)
        {
            m_showIndex = 0;
        }

        m_roleData = m_heroRoleList[m_showIndex];

        SetHeroData();
    }

    ///查看属性面板
    private void OnShowHeroAllAttributes()
    {
        // Shows the popup, then fills it with the detailed attribute list rather than the five
        // base ones.
        m_attributeWindowObject.SetActive(true);
        List<AttributeTip.Tip> tips = AttributeTip.GetDetailAttri(m_roleData.m_attriAgent.RoleAttributeFinalClone(true));
        m_attributeWindow.SetHeroAttributes(tips);
    }

    private void OnShowFashionTips()
    {
        if (m_fashionInfo == null)
        {
            return;
        }

        // Fashion tips are built from the prop id alone, while equipment tips also pass the
        // equipment and role data.
        ItemTipsData tipsData = new ItemTipsData(m_fashionInfo.m_prop_id, "UI_HIGHT");
        UIItemTipsManager.GetTips(tipsData, ItemTipsType.ItemSmallTips);
    }
    #endregion

    #region Unity

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion

}
