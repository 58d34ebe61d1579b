/*
 * Decides whether to pop up the strength-reward tip for a role. It compares the role's current
 * total equipment stars against the star thresholds in its reward list and against a star value
 * stored locally under one key shared by all roles.
 */
using System.Collections.Generic;

public class UIHeroInfoGetStrengthTipAgent
{
    public UIHeroInfoGetStrengthTip strengthTipPanel;

    public void InitPanel(UIHeroInfoGetStrengthTip strengthTipPanel)
    {
        this.strengthTipPanel = strengthTipPanel;
    }

    public void CheckIsOpenTip(RoleData roleData)
    {
        if (roleData == null)
        {
            return;
        }

        int curTotalStar = ItemStrongTotalLoad.GetCurTotalStar(roleData.equipAgent);
        List<ItemStrongTotalLoad.StrongTotleInfo> tempTotalList = ItemStrongTotalLoad.GetRoleBuffsList(roleData.roleid);

        bool isGet = false;
        int id = 0;
        // Walking from the end, each reached threshold above the stored value raises the stored
        // value and becomes the id. For example, thresholds 10, 20 and 30 with 25 stars and a
        // stored 0 give id 20, after which 10 no longer beats the stored 20. A repeat call with 25
        // stars finds nothing new, so the tip shows once per threshold.
        for (int i = tempTotalList.Count - 1; i >= 0; i--)
        {
            int tempStar = tempTotalList[i].star;
            if (tempStar <= curTotalStar)
            {
                int localStar = LocalDataGlobal.instance.GetInt("strongStar", 0);
                if (tempStar > localStar)
                {
                    isGet = true;
                    id = tempStar;

                    LocalDataGlobal.instance.SetInt("strongStar", tempStar);
                }
            }
        }

        if (isGet)
        {
            StrengthTipData strengthTipData = new StrengthTipData(roleData.roleid, id);
            global::UIPanelBase.Show<UIHeroInfoGetStrengthTip>(strengthTipData, false);
        }
    }
}
