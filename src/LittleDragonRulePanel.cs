/*
 * Lays out the little-dragon rule text as a vertical column built from
 * UILittleDragonRuleConfigLoad.littleDragonRuleConfigDic. Each time the object is enabled, Init
 * walks the entries in dictionary order. Normal-text entries go to pooled UILabels, and every
 * other entry goes to pooled UILittleDragonRuleRewardData widgets. Each one is placed at
 * nextPositionY, and that cursor then moves down. The pools grow by cloning the template objects
 * and are not shrunk; leftover objects are hidden. The cancel button animates the panel out and
 * returns to the entry panel through main_panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class LittleDragonRulePanel : MonoBehaviour {

    //用来初始化PrefabUI里的文字的类，这里使用Label类型
    public UILabel basicNormalText;
    //初始化PrefabUI里的奖励文字的类
    public UILittleDragonRuleRewardData basicSpecialText;
    /// <summary>
    /// Gap in local units left below each entry before the next one starts.
    /// </summary>
    public float normalVertical;
    public float specialVertical;
    private float nextPositionY;
    private float startPositionY;

    public UIButton cancle_button;
    private UILittleDragonPanel main_panel;

    public List<UILabel> normalTextList = new List<UILabel>();
    public List<UILittleDragonRuleRewardData> specialTextList = new List<UILittleDragonRuleRewardData>();

    private bool isPlayCloseAni;

    void Awake()
    {
        // Takes the first pooled label's y as the layout origin, so normalTextList needs at least
        // one entry assigned before Awake runs.
        startPositionY = normalTextList[0].transform.localPosition.y;
    }

    void OnEnable()
    {
        Init();
        NGUIManager.PlayOpenAni(this.gameObject, "panel_ani_small_open");
    }

    void Init()
    {
        // normalIndex and specialIndex count the entries placed into each pool. After the loop,
        // they mark where the unused pool objects begin.
        int normalIndex = 0;
        int specialIndex = 0;
        int index = 0;
        //显示位置开始的地方y的值
        nextPositionY = startPositionY;
        foreach (KeyValuePair<int, UILittleDragonRuleConfig> kvp in UILittleDragonRuleConfigLoad.littleDragonRuleConfigDic)
        {
            if (kvp.Value.textType == UILittleDragonRuleConfig.TextType.NormalText)
            {
                InitNormal(kvp.Value, normalIndex);
                normalIndex++;
            }
            else
            {
                InitSpecial(kvp.Value, specialIndex);
                specialIndex++;
            }
            index++;
        }

        // Hides pooled objects past the last used index. For example, with 5 labels and 3 normal
        // entries, labels 3 and 4 are hidden.
        for (int i = normalIndex; i < normalTextList.Count; i++)
        {
            normalTextList[i].gameObject.SetActive(false);
        }

        for (int i = specialIndex; i < specialTextList.Count; i++)
        {
            specialTextList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each entry moves the cursor down by the gap plus the entry's own height. For example, y 200
    /// with a gap of 10 and a label height of 40 puts the next entry at 150.
    /// </summary>
    void InitNormal(UILittleDragonRuleConfig data, int index)
    {
        // Reuses a pooled label when one exists at this index. Otherwise it clones the template
        // under the same parent and appends it, so index always matches the list position read
        // when the cursor moves.
        if (index < normalTextList.Count)
        {
            normalTextList[index].text = data.content;
            normalTextList[index].transform.localPosition = new Vector3(basicNormalText.transform.localPosition.x, nextPositionY, 0);
            normalTextList[index].gameObject.SetActive(true);
        }
        else
        {
            GameObject go = Instantiate(basicNormalText.gameObject) as GameObject;
            UILabel label = go.GetComponent<UILabel>();
            go.transform.parent = basicNormalText.transform.parent;
            // Assigning transform.parent keeps the world scale, so the local scale is reset to
            // one.
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(basicNormalText.transform.localPosition.x, nextPositionY, 0);
            go.name = "Label";
            label.text = data.content;
            normalTextList.Add(label);
        }
        //高度下移
        nextPositionY -= normalVertical;
        //下一个高度差
        nextPositionY -= normalTextList[index].height;
    }

    void InitSpecial(UILittleDragonRuleConfig data, int index)
    {
        // Uses the same pooling and cursor step as InitNormal. The difference is that the widgets
        // fill themselves through Init(data), and the height comes from the UIWidget on the
        // widget's object.
        if (index < specialTextList.Count)
        {
            specialTextList[index].Init(data);
            specialTextList[index].transform.localPosition = new Vector3(basicSpecialText.transform.localPosition.x, nextPositionY, 0);
            specialTextList[index].gameObject.SetActive(true);
        }
        else
        {
            GameObject go = Instantiate(basicSpecialText.gameObject) as GameObject;
            UILittleDragonRuleRewardData labelAndTextureLabelData = go.GetComponent<UILittleDragonRuleRewardData>();
            go.transform.parent = basicSpecialText.transform.parent;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(basicSpecialText.transform.localPosition.x, nextPositionY, 0);
            go.name = "obj";
            labelAndTextureLabelData.Init(data);
            specialTextList.Add(labelAndTextureLabelData);
        }
        //高度下移
        nextPositionY -= normalVertical;
        //下一个高度差
        nextPositionY -= specialTextList[index].GetComponent<UIWidget>().height;
    }

    public void SetUp(UILittleDragonPanel main_panel)
    {
        this.main_panel = main_panel;
        EventDelegate.Set(cancle_button.onClick, ToMainPanel);
    }

    void ToMainPanel()
    {
        // Ignores taps while the close animation is running. The OneHandle.Do callback clears the
        // guard and then returns to the entry panel.
        if (isPlayCloseAni)
        {
            return;
        }
        isPlayCloseAni = true;
        NGUIManager.PlayOpenAni(this.gameObject, "panel_ani_small_close");
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        OneHandle.Do(this.gameObject, (p) =>
        {
            isPlayCloseAni = false;
            ImplClose();
        });
    }
    void ImplClose()
    {
        main_panel.OptPanel(LittleDragonOptPanelType.RulePanel, LittleDragonOptPanelType.EntryPanel);
    }


}
