/*
 * Fills one side of a fight-result view, where each slot gets a hero icon and two tweens running
 * from zero to the hero's fight rate and fight value. SetOverData resets every slot and then
 * passes each hero, together with the widgets at the same index, to SetHeroStatus, so slot i shows
 * infosDatas[i].
 */
using UnityEngine;

public class OverPanelInfo : MonoBehaviour
{
    public UILabel m_name_lable;
    public UISprite[] m_hero_icon_sprites;
    public UISprite[] m_hero_fight_rate_sprites;
    public UILabel[] m_hero_fight_value_labels;
    public UITweenExProgress[] m_progress_ex;
    public UITweenExNum[] m_num_ex;

    public void SetOverData(OverHeroInfo[] infosDatas, SummonerData date)
    {
        // Clears every slot first so that heroes from an earlier fight do not stay on screen when
        // this side has fewer heroes or none.
        int iCount = m_hero_icon_sprites.Length;
        for (int i = 0; i < iCount; i++)
        {
            m_hero_fight_rate_sprites[i].fillAmount = 0;
            m_hero_fight_value_labels[i].text = string.Empty;
            m_hero_icon_sprites[i].spriteName = null;
            m_hero_fight_value_labels[i].gameObject.SetActive(false);
        }
        // Returning here leaves every slot in its cleared state; only the error log marks the
        // case.
        if (null == infosDatas || 0 == infosDatas.Length)
        {
            Debuger.LogError("LittleDragonOverSlaveInfosData [] infosDatas == 0 or length = 0");
            return;
        }
        OverHeroInfo slaveInfoHero;

        int infoLength = infosDatas.Length;
        // All widget arrays are indexed with the same i, so infosDatas must not hold more entries
        // than there are slots.
        for (int i = 0; i < infoLength; i++)
        {
            m_hero_fight_value_labels[i].gameObject.SetActive(true);
            slaveInfoHero = infosDatas[i];
            SetHeroStatus(slaveInfoHero, m_hero_icon_sprites[i], m_progress_ex[i], m_num_ex[i]);
        }
    }

    private void SetHeroStatus(OverHeroInfo info, UISprite hero_icon_sprite
                                                , UITweenExProgress hero_fight_rate_ex
                                                , UITweenExNum hero_fight_value_ex)
    {
        UIHelper.SetUISpriteTexture(hero_icon_sprite, info.hero_icon_name);

        // Setting the start to 0 and rewinding before PlayForward makes both tweens animate again
        // from empty each time results are shown, even if they already ran.
        hero_fight_rate_ex.from = 0;
        hero_fight_rate_ex.to = info.hero_fight_rate;
        hero_fight_rate_ex.ResetToBeginning();
        hero_fight_rate_ex.PlayForward();

        hero_fight_value_ex.from = 0;
        hero_fight_value_ex.to = info.hero_fight_value;
        hero_fight_value_ex.ResetToBeginning();
        hero_fight_value_ex.PlayForward();
    }
}
