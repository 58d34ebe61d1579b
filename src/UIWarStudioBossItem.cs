using UnityEngine;
using System.Collections.Generic;
using System;
using PackTool;

/// <summary>
/// One row on the activity screen: fills the title, condition, gain, limit and status lines, shows
/// either a boss model or a fallback sprite, and gates the attack button on open state, level,
/// remaining count and cooldown.
/// </summary>
public class UIWarStudioBossItem : MonoBehaviour
{
    #region 成员变量
    public UILabel bossItemTitleTxt;
    public GameObject conditionGO;
    public UILabel conditionTitleTxt;
    public UILabel conditionInfoTxt;
    public GameObject gainGO;
    public UILabel gainInfoTxt;
    public GameObject limitGO;
    public UILabel limitTitleTxt;
    public UILabel limitInfoTxt;
    public GameObject statusGO;
    public UILabel statusTitleTxt;
    public UILabel statusInfoTxt;

    /// <summary>
    /// 设置BossItem的数据
    /// </summary>
    /// <param name="bossItemData"></param>
    public void SetBossItemWithData(UIWarStudioBossItemData bossItemData)
    {
        if (bossItemData == null)
        {
            Debuger.LogError("bossItemData is NULL");
            return;
        }

        // All three optional rows are hidden first so a reused item never keeps a row from its
        // previous data; only the rows chosen below are turned back on.
        if (gainGO != null)
        {
            gainGO.SetActive(false);
        }

        if (limitGO != null)
        {
            limitGO.SetActive(false);
        }

        if (statusGO != null)
        {
            statusGO.SetActive(false);
        }

        mBossItemData = bossItemData ;
        // Clearing before adding keeps repeated calls from stacking several click handlers on the
        // same button.
        attackButton.onClick.Clear();
        attackButton.onClick.Add(new EventDelegate(SendMsgOpenAttackPanel));

        // The countdown starts only for a positive cooldown; the default int.MinValue and zero
        // both leave the timer off.
        if(bossItemData.cdLeft > 0)
        {
            SetTime();
        }
         // Runs after SetTime so the button state reads the same cdLeft the countdown starts from.
         SetButtonState();
        bossItemTitleTxt.text = bossItemData.bossItemTitle;
        if (bossItemData.isShowCondistion)
        {
            conditionTitleTxt.text = bossItemData.conditionTitle;
            conditionInfoTxt.text = bossItemData.conditionInfo;

            conditionGO.SetActive(true);
        }
        else
        {
            conditionGO.SetActive(false);
        }

        // The visible rows are stacked from the bottom up: one row sits at mBottomPos, two use
        // middle and bottom, three use upper, middle and bottom.
        int showCount = 0;
        if (bossItemData.isShowGain)
        {
            ++showCount;
        }

        if (bossItemData.isShowLimit)
        {
            ++showCount;
        }

        if (bossItemData.isShowStatus)
        {
            ++showCount;
        }

        switch (showCount)
        {
            case 1:
                {
                    //一行
                    if (bossItemData.isShowGain)
                    {
                        ShowGain(bossItemData, mBottomPos);
                    }
                    else if (bossItemData.isShowLimit)
                    {
                        ShowLimit(bossItemData, mBottomPos);

                    }
                    else if (bossItemData.isShowStatus)
                    {
                        ShowStatus(bossItemData, mBottomPos);
                    }
                    break;
                }
            case 2:
                //两行
                {
                    if (bossItemData.isShowGain
                        && bossItemData.isShowLimit)
                    {
                        ShowGain(bossItemData, mMiddlePos);
                        ShowLimit(bossItemData, mBottomPos);
                    }
                    else if (bossItemData.isShowGain
                        && bossItemData.isShowStatus)
                    {
                        ShowGain(bossItemData, mMiddlePos);
                        ShowStatus(bossItemData, mBottomPos);
                    }
                    else if (bossItemData.isShowLimit
                        && bossItemData.isShowStatus)
                    {
                        ShowLimit(bossItemData, mMiddlePos);
                        ShowStatus(bossItemData, mBottomPos);
                    }
                    break;
                }
            case 3:
                {
                    //三行
                    ShowGain(bossItemData, mUpperPos);
                    ShowLimit(bossItemData, mMiddlePos);
                    ShowStatus(bossItemData, mBottomPos);
                    break;
                }
            default:
                {
                    break;
                }
        }

        // The fallback sprite is used only when the config lists exactly two names (open, locked).
        if(bossItemData.hasBossModel
            && UIWarStudioManager.Instance.HasBossModelWithBossType(bossItemData.bossType))
        {
            noModelSprite.gameObject.SetActive(false);
            modelCover.gameObject.SetActive(true);
            SetModelRootSlot(bossItemData);
        }
        else if (bossItemData.noModelDisplaySpriteNames.Length 
            == 2)
        {
            modelCover.gameObject.SetActive(false);
            // Index 0 is the open look and index 1 the greyed look, picked by level and open state
            // together.
            noModelSprite.spriteName = (IsLvlCondition() && bossItemData.isOpen) ? bossItemData.noModelDisplaySpriteNames[0] : bossItemData.noModelDisplaySpriteNames[1];
            noModelSprite.width = bossItemData.noModelDisplaySpriteW;
            noModelSprite.height = bossItemData.noModelDisplaySpriteH;
            noModelSprite.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Compares against conditionInfo parsed as text; if parsing fails the value becomes 0 and any
    /// level passes.
    /// </summary>
    bool IsLvlCondition()
    {
        bool isLvlCondition = false;
        int conditionValue = -1;
        int.TryParse(mBossItemData.conditionInfo,out conditionValue);
        if ((int)GameData.instance.summoner.level >= conditionValue)
        {
            isLvlCondition = true;
        }

        return isLvlCondition;
    }

    string LvlConditionMsg()
    {
        int conditionValue = -1;
        int.TryParse(mBossItemData.conditionInfo, out conditionValue);
        string info = StrUtil.GetStr("{0}需要等级{1},等级不足!",mBossItemData.bossItemTitle,conditionValue.ToString());
        return info;
    }

    //{0}还需要{1}秒CD刷新时间
    string CDConditionMsg()
    {
        string cdMsg = StrUtil.GetStr("{0}还需要{1}秒CD刷新时间！", mBossItemData.bossItemTitle, mBossItemData.cdLeft.ToString());
        return cdMsg;
    }

    string OpenMsg()
    {
        string info = StrUtil.GetStr("{0}未有开放!", mBossItemData.bossItemTitle);
        return info;
    }

    string TimeNotEnoughMsg()
    {
        string info = StrUtil.GetStr("{0}次数只剩{1}次，次数不足!",mBossItemData.bossItemTitle,mBossItemData.leftCount.ToString());
        return info;
    }

    /// <summary>
    /// All four checks must pass for the enabled look; the click handler repeats the same checks in
    /// order to pick which hint to show.
    /// </summary>
    void SetButtonState()
    {
        if (mBossItemData.isOpen 
            && IsLvlCondition() 
            && mBossItemData.leftCount > 0
            && mBossItemData.cdLeft <= 0)
        {
            attackButton.gameObject.GetComponent<UISprite>().spriteName = UIWarStudioManager.enableNormalSpriteName;
            attackButton.normalSprite = UIWarStudioManager.enableNormalSpriteName;
            attackButton.pressedSprite = UIWarStudioManager.enablePressedSpriteName;
            if (attackEnableText != null)
            {
                attackEnableText.SetActive(true);
            }
            if (attackDisableText != null)
            {
                attackDisableText.SetActive(false);
            }
        }
        else
        {
            attackButton.gameObject.GetComponent<UISprite>().spriteName = UIWarStudioManager.disableNormalSpriteName;
            attackButton.normalSprite = UIWarStudioManager.disableNormalSpriteName;
            attackButton.pressedSprite = UIWarStudioManager.disablePressedSpriteName;
            if (attackEnableText != null)
            {
                attackEnableText.SetActive(false);
            }
            if (attackDisableText != null)
            {
                attackDisableText.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Checks run open, level, cooldown in that order, so only the first failing reason is shown;
    /// leftCount is not checked here even though it disables the button.
    /// </summary>
    void SendMsgOpenAttackPanel()
    {
        if (mBossItemData != null)
        {
            if (!mBossItemData.isOpen)
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(OpenMsg());
                return;
            }

            if (!IsLvlCondition())
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(LvlConditionMsg());
                return;
            }

            if (mBossItemData.cdLeft > 0)
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(CDConditionMsg());
                return;
            }

            if (mBossItemData.bossType == WarStudioBossType.RuneBoss)
            {
                //符文的打开模块有所不同
                MainThread.instance.nguiManager.warStudioAgent.RequestOpenRunePanel();
            }
            else if(mBossItemData.bossType == WarStudioBossType.SmallDragonBoss)
            {
                // Pulls the UI forward by -500 on Z before opening the dragon panel.
                MainThread.instance.nguiManager.SetOffsetZ(true, -500);
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_LITTLE_DRAGON_PANEL);
            }
            else if(mBossItemData.bossType == WarStudioBossType.TreasureHunt)
            {
                MainThread.instance.nguiManager.adventureAgent.SendAdventureDataRequest(true);
            }
            else if(mBossItemData.bossType == WarStudioBossType.CutEnergy)
            {
                UIPaneCutEnergy.Open();
            }
            else
            {
                MainThread.instance.nguiManager.warStudioAgent.
                    SendOpenAttackPanel(mBossItemData.sockectMsgNum,
                        (int)mBossItemData.bossType);            
            }
        }
    }


#endregion

    #region 成员方法

    void ShowGain(UIWarStudioBossItemData bossItemData, Vector3 pos)
    {
        gainInfoTxt.text = bossItemData.gainInfo;
        gainGO.SetActive(true);
        gainGO.transform.localPosition = pos;
    }

    void ShowLimit(UIWarStudioBossItemData bossItemData, Vector3 pos)
    {
        limitTitleTxt.text = bossItemData.limitTitle;
        limitInfoTxt.text = bossItemData.isDynamicLimitInfo ? bossItemData.limitInfoCalValue : bossItemData.limitInfo;
        limitGO.SetActive(true);
        limitGO.transform.localPosition = pos;
    }

    void ShowStatus(UIWarStudioBossItemData bossItemData, Vector3 pos)
    {
        statusTitleTxt.text = bossItemData.statusTitle;
        statusInfoTxt.text = bossItemData.isDynamicStatusInfo ? bossItemData.statusInfoCalValue : bossItemData.statusInfo;
        statusGO.SetActive(true);
        statusGO.transform.localPosition = pos;
    }

    #endregion
    #region 模型相关
    //设置模型目标位置
    public void SetModelRootSlot(UIWarStudioBossItemData bossItemData)
    {
        if (bossItemData == null
            || !bossItemData.hasBossModel)
        {
            modelRootPanel.gameObject.SetActive(false);
            return;
        }
        modelCover.spriteName = bossItemData.modelCoverSpriteName;
        modelRootSlotGO.transform.localPosition = bossItemData.modelRootSlotPos;
        modelRootSlotGO.transform.localEulerAngles = bossItemData.modelRootSlotRot;
        modelRootSlotGO.transform.localScale = bossItemData.modelRootSlotScale;
        AddModelToSlot(bossItemData);
    }


    private string mBossModelName = string.Empty;   //要加载boss模型的名字

    /// <summary>
    /// Row slots for the optional info lines; the upper slot has x 0 while the others use x 16.
    /// </summary>
    private Vector3 mBottomPos = new Vector3(16,-185,0);//三行的提示信息之一,下面
    private Vector3 mMiddlePos = new Vector3(16,-158,0);  //三行的提示信息之二,中间
    private Vector3 mUpperPos = new Vector3(0,-133,0);   //三行的提示信息之三,上面

    private string mIdleName = "npc_daiji_ui";   //播放的待机动作的名字
    /// <summary>
    /// Filled by AddModelToSlot and never cleared, so adding a second model appends to the clips
    /// already collected.
    /// </summary>
    private List<AnimationClip> mBreaks = new List<AnimationClip>();    //要随机播放的一组口令的名字,包含一个idle，剩下的都是说话
    /// <summary>
    /// Set to the current time plus 90% of a clip's length so the next pick starts slightly before
    /// that clip ends.
    /// </summary>
    private float mNextBreak;   //上一次的播放时间 + idle.length * 0.9f
    private int mLastIndex = 0;

    private bool beginToPlayAnim = false;

    /// <summary>
    /// 给展位上添加Boss模型
    /// </summary>
    /// <param name="bossItemData"></param>
    public void AddModelToSlot(UIWarStudioBossItemData bossItemData)
    {
        // Does nothing without a model flag or a cached model for this boss type; a null cached
        // prefab is logged.
        if (bossItemData == null 
            || !bossItemData.hasBossModel)
        {
            return;
        }

        if (!UIWarStudioManager.Instance.HasBossModelWithBossType(bossItemData.bossType))
        {
            return;
        }

        GameObject loadedModelPrefab = UIWarStudioManager.Instance.GetModelWithBossType(bossItemData.bossType);
        if (loadedModelPrefab == null)
        {
            Debuger.LogError(string.Format("Boss Type :{0}, 模型为空!!!",bossItemData.bossType.ToString()));
            return;
        }

        GameObject goChild = NGUITools.AddChild(modelRootSlotGO,loadedModelPrefab);
        SetRenderer(goChild);

        //获取动画,播放默认动作,然后监听动作播放结束,如果否是随机播放一段动作
        mAnim = goChild.GetComponentInChildren<Animation>();
        if (mAnim == null)
        {
            Debuger.LogError(bossItemData.bossModelName + " Not Found Animation");
            return;
        }

        // Only clips named npc_..._ui are collected; the idle clip goes in at its place in the
        // iteration, while the code below treats index 0 as idle.
        foreach (AnimationState animState in mAnim)
        {
            if (animState.clip.name == mIdleName)
            {
                animState.layer = 0;
                mIdle = animState.clip;
                mBreaks.Add(animState.clip);
            }
            else if (animState.clip.name.StartsWith("npc_")
                && animState.clip.name.EndsWith("_ui"))
            {
                animState.layer = 0;
                mBreaks.Add(animState.clip);
            }
        }

        if (mBreaks.Count == 0)
        {
            return;
        }

        //只有一个动作,就循环播放它
        if (mBreaks.Count == 1)
        {
            mAnim[mBreaks[0].name].wrapMode = WrapMode.Loop;
            mAnim.Play(mBreaks[0].name);
        }
        //有多个动作,就待机,然后随机播放一个动作
        else
        {
            // Needs mIdle to be set; if no clip is named mIdleName while two or more others match,
            // mIdle stays null here.
            mNextBreak = Time.time + mIdle.length * 0.9f;
            mAnim.Play(mBreaks[0].name);
            mAnim.PlayQueued(mBreaks[1].name);
            beginToPlayAnim = true;
        }
    }

    /// <summary>
    /// Moves the model and every descendant onto the NGUI layer and gives each its own render-queue
    /// component tied to modelRootPanel, 3 below the panel, so the 3D model draws within the
    /// panel's UI order.
    /// </summary>
    private void SetRenderer(GameObject goChild)
    {
        NGUITools.SetLayer(goChild,LayerMask.NameToLayer("NGUI"));
        var render = goChild.AddComponent<UIRenderQueue>();
        render.panel = modelRootPanel;
        render.type = UIRenderQueue.Type.Relatively;
        render.renderQueue = -3;

        int childCount = goChild.transform.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                GameObject goMiddleChild = goChild.transform.GetChild(i).gameObject;
                SetRenderer(goMiddleChild);
            }
        }
    }

    private Animation mAnim;
    private AnimationClip mIdle;
    #endregion

    #region Boss 模型相关


    public delegate void WarStudioLoadBossModelDelgate(GameObject modelPrefab, WarStudioBossType bossType);

    WarStudioLoadBossModelDelgate warStudioLoadBossModelHandler = null;
    //加载Boss模型
    public void LoadBossModel(WarStudioBossType bossType)
    {
        switch (bossType)
        {
            case WarStudioBossType.GoldBoss:
                {
                    mBossModelName = UIWarStudioManager.RedBuffModelName;
                    break;
                }
            case WarStudioBossType.EscapedBoss:
                {
                    mBossModelName = UIWarStudioManager.BlueBuffModelName;
                    break;
                }
            case WarStudioBossType.SmallDragonBoss:
                {
                    mBossModelName = UIWarStudioManager.SmallDragonModeName;
                    break;
                }
            default:
                {
                    return;
                }
        }
        
        // Only the three listed types load a model; any other type returns before loading. The
        // finish callback checks only for failure and keeps nothing.
        PackTool.PrefabLoad.Load(mBossModelName, LoadModelFinished, new object());
    }


    void LoadModelFinished(GameObject go, object args)
    {
        if(go == null)
        {
            Debuger.LogError("Load " + mBossModelName + " prefab failure!");
            return;
        }
    }
    #endregion

    #region 牲品副本任务
    WarStudioBossType mBossType;

    #endregion
    public UIPanel modelRootPanel;
    public UISprite modelCover;

    /// <summary>
    /// 模型根节点
    /// </summary>
    public GameObject modelRootSlotGO = null;
    public UISprite noModelSprite;
    #region cd倒计时

    public UIButton attackButton;
    public GameObject attackEnableText;
    public GameObject attackDisableText;
    UIWarStudioBossItemData mBossItemData;
    #endregion
    #region 计时器，时间到了刷新界面

    float timeSecond = -1;

    void OnEnable()
    {

    }
    void Update()
    {
        if (mAnim != null
            && beginToPlayAnim == true)
        {

            // Once the break time passes, 3 in 5 picks (0, 1, 2 from Range(0,5)) return to clip 0,
            // the other 2 pick any clip from 1 to Count-1.
            if (mNextBreak < Time.time)
            {
                int nextSay = UnityEngine.Random.Range(0, 5);
                int nextIndex = -1;
                if (nextSay < 3)
                {
                    nextIndex = 0;
                }
                else
                {
                    nextIndex = UnityEngine.Random.Range(1, mBreaks.Count);
                }

                AnimationClip clip = mBreaks[nextIndex];
                mNextBreak = Time.time + clip.length * 0.9f;
                mAnim.CrossFade(clip.name);
            }
            else
            {
                // Queues idle on every frame until the next break time.
                mAnim.PlayQueued(mIdle.name);
            }
        }

        if (isSetTime == false)
            return;

        // cdLeft is the whole-second part of the float timer, so it shows 0 during the final
        // second and goes negative only after the timer drops below 0; that is when the button
        // refreshes.
        if (mBossItemData.cdLeft >= 0)
        {
            timeSecond -= RealTime.deltaTime;
            mBossItemData.cdLeft = (int)timeSecond;
            if (mBossItemData.cdLeft == lateTime)
            {
                lateTime--;
            }
        }
        else
        {
            isSetTime = false;
            SetButtonState();
        }
    }
    int lateTime;
    bool isSetTime = false;
    /// <summary>
    /// Starts the countdown from the current cdLeft; e.g. cdLeft 30 runs about 30 seconds of
    /// unscaled real time.
    /// </summary>
    public void SetTime()
    {
        timeSecond = mBossItemData.cdLeft;
        lateTime = mBossItemData.cdLeft - 1;
        isSetTime = true;
    }
    #endregion
}

public class UIWarStudioBossItemData
{
    public string bossItemTitle;

    //前置条件显示部分
    public bool isShowCondistion;
    public string conditionTitle;
    public string conditionInfo;
    public int conditionValue;
    //固定显示值
    public int pos_index = -1;

    //一些固定的数据
    public bool isShowGain; //可获取物

    public string gainInfo; //可获取物的显示数据

    //是否激活，一些数据只能开启才显示
    public bool itemState = true;

    //对静态变量进行采样计算
    public bool isShowLimit;

    public bool isDynamicLimitInfo;

    public string limitTitle;

    public string limitInfo;
    public string limitInfoCurrent; //限制数目,前端监听该数量的变化
    public string limitInfoCalValue;

    //对静态变量进行采样计算
    public bool isShowStatus;

    public bool isDynamicStatusInfo;

    public string statusTitle;

    public string statusInfo;

    public string statusInfoCurrent; //状态数目,前端监听该数量的变化
    public string statusInfoCalValue;
    public string statusInfoMax; //状态最大值

    //模型相关
    public bool hasBossModel = true;          //是否有Boss模型
    public WarStudioBossType bossType;
    public string bossModelName;         //模型的完整的Prefab名字
    public Vector3 modelRootSlotPos;    //显示Boss模型的根节点位置
    public Vector3 modelRootSlotRot;    //模型根节点旋转
    public Vector3 modelRootSlotScale;   //模型根节点缩放
    public string modelCoverSpriteName; //模型遮罩的名字

    //如果没有有模型，就显示一张图片，图片需要有两个，分别表示（开启，未开启）这两种状态，用显示和灰色来表示
    //因为有一些功能是不需要模型显示的，只需要显示图片
    public string[] noModelDisplaySpriteNames = new string[] { };
    public int noModelDisplaySpriteW;//模型的宽度，没有模型就显示一张
    public int noModelDisplaySpriteH;//模型的高度，没有模型就显示一张

    //点击确定后，判断是否有权限,有则跳入到相关的界面
    public string displayAttackPanelName;

    //设置倒计时时间
    //cdLeft主要用于倒计时
    public int cdLeft = int.MinValue;

    //剩余次数
    public int leftCount;

    //从服务器获取的打开战斗面板的SocketCmdNum
    public int sockectMsgNum;
    //活动副本是否开放
    public bool isOpen;


    /// <summary>
    /// Uses the numeric conditionValue, whereas the item view parses conditionInfo text instead.
    /// </summary>
    public bool IsLvlCondition()
    {
        if ((int)GameData.instance.summoner.level >= conditionValue)
        {
            return true;
        }

        return false;
    }
}

public class UIWarStudioConfig
{
    static UIWarStudioBossItemData[] warStudioConfig;
    //初始化配置
    public static void InitConfig()
    {
        Csv.CsvReader _reader;
        _reader = new Csv.CsvReader();
        _reader.LoadURL("Data/Config/warStudioConfig.csv", ',');
        // Indexed directly by the boss type number, so types must fall in 0 to 10; a larger value
        // throws out of range.
        warStudioConfig = new UIWarStudioBossItemData[11];

        UIWarStudioBossItemData itemData = null;

        for (int yPos = 0; yPos < _reader.getYCount(); ++yPos)
        {

            int xPos = 0;

            itemData = new UIWarStudioBossItemData();

            int bossTypeInt = _reader.getInt(yPos, xPos++);

            // A type of 0 (also the result of an unreadable cell, if getInt defaults to 0) marks
            // an unconfigured row and is skipped.
            if (bossTypeInt == 0)
            {
                Debuger.LogError("战争学院 boos iD 为 0,则 类型没有配置。");
                continue;
            }

            itemData.bossType = (WarStudioBossType)bossTypeInt;

            // The first row for a type wins; later duplicates are logged and dropped.
            if (warStudioConfig[bossTypeInt] != null)
            {
                Debuger.LogError("战争学院 BoosType 重复:" + (int)itemData.bossType);
                continue;
            }

            warStudioConfig[bossTypeInt] = itemData;

            //item名
            itemData.bossItemTitle = _reader.getStr(yPos, xPos++);
            //得到所在单元格的位置，从0开始计数
            itemData.pos_index = _reader.getInt(yPos, xPos++, -1);
            //前置条件相关
            itemData.isShowCondistion = _reader.getBool(yPos, xPos++, false);
            itemData.conditionTitle = _reader.getStr(yPos, xPos++);
            itemData.conditionValue = _reader.getInt(yPos, xPos++, -1);
            itemData.conditionInfo = itemData.conditionValue.ToString();

            //固定数值
            itemData.isShowGain = _reader.getBool(yPos, xPos++, false);

            itemData.gainInfo = _reader.getStr(yPos, xPos++);


            itemData.isShowLimit = _reader.getBool(yPos, xPos++, false);
            itemData.limitTitle = _reader.getStr(yPos, xPos++);
            itemData.limitInfo = _reader.getStr(yPos, xPos++);
            itemData.isDynamicLimitInfo = IsDynamicInfo(itemData.limitInfo);


            itemData.isShowStatus = _reader.getBool(yPos, xPos++, false);
            itemData.statusTitle = _reader.getStr(yPos, xPos++);
            itemData.statusInfo = _reader.getStr(yPos, xPos++);
            itemData.isDynamicStatusInfo = IsDynamicInfo(itemData.statusInfo);


            //模型相关
            itemData.bossModelName = _reader.getStr(yPos, xPos++);
            // Always false after loading, whatever the model columns hold; the model fields are
            // still read to keep the column order.
            itemData.hasBossModel = false;
            string modelRootSlotPosStr = _reader.getStr(yPos, xPos++);
            itemData.modelRootSlotPos = UIWarStudioConfig.StrToVector3(modelRootSlotPosStr);

            string modelRootSlotRotStr = _reader.getStr(yPos, xPos++);
            itemData.modelRootSlotRot = UIWarStudioConfig.StrToVector3(modelRootSlotRotStr);

            string modelRootSlotScaleStr = _reader.getStr(yPos, xPos++);
            itemData.modelRootSlotScale = UIWarStudioConfig.StrToVector3(modelRootSlotScaleStr);

            itemData.modelCoverSpriteName = _reader.getStr(yPos, xPos++);
            //点击确定后需要跳转的面板
            itemData.displayAttackPanelName = _reader.getStr(yPos, xPos++);

            //当没有模型的时候，显示一张图片
            string noModelSpriteName = _reader.getStr(yPos, xPos++);
            // The names are separated by ';', e.g. "open;greyed".
            itemData.noModelDisplaySpriteNames = string.IsNullOrEmpty(noModelSpriteName) ? new string[] { } : noModelSpriteName.Split(';');

            Vector2 wh = GetWidthAndHeight(_reader.getStr(yPos, xPos++));

            itemData.noModelDisplaySpriteW = (int)wh.x;
            itemData.noModelDisplaySpriteH = (int)wh.y;
            //CmdNum
            int msgNum = UIWarStudioManager.GetSocketMsgCmdNum(itemData.bossType);
            itemData.sockectMsgNum = msgNum;
        }
    }

    /// <summary>
    /// Parses "w;h", e.g. "120;80" gives (120, 80); an empty string or a count other than two parts
    /// gives zero, and an unparsable part becomes 0.
    /// </summary>
    public static Vector2 GetWidthAndHeight(string whStr, char splitChar = ';')
    {
        if (string.IsNullOrEmpty(whStr))
        {
            return Vector2.zero;
        }

        string[] strArr = whStr.Split(splitChar);
        if (strArr.Length != 2)
        {
            return Vector2.zero;
        }

        Vector2 retValue = new Vector2();
        float.TryParse(strArr[0], out retValue.x);
        float.TryParse(strArr[1], out retValue.y);

        return retValue;
    }

    /// <summary>
    /// A text counts as dynamic when it holds a {0} placeholder, so the view shows the computed
    /// value instead of the raw text.
    /// </summary>
    public static bool IsDynamicInfo(string src)
    {
        if (string.IsNullOrEmpty(src))
        {
            return false;
        }

        int pos = src.IndexOf("{0}");

        if (pos == -1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Expects exactly three parts such as "0;1.5;2"; anything else logs and returns zero, and an
    /// unparsable part becomes 0.
    /// </summary>
    public static Vector3 StrToVector3(string vector3Str, char splitChar = ';')
    {
        if (string.IsNullOrEmpty(vector3Str))
        {
            return Vector3.zero;
        }

        string[] tempArr = vector3Str.Split(splitChar);
        if (tempArr.Length != 3)
        {
            Debuger.LogError("字符串转Vector3,没有三项");
            return Vector3.zero;
        }
        Vector3 tempResult = new Vector3();

        for (int i = 0, length = tempArr.Length; i < length; ++i)
        {
            string subStr = tempArr[i];
            float subValue = 0;
            float.TryParse(subStr, out subValue);
            tempResult[i] = subValue;
        }
        return tempResult;
    }

    /// <summary>
    /// Returns null before InitConfig runs; a type outside 0 to 10 throws.
    /// </summary>
    public static UIWarStudioBossItemData GetBossItemDataWithType(WarStudioBossType bossType)
    {
        if(warStudioConfig == null)
        {
            return null;
        }

        return warStudioConfig[(int)bossType];
        
    }

    public static string GetItemTextureName(int itemId)
    {
        string itemAltasName = MainThread.instance.itemManager.GetIconByItemId(itemId.ToString());
        return itemAltasName;
    }
}
