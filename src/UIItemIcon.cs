/*
 * Sets up one item icon widget from an item id or an Equip: count label, quality frame, item
 * picture, fragment tag, name, description, layer depths, and the click handler that opens item
 * tips. The four Init overloads differ only in how the count is given and whether an Equip is
 * attached. Each one decides the count label, sets the forward tag from the equip or clears it,
 * then hands off to InitData for the shared visual and click setup. Click behaviour can be
 * replaced through onClickFunc or onClickFuncIndex, which the handler checks at click time.
 */
using UnityEngine;

public class UIItemIcon : MonoBehaviour
{
    public UISprite itemIcon;
    public UIClipSprite itemImage;
    public UISprite itemNumBk;
    public UILabel itemNum;
    public UISprite suipianTag;
    public UILabel itemName;
    public UILabel describe;
    public UIButton btnTip;
    public UISprite di;

    [HideInInspector]
    public ItemTipsType itemTipsType;//点击后出现的物品详情窗口的类型
    public UIEquipQualityEffect effectEx;
    public UIEquipForwardIconTag forwardIconTag;
    public string layerName;//仅供物品详细界面在加载NGUI3D特效时传递string层次参数用
    public System.Action onClickFunc;//供点击装备后的详细物品窗口创建自定义功能（如创建完全装备详细窗口）
    public System.Action onClickOtherFunc;//供容量不足物品点击，返回原界面操作
    /// <summary>
    /// Used only when onClickFunc is null. It receives index, so one handler can serve a whole row
    /// of icons.
    /// </summary>
    public System.Action<int> onClickFuncIndex;
    public int index;

    public void Init(string itemId, string numText, bool isSmall = false, ItemTipsType itemTipsType = ItemTipsType.ItemSmallTips, bool isOneDeal = false)
    {
        this.itemTipsType = itemTipsType;
        if (itemNum != null)
        {
            // The label shows when text is given or isSmall is set. A text of exactly "1" is
            // hidden unless isOneDeal is true, so by default "5" shows and "1" hides.
            if (numText != string.Empty || isSmall)
            {
                itemNum.gameObject.SetActive(true);
                if (numText != "1")
                {
                    itemNum.text = numText;
                }
                else
                {
                    if (isOneDeal)
                    {
                        itemNum.text = numText;
                    }
                    else
                    {
                        itemNum.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                itemNum.gameObject.SetActive(false);
            }
        }
        if (forwardIconTag != null)
        {
            forwardIconTag.Init(null);
        }
        InitData(itemId, isSmall);
    }
    public void Init(Equip equip, string numText, bool isSmall = false, ItemTipsType itemTipsType = ItemTipsType.ItemSmallTips)
    {
        this.itemTipsType = itemTipsType;
        if (itemNum != null)
        {
            if (numText != string.Empty || isSmall)
            {
                itemNum.gameObject.SetActive(true);
                // Unlike the string-id overload, a text of "1" is always hidden here.
                if (numText != "1")
                {
                    itemNum.text = numText;
                }
                else
                {
                    itemNum.gameObject.SetActive(false);
                }
            }
            else
            {
                itemNum.gameObject.SetActive(false);
            }
        }
        if (forwardIconTag != null)
        {
            forwardIconTag.Init(equip.forwardData);
        }
        InitData(equip.itemid, isSmall, equip);
    }

    public void Init(string itemId, int num = 0, bool isAppearOne = false, bool isSmall = false, ItemTipsType itemTipsType = ItemTipsType.ItemSmallTips)
    {
        this.itemTipsType = itemTipsType;
        if (itemNum != null)
        {
            // Counts other than 0 and 1 always show. A count of 1 shows only with isAppearOne, and
            // isSmall shows any count, including 0. For example, num 1 with both flags false hides
            // the label.
            if (num != 0 && num != 1)
            {
                itemNum.gameObject.SetActive(true);
                itemNum.text = num.ToString();
            }
            else
            {
                if (num == 1 && isAppearOne || isSmall)
                {
                    itemNum.gameObject.SetActive(true);
                    itemNum.text = num.ToString();
                }
                else
                {
                    if (isSmall == true)
                    {
                        itemNum.gameObject.SetActive(true);
                        itemNum.text = num.ToString();
                    }

                    itemNum.gameObject.SetActive(false);

                }
            }
        }

        // Ids beginning with ui_test keep the count label settings but skip the forward tag and
        // all of InitData's visuals and click setup.
        if (itemId.StartsWith("ui_test"))
            return;

        if (forwardIconTag != null)
        {
            forwardIconTag.Init(null);
        }
        InitData(itemId, isSmall);
    }

    public void Init(Equip equip, int num = 0, bool isAppearOne = false, bool isSmall = false, ItemTipsType itemTipsType = ItemTipsType.ItemSmallTips)
    {
        this.itemTipsType = itemTipsType;
        if (itemNum != null)
        {
            if (num != 0 && num != 1)
            {
                itemNum.gameObject.SetActive(true);
                itemNum.text = num.ToString();
            }
            else
            {
                if (num == 1 && isAppearOne || isSmall)
                {
                    itemNum.gameObject.SetActive(true);
                    itemNum.text = num.ToString();
                }
                else
                {
                    if (isSmall == true)
                    {
                        itemNum.gameObject.SetActive(true);
                        itemNum.text = num.ToString();
                    }

                    itemNum.gameObject.SetActive(false);
                }
            }
        }

        string itemId = equip.itemid;
        if (itemId.StartsWith("ui_test"))
            return;


        if (forwardIconTag != null)
        {
            forwardIconTag.Init(equip.forwardData);
        }
        InitData(itemId, isSmall, equip);
    }

    private void InitData(string itemId, bool isSmall = false, Equip equip = null)
    {
        // The frame sprite comes from the item's quality, and no frame is set when the lookup
        // returns an empty string.
        string tempStr = ItemQualityLoad.GetPropsframeByItemId(itemId);
        if (!string.IsNullOrEmpty(tempStr))
        {
            if (itemIcon != null)
            {
                itemIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                // The quality effect is applied in the callback, after the frame sprite has been
                // set.
                UIHelper.SetItemIcon(itemIcon, tempStr, fun: delegate ()
                {
                    if (this.effectEx != null)
                    {
                        this.effectEx.SetEffect(itemId, this.itemIcon);
                    }
                });
            }
        }

        if (itemImage != null)
        {
            itemImage.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            UIHelper.AutoSetItemIconByID(itemImage, itemId, isSmall);
        }

        ItemPrototype itemPrototype = ItemPrototypeLoad.GetItemPrototype(itemId);

        if (suipianTag != null)
        {
            // When a tag sprite is present and no prototype is found, the method returns here, so
            // depths, name, description and the click handler stay as they were.
            if (itemPrototype == null)
            {
                return;
            }

            if (itemPrototype != null)
            {
                // Item types 21, 7 and 29 show the tag; all other types hide it.
                if (itemPrototype.type == 21 || itemPrototype.type == 7 || itemPrototype.type == 29)
                {
                    suipianTag.gameObject.SetActive(true);
                }
                else
                {
                    suipianTag.gameObject.SetActive(false);
                }
            }
        }
        if (itemPrototype != null)
        {
            // Types 21 and 22 start from the picture's native size and scale it by the average of
            // the width and height ratios times 1.34. For example, a 100x100 frame and a 50x50
            // native picture give a scaler of 2, producing a 134x134 picture drawn above the
            // frame.
            if (itemPrototype.type == 21 || itemPrototype.type == 22)
            {
                if (itemIcon != null && itemImage != null)
                {
                    itemImage.MakePixelPerfect();

                    float scaler = ((float)itemIcon.width / itemImage.width + (float)itemIcon.height / itemImage.height) / 2f;

                    float myCer = 0;
                    myCer = 1.34f;
                    itemImage.width = (int)(itemImage.width * scaler * myCer);
                    itemImage.height = (int)(itemImage.height * scaler * myCer);
                    itemImage.transform.localPosition = new Vector3(0, 0, 0);
                    itemImage.depth = itemIcon.depth + 1;
                    if (suipianTag != null)
                    {
                        suipianTag.depth = itemImage.depth + 1;
                    }
                }
            }
            else
            {
                if (itemIcon != null && itemImage != null)
                {
                    // Other types use a fixed 40/43 of the frame size, so an 86-pixel frame gives
                    // an 80-pixel picture.
                    float scaler = 40f / 43f;
                    itemImage.width = (int)(itemIcon.width * scaler);
                    itemImage.height = (int)(itemIcon.height * scaler);
                    itemImage.transform.localPosition = new Vector3(0f, 0f, 0f);
                    itemImage.transform.localScale = Vector3.one;

                    ItemQuality quality = ItemQualityLoad.Get(ItemPrototypeLoad.GetItemPrototype(itemId).quality);
                    // Only quality id 20 draws the picture above the frame; other qualities put it
                    // just below.
                    if (quality.qualityid == 20)
                    {
                        itemImage.depth = itemIcon.depth + 1;
                    }
                    else
                    {
                        itemImage.depth = itemIcon.depth - 1;
                    }
                    if (suipianTag != null)
                    {
                        suipianTag.depth = itemIcon.depth + 1;
                    }
                }
            }
        }

        if (itemNum != null)
        {
            // The count sits above the picture, with its background, when present, placed between
            // them.
            if (itemNumBk == null)
            {
                itemNum.depth = itemImage.depth + 1;
            }
            else
            {
                itemNumBk.depth = itemImage.depth + 1;
                itemNum.depth = itemNumBk.depth + 1;
            }
        }
        else
        {
            if (itemNumBk != null)
            {
                itemNumBk.gameObject.SetActive(false);
            }
        }

        if (di != null)
        {
            // Item type 24 hides the backing sprite; other types place it two layers under the
            // picture.
            if (ItemTypeLoad.Get(itemId).id == 24)
            {
                di.gameObject.SetActive(false);
            }
            else
            {
                di.gameObject.SetActive(true);
                di.depth = itemImage.depth - 2;
            }
        }

        if (itemName != null)
        {
            itemName.text = MainThread.instance.itemManager.GetItemName(itemId);
        }

        if (describe != null)
        {
            ItemPrototype prototype = AllConfigLoad.instance.itemManager.GetItemPrototype(itemId);
            if (prototype != null)
            {
                describe.text = prototype.describe;
            }
            else
            {
                describe.text = string.Empty;
            }
        }

        if (btnTip != null)
        {
            // EventDelegate.Set replaces any earlier handler, so calling Init again does not stack
            // handlers, and the closure uses this call's itemId and equip.
            EventDelegate.Set(btnTip.onClick, delegate ()
            {
                if (!this.gameObject.activeSelf)
                {
                    return;
                }

                // Custom click actions take priority in this order: onClickFunc, then
                // onClickFuncIndex. Either one skips the sound and the default tips.
                if (this.onClickFunc != null)
                {
                    this.onClickFunc();
                    return;
                }

                if (this.onClickFuncIndex != null)
                {
                    this.onClickFuncIndex(this.index);
                    return;
                }

                SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
                // Type 24 always opens rune tips and ignores itemTipsType. Otherwise an attached
                // equip opens equip tips, and any other item opens tips of itemTipsType.
                if (ItemTypeLoad.Get(itemId).id == 24)
                {
                    if (string.IsNullOrEmpty(this.layerName))
                    {
                        UIItemTipsManager.GetTips(itemId, ItemTipsType.RuneItemTips);
                    }
                    else
                    {
                        ItemTipsData data = new ItemTipsData(itemId, this.layerName);
                        UIItemTipsManager.GetTips(data, ItemTipsType.RuneItemTips);
                    }
                }
                else if (equip != null)
                {
                    string tempLayerName = string.Empty;
                    if (!string.IsNullOrEmpty(layerName))
                    {
                        tempLayerName = this.layerName;
                    }
                    else
                    {
                        // Equip tips need a layer name, so NGUI is used when none was given.
                        tempLayerName = "NGUI";
                    }

                    ItemTipsData data = new ItemTipsData(equip, tempLayerName, ItemTipsData.GetTipsType.Equip);
                    UIItemTipsManager.GetTips(data, itemTipsType);
                }
                else
                {
                    if (string.IsNullOrEmpty(this.layerName))
                    {
                        UIItemTipsManager.GetTips(itemId, itemTipsType);
                    }
                    else
                    {
                        ItemTipsData data = new ItemTipsData(itemId, this.layerName);
                        UIItemTipsManager.GetTips(data, itemTipsType);
                    }
                }

                if (onClickOtherFunc != null)
                {
                    // Cleared after running, so this action fires on one click only.
                    onClickOtherFunc();
                    onClickOtherFunc = null;
                }

            });
        }
    }
}
