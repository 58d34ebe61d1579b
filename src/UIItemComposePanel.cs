/*
 * Drives the item compose panel. UpdatePanel fills the left list with one entry per compose type,
 * and DealShow shows the chosen recipe's target, materials and rate. The compose button asks the
 * shared UIItemComposeAgent to send a request for the recipe shown last. The panel registers
 * itself with that agent on init and unregisters on dispose. A showEx state of 1 marks that a
 * recipe has been chosen.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 道具合成面板
/// </summary>
public class UIItemComposePanel : UIPanelBase
{
    public static UIItemComposePanel instance;

    //左边的道具选择列表
    public UIItemList itemList;
    //右边点选后显示的道具及出几率
    public UIItemIcon targetIcon;
    //开局隐藏UIItemEx 点击选择后显示想要的道具信息UIItemEx
    public UIItemEx showEx;
    //成功概率
    public UILabel successRateText;
    //合成按钮
    public UIButton button_compose;
    //消耗材料
    public UIItemIconRank costIconRank;
    //消耗材料列表
    public UIScrollView costView;
    //道具列表中选择的道具
    public Transform choosedTrans;

    //成功特效父对象
    public GameObject effectParent;
    //特效需要移动的开始位置
    public Vector3 effectMoveBeginPosition;
    //特效需要移动的结束位置
    public Vector3 effectMoveTargetPostion;
    //锤子的位置
    public Vector3 chuiPosition;
    //需要销毁的时间
    public float destroyTime;

    private UIItemComposeAgent itemComposeAgent;

    //做请求时的itemComposeConfig的Id
    private int nowComposeId;

    //现在的ItemComposeConfig配置类
    public UIItemComposeConfig nowItemComposeConfig;

    private void Awake()
    {
        instance = this;
    }

    protected override void InitImp(MainThread thread, object parms) 
    {
        //关闭界面的时候不关闭房本背景
        isLayerOne = false;
        mainThread = thread;

        itemComposeAgent = mainThread.nguiManager.itemComposeAgent;

        EventDelegate.Set(button_compose.onClick, ItemCompose);
        itemComposeAgent.InitPanel(this);
    }

    public override void UpdatePanel(object parms)
    {
        // State 0 hides the recipe details until the player picks an entry; it also makes the
        // compose button refuse to send.
        showEx.SetState(0, true, true);

        choosedTrans.gameObject.SetActive(false);

        Dictionary<int, UIItemComposeConfigTypeData> itemComposeConfigTypeDataDics = UIItemComposeConfigLoad.itemComposeConfigTypeDataDic;
        
        if(itemComposeConfigTypeDataDics.Count < 3)
        {
            // The list always shows at least three groups: with one loaded type, the loop adds
            // empty-named groups under keys 2 and 3. These are written into the loader's static
            // dictionary and stay there until UIItemComposeConfigLoad.Init clears it.
            for (int i = itemComposeConfigTypeDataDics.Count; i < 3; i++)
            {
                //itemComposeConfigTypeDataDics的type从1开始
                itemComposeConfigTypeDataDics.Add(i + 1, new UIItemComposeConfigTypeData(i + 1, string.Empty));
            }
        }

        //这个面板里面的列表是按type分类的，一个item是一个列表
        itemList.SetList<int, UIItemComposeConfigTypeData>(itemComposeConfigTypeDataDics);
    }

    public void DealShow(UIItemComposeConfig itemComposeConfig)
    {
        showEx.SetState(1, true, true);

        targetIcon.Init(itemComposeConfig.targetId, itemComposeConfig.targetNum, false, false, ItemTipsType.ItemSmallTips);

        List<string[]> p2 = new List<string[]>();

        for (int i = 0; i < itemComposeConfig.materialList.Count; i++)
        {
            string[] idAndNum = new string[2];
            idAndNum[0] = itemComposeConfig.materialList[i].itemId;
            idAndNum[1] = itemComposeConfig.materialList[i].itemNum.ToString();
            p2.Add(idAndNum);
        }
        
        costIconRank.Init(p2, false);
        List<UIItemIcon> uiItemCostList = costIconRank.GetActiveIconList();

        //消耗道具的点击事件
        foreach (UIItemIcon item in uiItemCostList)
        {
            // Clicking a material icon sets the get-way panel's back callback. Going back then
            // redraws the recipe held in nowItemComposeConfig at the time the callback runs, not
            // the one passed in here.
            item.onClickOtherFunc = () =>
            {
                UIItemGetWay.backFun = () =>
                {
                    DealShow(nowItemComposeConfig);
                };
            };
        }

        successRateText.text = itemComposeConfig.rateShow;
        // ItemCompose sends nowComposeId, so it must be set each time a recipe is shown.
        nowComposeId = itemComposeConfig.id;

        nowItemComposeConfig = itemComposeConfig;
        costView.ResetPosition();
    }

    private void ItemCompose()
    {
        
        if (showEx.m_curState == 1)
        {
            itemComposeAgent.ComposeRequest(nowComposeId);
        }
        else
        {
            mainThread.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("请先从左边列表选择一个道具"), 0);
        }
    }

    #region 关闭动画相关
    public override void OnCloseAni()
    {
        base.OnCloseAni();
    }

    #endregion

    protected override void OnDispose()
    {
        // Clearing the agent's reference keeps it from calling into a panel that has been
        // disposed.
        itemComposeAgent.InitPanel(null);
        base.OnDispose();
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }
}
