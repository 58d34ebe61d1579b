/*
 * Popup that lists the items of one reward in a centred row. UpdatePanel accepts either a reward
 * id string or a two-element array of id and title. It turns the reward's items, and each exp,
 * gold, bounty and stone value whose type is not NONE, into "itemId|count" strings and passes them
 * to Init. Init reuses the template entry and earlier clones, creates clones for extra items and
 * hides the leftovers. Awake puts the template into the pool first, so the first item always
 * reuses it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMissionDailyRewardView:UIPanelBase {
    public UIButton shade;
    public UIRewardTipOneData rewardOneData;    
    public Vector3 firstPosition;
    public UILabel titleName;

    public float firstVertival_x;
    public float vertical_x;

    /// <summary>
    /// Pool of row entries: index 0 is the template added in Awake, and later entries are clones
    /// kept between calls.
    /// </summary>
    private List<UIRewardTipOneData> rewardOneDataList = new List<UIRewardTipOneData>();

    protected override void InitImp(MainThread thread, object parms) {
        isLayerOne = false;
        mainThread = thread;
        EventDelegate.Set(this.shade.onClick, ClosePanel);
    }

    public override void UpdatePanel(object parms) {
        // With a plain string the title label keeps its old text; with a string[] index 0 is the
        // reward id and index 1 the title.
        string[] parmsOrg = new string[2];
        string rewardId = string.Empty;
        if (parms is string) {
            rewardId = (string)parms;
        } else if(parms is string[]) {
            parmsOrg = (string[])parms;
        }

        RewardData.Reward rewardInfo = null;

        if (rewardId != string.Empty) {
            rewardInfo = RewardData.GetRewardByID(rewardId);
        } else {
            this.titleName.text = parmsOrg[1];
            rewardId = parmsOrg[0];
            rewardInfo = RewardData.GetRewardByID(rewardId);
        }

        List<string> rewardList = new List<string>();
        for (int i = 0; i < rewardInfo.itemsList.Count; i++) {
            rewardList.Add(rewardInfo.itemsList[i].itemId + "|" + rewardInfo.itemsList[i].itemCnt);
        }

        if (rewardInfo.expType != RewardData.RewardValueType.NONE) {
            // Each value reward is shown as the item prototype of the listed type (10, 11, 17 or
            // 12), with the value as its count.
            rewardList.Add(ItemPrototypeLoad.GetItemPrototypeByType(10).id + "|" + rewardInfo.expValue);
        }

        if(rewardInfo.goldType != RewardData.RewardValueType.NONE) {
            rewardList.Add(ItemPrototypeLoad.GetItemPrototypeByType(11).id + "|" + rewardInfo.goldValue);
        }

        if(rewardInfo.bountyType != RewardData.RewardValueType.NONE) {
            rewardList.Add(ItemPrototypeLoad.GetItemPrototypeByType(17).id + "|" + rewardInfo.bountyValue);
        }

        if (rewardInfo.stoneType != RewardData.RewardValueType.NONE) {
            rewardList.Add(ItemPrototypeLoad.GetItemPrototypeByType(12).id + "|" + rewardInfo.stoneValue);
        }


        Init(rewardList);
    }

    protected override void OnDispose() {
        
    }

    public void Init(List<string> data) {
        List<string> rewardList = data;
        // Resets the template to the start position; when there is at least one item, the loop
        // below places it again.
        this.rewardOneData.transform.localPosition = firstPosition;

        // Moves the row left by firstVertival_x for each item after the first. For example,
        // firstPosition.x 0, firstVertival_x 50, vertical_x 100 and three items give x positions
        // of -100, 0 and 100.
        float first_x = firstPosition.x - (rewardList.Count - 1) * firstVertival_x;

        int showNum = 0;
        for (int i = 0; i < rewardList.Count; i++) {
            if (i < rewardOneDataList.Count) {
                // Counts go through int.Parse, so each count string must be a whole number.
                rewardOneDataList[i].Init(
                    rewardList[i].Split('|')[0],
                    int.Parse(rewardList[i].Split('|')[1]),
                    string.Empty,
                    true
               );
                rewardOneDataList[i].transform.localPosition = new Vector3(first_x + (i * vertical_x), firstPosition.y, firstPosition.z);

                if (!rewardOneDataList[i].gameObject.activeSelf) {
                    rewardOneDataList[i].gameObject.SetActive(true);
                }

            } else {
                // The clone takes the template's parent and a unit scale before it is positioned
                // like the other entries.
                GameObject go = Object.Instantiate(this.rewardOneData.gameObject) as GameObject;
                go.transform.parent = this.rewardOneData.transform.parent;
                go.transform.localScale = Vector3.one;

                go.transform.localPosition = this.rewardOneData.transform.localPosition;
                UIRewardTipOneData father = go.GetComponent<UIRewardTipOneData>();
                father.Init(
                    rewardList[i].Split('|')[0],
                    int.Parse(rewardList[i].Split('|')[1]),
                    string.Empty,
                    true
                );

                go.transform.localPosition = new Vector3(first_x + (i * vertical_x), firstPosition.y, firstPosition.z);
                rewardOneDataList.Add(father);
                if (!go.activeSelf) {
                    go.SetActive(true);
                }
            }

            showNum++;
        }

        // Entries beyond this call's count are hidden rather than destroyed, so the next call can
        // reuse them.
        for (int i = showNum; i < rewardOneDataList.Count; i++) {
            if (rewardOneDataList[i].gameObject.activeSelf) {
                rewardOneDataList[i].gameObject.SetActive(false);
            }
        }

    }

    public override void ClosePanel() {
        base.ClosePanel();
    }

    void Awake() {
        rewardOneDataList.Add(rewardOneData);
    }
}
