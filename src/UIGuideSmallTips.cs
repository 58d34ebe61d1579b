/*
 * A small guide tip that shows and hides text like the other tips and can also be placed next to a
 * target transform. It picks a fixed offset by direction index and adds the caller's offset to it.
 */
using UnityEngine;

public class UIGuideSmallTips : UIGuideBase
{
    public static string PREFAB_NAME = "UIGuideSmallTips";

    public UIAnchor m_spriteAnchor;
   
    void Awake()
    {
        InitGuideObject();
    }


    void Start()
    {

    }

    void Update()
    {

    }

    public override void ShowTips(string content)
    {
        m_tipsLabel.text = content;
        SetObjectActive(true);

        m_spriteAnchor.enabled = true;
    }

    public override void CloseTips()
    {
        SetObjectActive(false);
    }

    public void SetPosition(Transform posObj, int posIndex, Vector3 offPos)
    {
        if (posObj != null)
        {
            // Parenting to the target first makes the local position set below relative to that
            // target.
            m_go.transform.parent = posObj;
        }
        Vector3 targetVector = Vector3.zero;
        // For example, posIndex 5 with offPos (10, 0, 0) gives (-200, 75, 0) + (10, 0, 0) = (-190,
        // 75, 0); index 2 and any unlisted value add no offset.
        switch (posIndex)
        {
            case 0:
                targetVector += Vector3.left * 220f;
                break;
            case 1:
                targetVector += Vector3.right * 270f;
                break;
            case 3:
                targetVector += Vector3.up*100f;
                break;
            case 4:
                targetVector += Vector3.down * 100f;
                break;
            case 5:
                targetVector += Vector3.left * 200f + Vector3.up * 75f;
                break;
            case 6:
                targetVector += Vector3.left * 200f + Vector3.down * 75f;
                break;
            case 7:
                targetVector += Vector3.right * 250f + Vector3.up * 75f;
                break;
            case 8:
                targetVector += Vector3.right * 250f + Vector3.down  * 75f;
                break;
            default:
                targetVector += Vector3.zero;
                break;
        }

        m_go.transform.localPosition = targetVector + offPos;

        if (posObj != null)
        {
            // Assigning transform.parent keeps the world position, so the tip stays where it was
            // placed while moving under the guide root.
            m_go.transform.parent = NGUIManager.instance.hintPanel.uiGuide.transform;
        }

        m_go.transform.localScale = Vector3.one;
    }
}
