/*
 * Draws a signed integer with one sprite per digit. SetValue first sets the depth on every sprite,
 * then chooses the sign sprite, then writes the digits of the absolute value from left to right.
 * Unused slots are blanked, and a percent sprite can follow the last digit.
 */
using UnityEngine;

public class UIHintNum : MonoBehaviour
{
    public UISprite[] sprite_nums;
    public string numberStartName;
    public UISprite sprite_symbol;
    public string[] symbolName;    //0为“增加”标示 1为"扣除"标示
    public string percent;

    public void SetValue(int value, int depth, bool shouldAddPec, bool showSybol = false)
    {
        SetDepth(depth);
        SetSymbol(value, showSybol);
        SetNumber(value, shouldAddPec);
    }

    /// <summary>
    /// If the digits do not fit the slots, nothing changes. Example: -42 with four slots and the
    /// percent flag gives '4' and '2' in slots 0 and 1, percent in slot 2, and slot 3 blank. The
    /// blank is written first, then the percent sprite overwrites it.
    /// </summary>
    private void SetNumber(int value, bool shouldAddPec)
    {
        string str = Mathf.Abs(value).ToString();
        if (str.Length <= sprite_nums.Length)
        {
            for (int i = 0, len = sprite_nums.Length; i < len; i++)
            {
                if (i < str.Length)
                {
                    SetNumSprite(sprite_nums[i], str[i]);
                }
                else
                {
                    sprite_nums[i].spriteName = string.Empty;
                }
            }
            if (shouldAddPec && str.Length < sprite_nums.Length)
            {
                sprite_nums[str.Length].spriteName = percent;
                sprite_nums[str.Length].MakePixelPerfect();
            }
        }
    }

    private void SetNumSprite(UISprite sprite, char num)
    {
        // The sprite name is the prefix followed by the digit character, so the atlas needs one
        // sprite per digit under that prefix.
        sprite.spriteName = numberStartName + num;
        sprite.MakePixelPerfect();
    }

    /// <summary>
    /// Zero counts as an increase. The symbol's sprite name is set even when showSybol hides it.
    /// </summary>
    private void SetSymbol(int value, bool showSybol = false)
    {
        if (value >= 0)
        {
            sprite_symbol.spriteName = symbolName[0];
        }
        else
        {
            sprite_symbol.spriteName = symbolName[1];
        }
        sprite_symbol.gameObject.SetActive(showSybol);
    }

    private void SetDepth(int depth)
    {
        for (int i = 0, len = sprite_nums.Length; i < len; i++)
        {
            sprite_nums[i].depth = depth;
        }
        sprite_symbol.depth = depth;
    }
}
