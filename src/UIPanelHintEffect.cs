/*
 * Plays a one-shot result effect, such as compose, strengthen or skill upgrade, with an optional
 * row of item icons, then closes. UpdatePanel takes a HintType, clears old effect objects and
 * re-parents the effect panel. It then lays out icons in updateItem and calls playEffect, whose
 * spawned prefab gets a title sprite from onSetSprite by EffectType index. useItemCount is the
 * shared state: -1 before use or after closing, 0 when no icons are shown, and positive otherwise.
 * At 0, Update closes the panel on a timer. OnClosePanel runs the caller's close callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//通用提示
public class UIPanelHintEffect : UIPanelBase {
    public GameObject m_objBG_a;
    public GameObject m_objBG_b;
    public GameObject m_cantClick;
    public UIItemIcon m_itemTemplate;
    public UILabel m_lblGetItem;
    public UIPanel m_eftPanel;
    public UIGrid m_gidGrid;
	public UISprite m_failSpri;
    public UIItemIcon willTransItemIcon;
    public UIItemEx oneIconShowEx;
    /// <summary>
    /// Pool of normal reward icons. Entry 0 is the scene template, and later entries are clones
    /// reused across openings.
    /// </summary>
    private List < UIItemIcon > m_itemList;
    private float fTime;
    private Callback onCloseCallback;
    private int effectType = 0;
    private HintType nowHintType;

    public enum EffectType
    {
        DisposeSoul,
        ComposeSoul,
        ActiveSoul,
        Dispose,
        Compose,
        Upgrade,
        Strengthen,
        SkillUpgrade,
        Forward,
        GetItem,
		FuseSuc,	//融合成功
        TypeNumber,
    }

    public enum ItemShowType
    {
        Normal,//正常显示在下方
        Translate,//转换图标显示
    }

    public class HintType
    {
        public EffectType effectType;
        public GameObject effectPanel;
        public Dictionary<string, int> itemIDAndCount;
        public Callback onCloseCallback;
        public ItemShowType itemShowType;
        public KeyValuePair<string, int> WillTransItemIDAndCount;
		public bool isSuccess = true;
    }

    public List<UIItemIcon> transItemIconList = new List<UIItemIcon>();
    /// <summary>
    /// Number of icons in use; -1 keeps the component disabled, as OnEnable below shows.
    /// </summary>
    private int useItemCount = -1;
    /// <summary>
    /// Seconds before auto-close when no icons are shown.
    /// </summary>
    private float closePanelTime = 1.0f;

    public delegate void Callback();
    
    public static void OpenEffect(EffectType effectType)
    {
        // Has no items, so useItemCount ends at 0 and the panel closes by itself.
        UIPanelBase.Show<UIPanelHintEffect>(new HintType(){effectPanel = null, effectType = effectType, onCloseCallback = null, itemIDAndCount = null}, false);
    }

    private void OnEnable()
    {
        // Keeps Update from running before UpdatePanel, which sets enabled itself.
        if(useItemCount < 0)
        {
            enabled = false;
        }
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        defaultDepth = 101;
        shouldHideMainCam = false;
        isLayerOne = false;
        mainThread = thread;
        onCloseCallback = null;
        // The pool is built once; the template is the first entry.
        if (m_itemList == null) {
            m_itemList = new List<UIItemIcon> ();
            m_itemList.Add (m_itemTemplate);
        }
    }

    public override void UpdatePanel(object parms)
    {
        onCloseCallback = null;
        // If parms is not a HintType, the previous nowHintType and effectType are reused for the
        // effect.
        if (parms != null && parms is HintType) {
            HintType hintType = (HintType)parms;
            nowHintType = hintType;
            clearEffect();
            // Effects go under the caller's object when one is given, otherwise under this panel.
            if(hintType.effectPanel != null)
            {
                setParent(m_eftPanel.gameObject, hintType.effectPanel);
            }
            else
            {
                setParent(m_eftPanel.gameObject, this.gameObject);
            }
            effectType = (int)hintType.effectType;
            onCloseCallback = hintType.onCloseCallback;
            updateItem(hintType.itemIDAndCount, hintType);
        }
        enabled = true;
        if (nowHintType != null)
        {
            playEffect(nowHintType.isSuccess);
        }
        else
        {
            playEffect(true);
        }
        SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);
		// A second sound follows 0.1 seconds after the loop sound.
		Invoke ("PlaySound", 0.1f);
    }

    private void PlaySound(){
        SndManage.PlayUISnd(SndManage.UISndType.ui_mission_complete);
    }

    public override void OnClosePanel()
    {
        // Reset so OnEnable disables the component again until the next UpdatePanel.
        useItemCount = -1;
        excuteCloseCallback();
    }

    private void updateItem(Dictionary<string, int> itemIDs, HintType hintType)
    {
        fTime = 0f;
        useItemCount = 0;
		bool isHaveTranSlate = false;
        if (itemIDs != null)
        {
            foreach (var iter in itemIDs)
            {
				string itemId = iter.Key;
				int itemNum = iter.Value;
				if(string.IsNullOrEmpty(itemId))
					continue;
	            // Normal mode takes one pooled icon per item. Translate mode calls
	            // InitTransShowItem once per entry, and each call refills every translate icon and
	            // overwrites useItemCount.
	            if(hintType.itemShowType == ItemShowType.Normal)
	            {
	                UIItemIcon itemIcon = showItem();
					itemIcon.Init(itemId, itemNum);
	            }
	            else
	            {
					InitTransShowItem(hintType);
					isHaveTranSlate = true;
	            }
            }
        }
		
        // Hides pooled icons from useItemCount onward. For example, with a pool of 4 and 2 items,
        // entries 2 and 3 are hidden.
        for (int i = useItemCount; i < m_itemList.Count; ++i)
        {
            m_itemList[i].gameObject.SetActive(false);
        }

        // With nothing to show, the backgrounds and close button are hidden and the m_cantClick
        // blocker is shown until Update lifts it.
        if (useItemCount <= 0)
        {
            if(m_objBG_a != null)
            {
                m_objBG_a.SetActive(false);
            }
            if(m_objBG_b != null)
            {
                m_objBG_b.SetActive(false);
            }
            if(m_cantClick != null)
            {
                m_cantClick.SetActive(true);
            }
            if(closeButton != null)
            {
                closeButton.gameObject.SetActive(false);
            }
        }
        else
        {
			// Background a is for normal icons and background b is for translate icons; only one
			// is shown.
			if(m_objBG_a != null)
			{
				if(!isHaveTranSlate)
				{
					m_objBG_a.SetActive(true);
				}
				else
				{
					m_objBG_a.SetActive(false);
				}
			}
			if(m_objBG_b != null)
			{
				if(isHaveTranSlate)
				{
					m_objBG_b.SetActive(true);
				}
				else
				{
					m_objBG_b.SetActive(false);
				}
			}
            if(m_cantClick != null)
            {
                m_cantClick.SetActive(false);
            }
            if(closeButton != null)
            {
                closeButton.gameObject.SetActive(true);
            }
            m_gidGrid.Reposition();
        }
    }

    private void Update()
    {
        // Only runs the auto-close timer when no icons are shown. With closePanelTime 1, the
        // blocker goes off at 0.5 seconds. The panel closes at 1 second, or at 2 seconds if any
        // EffectDestroy child is still present.
        if(useItemCount <= 0)
        {
            fTime += Time.deltaTime;
            EffectDestroy[] effectDestroyArray = GetComponentsInChildren<EffectDestroy>();
            if(effectDestroyArray == null || effectDestroyArray.Length <= 0)
            {
                if(fTime >= closePanelTime)
                {
                    clearEffect();
                    ClosePanel();
                }
            }
            else
            {
                if(fTime >= closePanelTime * 2)
                {
                    clearEffect();
                    ClosePanel();
                }
            }
            if(fTime >= closePanelTime / 2.0f && m_cantClick.activeInHierarchy)
            {
                m_cantClick.SetActive(false);
            }
        }
    }

    private void playEffect(bool isSuccess)
    {
        // On success, picks the effect prefab by type. ActiveSoul, Strengthen and SkillUpgrade
        // have their own prefabs; all other types share the A prefab.
        if(isSuccess)
        {
            if(effectType == (int)EffectType.ActiveSoul)
            {
                UIHelper.PlayerEffect(m_eftPanel.gameObject, "fx_ui_douhunjihuo", 4100, onSetSprite);
            }
            else if(effectType == (int)EffectType.Strengthen)
            {
                UIHelper.PlayerEffect(m_eftPanel.gameObject, "fx_ui_qianghuachenggong", 4100, onSetSprite);
            }
            else if (effectType == (int)EffectType.SkillUpgrade)
            {
                UIHelper.PlayerEffect(m_eftPanel.gameObject, "fx_ui_shengjichenggong", 4100, onSetSprite);
            }
            else
            {
                UIHelper.PlayerEffect(m_eftPanel.gameObject, "fx_ui_hechengchenggongA", 4100, onSetSprite);
            }
        }
        
        // With icons shown, the B prefab is spawned once and cached through the callback, then
        // toggled to match success. oneIconShowEx uses state 0 for success and 1 for failure.
        if(useItemCount > 0)
        {
            if(hechengchenggongB == null && nowHintType.isSuccess)
			{
				UIHelper.PlayerEffect(m_eftPanel.gameObject, "fx_ui_hechengchenggongB", 4000, null, (x)=>{
					hechengchenggongB = x;
				});
			}
            if(hechengchenggongB != null)
            {
                hechengchenggongB.SetActive(nowHintType.isSuccess);
            }
            oneIconShowEx.SetState(nowHintType.isSuccess ? 0 : 1);
			// The fail sprite's atlas is set whenever it is assigned, whether or not the result
			// was a success.
			if(m_failSpri != null)
			{
				onSetFailSprite();
			}
        }
    }
	
	/// <summary>
	/// Cache for the B effect object, filled asynchronously by the PlayerEffect callback.
	/// </summary>
	private GameObject hechengchenggongB;

	private void onSetFailSprite()
	{
		string atlasName = string.Empty;
		// Fuse results use their own fail sprite; every other type shares the compose one.
		if (nowHintType.effectType == EffectType.FuseSuc)
		{
			atlasName = "ui_ronghe_shibai";
		}
		else
		{
			atlasName = "ui_main_hechengshibai";
		}
		UIHelper.SetUISpriteAtlas(m_failSpri, atlasName);
	}

    private void onSetSprite(GameObject go)
    {
        // Indexed by the EffectType integer, so the order must match the enum. The 11 entries
        // cover DisposeSoul through FuseSuc, and TypeNumber has no entry. For example, Strengthen
        // is 6, which gives "ui_douhun_qianghua".
        string[] titlesUI = new string[]{
            "ui_douhun_huahun",
            "ui_douhun_hecheng",
            "ui_douhun_jihuo",
            "ui_douhun_fenjie",
            "ui_douhun_hecheng",
            "ui_douhun_shengji",
            "ui_douhun_qianghua",
            "ui_douhun_shengji",
            "ui_douhun_jingjiechenggong",
            "ui_douhun_huodewupin",
			"ui_ronghe_chenggong",};
        int index = effectType;
        Transform trans = go.transform.FindChild("Sprite");
        if(trans != null)
        {
            UISprite spirte = trans.GetComponent<UISprite>();
            if(spirte != null)
            {
                UIHelper.SetUISpriteAtlas(spirte, titlesUI[index]);
                spirte.gameObject.layer = LayerMask.NameToLayer("UI_HIGHT");
            }
            // Adds a UIPanel if missing and pins its depth and starting render queue to 4001.
            UIPanel panel = trans.GetComponent<UIPanel>();
            if(panel == null)
            {
                panel = trans.gameObject.AddComponent<UIPanel>();
            }
            panel.renderQueue = UIPanel.RenderQueue.StartAt;
            panel.depth = 4001;
            panel.startingRenderQueue = 4001;
        }
    }

    private void clearEffect()
    {
        if(m_eftPanel == null)
        {
            return;
        }
        // Destroying while indexing forward is fine here because Unity defers Destroy until the
        // end of the frame, so childCount does not shrink during the loop.
        for(int i = 0; i < m_eftPanel.transform.childCount; ++i)
        {
            GameObject go = m_eftPanel.transform.GetChild(i).gameObject;
            if(go != null)
            {
                Destroy(go);
            }
        }
        // Returns the effect panel to this panel, undoing any re-parent to a caller's object.
        setParent(m_eftPanel.gameObject, this.gameObject);
    }

    private UIItemIcon showItem()
    {
        UIItemIcon itemIcon;
        // Reuses a pooled icon when one is free; otherwise clones the template under the same
        // parent. The clone's name is its 1-based pool position: with only the template pooled,
        // the second icon is named "2".
        if (useItemCount < m_itemList.Count) {
			itemIcon = m_itemList[useItemCount];
            itemIcon.gameObject.SetActive(true);
		}
        else {
            GameObject itemObject = GameObject.Instantiate(m_itemTemplate.gameObject) as GameObject;
            itemObject.name = (m_itemList.Count + 1).ToString();
            itemIcon = itemObject.GetComponent<UIItemIcon>();
            itemIcon.transform.parent = m_itemTemplate.transform.parent;
            itemIcon.transform.localPosition = Vector3.zero;
            itemIcon.transform.localRotation = Quaternion.identity;
            itemIcon.transform.localScale = Vector3.one;
            m_itemList.Add(itemIcon);
        }
        ++useItemCount;
        return itemIcon;
    }

    public void InitTransShowItem(HintType hintType)
    {
        willTransItemIcon.Init(hintType.WillTransItemIDAndCount.Key, hintType.WillTransItemIDAndCount.Value);
        int count = 0;
        // Fills icons in dictionary order. Entries beyond the list are counted but not shown: 5
        // entries and 3 icons give useItemCount 5 with three icons visible.
        foreach(var iter in hintType.itemIDAndCount)
        {
            if(count < transItemIconList.Count)
            {
                transItemIconList[count].Init(iter.Key, iter.Value);
                transItemIconList[count].gameObject.SetActive(true);
            }
            ++count;
        }
        useItemCount = count;
        for (int i = count; i < transItemIconList.Count; ++i)
        {
            transItemIconList[i].gameObject.SetActive(false);
        }
    }
    private void excuteCloseCallback()
    {
        // A null callback is skipped.
        if(onCloseCallback != null)
        {
            onCloseCallback();
        }
    }

    private void setParent(GameObject go, GameObject parent)
    {
        if(go != null && parent != null)
        {
            Transform trans = go.transform;
            // Resets the local transform and copies the parent's layer onto the moved object only,
            // not its children.
            trans.parent = parent.transform;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;
            go.layer = parent.layer;
        }
    }
}
