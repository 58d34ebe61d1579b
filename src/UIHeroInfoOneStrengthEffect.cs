/*
 * Fills one strength-reward row: title sprite, description, activation star text, and at most one
 * attribute row per buff tip. It then marks the row active or shaded by comparing the role's
 * current total stars with the row's threshold. The current stars come from effectShow.roleData,
 * so that must be set before Init or ShowActive runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHeroInfoOneStrengthEffect : MonoBehaviour
{
    public UISprite title;
    public UILabel des;
    public UILabel activeStar;
    public GameObject activeState;
    public UIHeroInfoStrengthEffectShow effectShow;
    public UISprite noActiveShade;

    private ItemStrongTotalLoad.StrongTotleInfo nowInfo;
    public List<UIAttriShow> attriShowList = new List<UIAttriShow>();

    public void Init(ItemStrongTotalLoad.StrongTotleInfo info)
    {
        nowInfo = info;

        UIHelper.SetUISpriteAtlas(title, info.name);
        des.text = info.des;
        activeStar.text = "[e8d49b]" + info.star.ToString() + StrUtil.GetStr("[ffffff]激活");

        BuffTips buffTips = ItemStrongTotalLoad.GetBuffTipsByStar(info.roleid, info.star);
        int i = 0;
        // Tips beyond the number of attribute rows are skipped, and rows beyond the number of tips
        // keep their earlier content.
        foreach (var tip in buffTips.tips)
        {
            if (i < attriShowList.Count)
            {
                attriShowList[i].InitData(tip);
            }
            i++;
        }

        ShowActive();
    }

    public void ShowActive()
    {
        int curStar = ItemStrongTotalLoad.GetCurTotalStar(effectShow.roleData.equipAgent);
        // Reaching exactly the threshold counts as active.
        if (curStar >= nowInfo.star)
        {
            activeState.SetActive(true);
            noActiveShade.gameObject.SetActive(false);
        }
        else
        {
            activeState.SetActive(false);
            noActiveShade.gameObject.SetActive(true);
        }
    }
}
