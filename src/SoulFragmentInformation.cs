/*
 * Pop-up for one soul's fragments. It shows how many fragments the bag holds, how many a compose
 * needs, and either a compose button or an information button. Compose sends a request packet and
 * re-inits the panel. The agent's compose reply then plays an effect and refreshes the counts. On
 * close, the owner's callback runs only if a compose was sent since the last init. SoulIllustrated
 * uses this to refresh its list.
 */
using UnityEngine;

public class SoulFragmentInformation : MonoBehaviour
{
    public delegate void CloseCallBack(); 

    public UIItemIcon m_item;
    public UILabel m_lblItemNumber;
    public UILabel m_lblComposeNumber;
    public UIButton m_btnCompose;
    public UIButton m_btnInformation;
    public UIButton m_btnClose;

    private string soulID;
    private int composeItemNum;
    private int itemNum;
    /// <summary>
    /// Guards the button wiring so it is done once, even though init runs on every open and after
    /// every compose.
    /// </summary>
    private bool hasInit = false;
    private CloseCallBack callBack;
    /// <summary>
    /// Set only by onClickCompose and cleared by init. It records whether closing should notify the
    /// owner.
    /// </summary>
    private bool needCallBack = false;

    public void init(string soulId)
    {
        if (!hasInit)
        {
            EventDelegate.Set(m_btnCompose.onClick, onClickCompose);
            EventDelegate.Set(m_btnInformation.onClick, onClickInformation);
            EventDelegate.Set(m_btnClose.onClick, onClickClose);
            hasInit = true;
        }
        // Reset on each open so that merely viewing and closing does not trigger the owner's
        // refresh.
        needCallBack = false;
        soulID = soulId;
        updatePanel();
        // Takes over the agent's single compose slot. Whichever panel called init last receives
        // compose replies.
        NGUIManager.instance.soulAgent.setReceiveComposeSoulCallBack(onReceiveComposeSoul);

    }

    private void updatePanel()
    {
        ConfigSoul.SoulOdd soulOdd = ConfigSoul.instance.getSoulOdd(soulID);
        string soulName = MainThread.instance.itemManager.GetItemName(soulID);
        composeItemNum = soulOdd.composeItemNum;
        itemNum = 0;
        // The count is read from the fragment item (composeItemId), not from the soul itself.
        SummonerBag.BagInfo item = GameData.instance.summoner.bag.GetBagInfo(soulOdd.composeItemId);
        if (item != null)
        {
            itemNum = (int)item.count;
        }
        m_lblItemNumber.text = StrUtil.GetStr("[aeaeae]现有：[dec38f]{0}件", itemNum);
        m_lblComposeNumber.text = StrUtil.GetStr("收集{0}个可以合成{1}", composeItemNum, soulName);
        m_item.Init(soulOdd.composeItemId, 0, false, false, ItemTipsType.ItemSmallTips);
        // With 7 fragments and a requirement of 10, only the information button shows. At 10 or
        // more, only compose shows.
        if (itemNum < composeItemNum)
        {
            m_btnInformation.gameObject.SetActive(true);
            m_btnCompose.gameObject.SetActive(false);
        }
        else
        {
            m_btnInformation.gameObject.SetActive(false);
            m_btnCompose.gameObject.SetActive(true);
        }
    }

    private void onReceiveComposeSoul()
    {
        UIPanelHintEffect.HintType type = new UIPanelHintEffect.HintType()
        {
            effectPanel = null,
            effectType = UIPanelHintEffect.EffectType.ComposeSoul,
            itemIDAndCount = new System.Collections.Generic.Dictionary<string, int>() { { soulID, 1 } },
            onCloseCallback = null
        };
        // One of soulID is shown as gained, then the counts are re-read from the bag.
        UIPanelBase.Show<UIPanelHintEffect>(type, false);
        updatePanel();
    }

    #region 合并与跳转
    private void onClickCompose()
    {
        // Same test as the button switch, repeated with the counts cached by the last updatePanel.
        if (itemNum < composeItemNum)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("没有该斗魂，无法合成"));
            return;
        }
        JSONObject composeMES = new JSONObject();
        composeMES.put("soulId", soulID);
        // The soul id goes in a JSON body under "soulId", with the number pair the agent's compose
        // handler is registered under.
        Packet composeAssign = new Packet(5, (byte)43, composeMES);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(composeAssign);
        }
        // Re-init rebinds the compose callback and refreshes the panel. The flag must be set after
        // it, because init clears needCallBack.
        init(soulID);
        needCallBack = true;
    }

    private void onClickInformation()
    {
        ConfigSoul.SoulOdd soulOdd = ConfigSoul.instance.getSoulOdd(soulID);
        // Opens the large tips for the fragment item, then closes this pop-up.
        UIItemTipsManager.GetTips(soulOdd.composeItemId, ItemTipsType.ItemBigTips);
        onClickClose();
    }

    #endregion

    //关闭界面
    private void onClickClose()
    {
        // The panel is hidden before the owner's callback runs.
        gameObject.SetActive(false);
        if (needCallBack && callBack != null)
        {
            callBack();
        }
    }

    public void setCallBack(CloseCallBack cb)
    {
        callBack = cb;
    }
}
