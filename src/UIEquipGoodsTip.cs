/*
 * Fills a small goods tip for one item id: the quality frame, the icon, a colour-prefixed name,
 * one label row per stat tip and at most one buff line. Stat rows come from a pool whose entry 0
 * is the scene's normalAttri label, added in Awake, so Awake must run before Init. Each Init hides
 * every pooled row, then reuses or clones rows in tip order, so the pool grows to the largest tip
 * count seen and never shrinks. Clicking the shade deactivates the whole tip object.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipGoodsTip : MonoBehaviour {
    public UISprite itemIcon;
    public UIClipSprite itemImage;
    public UILabel name;
    public UILabel normalAttri;
    public UILabel specialAttri;
    public UIButton shade;
    public float normalVertical_y;
    public float normalToSpecial_y;

    /// <summary>
    /// Pool of stat rows. Index 0 is the template; clones are appended in Init and later hidden,
    /// not destroyed.
    /// </summary>
    private List<UILabel> normalAtriList = new List<UILabel>();
    public void Init(string itemId) {
        // An empty frame name leaves the icon sprite as it was.
        string framedById = ItemQualityLoad.GetPropsframeByItemId(itemId);
        if (framedById != string.Empty) {
            UIHelper.SetUISpriteTexture(this.itemIcon, framedById, false, null);
        }
        UIHelper.AutoSetItemIconByID(this.itemImage, itemId, false, false);
        this.name.text = ItemQualityLoad.GetColorDataByItemId(itemId) + MainThread.instance.itemManager.GetItemName(itemId, false);
        ItemPrototype itemPrototype = ItemPrototypeLoad.GetItemPrototype(itemId);
        // The tip is built from the prototype alone, so no owned copy's level or awakening affects
        // the stats shown.
        var equip = new EquipTip(itemPrototype, 1, 0, new Dictionary<int, AwakenData>(), -1, 0);
        for (int j = 0; j < this.normalAtriList.Count; j++) {
            if (this.normalAtriList[j].gameObject.activeSelf) {
                this.normalAtriList[j].gameObject.SetActive(false);
            }
        }
        int i = 0;
        foreach (AttributeTip.Tip tip in equip.tips) {
            var color = string.Empty;
            // NGUI colour tags: tips for which EquipIsColor is true are green, all others white.
            if (tip.EquipIsColor()) {
                color = "[5BBD2B]";
            } else {
                color = "[ffffff]";
            }
            // A reused row keeps the position it got when it was first cloned, which is the same
            // slot index, so it is not moved again.
            if (i < this.normalAtriList.Count) {
                this.normalAtriList[i].GetComponent<UILabel>().text = color + tip.uitext + ": +" + tip.uiValue;
                if (!this.normalAtriList[i].gameObject.activeSelf) {
                    this.normalAtriList[i].gameObject.SetActive(true);
                }
            } else {
                GameObject attributeGo = UnityEngine.Object.Instantiate(this.normalAttri.gameObject) as GameObject;
                attributeGo.transform.parent = this.normalAttri.transform.parent;
                attributeGo.transform.localScale = Vector3.one;
                attributeGo.transform.localPosition = this.normalAttri.transform.localPosition;
                attributeGo.transform.GetComponent<UILabel>().text = color + tip.uitext + ": +" + tip.uiValue;
                // Clone i sits i * normalVertical_y below the template, e.g. i = 2 with a spacing
                // of 30 is 60 units lower.
                attributeGo.transform.localPosition = new Vector3(attributeGo.transform.localPosition.x, this.normalAttri.transform.localPosition.y - (float)(i * this.normalVertical_y), attributeGo.transform.localPosition.z);
                this.normalAtriList.Add(attributeGo.GetComponent<UILabel>());
                if (!attributeGo.activeSelf) {
                    attributeGo.SetActive(true);
                }
            }
            i++;
        }
        // Only the first buff tip is shown, placed normalToSpecial_y below the last row in the
        // pool.
        if (equip.buffTips.Count > 0) {
            if (!this.specialAttri.gameObject.activeSelf) {
                this.specialAttri.gameObject.SetActive(true);
            }
            this.specialAttri.text = equip.buffTips[0];
            this.specialAttri.transform.localPosition = new Vector3(this.specialAttri.transform.localPosition.x, this.normalAtriList[this.normalAtriList.Count - 1].transform.localPosition.y - this.normalToSpecial_y, this.specialAttri.transform.localPosition.z);
        } else if (this.specialAttri.gameObject.activeSelf) {
            this.specialAttri.gameObject.SetActive(false);
        }
        // EventDelegate.Set replaces any earlier handler, so calling Init again does not stack
        // close callbacks.
        EventDelegate.Set(this.shade.onClick, new EventDelegate.Callback(this.ClosePanel));
    }
    private void ClosePanel() {
        base.gameObject.SetActive(false);
    }
    private void Awake() {
        this.normalAtriList.Add(this.normalAttri);
    }
}
