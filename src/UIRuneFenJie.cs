/*
 * Result panel shown after a rune is resolved. It displays the resolved rune and the items gained,
 * then plays an effect. The static Open stores the rune id, star level, background flag and a
 * close callback, and shows the panel only when the id is not null and the star is not zero. The
 * callback is stored either way and runs from ClosePanel. UpdatePanel reads those statics, fills
 * the reward icons from RuneInfo's resolve entries scaled by UIRuneAgent.ReloveNum, and starts the
 * Effect coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 分解界面
/// </summary>
public class UIRuneFenJie : UIPanelBase
{
    /// <summary>
    /// Runs after base.ClosePanel. Every Open call replaces it, even a call that does not show the
    /// panel.
    /// </summary>
    static System.Action m_close;
    public List<UIItemIcon> m_rune_icon_list;
    public UIItemIcon m_rune_icon;
    private static string m_rune_id;
    private static int m_star;
    public UIPanel m_eft_panel;
    public GameObject m_di_effece;
    public GameObject m_panel_bk;
    public UISprite m_tu;
    /// <summary>
    /// 是否显示背景
    /// </summary>
    static bool m_show = false;

    public static void Open(string runeId, int star, System.Action close, bool isShow = false)
    {
        m_rune_id = runeId;
        m_star = star;
        m_show = isShow;
        // A null id or a zero star skips showing. For example, Open(id, 0, cb) only stores the
        // values and cb.
        if (runeId != null && star != 0)
        {
            MainThread.instance.nguiManager.ShowPanel("FuwenZhuanHua");
        }
        m_close = close;
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {
        
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        ToClosePanel();
    }

    void ToClosePanel()
    {
        if (m_close != null)
        {
            m_close();
        }
    }

    public override void UpdatePanel(object parms)
    {
        // When the background is shown, the m_tu sprite is disabled, and the reverse when it is
        // hidden.
        m_panel_bk.gameObject.SetActive(m_show);
        if (m_show)
        {
            m_tu.enabled = false;
        }
        else
        {
            m_tu.enabled = true;
        }
        // The bottom effect starts hidden; Effect turns it on one second later.
        m_di_effece.SetActive(false);
        UpdateIcon();
        m_rune_icon.Init(m_rune_id, 0, false, false,ItemTipsType.ItemSmallTips);
        StartCoroutine( Effect());

    }

    /// <summary>
    /// 更新图标
    /// </summary>
    private void UpdateIcon()
    {
        // Every reward icon is hidden first, so icons this rune does not use stay hidden.
        for (int i = 0; i < m_rune_icon_list.Count; i++)
        {
            m_rune_icon_list[i].gameObject.SetActive(false);
        }
        int qulity = ItemQualityLoad.GetQualityIDByItemId(m_rune_id);
        // Rewards are looked up by quality and star. With no entry the panel hides itself and
        // returns before ReloveNum is cleared.
        RuneInfo info = RuneInfo.GetByTwoVariable(qulity, m_star);
        if (info == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        for (int i = 0; i < info.m_resolve_item.Length; i++)
        {
            // Each entry has the form "itemId|count", and entry i fills icon i. An entry without
            // exactly two parts, or with a non-numeric count, is skipped and its icon stays
            // hidden.
            string[] featureStrArray = info.m_resolve_item[i].Split('|');
            if (featureStrArray.Length == 2)
            {
                int count = 0;
                if (int.TryParse(featureStrArray[1], out count))
                {
                    // A non-zero ReloveNum multiplies the count: entry "x|5" with ReloveNum 3
                    // shows 15. When it is zero, the table count is shown as written.
                    if (UIRuneAgent.ReloveNum != 0)
                    {

                        int shownCount = int.Parse(featureStrArray[1]) * UIRuneAgent.ReloveNum;
                        m_rune_icon_list[i].Init(featureStrArray[0], shownCount.ToString(), false, ItemTipsType.ItemBigTips, false);
                        m_rune_icon_list[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        m_rune_icon_list[i].Init(featureStrArray[0], featureStrArray[1], false, ItemTipsType.ItemBigTips, false);
                        
                        m_rune_icon_list[i].gameObject.SetActive(true);
                    }
                }
            }
        }
        // Cleared so that the next display shows table counts unless ReloveNum is set again.
        UIRuneAgent.ReloveNum = 0;
    }
    /// <summary>
    /// 符文分解中间
    /// </summary>
    private void ItemResolve()
    {
        m_rune_icon.Init(m_rune_id, 0, false, false,ItemTipsType.ItemSmallTips);
    }

    private IEnumerator Effect()
    { 
        // onSetSprite is handed to PlayerEffect so it can adjust the spawned effect object.
        UIHelper.PlayerEffect(m_eft_panel.gameObject, "fx_ui_hechengchenggongA", 4000, onSetSprite);
        yield return new WaitForSeconds(1);
        m_di_effece.SetActive(true);
    }
    private void onSetSprite(GameObject go)
    {
        // The effect needs a child named "Sprite"; without it nothing is changed.
        Transform t = go.transform.FindChild("Sprite");
        if (t != null)
        {
            UISprite sprite = t.GetComponent<UISprite>();
            if( sprite != null)
            {
                UIHelper.SetUISpriteAtlas(sprite, "ui_fuwen_fwzh");
                sprite.gameObject.layer = LayerMask.NameToLayer("UI_HIGHT");
            }
           
            // The child gets its own UIPanel, added if missing. Its depth and starting render
            // queue are set to 4001, with RenderQueue.StartAt so that the starting value applies.
            UIPanel pan = t.GetComponent<UIPanel>();
            if (pan == null)
            {
                pan = t.gameObject.AddComponent<UIPanel>();
            }
            pan.renderQueue = UIPanel.RenderQueue.StartAt;
            pan.depth = 4001;
            pan.startingRenderQueue = 4001;
        }
    }
}
