/*
 * Shows a large guide tip. It is shown and hidden through the base class helpers. SetPosition
 * moves the main marker to a configured position and chooses a left or right layout for the
 * background and the label.
 */
using UnityEngine;

public class UIGuideBigTips : UIGuideBase
{    
    public GameObject m_bgSprite;

    public GameObject m_pos;                        //主位置标记：下一部分的箭头是从主位置开始
    public Vector3 m_labelPosL;
    public Vector3 m_labelPosR;

    /// <summary>
    /// One entry per anchor index; missing entries fall back to Vector3.zero.
    /// </summary>
    public Vector3[] m_posList; 

    public static string PREFAB_NAME = "UIGuideBigTips";


    public override void ShowTips(string content)
    {
        SetObjectActive(true);
        m_tipsLabel.text = content;
    }

    public override void CloseTips()
    {
        SetObjectActive(false);
    }


    //设置锚点：index 锚点编号 --》0：左上, 1:右上
    public void SetPosition(int posIndex)
    {
        // Index 0 uses entry 0 with the left layout. Index 1 uses entry 1 with the right layout,
        // but when the list has fewer than two entries it uses zero with the left layout. Index 2
        // uses entry 2 with the left layout. Any other index uses zero with the left layout.
        switch (posIndex)
        {
            case 0: //左
                if (m_posList.Length > 0) SetAnchorPos(m_posList[0], 0);
                else SetAnchorPos(Vector3.zero, 0);
                break;
            case 1: //右
                if (m_posList.Length > 1) SetAnchorPos(m_posList[1], 1);
                else SetAnchorPos(Vector3.zero, 2);
                break;
            case 2: //左(新手引导40+级的时候，按钮替换了，感觉i引导位置不对了，先设置为和15级时候的位置一样)
                if (m_posList.Length > 2) SetAnchorPos(m_posList[2], 2);
                else SetAnchorPos(Vector3.zero, 2);
                break;
            default:
                SetAnchorPos(Vector3.zero, 2);
                break;
        }
        
    }
    //设置锚点：index 锚点编号 --》0：左, 1:右 //左(新手引导40+级的时候，按钮替换了，感觉i引导位置不对了，先设置为和15级时候的位置一样)
    private void SetAnchorPos(Vector3 pos,int index)
    {
        if (m_pos != null)
            m_pos.transform.localPosition = pos;
        if (m_bgSprite != null)
        {
            // Only index 1 flips the background 180 degrees around y and moves the label to the
            // right position.
            switch (index)
            {
                case 1:
                    m_bgSprite.transform.localEulerAngles = Vector3.up * 180;
                    m_tipsLabel.transform.localPosition = this.m_labelPosR;
                    break;
                case 0: //左
                case 2: //左(新手引导40+级的时候，按钮替换了，感觉i引导位置不对了，先设置为和15级时候的位置一样)
                default:
                    m_bgSprite.transform.localEulerAngles = Vector3.zero;//主位置永远都不旋转
                    m_tipsLabel.transform.localPosition = this.m_labelPosL;
                    break;
            } 
        }



    }


    void Awake()
    {
        // m_go must be cached here, before any ShowTips or CloseTips call.
        InitGuideObject();
    }

    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
