/*
 * Fills a fixed row of hero slots from an array of data. It blanks every slot first: the fill goes
 * to zero, the label text is emptied and the icon's sprite name is set to null. It then writes
 * icon, fill rate and value into slot i for entry i. Slots past the data length stay blank, and
 * hero_border_name is not read here.
 */
using UnityEngine;
public class LittleDragonOverSlaveInfos : MonoBehaviour
{
    public UISprite[] hero_icon_sprites;
    public UISprite[] hero_fight_rate_sprites;
    public UILabel[] hero_fight_value_labels;

    public void SetData(LittleDragonOverSlaveInfosData[] infosDatas)
    {
        // Null or empty input logs an error and returns, so the slots keep whatever the previous
        // call wrote.
        if (infosDatas == null || infosDatas.Length == 0)
        {
            Debuger.LogError("LittleDragonOverSlaveInfosData [] infosDatas == 0 or length = 0");
            return;
        }
        for (int i = 0, ie = hero_icon_sprites.Length; i < ie; i++)
        {
            hero_fight_rate_sprites[i].fillAmount = 0;
            hero_fight_value_labels[i].text = string.Empty;
        }

        for (int i = 0, ie = hero_icon_sprites.Length; i < ie; i++)
        {
            hero_icon_sprites[i].spriteName = null;
        }

        // Index i is used on all three arrays, so each of them needs at least as many entries as
        // infosDatas.
        for (int i = 0, ie = infosDatas.Length; i < ie; i++)
        {
            SetHeroStatus(infosDatas[i], hero_icon_sprites[i], hero_fight_rate_sprites[i], hero_fight_value_labels[i]);
        }
    }


    void SetHeroStatus(LittleDragonOverSlaveInfosData info, UISprite hero_icon_sprite, UISprite hero_fight_rate_sprite, UILabel hero_fight_value_label)
    {
        UIHelper.SetUISpriteTexture(hero_icon_sprite, info.hero_icon_name);
        // The rate is written straight into the sprite's fill fraction; for example 0.6 fills 60%
        // of the bar.
        hero_fight_rate_sprite.fillAmount = info.hero_fight_rate;
        hero_fight_value_label.text = info.hero_fight_value.ToString();
    }
}

public class LittleDragonOverSlaveInfosData
{
    public string hero_border_name;
    public string hero_icon_name;
    public float hero_fight_rate;
    public int hero_fight_value;
}
