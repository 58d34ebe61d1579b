/*
 * Plays the merge animation for the equipment compose screen. SetData fills the icon row and
 * places the hammer model, the target icon and the self-destroy timer. Play records a speed for
 * each icon, and Update then slides every active icon toward moveTargetPosition. Once all icons
 * sit on the target, HideAllMaterialItem is scheduled after waitComposeEffectFinishTime. The
 * isTest and isBack flags are inspector triggers that Update polls, and BackFirst returns icons to
 * the positions in iconTransFirstPositionList, also on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Update also runs in the editor, so the isTest and isBack toggles take effect without entering
/// play mode.
/// </summary>
[ExecuteInEditMode]
public class UIEquipComposeAni : MonoBehaviour
{

    public float moveTime = 0.3f;
    public Vector3 moveTargetPosition;
    public List<Vector3> iconTransFirstPositionList;
    public UIItemIconRank iconRank;
    private bool isPlay = false;
    private List<UIItemIcon> itemIconList;
    /// <summary>
    /// Index-aligned with itemIconList; Play rebuilds both together.
    /// </summary>
    private List<float> moveSpeedList = new List<float>();

    public bool isTest = false;
    public int testNum = 3;
    public List<TestData> testData = new List<TestData>(3);
    public bool isBack;

    public float waitComposeEffectFinishTime;
    public GameObject targetIconShow;

    void OnEnable()
    {
        isPlay = false;
        isTest = false;
        isBack = false;
    }

    /// <summary>
    /// The target is set before Init, which rebuilds the icon row and captures per-icon speeds
    /// against it from the positions at that moment. The begin position is set after that.
    /// </summary>
    public void SetData(List<string[]> iconData, Vector3 chuiPosition, Vector3 beginPosition, Vector3 tarPosition, string targetItemId, float desWaitTime, bool isTargetIconShow = true)
    {
        moveTargetPosition = tarPosition;
        Init(iconData);
        this.transform.FindChild("mod_tiejianchui_QH").localPosition = chuiPosition;
        iconRank.transform.localPosition = beginPosition;
        this.transform.Find("qianghua_off/itemIcon_4").GetComponent<UIItemIcon>().Init(targetItemId, 0, false, false, ItemTipsType.ItemSmallTips);

        GetComponent<EffectDestroy>().m_destroyTime = desWaitTime;
        targetIconShow.SetActive(isTargetIconShow);
    }

    public void Init(List<string[]> iconData)
    {
        iconRank.Init(iconData, false);
        Play();
    }

    public void Play()
    {
        itemIconList = iconRank.GetActiveIconList();
        moveSpeedList.Clear();
        if (itemIconList != null)
        {
            foreach (UIItemIcon icon in itemIconList)
            {
                // Speed is distance divided by moveTime, so every icon arrives at the same moment:
                // an icon at (0,0,0) with target (300,0,0) and moveTime 0.3 moves 1000 units per
                // second.
                float moveSpeed = Vector3.Distance(icon.transform.localPosition, moveTargetPosition) / moveTime;
                moveSpeedList.Add(moveSpeed);
            }
        }
        isPlay = true;
    }

    void Update()
    {
        if (isPlay)
        {
            MoveAni();
        }

        if (isTest)
        {
            List<string[]> testItemData = new List<string[]>();
            for (int i = 0; i < testNum; i++)
            {
                // testData must hold at least testNum entries; each becomes an id and count pair.
                testItemData.Add(new string[2] { testData[i].id, testData[i].num.ToString() });
            }
            Init(testItemData);
            isTest = false;
        }

        if (isBack)
        {
            BackFirst();
            isBack = false;
        }
    }

    void MoveAni()
    {
        // This is checked before this frame's move, so the hide is scheduled one frame after the
        // last icon lands. MoveTowards never overshoots, so exact equality with the target is
        // reached.
        bool canHiddenItems = IsFinishAni();

        int i = 0;
        foreach (float moveSpeed in moveSpeedList)
        {
            itemIconList[i].transform.localPosition = Vector3.MoveTowards(itemIconList[i].transform.localPosition, moveTargetPosition, moveSpeed * Time.deltaTime);
            i++;
        }

        if (canHiddenItems)
        {
            Invoke("HideAllMaterialItem", waitComposeEffectFinishTime);
            // Cleared so the hide is scheduled only once per Play.
            isPlay = false;
        }
    }

    void HideAllMaterialItem()
    {
        foreach (UIItemIcon itemIcon in iconRank.itemIconList)
        {
            itemIcon.gameObject.SetActive(false);
        }
    }

    bool IsFinishAni()
    {
        bool value = true;
        int i = 0;
        foreach (UIItemIcon icon in itemIconList)
        {
            if (icon.transform.localPosition != moveTargetPosition)
            {
                value = false;
                break;
            }
            i++;
        }
        return value;
    }


    void OnDestroy()
    {
        BackFirst();
        isPlay = false;
    }

    void BackFirst()
    {
        int i = 0;
        foreach (UIItemIcon icon in iconRank.itemIconList)
        {
            // Icons past the end of the stored position list keep their place and visibility.
            if (i < iconTransFirstPositionList.Count)
            {
                icon.gameObject.SetActive(true);
                icon.transform.localPosition = iconTransFirstPositionList[i];
            }
            i++;
        }
    }

    [System.Serializable]
    public struct TestData
    {
        public string id;
        public int num;
    }
}
