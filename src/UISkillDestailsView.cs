/*
 * Displays the detail view for one selected skill level: a copy of the clicked icon, its name,
 * unlock level, description with values filled in, and, when the level can be learned, the
 * materials and currency it costs. SetValue rebuilds all of this from the item and from the agent
 * of the role in SkillLevelAgent.roleID_Selected. The level-up button sends an upgrade request and
 * sets isLevelUping. That flag stops bag-refresh events from rebuilding the view until SetValue or
 * ClosePanel clears it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

//*************Purpose:  技能详细界面
public class UISkillDestailsView : MonoBehaviour
{
    UISkillItem skillItem;


    #region public微控件

    public UIButton btnClose;

    public UILabel skillName;

    public UILabel skillEffect;
    public UILabel labLimiteLV;
    public UIGrid gridMaterial;
    [PackTool.Pack]
    public GameObject preMaterial;
    public UIButton btnLvUp;

    public GameObject panelCondition;
    public Transform skillItemParent;
    #endregion

    SkillLevelAgent lvAgent;

    bool isLevelUping = false;

    /// <summary>
    /// Invoked at the end of ClosePanel when it is set.
    /// </summary>
    public Action m_skillGuideOnClose;

    //当前激活的item
    private UISkillItem nowItem;

    /// <summary>
    /// Reset to true for each learnable level, and cleared when any material or the currency is
    /// short.
    /// </summary>
    private bool isEnough = true;
    static EventDelegate.Callback chb;
    /// <summary>
    /// Set replaces the close button's handlers and Add appends the sound, so a click runs
    /// ClosePanel and then plays the sound. The bag-refresh subscription is made once per instance.
    /// </summary>
    void Awake()
    {
        EventDelegate.Set(btnClose.onClick, ClosePanel);
        EventDelegate.Add(btnClose.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        });
        EventDelegate.Set(btnLvUp.onClick, LeavelUpEvent);
        //注册刷新事件
        CE.GlobalEventSet.SubscribeEvent(CE.eEventType.PLAYER_BAG_FRESH, FreshEvent);
    }


    /// <summary>
    /// Rebuilds from the last shown item only while the view is alive, active in the hierarchy and
    /// not waiting on an upgrade. It returns true in every case.
    /// </summary>
    bool FreshEvent(CE.EventArgs eventArgs)
    {
        // this != null uses Unity's overloaded comparison, so a destroyed view that is still
        // subscribed skips the rebuild.
        if (this != null && gameObject != null && gameObject.activeInHierarchy && !isLevelUping)
        {
            SetValue(nowItem);
        }
        return true;
    }

    /// <summary>
    /// Removes one child path from the copied icon, and does nothing if that path is absent.
    /// </summary>
    void DeleteChild(Transform tranSkill, string childName)
    {
        Transform child = tranSkill.Find(childName);
        if (child == null)
        {
            return;
        }
        AssetsUnLoadLite.Destroy(child.gameObject);
    }


    /// <summary>
    /// Destroys the previous copy, clones the clicked item under skillItemParent and strips hint
    /// children from the clone. It then shows one of three states: learned (name only), learnable
    /// (unlock level and cost list), or locked (name marked as not unlocked, plus the unlock
    /// level).
    /// </summary>
    public void SetValue(UISkillItem item)
    {
        isLevelUping = false;
        nowItem = item;
        lvAgent = GameData.instance.summoner.GetBattleRoleData(SkillLevelAgent.roleID_Selected).skillLevelAgent;
        // The parent itself is skipped, so only earlier copies are destroyed.
        UIHelper.DoAllChild(skillItemParent, (Transform tt) =>
        {
            if(tt!= skillItemParent)
                MonoBehaviour.Destroy(tt.gameObject);
        });
        GameObject skillItemObj = NGUITools.AddChild(skillItemParent.gameObject, item.gameObject);
        skillItem = skillItemObj.GetComponent<UISkillItem>();
        skillItem.SetValue(item.skillID, item.skillLV, lvAgent);
        skillItem.itemEx.AddClick(null, true);

        Transform tranSkill = skillItem.transform;
        DeleteChild(tranSkill, "Spr_canUp");
        DeleteChild(tranSkill, "Spr_lock/Label");
        DeleteChild(tranSkill, "Spr_arrow");
        DeleteChild(tranSkill, "hand");
        DeleteChild(tranSkill, "arrow");
        if (lvAgent.IsUP(item.skillID, item.skillLV))         //已升级
        {
            skillName.text = SkillLevelEventPrototypeNew.GetSkillName(item.skillID, item.skillLV);
            labLimiteLV.text = string.Empty;
            panelCondition.SetActive(false);
        }
        else if (lvAgent.CanUp(item.skillID, item.skillLV))    //可以升级
        {
            skillName.text = SkillLevelEventPrototypeNew.GetSkillName(item.skillID, item.skillLV);
            // The level text comes from the clone's limitLv label, which SetValue on the clone has
            // just filled.
            labLimiteLV.text = StrUtil.GetStr("[7ed259]角色等级达到 {0}", skillItem.limitLv.text);
            panelCondition.SetActive(true);
            List<string> cost = SkillLevelEventPrototypeNew.GetCost(item.skillID, item.skillLV);
            // A null cost list logs and returns early, so the material grid and description still
            // show the previous item's content.
            if (cost == null)
            {
                Debuger.LogError("*******skillLevelEventDataNew.csv表:id出错"+item.skillID);
                return;
            }
            //非物品消耗 如魂币
            string currencyType = SkillLevelEventPrototypeNew.GetCurrencyID(item.skillID, item.skillLV);
            UIHelper.ClearAllChildren(gridMaterial.transform);
            isEnough = true;
            // Empty entries are skipped. Each remaining cost adds one material row, and any row
            // that is short sets isEnough false.
            for (int i = 0; i < cost.Count; i++)
            {
                if (!string.IsNullOrEmpty(cost[i]))
                {
                    GameObject go = NGUITools.AddChild(gridMaterial.gameObject, preMaterial);
                    go.GetComponent<UnlockMarterial>().Init(cost[i]);
                    if (!UnlockMarterial.IsEnough(cost[i]))
                    {
                        isEnough = false;
                    }
                }
            }

            // A currency cost, when present, is added as one more row after the items.
            if (!string.IsNullOrEmpty(currencyType))
            {
                GameObject go = NGUITools.AddChild(gridMaterial.gameObject, preMaterial);
                go.GetComponent<UnlockMarterial>().InitForCurrency(currencyType);
                if (!UnlockMarterial.IsEnoughCurrency(currencyType))
                {
                    isEnough = false;
                }
            }
            // Lays out the rows added in this pass.
            gridMaterial.Reposition();
        }
        else
        {
            skillName.text = StrUtil.GetStr("{0}  [909090]未解锁", SkillLevelEventPrototypeNew.GetSkillName(item.skillID, item.skillLV));
            labLimiteLV.text = StrUtil.GetStr("[7ed259]角色等级达到 {0}", skillItem.limitLv.text);
            panelCondition.SetActive(false);
        }
        skillEffect.text = RegexInDescription(SkillLevelEventPrototypeNew.GetDescription(item.skillID, item.skillLV));
    }

    //等级提升
    void LeavelUpEvent()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // Set before the request so bag-refresh events do not rebuild the view until SetValue or
        // ClosePanel runs again.
        isLevelUping = true;
        lvAgent.RequestUpgrade(skillItem.skillID, SkillLevelAgent.roleID_Selected);
    }

    //解析文本{}
    string RegexInDescription(string str)
    {
        string tmpstr = str;
        if (string.IsNullOrEmpty(str))
        {
            Debuger.LogError("******表中的技能描述为空!");
            return string.Empty;
        }
        // The lazy pattern matches the shortest brace pair, so "{a} and {b}" gives two matches.
        // For example, "Deals {atk}" becomes "Deals 120" when GetSkillLevelValue returns 120 for
        // atk.
        MatchCollection mc = Regex.Matches(str, "{(.*?)}");
        //存放{}内容;
        string content;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        RoleData roledata = GameData.instance.summoner.GetBattleRoleData(SkillLevelAgent.roleID_Selected);
        for (int i = 0; i < mc.Count; i++)
        {
            //筛选{}内容不为空的
            if (mc[i].Value.Length > 2)
            {
                //去掉{}
                content = mc[i].Value.TrimStart('{').TrimEnd('}');
                int getValue;
                // Placeholders that fail to resolve are logged and left unchanged in the output.
                if (AttributeTextToValue.GetSkillLevelValue(roledata, content, out getValue))
                {
                    if (!string.IsNullOrEmpty(content))
                    {
                        // Keyed by the full match, so a placeholder that appears twice is stored
                        // once and Replace substitutes every occurrence.
                        dic[mc[i].Value] = getValue.ToString();
                    }
                    else
                    {
                        Debuger.LogError("******技能描述中{}内容为空");
                    }
                }
                else
                {
                    Debuger.LogError("******技能描述中{XXXX}解释出错 Id:" + skillItem.skillID + " lv:" + skillItem.skillLV);
                }

            }
        }

        foreach (KeyValuePair<string, string> item in dic)
        {
            tmpstr = tmpstr.Replace(item.Key, item.Value);
        }
        return tmpstr;
    }


    /// <summary>
    /// Clears the upgrade flag, hides the view, then runs the guide callback if one is set.
    /// </summary>
    public void ClosePanel()
    {
        isLevelUping = false;
        this.gameObject.SetActive(false);
        if (m_skillGuideOnClose != null)
            m_skillGuideOnClose();
    }
}
