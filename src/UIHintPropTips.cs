/*
 * Implements UIHintInterface for prop hints by writing the text into its label; the image, value
 * and level setters do nothing.
 */
using UnityEngine;

public class UIHintPropTips : MonoBehaviour, UIHintInterface
{
    public UILabel label;

    public void SetText(string text)
    {
        label.text = text;
    }

    public void SetImage(string spriteName)
    {
    }

    public void SetValue(string value)
    {
    }

    public void SetLevel(int level)
    {
    }
}
