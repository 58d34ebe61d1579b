/*
 * Keeps the HUD layer objects set in the inspector and copies them into statics in Awake, so that
 * static methods can show or hide them from anywhere. HideHUD, HideHUD2 and ClearHide toggle the
 * six layers, and OpenScreenMask turns the gesture layer on or off from two flags. The packTool
 * flag is reference-counted, so the mask stays open until every packTool opener has closed it; the
 * game flag is a plain on/off. The static layers must be set by Awake before any of these methods
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Examples/HUD Root")]
public class HUDRoot : MonoBehaviour
{
    public enum ScreenMaskType
    {
        game, //游戏内遮罩
        packTool, //包的工具遮罩
    }
    public enum HUDLayer
    {
	    damage,
        name,
        guide,
        qte,
        bubble,
        dropName
    }
    /// <summary>
    /// The gesture layer is active while either flag is set.
    /// </summary>
    private static bool gameGestureSign = false;
    private static bool packToolGestureSign = false;
    private static int packToolGestureNum = 0;

    static public GameObject go;

    public GameObject go_damage;
    public GameObject go_name;
    public GameObject go_gesture;
    public GameObject go_guide;
    public GameObject go_qte;
    public GameObject go_bubble;
    public GameObject go_drop;
    public GameObject go_battleEff;
    public SwipeRecognizer go_swipeRecognizer;
    public DragRecognizer go_dragRecognizer;
    public TapRecognizer go_tapRecognizer;

    static public GameObject damage;
    static public GameObject name;
    static public GameObject gesture;
    static public GameObject guide;
    static public GameObject qte;
    static public GameObject bubble;
    static public GameObject dropName;
    static public UIPanel battleEff;
    static public SwipeRecognizer swipeRecognizer;
    static public DragRecognizer dragRecognizer;
    static public TapRecognizer tapRecognizer;

    public static HUDRoot instance;

    public GameObject m_passPlotObject;
    public UIButton m_passPlotBtn;

    public void SetPassPlotActive(bool active, EventDelegate.Callback passPlotFun)
    {
        m_passPlotObject.SetActive(active);
        if (active)
        {
            // The final true registers passPlotFun as one-shot, so it is removed after firing
            // once; deactivating adds nothing.
            EventDelegate.Add(m_passPlotBtn.onClick, passPlotFun, true);
        }
    }

    /// <summary>
    /// 打开屏幕遮罩
    /// </summary>
    /// <param name="type"></param>
    /// <param name="openSign"></param>
    public static void OpenScreenMask(ScreenMaskType type, bool openSign = true)
    {

        switch (type)
        {
            case ScreenMaskType.game:
                // The game mask is not counted: a single close turns it off whatever the number of
                // opens.
                gameGestureSign = openSign;
                break;
            case ScreenMaskType.packTool:
                if(openSign)
                {
                    // Each open raises the count. After two opens and one close the count is 1 and
                    // the flag stays true; the second close brings it to 0 and clears it.
                    ++packToolGestureNum;
                    packToolGestureSign = openSign;
                } else
                {
                    --packToolGestureNum;
                    if(packToolGestureNum == 0)
                    {
                        packToolGestureSign = openSign;
                    } else
                    {
                        packToolGestureSign = true;
                    }
                }
                break;
            default:
                break;
        }
        // Before Awake has run, the flags are still updated but the gesture object is not touched.
        if(gesture == null)
        {
            return;
        }
        if (gameGestureSign || packToolGestureSign)
        {
            gesture.SetActive(true);
        }
        else
        {
            gesture.SetActive(false);
        }
    }

    void Awake()
    {
        go = gameObject;

        instance = this;

        damage = go_damage;
	    // Within HUDRoot, name means this static layer object, not the inherited object name.
	    name = go_name;
        gesture = go_gesture;
        guide = go_guide;
        qte = go_qte;
        bubble = go_bubble;
        dropName = go_drop;
        if (go_battleEff != null)
        {
            battleEff = go_battleEff.GetComponent<UIPanel>();
        }
        swipeRecognizer = go_swipeRecognizer;
        dragRecognizer = go_dragRecognizer;
        tapRecognizer = go_tapRecognizer;
    }

    /// <summary>
    /// Despite the matching signature, this hides only the listed layers, the opposite of HideHUD.
    /// A null list hides nothing.
    /// </summary>
    public static void HideHUD2(List<HUDLayer> filterList = null)
    {
        if (filterList == null)
            return;
        if(filterList.Contains( HUDLayer.damage)) 
            damage.SetActive(false); //血条
        if (filterList.Contains(HUDLayer.name)) 
            name.SetActive(false);  //warnming提示
        if (filterList.Contains(HUDLayer.guide)) 
            guide.SetActive(false);  //基本技能提示
        if (filterList.Contains(HUDLayer.qte)) 
            qte.SetActive(false);      //qte
        if (filterList.Contains(HUDLayer.bubble)) 
            bubble.SetActive(false);   //对话气泡
        if (filterList.Contains(HUDLayer.dropName))
            dropName.SetActive(false);   //掉落物名称
    }

    /// <summary>
    /// 关闭的总HUD 除去过滤列表
    /// </summary>
    /// <param name="filterList"> //要过滤的显示的列表</param>
    public static void HideHUD(List<HUDLayer> filterList = null)
    {
        //damage for player     血条
	   damage.SetActive(false);
       //name      warnming提示
	   name.SetActive(false);
       //guide     基本技能提示
       guide.SetActive(false);
	   qte.SetActive(false);      //qte
	   bubble.SetActive(false);   //对话气泡
       dropName.SetActive(false);   //掉落物名称

        if (filterList == null)
            return;
        if (filterList.Contains(HUDLayer.damage)) //血条
            damage.SetActive(true);
        if (filterList.Contains(HUDLayer.name))  //warnming提示
            name.SetActive(true);
        if (filterList.Contains(HUDLayer.guide))  //基本技能提示
            guide.SetActive(true);
        if (filterList.Contains(HUDLayer.qte))      //qte
            qte.SetActive(true);
        if (filterList.Contains(HUDLayer.bubble))   //对话气泡
            bubble.SetActive(true);
        if (filterList.Contains(HUDLayer.dropName))   //掉落物名称
            dropName.SetActive(true);
    }

    /// <summary>
    /// Shows all six layers again whatever was hidden before.
    /// </summary>
    public static void ClearHide()
    {
        damage.SetActive(true); //血条
        name.SetActive(true);  //warnming提示
        guide.SetActive(true);  //基本技能提示
        qte.SetActive(true);      //qte
        bubble.SetActive(true);   //对话气泡
        dropName.SetActive(true);
    }

    public static int damageDepth;
    public static int nameDepth;
    public static int dropNameDepth;
}
