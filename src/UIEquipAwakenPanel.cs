/*
 * Drives the equipment awakening screen. UIEquipAwakenPanel receives an EquipAwakenData through
 * UpdatePanel and builds one AwakenSlotData per configured unlock level, then hands that list to
 * an item list whose rows are UIEquipAwakenDataSlot. The panel also shows the equip's pending
 * newAwakenData and the item costs, and sends awaken requests through the shared equipAwakenAgent.
 * It asks for confirmation first when the pending attribute outranks an equipped one. A row's
 * change button asks the agent to move the pending attribute into that row, and UpdateAwakenSlot
 * then refreshes the row and chains the row's effect with a particle that flies to the cost label.
 * UIEquipAwakenSlotUpgrade is the level-up popup that a row opens.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One row of the slot list, bound to an AwakenSlotData by Init. It shows a lock text, an empty
/// slot or the equipped attribute, and routes its change and upgrade buttons.
/// </summary>
public class UIEquipAwakenDataSlot : MonoBehaviour
{
    public UIItemEx slotEx;
    public UILabel openLevelText;

    public UILabel name;
    public UILabel levelData;
    public UILabel nowEffect;
    public UILabel nextEffect;
    public UIEquipAwakenSlotUpgrade slotUpgrade;

    public GameObject showObj;

    public UIButton button_change;
    public UIItemEx button_changeEx;
    public UIButton button_upgrade;

    /// <summary>
    /// Set by Init and read by every later method, so PlayEffect, HideEffect, Change and Upgrade
    /// need Init to have run first.
    /// </summary>
    private AwakenSlotData nowAwakenSlotData;
    //属性特效列表
    private string[] effectNameStr = new string[] { "fx_ui_wuqijuexin_W", "fx_ui_wuqijuexin_G", "fx_ui_wuqijuexin_B", "fx_ui_wuqijuexin_Z", "fx_ui_wuqijuexin_C" };
    /// <summary>
    /// Total effect time in seconds. PlayEffect schedules MoveGetShow at half of it and HideEffect
    /// at the full value, so 1 gives 0.5 s and 1 s.
    /// </summary>
    public float costTime = 1;

    void OnDestroy()
    {
        // effectDic is static and shared by every slot, so destroying any one slot empties the
        // cache for all of them; the next PlayEffect then loads a new instance.
        effectDic.Clear();
    }

    //保存特效实例列表
    private static Dictionary<int, GameObject> effectDic = new Dictionary<int, GameObject>();
    void Awake()
    {
        EventDelegate.Set(button_change.onClick, Change);
        EventDelegate.Set(button_upgrade.onClick, Upgrade);

    }

    /// <summary>
    /// Parent object under which this slot places the quality effect.
    /// </summary>
    public GameObject state1;
    /// <summary>
    /// Callbacks and flag from the latest PlayEffect call, read later by the Invoke-scheduled
    /// MoveGetShow and HideEffect; a new PlayEffect before those fire replaces them.
    /// </summary>
    System.Action<Transform, Vector3> moveFunc;
    System.Action hideFunc;
    bool isAdd;
    /// <summary>
    /// Shows the effect for the slot's current quality, loading and caching it on first use or
    /// reusing the cached instance, and puts it at the same local point in both branches. When
    /// isAdd is false, moveFunc runs at half of costTime; HideEffect runs at costTime and calls
    /// hideFunc only when isAdd is true, so one of the two callbacks is used per call.
    /// </summary>
    public void PlayEffect(System.Action<Transform, Vector3> moveFunc, bool isAdd, System.Action hideFunc)
    {

        this.moveFunc = moveFunc;
        this.hideFunc = hideFunc;
        this.isAdd = isAdd;
        int nowQuality = nowAwakenSlotData.wakenData.quality;
        if (!effectDic.ContainsKey(nowQuality))
        {
            // quality indexes the five-name effect array, so it must lie in 0–4.
            string nameStr = effectNameStr[nowQuality];
            UIHelper.PlayerEffect(state1, nameStr, 6000, delegate(GameObject go)
            {
                // The cache entry is added only inside the load callback, once the instance
                // exists.
                effectDic.Add(nowQuality, go);
                go.transform.localPosition = new Vector3(348, 17, 0);
                if (!isAdd)
                {
                    Invoke("MoveGetShow", costTime / 2);
                }
                Invoke("HideEffect", costTime);
            });
        }
        else
        {
            effectDic[nowQuality].SetActive(true);
            // The cache is static, so the instance may sit under another slot's state1;
            // reparenting moves it to this slot before positioning.
            effectDic[nowQuality].transform.parent = state1.transform;
            effectDic[nowQuality].transform.localPosition = new Vector3(348, 17, 0);
            if(!isAdd)
            {
                Invoke("MoveGetShow", costTime / 2);
            }
            Invoke("HideEffect", costTime);
        }
    }

    /// <summary>
    /// Hands this slot's transform and a local offset of (240, 0, 0) to moveFunc, then clears it so
    /// a later scheduled call does nothing.
    /// </summary>
    void MoveGetShow()
    {
        if(moveFunc != null)
        {
            moveFunc(transform, new Vector3(240, 0,0));
            moveFunc = null;
        }
    }

    /// <summary>
    /// Hides the cached effect for the current quality if one exists; hideFunc is consumed once and
    /// only on the isAdd path.
    /// </summary>
    void HideEffect()
    {
        if (effectDic.ContainsKey(nowAwakenSlotData.wakenData.quality))
        {
            effectDic[nowAwakenSlotData.wakenData.quality].SetActive(false);
        }

        if (isAdd && hideFunc != null)
        {
            hideFunc();
            hideFunc = null;
        }
    }

    /// <summary>
    /// Picks one of three displays using the panel's current equip. An equip level below openLevel
    /// shows the lock state with the unlock level, so openLevel 40 and equip level 35 shows the
    /// text with 40. Otherwise an id of -1, the placeholder AttriSlotList makes, shows an empty
    /// slot with the change button in state 1, and any other id fills in the details.
    /// </summary>
    public void Init(AwakenSlotData awakenSlotData)
    {
        nowAwakenSlotData = awakenSlotData;
        Equip equip = MainThread.instance.nguiManager.equipAwakenAgent.awakenPanel.m_nowEquip;
        if (equip.level >= awakenSlotData.openLevel)
        {
            slotEx.SetState(0,true,true);
            if (awakenSlotData.wakenData.id != -1)
            {
                showObj.SetActive(true);
                button_changeEx.SetState(0,true,true);
                InitShowData(awakenSlotData);
            }
            else
            {
                button_changeEx.SetState(1,true,true);
                showObj.SetActive(false);
            }
        }
        else
        {
            slotEx.SetState(1,true,true);
            openLevelText.text = StrUtil.GetStr("[b5a37f]{0}级解锁", awakenSlotData.openLevel.ToString());
        }
    }

    /// <summary>
    /// Close callback of the upgrade popup: it refreshes the panel's costs without redrawing the
    /// pending-attribute block (isUpdateAttri false), then redraws this row.
    /// </summary>
    public void RefreshShow()
    {
        MainThread.instance.nguiManager.equipAwakenAgent.awakenPanel.UpdateShowData(true,false);
        InitShowData(nowAwakenSlotData);
    }

    /// <summary>
    /// Every line is prefixed with the quality's color code. The level reads e.g. "Lv3/10", or
    /// "lvl.3/10" in English. The next-level line is shown only while level is below the quality's
    /// maxLevel and is hidden at max.
    /// </summary>
    private void InitShowData(AwakenSlotData awakenSlotData)
    {
        UIEquipAwakenQualityDataConfig qualityConfig = UIEquipAwakenQualityDataConfigLoad.Get(awakenSlotData.wakenData.quality);
        string colorData = ItemQualityLoad.Get(awakenSlotData.wakenData.quality).colorData;

        name.text = UIEquipAwakenAttriConfigLoad.GetAwakenAttriName(awakenSlotData.wakenData.type, awakenSlotData.wakenData.quality, awakenSlotData.wakenData.level, true);
        string levelStr = "Lv";
        if(ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
        {
            levelStr = "lvl.";
        }
        levelData.text = colorData + levelStr + awakenSlotData.wakenData.level + "/"+qualityConfig.maxLevel;
        nowEffect.text = colorData + StrUtil.GetStr("当前效果：") + UIEquipAwakenAttriConfigLoad.GetAwakenAttriDes(awakenSlotData.wakenData.type, awakenSlotData.wakenData.quality, awakenSlotData.wakenData.level, false);
        if (awakenSlotData.wakenData.level < qualityConfig.maxLevel)
        {
            nextEffect.gameObject.SetActive(true);
            nextEffect.text = colorData + StrUtil.GetStr("下级效果：") + UIEquipAwakenAttriConfigLoad.GetAwakenAttriDes(awakenSlotData.wakenData.type, awakenSlotData.wakenData.quality,awakenSlotData.wakenData.level + 1, false);

        }
        else
        {
            nextEffect.gameObject.SetActive(false);
        }


    }

    /// <summary>
    /// 更换
    /// </summary>
    private void Change()
    {
        // Moves the equip's pending newAwakenData into this slot. It first counts equipped
        // attributes of the same type in other slots; a slot's own attribute is recognised by id
        // equal to openLevel. Example: with qualityNumLimit 2 and two other slots already holding
        // that type, a hint is shown and nothing is sent.
        UIEquipAwakenAgent agent = MainThread.instance.nguiManager.equipAwakenAgent;
        AwakenData awakenData = agent.awakenPanel.m_nowEquip.newAwakenData;
        Equip equip = agent.awakenPanel.m_nowEquip;
        if (awakenData != null)
        {
            /**判断已经拥有个数*/
            int hasNum = 0;
            foreach (var item in equip.equipAwakenDataDic)
            {
                if (item.Value.type == awakenData.type)
                {
                    if (item.Value.id == nowAwakenSlotData.openLevel)
                    {
                        //是本身类型
                    }
                    else
                    {
                        hasNum++;
                    }
                }
            }

            if (hasNum >= UIEquipAwakenConfigValueLoad.configValue.qualityNumLimit)
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(string.Format(ClientCodeMessage.GetText("Awaken_oneTypeLimitNum"), UIEquipAwakenConfigValueLoad.configValue.qualityNumLimit), 0f);
                return;
            }
            // Replaces at once only when the current quality is below 4 and not above the new one;
            // otherwise a confirmation naming the current attribute comes first. Example: current
            // 2 and new 3 is direct, while current 4 always asks.
            if (nowAwakenSlotData.wakenData.quality < 4 && nowAwakenSlotData.wakenData.quality <= awakenData.quality)
            {
                //直接更换
                agent.ChangeAwakenData(nowAwakenSlotData.openLevel);

            }
            else
            {
                //提示更换
                string awakenName = UIEquipAwakenAttriConfigLoad.GetAwakenAttriName(nowAwakenSlotData.wakenData.type, nowAwakenSlotData.wakenData.quality, nowAwakenSlotData.wakenData.level, false);
                MainThread.instance.nguiManager.hintPanel.ShowComfirm(
                string.Format(ClientCodeMessage.GetText("Awaken_changeGiveupOne"), awakenName), UIPanelHint.ComfirmType.OKAndCancel, delegate ()
                {

                    agent.ChangeAwakenData(nowAwakenSlotData.openLevel);

                });
            }
        }
        else
        {
            // No pending attribute exists, so only a hint is shown.
            MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("Awaken_awakenOneNew"), 0f);
        }
    }

    /// <summary>
    /// 升级
    /// </summary>
    private void Upgrade()
    {
        // Opens the level-up popup for this slot's attribute, passing RefreshShow to be run when
        // the popup closes.
        slotUpgrade.gameObject.SetActive(true);
        slotUpgrade.Init(nowAwakenSlotData.wakenData, RefreshShow);
    }


}

/// <summary>
/// Pairs a slot's unlock level with the attribute in it. openLevel also serves as the slot's key,
/// compared against AwakenData.id and used as the dictionary key in AttriSlotList.
/// </summary>
public class AwakenSlotData
{
    //开放等级
    public int openLevel;

    //已装备觉醒属性
    public AwakenData wakenData;
    public AwakenSlotData(int openLevel, AwakenData wakenData)
    {
        this.openLevel = openLevel;
        this.wakenData = wakenData;
    }
}

/// <summary>
/// Panel for one equip's awakening. It registers itself with the agent in InitImp, draws the data
/// passed to UpdatePanel and runs the effect chain after slot changes.
/// </summary>
public class UIEquipAwakenPanel : UIPanelBase
{
    public UIEquipIconShow equipIconShow;
    public UIItemList itemList;

    public UILabel newAwakenTitle;
    public UILabel newAwakenFirstLevelAttri;
    public UILabel newAwakenMaxLevelAttri;
    public UILabel newAwakenMaxLevel;
    public UIItemEx newAwakenEx;
    public UILabel recoveryText;

    public UILabel costName;
    public UIItemIcon costImage;
    public UILabel costNum;

    public UILabel upgradeCostName;
    public UIItemIcon upgradeCostImage;
    public UILabel upgradeCostNum;
    public UIButton button_awakenTenTime;
    public UIButton button_awakenTenTimeNo;
    public UIItemEx button_awakenTenTimeEx;
    public UIButton button_awaken;

    public GameObject effectCollider;
    public GameObject titleObj;
    public float moveTime = 2;//移动时间
    public float hideWaitTime = 1;//隐藏等待时间
    GameObject GaojiEffect;

    UIEquipAwakenAgent awakenAgent;
    Equip nowEquip;
    public Equip m_nowEquip
    {
        get { return nowEquip; }
        set { nowEquip = value; }
    }
    /// <summary>
    /// Close callback from EquipAwakenData, run at most once by ClosePanel.
    /// </summary>
    System.Action func;
    /// <summary>
    /// Kept so BackRefresh can run DealData again with the same input.
    /// </summary>
    EquipAwakenData nowData;
    /// <summary>
    /// Same order as AwakenLevelLimit, so index i here matches index i in the config array and the
    /// row at index i in the item list.
    /// </summary>
    List<AwakenSlotData> nowAwakenSlotDataList;
    Equip updateEquip;

    void OnDestroy()
    {
        GaojiEffect = null;
    }
    /// <summary>
    /// 界面初始化的时候调用
    /// </summary>
    protected override void InitImp(MainThread thread, object parms)
    {
        // The panel registers with the agent before its buttons are wired.
        this.isCanActiveLast = false;
        this.mainThread = thread;
        awakenAgent = mainThread.nguiManager.equipAwakenAgent;
        awakenAgent.InitPanel(this);

        EventDelegate.Set(button_awaken.onClick, Awaken);
        EventDelegate.Set(button_awakenTenTime.onClick, AwakenTenTime);
        EventDelegate.Set(button_awakenTenTimeNo.onClick, NoCanAwakenTenTime);
    }

    public override void UpdatePanel(object parms)
    {
        // Parameters of any other type are ignored.
        if (parms is EquipAwakenData)
        {
            EquipAwakenData data = (EquipAwakenData)parms;
            nowData = data;
            DealData(data);
        }
    }

    /// <summary>
    /// UpdateShow stores the equip as m_nowEquip before AttriSlotList builds the rows, whose Init
    /// reads m_nowEquip from the agent's awakenPanel.
    /// </summary>
    private void DealData(EquipAwakenData data)
    {
        Equip equip = data.equip;
        func = data.func;
        equipIconShow.Init(equip);
        UpdateShow(equip,false,true);
        AttriSlotList(equip.equipAwakenDataDic);
        int limitVip = VipConfig.Get(GameData.instance.summoner.VipLevel).GetValue(VipConfig.Type.EquipAwakenTenTimes);
        // A VIP config value of 1 puts the ten-times button in state 0; any other value puts it in
        // state 1.
        int ab = limitVip == 1 ? 0 : 1;
        button_awakenTenTimeEx.SetState(ab,true,true);
    }

    /// <summary>
    /// 初始化显示
    /// </summary>
    /// <param name="awakenAttriDic">Awaken attri dic.</param>
    public void AttriSlotList(Dictionary<int, AwakenData> awakenAttriDic)
    {
        /**属性等级数组*/
        List<AwakenSlotData> mIconConfigList = new List<AwakenSlotData>();
        // Builds one slot per AwakenLevelLimit entry in config order. Levels without an equipped
        // attribute get an AwakenData with id -1, which the row's Init treats as empty. Example:
        // limits [10, 30, 50] with attributes at 10 and 50 give rows 10, 30 (empty) and 50.
        int[] limitArr = UIEquipAwakenConfigValueLoad.configValue.AwakenLevelLimit;
        for (int i = 0; i < limitArr.Length; i++)
        {
            if (awakenAttriDic.ContainsKey(limitArr[i]))
            {
                mIconConfigList.Add(new AwakenSlotData(limitArr[i], awakenAttriDic[limitArr[i]]));
            }
            else
            {
                mIconConfigList.Add(new AwakenSlotData(limitArr[i], new AwakenData(-1, 0, 0, 0)));
            }
        }

        nowAwakenSlotDataList = mIconConfigList;
        itemList.SetList(mIconConfigList);
        itemList.ResetPosition();
    }

    /// <summary>
    /// 更新槽位
    /// </summary>
    /// <param name="newEquipAwakenData">New equip awaken data.</param>
    public void UpdateAwakenSlot(AwakenData newEquipAwakenData, Equip equip, bool isAdd)
    {
        // Finds the slot whose unlock level equals the new attribute's id and stores the attribute
        // there; the loop leaves index at that match.
        int[] limitArr = UIEquipAwakenConfigValueLoad.configValue.AwakenLevelLimit;
        int index = 0;
        for (index = 0; index < limitArr.Length; index++)
        {
            if (newEquipAwakenData.id == limitArr[index])
            {
                nowAwakenSlotDataList[index].wakenData = newEquipAwakenData;
                break;
            }
        }
        // Redraws only the row that changed.
        UIEquipAwakenDataSlot dataSlot = itemList.GetOneActive<UIEquipAwakenDataSlot>(index);
        if (nowAwakenSlotDataList != null)
        {
            dataSlot.Init(nowAwakenSlotDataList[index]);
        }



        updateEquip = equip;
        // effectCollider stays active while the effects run and is switched off at the end of
        // whichever ending isAdd picks.
        effectCollider.SetActive(true);
        SetAttriShow(nowEquip.newAwakenData, true);

        // With isAdd false, the row calls PlayChangeEffect at half its effect time, and MoveTo
        // clears the collider on arrival; with isAdd true, the row's HideEffect runs the delegate
        // here instead.
        dataSlot.PlayEffect(PlayChangeEffect, isAdd,delegate() {
            
            effectCollider.SetActive(false);
            UpdateShow(equip, true, false);
        });
    }

    /// <summary>
    /// A single particle instance, loaded on first use and reused afterwards.
    /// </summary>
    GameObject GetCostEffectGo;
    /// <summary>
    /// Uses the same load-or-reuse pattern as the row effects and reparents a reused instance under
    /// trans before placing it at localPosition.
    /// </summary>
    public void PlayChangeEffect(Transform trans, Vector3 localPosition)
    {
        if (GetCostEffectGo == null)
        {
            UIHelper.PlayerEffect(trans.gameObject, "fx_ui_wuqijuexin_lizi", 6000, delegate(GameObject go)
            {
                GetCostEffectGo = go;
                GetCostEffectGo.transform.localPosition = localPosition;
                Move(GetCostEffectGo.transform);
            });
        }
        else
        {
            GetCostEffectGo.SetActive(true);
            GetCostEffectGo.transform.parent = trans;
            GetCostEffectGo.transform.localPosition = localPosition;
            Move(GetCostEffectGo.transform);
        }
    }

    /// <summary>
    /// Starts MoveTo toward the world position of the upgrade cost label; MoveTo moves
    /// GetCostEffectGo itself.
    /// </summary>
    void Move(Transform trans)
    {
        StartCoroutine(MoveTo(upgradeCostNum.transform.position));
    }

    IEnumerator MoveTo(Vector3 targetPosition)
    {
        // Speed is distance divided by moveTime, so the trip takes about moveTime seconds at any
        // distance: 4 units with moveTime 2 gives 2 units per second. The loop ends when
        // MoveTowards lands exactly on the target, which it does once a step covers the remaining
        // distance.
        var distance = Vector3.Distance(GetCostEffectGo.transform.position, targetPosition);
        var moveSpeed = distance / moveTime;//匀速条件下的移动速度
        while (GetCostEffectGo.transform.position != targetPosition)
        {
            GetCostEffectGo.transform.position = Vector3.MoveTowards(GetCostEffectGo.transform.position, targetPosition, moveSpeed * Time.deltaTime);
            yield return 0;
        }
        // On arrival the particle is hidden, the costs are refreshed without redrawing the
        // attribute block, and input is released.
        GetCostEffectGo.SetActive(false);
        UpdateShow(nowEquip,true,false);
        effectCollider.SetActive(false);
    }


    /// <summary>
    /// newAwakenEx in state 1 means no pending attribute, since SetAttriShow sets that state for
    /// null, so only the data is refreshed. Otherwise input is blocked, the pending attribute is
    /// shown and the particle starts from the new-attribute box.
    /// </summary>
    public void UpdateShow()
    {
        if (newAwakenEx.m_curState == 1)
        {
            UpdateShowData();
        }
        else
        {
            effectCollider.SetActive(true);
            SetAttriShow(nowEquip.newAwakenData);
            PlayChangeEffect(newAwakenEx.transform,Vector3.zero);
        }
    }

    /// <summary>
    /// Runs UpdateShow again with the stored nowEquip.
    /// </summary>
    public void UpdateShowData(bool isUpdate = true,bool isUpdateAttri = true)
    {
        UpdateShow(nowEquip, isUpdate,isUpdateAttri);
    }

    /// <summary>
    /// Stores the equip first, since later reads use nowEquip. The attribute block is optional and
    /// the costs are always redrawn.
    /// </summary>
    public void UpdateShow(Equip equip, bool isUpdate = true,bool isUpdateAttri = true)
    {
        nowEquip = equip;
        if (isUpdateAttri)
        {
            SetAttriShow(nowEquip.newAwakenData, isUpdate);
        }
        SetCostShow(nowEquip.newAwakenData);

    }

    /// <summary>
    /// Null data switches newAwakenEx to state 1. For quality 3 or higher with isUpdate set, the
    /// title effect is loaded once and cached, then hidden after hideWaitTime by HideGaojiEffect.
    /// </summary>
    public void SetAttriShow(AwakenData awakenData, bool isUpdate = true)
    {
        AwakenData data = awakenData;
        if (data != null)
        {
            newAwakenEx.SetState(0, true, true);
            UIEquipAwakenQualityDataConfig qualityConfig = UIEquipAwakenQualityDataConfigLoad.Get(data.quality);
            if (isUpdate && qualityConfig.quality >= 3)
            {
                if (GaojiEffect == null)
                {
                    UIHelper.PlayerEffect(titleObj, "fx_ui_wuqijuexin_gaoji", 6000, delegate(GameObject go)
                    {
                        GaojiEffect = go;
                        Invoke("HideGaojiEffect", hideWaitTime);
                    });
                }
                else
                {
                    GaojiEffect.SetActive(true);
                    Invoke("HideGaojiEffect", hideWaitTime);
                }
            }

            newAwakenTitle.text = UIEquipAwakenAttriConfigLoad.GetAwakenAttriName(data.type, data.quality, data.level, true);

            // The first-level line uses level 1 and the max-level line uses the quality's
            // maxLevel.
            newAwakenFirstLevelAttri.text = StrUtil.GetStr("初级属性：") + UIEquipAwakenAttriConfigLoad.GetAwakenAttriDes(data.type, data.quality, 1, true);

            newAwakenMaxLevelAttri.text = StrUtil.GetStr("满级属性：") + UIEquipAwakenAttriConfigLoad.GetAwakenAttriDes(data.type, data.quality, qualityConfig.maxLevel, true);

            newAwakenMaxLevel.text = StrUtil.GetStr("最大等级：") + ItemQualityLoad.Get(data.quality).colorData + qualityConfig.maxLevel;

            // Shows the item name and count from the quality's backCost.
            recoveryText.text = StrUtil.GetStr("返还") + (qualityConfig != null ? mainThread.itemManager.GetItemNameNoCorlor(qualityConfig.backCost.backItemId) : string.Empty) + "：" + qualityConfig.backCost.backItemNum;
        }
        else
        {
            newAwakenEx.SetState(1, true, true);
        }
    }

    void HideGaojiEffect()
    {
        GaojiEffect.SetActive(false);
    }

    /// <summary>
    /// Set by SetCostShow and read by the awaken buttons, so SetCostShow must run before they are
    /// pressed.
    /// </summary>
    private bool isEnoughAwaken;
    private bool isEnoughAwakenTenTime;
    /// <summary>
    /// Compares the owned count of the awaken cost item with its cost per use. When the count is
    /// short, the owned part is red in NGUI color markup: 3 owned of 5 shows "[ff0000]3[ffffff]/5".
    /// Clicking either icon sets UIItemGetWay.backFun to BackRefresh, so returning from that view
    /// runs DealData again.
    /// </summary>
    public void SetCostShow(AwakenData awakenData)
    {
        UIEquipAwakenConfigValue.WakeCost wakeCost = UIEquipAwakenConfigValueLoad.configValue.awakeCost;
        costName.text = StrUtil.GetStr("消耗") + mainThread.itemManager.GetItemNameNoCorlor(wakeCost.costItemId);

        int ownedNum = UIGetItemNum.GetitemNum(wakeCost.costItemId);
        int costNumber = wakeCost.costItemNum;
        isEnoughAwaken = ownedNum >= costNumber;
        isEnoughAwakenTenTime = ownedNum*10 >= costNumber;
        if (isEnoughAwaken)
        {

            costNum.text = ownedNum + "/" + costNumber;
        }
        else
        {
            costNum.text = "[ff0000]" + ownedNum + "[ffffff]/" + costNumber;
        }

        costImage.Init(wakeCost.costItemId,0,false,true,ItemTipsType.ItemBigTips);
        costImage.onClickOtherFunc = () => { UIItemGetWay.backFun = BackRefresh; };

        // The level-up item shows only the owned count, with no required amount.
        upgradeCostName.text = StrUtil.GetStr(mainThread.itemManager.GetItemNameNoCorlor(UIEquipAwakenQualityDataConfigLoad.costItemId));
        upgradeCostNum.text = UIGetItemNum.GetitemNum(UIEquipAwakenQualityDataConfigLoad.costItemId).ToString();
        upgradeCostImage.Init(UIEquipAwakenQualityDataConfigLoad.costItemId, 0, false,true,ItemTipsType.ItemBigTips);
        upgradeCostImage.onClickOtherFunc = () => { UIItemGetWay.backFun = BackRefresh; };

    }

    void BackRefresh()
    {
        DealData(nowData);
    }

    /// <summary>
    /// With enough items, IsGiveup either returns false and the request goes out here, or shows a
    /// confirmation that sends the request itself.
    /// </summary>
    private void Awaken()
    {
        if (isEnoughAwaken)
        {
            if(!IsGiveup())
            {
                awakenAgent.AwakenOnceRequest(nowEquip.equipid);
            }
        }
        else
        {
            mainThread.nguiManager.hintPanel.ShowHint(string.Format(ClientCodeMessage.GetText("Awaken_costItemNoEnough"), mainThread.itemManager.GetItemNameNoCorlor(UIEquipAwakenConfigValueLoad.configValue.awakeCost.costItemId)), 0f);
        }
    }

    /// <summary>
    /// Same flow as Awaken, but with the ten-times request.
    /// </summary>
    private void AwakenTenTime()
    {
        if (isEnoughAwaken)
        {
            if(!IsGiveup(true))
            {
                awakenAgent.AwakenTenTimeRequest(nowEquip.equipid);
            }
        }
        else
        {
            mainThread.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("Awaken_costItemNoEnough", mainThread.itemManager.GetItemNameNoCorlor(UIEquipAwakenConfigValueLoad.configValue.awakeCost.costItemId)), 0f);
        }
    }

    private void NoCanAwakenTenTime()
    {
        // The hint includes the VIP level set for ten-times awakening.
        mainThread.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("Awaken_viplevelToTenTimes", VipConfig.canAwakenTenTimeVipLevel), 0f);
    }

    /// <summary>
    /// Returns true when a pending attribute exists and some equipped attribute has lower quality.
    /// In that case a confirmation naming the pending attribute, taken from the title label, is
    /// shown, and the request is sent only if the player confirms. Example: equipped qualities 1
    /// and 3 with pending 2 asks.
    /// </summary>
    bool IsGiveup(bool isTen = false)
    {
        bool isGiveup = false;
        if (nowEquip.newAwakenData != null)
        {
            foreach (var item in nowEquip.equipAwakenDataDic.Values)
            {
                if (item.quality < nowEquip.newAwakenData.quality)
                {
                    isGiveup = true;
                    break;
                }
            }
            if (isGiveup)
            {
                mainThread.nguiManager.hintPanel.ShowComfirm(
                    string.Format(ClientCodeMessage.GetText("Awaken_isGiveupThieNewAwakenData"), newAwakenTitle.text), UIPanelHint.ComfirmType.OKAndCancel, delegate ()
                    {
                        if (isTen)
                        {
                            awakenAgent.AwakenTenTimeRequest(nowEquip.equipid);
                        }
                        else
                        {
                            awakenAgent.AwakenOnceRequest(nowEquip.equipid);
                        }

                    });
            }
        }
        return isGiveup;
    }
    protected override void OnDispose()
    {
        base.OnDispose();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public override void ClosePanel()
    {
        // Runs the caller's close callback once, then clears backFun so the item source view no
        // longer refreshes this panel.
        base.ClosePanel();
        if (func != null)
        {
            func();
            func = null;
        }
        UIItemGetWay.backFun = null;
    }
}

/// <summary>
/// Parameter for UpdatePanel: the equip to show and a callback run when the panel closes.
/// </summary>
public class EquipAwakenData
{
    public Equip equip;
    public System.Action func;
    public EquipAwakenData(Equip equip, System.Action func)
    {
        this.equip = equip;
        this.func = func;
    }
}

/// <summary>
/// Level-up popup for one equipped attribute. It shows the current and next effect and the cost,
/// and sends single or to-max level-up requests.
/// </summary>
public class UIEquipAwakenSlotUpgrade : MonoBehaviour
{
    public UILabel name;
    public UILabel nowEffect;
    public UILabel nextEffect;

    public UILabel costName;
    public UIClipSprite costImage;
    public UILabel costNum;

    public UIButton button_upgrade;
    public UIButton button_upgradeToMax;
    public UIButton button_close;

    private AwakenData nowAwakenData;
    System.Action func;
    void Awake()
    {
        // Registers RefreshShow as the agent's m_upLevelFunc so the agent can redraw this popup.
        MainThread.instance.nguiManager.equipAwakenAgent.m_upLevelFunc = RefreshShow;
        EventDelegate.Set(button_upgrade.onClick, Upgrade);
        EventDelegate.Set(button_upgradeToMax.onClick, UpgradeToMax);
        // Closing hides the popup and calls func, so Init must have supplied one.
        EventDelegate.Set(button_close.onClick, delegate ()
        {
            gameObject.SetActive(false);
            func();
        }

        );
    }

    /// <summary>
    /// Results of InitShow, read later by IsCanUpgrade and UpgradeToMax.
    /// </summary>
    int haveCostNum;
    bool isMax;
    bool isEnough;

    public void Init(AwakenData awakenData, System.Action func)
    {
        nowAwakenData = awakenData;
        this.func = func;
        InitShow(awakenData);
    }

    public void RefreshShow()
    {
        InitShow(nowAwakenData);
    }


    void InitShow(AwakenData awakenData)
    {
        string colorData = ItemQualityLoad.Get(awakenData.quality).colorData;

        name.text = UIEquipAwakenAttriConfigLoad.GetAwakenAttriName(awakenData.type, awakenData.quality, awakenData.level, true);

        nowEffect.text = colorData + StrUtil.GetStr("当前效果：") + UIEquipAwakenAttriConfigLoad.GetAwakenAttriDes(awakenData.type, awakenData.quality, awakenData.level, false);

        if (awakenData.level < UIEquipAwakenQualityDataConfigLoad.Get(awakenData.quality).maxLevel)
        {
            isMax = false;
            nextEffect.gameObject.SetActive(true);
            nextEffect.text = colorData + StrUtil.GetStr("下级效果：") + UIEquipAwakenAttriConfigLoad.GetAwakenAttriDes(awakenData.type, awakenData.quality, awakenData.level + 1, false);
        }
        else
        {
            isMax = true;
            nextEffect.gameObject.SetActive(false);
        }

        // The cost comes from the current level's config times the quality's upLevelRatio,
        // truncated to int: 12 items with ratio 1.5 need 18, and with 1.25 need 15.
        UIEquipAwakenUpLevelConfig upLevelConfig = UIEquipAwakenUpLevelConfigLoad.GetCostItem(awakenData.level);

        costName.text = StrUtil.GetStr("消耗") + MainThread.instance.itemManager.GetItemNameNoCorlor(upLevelConfig.costItem.itemId);
        UIHelper.AutoSetItemIconByID(costImage, upLevelConfig.costItem.itemId, true,false);
        int ownedNum = UIGetItemNum.GetitemNum(upLevelConfig.costItem.itemId);
        float costNumber = upLevelConfig.costItem.itemNum * UIEquipAwakenQualityDataConfigLoad.Get(awakenData.quality).upLevelRatio;
        int cnu = (int)costNumber;
        if (ownedNum >= cnu)
        {
            isEnough = true;
        }
        else
        {
            isEnough = false;
        }
        costNum.text = ownedNum + "/" + cnu;
        haveCostNum = ownedNum;
    }

    /// <summary>
    /// The max-level check comes before the cost check, so a maxed attribute reports max even when
    /// items are short.
    /// </summary>
    bool IsCanUpgrade()
    {
        if (isMax)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("Awaken_upgradeIsMax"), 0f);
            return false;
        }
        if (!isEnough)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(
                string.Format(ClientCodeMessage.GetText("Awaken_upgradeCostNoEnough"), MainThread.instance.itemManager.GetItemNameNoCorlor(UIEquipAwakenUpLevelConfigLoad.GetCostItem(nowAwakenData.level).costItem.itemId))
                , 0f);
            return false;
        }
        return true;
    }

    private void Upgrade()
    {

        if (!IsCanUpgrade())
            return;
        MainThread.instance.nguiManager.equipAwakenAgent.WakeLevelUpRequest(nowAwakenData.id);
    }

    private void UpgradeToMax()
    {
        if (!IsCanUpgrade())
            return;
        // The first element of the returned array is shown as the returned item count and the
        // second as the reachable level. The target is capped at the quality's max level, so
        // reachable 12 with max 10 shows 10. Confirming sends the request and closes the tip.
        int[] upGradeData = UIEquipAwakenUpLevelConfigLoad.GetCostMaxData(nowAwakenData.quality, haveCostNum, nowAwakenData.level);
        int getReWard = upGradeData[0];
        string itemID = UIEquipAwakenQualityDataConfigLoad.Get(nowAwakenData.quality).backCost.backItemId;
        string attriTypeName = StrUtil.GetStr("属性条");
        int nowLevel = nowAwakenData.level;
        int maxLevel = UIEquipAwakenQualityDataConfigLoad.GetAwakenQualityMaxLevel(nowAwakenData.quality);
        int targetLevel = upGradeData[1] < maxLevel ? upGradeData[1] : maxLevel;
        UpgradeToMaxTipDes uTTD = new UpgradeToMaxTipDes(getReWard, itemID, attriTypeName, nowLevel, targetLevel, delegate () {
            MainThread.instance.nguiManager.equipAwakenAgent.WakeLevelUpToMaxRequest(nowAwakenData.id);
            UIEquipEnterUpgradeToMax.Close();
        });
        UIEquipEnterUpgradeToMax.Open(uTTD);
    }

}
