/*
 * Renders one shop entry from a QiyuItem and reports clicks. Init attaches the click listener.
 * UpdateItem stores the item and callback, then fills the name, frame, icon, count and a price
 * coloured by whether the player can afford it. SetSell and SetTimeout show the cover object with
 * a status text and disable the button, and UpdateItem hides the cover again.
 */
using UnityEngine;

public class UIQiyuShopItem : MonoBehaviour
{
    public UILabel name;
    public UISprite frame;
    public UIClipSprite icon;
    public UILabel num;
    public UISprite spendType;
    public UILabel spend;
    public GameObject zhezhao;
    public UILabel tip;
    public UIButton btn;

    public QiyuItem item;

    public delegate void Callback(UIQiyuShopItem a);
    Callback callback;

    public void Init()
    {
        EventDelegate.Add(btn.onClick, ClickItem);
    }

    public void UpdateItem(QiyuItem i, Callback call)
    {
        item = i;
        callback = call;
        ItemPrototype proto = ItemPrototypeLoad.GetItemPrototype(item.cfg.itemId);
        // Without a prototype the button is disabled, and the rest of the entry keeps whatever it
        // showed before.
        if(proto == null)
        {
            Debuger.LogError("UIQiyuShopItem error.cannot find itemPrototype.id=" + item.cfg.itemId);
            btn.isEnabled = false;
            return;
        }

        name.text = proto.name;
        string buffer = ItemQualityLoad.GetPropsframeByItemId(item.cfg.itemId);
        if(buffer != string.Empty)
        {
            UIHelper.SetUISpriteTexture(frame, buffer, false);
        }
        UIHelper.AutoSetItemIconByID(icon, item.cfg.itemId);

        if(item.cfg.count == 1)
        {
            num.text = string.Empty;
        }
        else
        {
            num.text = item.cfg.count.ToString();
        }

        Money price = MainThread.instance.itemManager.GetPrice(item.cfg.price);
        int costVal = 0;
        int myVal = 0;
        // The price uses currency id 1 when that amount is non-zero, otherwise id 0. It is
        // compared with the player's balance of that same id, and only that one currency is shown.
        if(price.GetById(1) != 0)
        {
            costVal = price.GetById(1);
            myVal = GameData.instance.summoner.money.GetById(1);
            UIHelper.SetItemIcon(spendType, "ui_icon_tb_30003", false);
        }
        else
        {
            costVal = price.GetById(0);
            myVal = GameData.instance.summoner.money.GetById(0);
            UIHelper.SetItemIcon(spendType, "ui_icon_tb_30001", false);
        }

        // Affordable prices get a blue NGUI colour tag and others get red. A balance exactly equal
        // to the cost counts as affordable.
        if(costVal <= myVal)
        {
            spend.text = "[66ceff]" + costVal;
        }
        else
        {
            spend.text = "[ff0000]" + costVal;
        }

        zhezhao.SetActive(false);
        btn.isEnabled = true;
    }

    public void SetSell()
    {
        zhezhao.SetActive(true);
        tip.text = StrUtil.GetStr("售罄");
        btn.isEnabled = false;
    }

    public void SetTimeout()
    {
        zhezhao.SetActive(true);
        tip.text = StrUtil.GetStr("超时");
        btn.isEnabled = false;
    }

    void ClickItem()
    {
        callback(this);
    }
}
