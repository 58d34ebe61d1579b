/*
 * A centre-screen guide tip that builds its objects on Awake, shows text by activating itself and
 * hides by deactivating.
 */
using UnityEngine;

public class UIGuideMiddleTips : UIGuideBase
{
    public const string PREFAB_NAME = "UIGuideMiddleTips";

    void Awake()
    {
        InitGuideObject();
    }

    public override void ShowTips(string content)
    {
        SetObjectActive(true);
        m_tipsLabel.text = content;
    }

    public override void CloseTips()
    {
        SetObjectActive(false);
    }
}
