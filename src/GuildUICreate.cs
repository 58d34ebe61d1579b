/*
 * A panel for founding a guild. It shows the configured diamond cost and, on click, checks funds
 * and the trimmed name before sending the creation request. The checks run in order: currency
 * amount, non-empty name, length against the configured nameLimit, allowed characters, then
 * shielded words. The first failure shows a hint and stops.
 */
using UnityEngine;

public class GuildUICreate : UIPanelBase
{
    public UIButton m_btnCreate;
    public UILabel m_lblDiamondCost;


    public UILabel m_lblName;
    public UIInput m_input;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;

        EventDelegate.Set(m_btnCreate.onClick, onClickCreateGuild);
        shouldHideMainCam = false;
    }

    public override void UpdatePanel(object parms = null)
    {
        m_input.value = string.Empty;
        m_lblDiamondCost.text = ConfigGameGuild.instance.createGuildDiamondCost + string.Empty; ;
        
    }

    protected override void OnDispose()
    {

    }

    enum CreateType
    {
        Coin = 1,
        Diamond = 2,
    }

    protected void onClickCreateGuild()
    {
        // Reads the currency with id 1 and compares it against the configured creation cost.
        int moneyNum = GameData.instance.summoner.money.GetById(1);
        if (moneyNum < ConfigGameGuild.instance.createGuildDiamondCost)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("钻石数量不足"));
            return;
        }

        // Trimmed first, so a name of only spaces counts as empty and surrounding spaces don't
        // count toward the length limit.
        string unionName = m_input.value.Trim();

        if (string.IsNullOrEmpty(unionName))
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("公会名不能为空！"));
            return;
        }
        if (unionName.Length > ConfigGameGuild.instance.nameLimit)
        {
            string msg = StrUtil.GetStr("公会名字不能多于6个字"); 
            MainThread.instance.nguiManager.hintPanel.ShowHint(msg);
            return;
        }

        if (!StringUtils.CheckNameStringMatch(unionName))
        {
            ClientCodeMessage.DefaultHint("Faction_03");
            return;
        }

        if (UIShieldFontConfig.CanTextBeShield(unionName, ShiledFontType.NickName))
        {
            ClientCodeMessage.DefaultHint("Faction_01");
            return;
        }

        JSONObject jsObj = new JSONObject();
        jsObj.put("name", unionName);
        // Content and icon are sent as fixed defaults, with an empty string and 0.
        jsObj.put("content", string.Empty);
        jsObj.put("iconId", 0);
        // The literal 2 equals the value of CreateType.Diamond.
        jsObj.put("type", 2);
        Packet packet = new Packet(1, 41, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }


    public override void ClosePanel()
    {
        base.ClosePanel();
    }
}
