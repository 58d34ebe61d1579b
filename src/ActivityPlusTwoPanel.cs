/*
 * Plays a client-side "open the gift" sequence for a mystery-gift activity. Each of four ball
 * buttons, when clicked, turns pressed, stops pulsing and shows an absorb effect. When all four
 * are pressed, a request packet goes to the server. DealQualityEffect stores the chosen template
 * in nowMystery and shows its color and glow effects, so it must run before the get-gift button,
 * which reads nowMystery. That button fills the reward icon and starts a timed chain, GetItem →
 * GetItemTor1 → GetItemTor2, which hides the effects, decrements ActivityShenMiGift.canGetNum and
 * sets the state that Again reads to restart or close. Effects come from asynchronous
 * UIHelper.PlayerEffect callbacks and are cached in fields to be reactivated later.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain holder of a name and an id, both set only by the constructor.
/// </summary>
public class MysteryNoticeInfo
{
    public string name;
    public int id;
    public MysteryNoticeInfo(string name, int id)
    {
        this.name = name;
        this.id = id;
    }
}

/// <summary>
/// 神秘币礼包活动
/// </summary>
public class ShenMiGiftOpen : MonoBehaviour
{
    //父物体
    public ActivityShenMiGift shenMiGift;
    /// <summary>
    /// 代表奖励打开的状态是未打开还是打开着随机卡的状态是开还是关
    /// </summary>
    public UIItemEx openPanelEx;
    /// <summary>
    /// 代表4个球的状态
    /// </summary>
    public UIItemEx openEx;
    /// <summary>
    /// 解锁下一个任务文字说明
    /// </summary>
    public UILabel nextDes;
    /// <summary>
    /// 继续按钮
    /// </summary>
    public UIButton button_again;
    /// <summary>
    /// 继续按钮状态  开启活动隐藏；获得一个任务显示
    /// </summary>
    public UIItemEx button_againEx;
    /// <summary>
    /// 奖励图标
    /// </summary>
    public UIItemIcon giftItemIcon;
    /// <summary>
    /// 球的模型
    /// </summary>
    public GameObject modObj;

    #region 4个小球代码均一样
    /// <summary>
    /// 第1个球
    /// </summary>
    public UIButton buttonOpen_1;
    /// <summary>
    /// 第1个球的吸取能量特效
    /// </summary>
    private GameObject AbsorbEnergyEffect_1;
    /// <summary>
    /// 第2个球
    /// </summary>
    public UIButton buttonOpen_2;
    /// <summary>
    /// Like AbsorbEnergyEffect_1, this stays null until the first click's effect load calls back,
    /// then is reused through SetActive.
    /// </summary>
    private GameObject AbsorbEnergyEffect_2;
    /// <summary>
    /// 第3个球
    /// </summary>
    public UIButton buttonOpen_3;
    private GameObject AbsorbEnergyEffect_3;
    /// <summary>
    /// 第4个球
    /// </summary>
    public UIButton buttonOpen_4;
    private GameObject AbsorbEnergyEffect_4;
    #endregion

    /// <summary>
    /// 点开礼包按钮
    /// </summary>
    public UIButton button_getGift;
    /// <summary>
    /// 控制4个球的状态
    /// </summary>
    public UIItemExGroup itemExGroup;
    /// <summary>
    /// 提示玩家下一个开启哪里？暂时没用
    /// </summary>
    public UILabel showPrompt;
    public UIButton button_close;

    #region 四个光效
    public GameObject glow1;
    public GameObject glow2;
    public GameObject glow3;
    public GameObject glow4;
    private GameObject glowEffect_1;
    private GameObject glowEffect_2;
    private GameObject glowEffect_3;
    private GameObject glowEffect_4;
    #endregion

    //爆炸特效
    private GameObject eneryBallEffect;
    //爆炸后的法阵球
    private GameObject blastEffect;
    //球模型
    private GameObject ballMod;
    //不同速度下随机颜色显示的特效
    private Dictionary<int, GameObject> colorShowEffectDic = new Dictionary<int, GameObject>();
    //所有颜色特效
    private string[] colorEffectName = new string[]{
            "fx_lipin_green",// 0绿色
            "fx_lipin_blue",// 1天蓝色
            "fx_lipin_purple", // 2紫色
            "fx_lipin_yellow",// 3黄色
        };

    /// <summary>
    /// 爆点时间
    /// </summary>
    public float baodianTime = 1f;
    /// <summary>
    /// 法阵&&球&&光开启的时间
    /// </summary>
    public float showTime1 = 0.9f;
    /// <summary>
    /// 获得奖励动画时间
    /// </summary>
    public float showTime2 = 0.6f;

    /// <summary>
    /// 当前神秘任务
    /// </summary>
    private MysteryTemplateConfig nowMystery;

    /// <summary>
    /// Scales the button held in UIButton.curSetState over 0.05s: pressed shrinks it to 90% of
    /// tweenScaleNormal (1,1,1 becomes 0.9,0.9,0.9), and every other state returns it to normal.
    /// With changeImmediate the tween jumps straight to its target and is disabled, so no animation
    /// is seen.
    /// </summary>
    private void PlayBtnAni()
    {
        //播放按钮按下动画，继承NGUI没有Touch事件，所以在游戏中加，按钮必须要有UIButton的脚本
        TweenScale btnTweenScale = null;
        UIButton btn = UIButton.curSetState;
        switch (btn.state)
        {
            case UIButtonColor.State.Pressed:
                btnTweenScale = TweenScale.Begin(btn.gameObject, 0.05f, btn.tweenScaleNormal * 0.9f);
                break;
            case UIButtonColor.State.Hover:
                btnTweenScale = TweenScale.Begin(btn.gameObject, 0.05f, btn.tweenScaleNormal);
                break;
            case UIButtonColor.State.Normal:
                btnTweenScale = TweenScale.Begin(btn.gameObject, 0.05f, btn.tweenScaleNormal);
                break;
            case UIButtonColor.State.Disabled:
                btnTweenScale = TweenScale.Begin(btn.gameObject, 0.05f, btn.tweenScaleNormal);
                break;
        }
        if (btn.changeImmediate && btnTweenScale != null)
        {
            btnTweenScale.value = btnTweenScale.to;
            btnTweenScale.enabled = false;
        }
    }

    /// <summary>
    /// Reuses or adds a TweenScale. When on, it ping-pongs between 0.92 and 1.0 scale every 0.4s;
    /// when off, it snaps to its target and stops, so the ball rests at full size.
    /// </summary>
    private void NormalAni(GameObject aniObj, bool isAni)
    {
        //球本身是一直有的缩放循环动画
        TweenScale tweenScale = aniObj.GetComponent<TweenScale>();
        if (tweenScale == null)
        {
            tweenScale = aniObj.AddComponent<TweenScale>();
        }
        if (isAni)
        {
            tweenScale.enabled = true;
            tweenScale.from = 1f * 0.92f * Vector3.one;
            tweenScale.to = 1f * Vector3.one;
            tweenScale.style = UITweener.Style.PingPong;
            tweenScale.duration = 0.4f;
        }
        else
        {
            tweenScale.value = tweenScale.to;
            tweenScale.enabled = false;
        }
    }

    /// <summary>
    /// The ball handlers are appended with Add, while the get-gift and again handlers use Set,
    /// which replaces any delegates already on those buttons.
    /// </summary>
    void Awake()
    {
        #region 4个小球绑定方法代码均一样
        //球自身缩放动画
        NormalAni(buttonOpen_1.gameObject, true);
        //处理点击事件
        EventDelegate.Add(buttonOpen_1.onClick, delegate()
        {
            // The ball is marked pressed before DealClickState, so the all-pressed check counts
            // this click; after clicks on balls 1, 2 and 3 nothing is sent, and the click on 4
            // sends the request.
            buttonOpen_1.GetComponent<UIItemEx>().SetState((int)UIButtonState.Press, true, true);
            DealClickState();
            NormalAni(buttonOpen_1.gameObject, false);
            PlayAbsorbEnergyEffect(buttonOpen_1.gameObject, 1);
        });
        NormalAni(buttonOpen_2.gameObject, true);
        EventDelegate.Add(buttonOpen_2.onClick, delegate()
        {
            buttonOpen_2.GetComponent<UIItemEx>().SetState((int)UIButtonState.Press, true, true);
            DealClickState();
            NormalAni(buttonOpen_2.gameObject, false);
            PlayAbsorbEnergyEffect(buttonOpen_2.gameObject, 2);
        });
        NormalAni(buttonOpen_3.gameObject, true);
        EventDelegate.Add(buttonOpen_3.onClick, delegate()
        {
            buttonOpen_3.GetComponent<UIItemEx>().SetState((int)UIButtonState.Press, true, true);
            DealClickState();
            NormalAni(buttonOpen_3.gameObject, false);
            PlayAbsorbEnergyEffect(buttonOpen_3.gameObject, 3);
        });
        NormalAni(buttonOpen_4.gameObject, true);
        EventDelegate.Add(buttonOpen_4.onClick, delegate()
        {
            buttonOpen_4.GetComponent<UIItemEx>().SetState((int)UIButtonState.Press, true, true);
            DealClickState();
            NormalAni(buttonOpen_4.gameObject, false);
            PlayAbsorbEnergyEffect(buttonOpen_4.gameObject, 4);
        });
        #endregion
        //关闭按钮
        EventDelegate.Add(button_close.onClick, delegate()
        {
            // Clicks before the result state is reached are ignored, so the panel cannot be closed
            // mid-sequence.
            if (openEx.m_curState == (int)BoxState.GetResult)//代表2个奖励中已经领取了1个奖励
            {
                this.gameObject.SetActive(false);
                ActivityShenMiGift.instance.UpdateCanNumText();
            }
        });
        //领取奖励(神秘币的情况下就有服务器的广播)
        EventDelegate.Set(button_getGift.onClick, GetGiftBroadcast);
        //继续当前活动(根据球的数量决定是必须继续还是可以退出)
        EventDelegate.Set(button_again.onClick, Again);
        //加载模型后加特效
        UIHelper.PlayerEffect(modObj, "mod_lipinqiu", 4000, delegate(GameObject go)
        {
            // The model's root is placed and scaled to match the color effects, which use the same
            // local position.
            go.transform.localPosition = new Vector3(-0.5f, 11f, 0f);
            go.transform.localScale = 40f * Vector3.one;
            Animation animation = go.transform.FindChild("mod").GetComponent<Animation>();
            animation.enabled = true;
            animation.playAutomatically = true;
            AnimationState animationState;
            animationState = animation["daiji01"];
            // Both idle clips sit on layer 0 and loop, while baolie sits on layer 10 and plays
            // once, so a cross-fade to it takes priority over the idle loop.
            animationState.layer = 0;
            animationState.wrapMode = WrapMode.Loop;
            animationState = animation["lie_daiji"];
            animationState.layer = 0;
            animationState.wrapMode = WrapMode.Loop;
            animationState = animation["baolie"];
            animationState.layer = 10;
            animationState.wrapMode = WrapMode.Once;
            animation.Play("daiji01");//开始播放待机动作
            // ballMod stays null until this callback runs; Init checks for that before touching
            // the model.
            ballMod = go;
        });
    }

    /// <summary>
    /// 播放每个球点击后激活的特效
    /// </summary>
    /// <param name="parentGo">父节点</param>
    /// <param name="i">球的第几个</param>
    private void PlayAbsorbEnergyEffect(GameObject parentGo, int i)
    {
        Vector3 vec = Vector3.zero;
        #region 改变动画方向
        // The first click on a ball loads its effect with a ball-specific rotation: ball 1 turns
        // 180° about Y, ball 2 none, ball 3 +90° about Z and ball 4 -90° about Z. Later clicks
        // only reactivate the cached effect. Any other index gets no rotation.
        switch (i)
        {
            case 1:
                if (AbsorbEnergyEffect_1 != null)
                {
                    AbsorbEnergyEffect_1.SetActive(true);
                    return;
                }
                vec = new Vector3(0f, 180f, 0f);
                break;
            case 2:
                if (AbsorbEnergyEffect_2 != null)
                {
                    AbsorbEnergyEffect_2.SetActive(true);
                    return;
                }
                vec = new Vector3(0f, 0f, 0f);
                break;
            case 3:
                if (AbsorbEnergyEffect_3 != null)
                {
                    AbsorbEnergyEffect_3.SetActive(true);
                    return;
                }
                vec = new Vector3(0f, 0f, 90f);
                break;
            case 4:
                if (AbsorbEnergyEffect_4 != null)
                {
                    AbsorbEnergyEffect_4.SetActive(true);
                    return;
                }
                vec = new Vector3(0f, 0f, -90f);
                break;
            default:
                break;
        }
        #endregion
        //吸取能量的特效
        AbsorbEnergyEffectTrans(parentGo, vec, i);
    }

    /// <summary>
    /// 这个方法主要为了特效播放方便，
    /// </summary>
    /// <param name="parentGo"></param>
    /// <param name="vec"></param>
    /// <param name="i">第几个球</param>
    private void AbsorbEnergyEffectTrans(GameObject parentGo, Vector3 vec, int i)
    {
        UIHelper.PlayerEffect(parentGo, "fx_lipin_xiqunengliang", 4050, delegate(GameObject go)
        {
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localEulerAngles = vec;
            // The loaded effect is stored by ball index, which is what lets PlayAbsorbEnergyEffect
            // reuse it; an index outside 1..4 stores nothing.
            switch (i)
            {
                case 1:
                    AbsorbEnergyEffect_1 = go;
                    break;
                case 2:
                    AbsorbEnergyEffect_2 = go;
                    break;
                case 3:
                    AbsorbEnergyEffect_3 = go;
                    break;
                case 4:
                    AbsorbEnergyEffect_4 = go;
                    break;
            }
        });
    }

    /// <summary>
    /// 处理点击之后控制ui部分的状态
    /// </summary>
    private void DealClickState()
    {
        //所有按钮按下后，发送猜中的请求
        if (itemExGroup.IsAllItemState((int)UIButtonState.Press))
        {
            // The Click state on the box and the request are issued together, once per round, when
            // the last ball is pressed.
            openEx.SetState((int)BoxState.Click, true, true);
            MainThread.instance.net.SocketSend(new Packet(34, (byte)ModelID.ShenMiGift, null));
        }
    }

    /// <summary>
    /// 初始化界面操作
    /// </summary>
    public void Init()
    {
        //球初始化
        buttonOpen_1.GetComponent<UIItemEx>().SetState((int)UIButtonState.Normal, true, true);
        NormalAni(buttonOpen_1.gameObject, true);
        buttonOpen_2.GetComponent<UIItemEx>().SetState((int)UIButtonState.Normal, true, true);
        NormalAni(buttonOpen_2.gameObject, true);
        buttonOpen_3.GetComponent<UIItemEx>().SetState((int)UIButtonState.Normal, true, true);
        NormalAni(buttonOpen_3.gameObject, true);
        buttonOpen_4.GetComponent<UIItemEx>().SetState((int)UIButtonState.Normal, true, true);
        NormalAni(buttonOpen_4.gameObject, true);
        //整个控件
        openPanelEx.SetState((int)UIButtonState.Normal, true, true);
        openEx.SetState((int)UIButtonState.Normal, true, true);
        //动画播放默认待机状态
        if (ballMod != null)
        {
            Animation animation = ballMod.transform.FindChild("mod").GetComponent<Animation>();
            // Stop before Play clears a baolie clip left on layer 10, which would otherwise still
            // outrank the idle clip.
            animation.Stop();
            animation.Play("daiji01");
        }
    }

    /// <summary>
    /// 处理每次打开ui界面展示的珠子特效（因为要和表现速度挂钩）
    /// </summary>
    /// <param name="id"></param>
    public void DealQualityEffect(int id)
    {
        //显示抽取到的礼包类型
        openPanelEx.SetState((int)UIButtonState.Press, true, true);
        //找到礼包投放规则
        MysteryTemplateConfig blueMyst = MysteryTemplateConfigLoad.Get(id);
        // Kept so GetGiftBroadcast can later read the broadcast flag and reward id of the same
        // template.
        nowMystery = blueMyst;
        if (colorShowEffectDic.ContainsKey(nowMystery.colorId))
        {
            colorShowEffectDic[nowMystery.colorId].SetActive(true);
        }
        else
        {
            // For example, colorId 3 loads colorEffectName[2]. The callback adds the effect to the
            // dictionary, so the next open with the same color takes the reuse branch.
            UIHelper.PlayerEffect(openEx.gameObject, colorEffectName[nowMystery.colorId - 1], 4070, delegate(GameObject go)
            {
                go.transform.localPosition = new Vector3(-0.5f, 11f, 0f);
                go.transform.localScale = Vector3.one;
                colorShowEffectDic.Add(nowMystery.colorId, go);
            });
        }

        //播放动画
        Animation animation = ballMod.transform.FindChild("mod").GetComponent<Animation>();
        animation.CrossFade("lie_daiji");

        //出现4个光效
        UIHelper.PlayerEffect(glow1, "fx_lipin_fuwen_glow01", 4070, delegate(GameObject go)
        {
            go.transform.localPosition = new Vector3(0f, 0.8f, 0);
            go.transform.localScale = Vector3.one;
            go.transform.localEulerAngles = Vector3.zero;
            glowEffect_1 = go;
        });
        UIHelper.PlayerEffect(glow2, "fx_lipin_fuwen_glow01", 4070, delegate(GameObject go)
        {
            go.transform.localPosition = new Vector3(0.8f, 0f, 0);
            go.transform.localScale = Vector3.one;
            go.transform.localEulerAngles = new Vector3(0, 0, 0);
            glowEffect_2 = go;
        });
        UIHelper.PlayerEffect(glow3, "fx_lipin_fuwen_glow02", 4070, delegate(GameObject go)
        {
            go.transform.localPosition = new Vector3(13f, -16f, 0);
            go.transform.localScale = Vector3.one;
            go.transform.localEulerAngles = new Vector3(0, 0, 0);
            glowEffect_3 = go;
        });
        UIHelper.PlayerEffect(glow4, "fx_lipin_fuwen_glow02", 4070, delegate(GameObject go)
        {
            go.transform.localPosition = new Vector3(12f, -15f, 0);
            go.transform.localScale = Vector3.one;
            go.transform.localEulerAngles = new Vector3(0, 0, 0);
            glowEffect_4 = go;
        });

    }

    /// <summary>
    /// 打开礼包处理
    /// </summary>
    private void GetGiftBroadcast()
    {
        //这个地方处理屏幕广播，将玩家的名字广播全服
        if (nowMystery.isBroadcast)
        {
            // The server broadcast request is sent only when the current template's isBroadcast
            // flag is set.
            MainThread.instance.net.SocketSend(new Packet(35, (byte)ModelID.ShenMiGift, null));
        }
        //是谁抽到了什么
        RewardData.ItemData item = RewardData.GetRewardAutoFillByID(nowMystery.rewardId).itemsList[0];
        giftItemIcon.Init(item.itemId, item.itemCnt, false, false, ItemTipsType.ItemSmallTips);

        //根据球飞出的状态处理
        openEx.SetState((int)BoxState.GetGift, true, true);
        GetItem(item);
    }

    /// <summary>
    /// 播放汇聚能量的特效
    /// </summary>
    /// <param name="itemData"></param>
    private void GetItem(RewardData.ItemData itemData)
    {
        // On the first gift, the energy-ball effect is loaded and the coroutine starts inside its
        // callback, once the effect exists. Later gifts reactivate it and start the coroutine at
        // once. Both paths hide every cached color effect.
        if (eneryBallEffect != null)
        {
            eneryBallEffect.SetActive(true);
            StartCoroutine(GetItemTor1(itemData));
            foreach (GameObject colorEffect in colorShowEffectDic.Values)
            {
                colorEffect.SetActive(false);
            }
        }
        else
        {
            UIHelper.PlayerEffect(openEx.gameObject, "fx_lipin_nengliang_qiu", 4080, delegate(GameObject go)
            {
                //调整特效到结束的状态
                foreach (GameObject colorEffect in colorShowEffectDic.Values)
                {
                    colorEffect.SetActive(false);
                }
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                eneryBallEffect = go;
                StartCoroutine(GetItemTor1(itemData));
            });
        }
    }

    /// <summary>
    /// 收集能量的时间需要持续，结合动画，完成表现
    /// </summary>
    /// <param name="itemData"></param>
    /// <returns></returns>
    System.Collections.IEnumerator GetItemTor1(RewardData.ItemData itemData)
    {
        // The blast and the baolie animation begin baodianTime after the energy ball appears (1s
        // by default).
        yield return new WaitForSeconds(baodianTime);
        if (blastEffect != null)
        {
            blastEffect.SetActive(true);
            StartCoroutine(GetItemTor2(itemData));
            //动画播放
            Animation animation = ballMod.transform.FindChild("mod").GetComponent<Animation>();
            animation.CrossFade("baolie");
        }
        else
        {
            UIHelper.PlayerEffect(openEx.gameObject, "fx_lipin_baodian", 4080, delegate(GameObject go)
            {
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                blastEffect = go;
                StartCoroutine(GetItemTor2(itemData));
                //动画播放
                Animation animation = ballMod.transform.FindChild("mod").GetComponent<Animation>();
                animation.CrossFade("baolie");
            });
        }
    }

    /// <summary>
    /// From the blast, the energy ball hides after showTime1 and everything else after showTime2
    /// more. With the defaults, that is 1 + 0.9 + 0.6 = 2.5s after GetItemTor1 starts. All four
    /// absorb effects and all four glows must already exist here.
    /// </summary>
    System.Collections.IEnumerator GetItemTor2(RewardData.ItemData itemData)
    {
        yield return new WaitForSeconds(showTime1);
        eneryBallEffect.SetActive(false);
        yield return new WaitForSeconds(showTime2);
        blastEffect.SetActive(false);
        AbsorbEnergyEffect_1.SetActive(false);
        AbsorbEnergyEffect_2.SetActive(false);
        AbsorbEnergyEffect_3.SetActive(false);
        AbsorbEnergyEffect_4.SetActive(false);
        glowEffect_1.SetActive(false);
        glowEffect_2.SetActive(false);
        glowEffect_3.SetActive(false);
        glowEffect_4.SetActive(false);

        openPanelEx.SetState((int)BoxState.GetGift, true, true);
        openEx.SetState((int)BoxState.GetResult, true, true);//表现完成，这就看到动画了
        // Appends rather than replaces, so each round adds one more item name to the label.
        nextDes.text += MainThread.instance.itemManager.GetItemName(itemData.itemId, false);

        // For example, with canGetNum at 2 it drops to 1 and the again button stays normal, so
        // Again restarts. At 1 it drops to 0, the button turns pressed, and Again closes the
        // panel.
        ActivityShenMiGift.canGetNum--;//领取一个
        if (ActivityShenMiGift.canGetNum > 0)//如果还可以领取
        {
            button_againEx.SetState((int)UIButtonState.Normal, true, true);//开启继续领取的ui
        }
        else
        {
            button_againEx.SetState((int)UIButtonState.Press, true, true);
        }
        shenMiGift.SetRedFlagState();//刷新小红点
    }

    /// <summary>
    /// 再来一次（根据珠子的数量来控制是否继续）
    /// </summary>
    private void Again()
    {
        // Reads the state set at the end of GetItemTor2. In both branches the remaining-count text
        // is refreshed afterward.
        if (button_againEx.m_curState == (int)UIButtonState.Normal)
        {
            Init();
        }
        else
        {
            this.gameObject.SetActive(false);
        }
        ActivityShenMiGift.instance.UpdateCanNumText();
    }
}
