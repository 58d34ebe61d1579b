/*
 * Holds the equipment filter popup shared by the upgrade and compose tabs. Each toggle button
 * stores a key/value parameter. Clicking a toggle flips its "getChoose" child, and Content1GetData
 * or Content2GetData then adds or removes that entry. A filter is active when its key is present
 * in the dictionary. GetUpgradeScreen and GetComposeScreen read these dictionaries to filter a
 * list. Closing the popup asks the tab that opened it, chosen by isCompose, to reload through its
 * static instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipInfoScreen : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Callers null-check it before filtering.
    /// </summary>
    public static UIEquipInfoScreen instance;
    public UIButton button_close;
    //整体筛选分类
    public GameObject content_1;
    public UIButton noEquip;
    public UIButton equiped;
    public UIButton white;
    public UIButton green;
    public UIButton blue;
    public UIButton violet;
    public UIButton gold;

    public UIButton getAll;
    public UIButton shade;

    public UILabel equipText;
    public UILabel noEquipText;

    /// <summary>
    /// True while the popup was opened from compose. In that mode the equipped/unequipped toggles
    /// are shown checked but ignore clicks, and SelectAll leaves them alone.
    /// </summary>
    private bool isCompose;//是否属于合成的筛选

    /// <summary>
    /// These flags remember the upgrade tab's equipped filters, so InitUpgrade can restore the
    /// marks after compose has forced them on.
    /// </summary>
    private bool noEquipedChooseState;
    private bool equipedChooseState;

    /// <summary>
    /// Key 0 means unequipped (value false) and key 1 means equipped (value true). A key is present
    /// only while its toggle is selected.
    /// </summary>
    private Dictionary<int, bool> content1GetList = new Dictionary<int, bool>();//附带是否已经装备过的bool值

    /// <summary>
    /// Keys 0 to 4 are the white, green, blue, violet and gold buttons. Each value lists the two
    /// quality numbers that button matches, e.g. white matches quality 0 or 5.
    /// </summary>
    private Dictionary<int, int[]> content2GetList = new Dictionary<int, int[]>();//获取的品质类型集合

    void OnDestroy()
    {
        instance = null;
    }

    public void Init()
    {
        // Forcing the mark off first makes SelectAll's flip turn it on, so every filter ends up
        // selected.
        getAll.transform.FindChild("getChoose").gameObject.SetActive(false);
        SelectAll(getAll.gameObject);
        noEquipedChooseState = true;
        equipedChooseState = true;
        // Set directly because SelectAll skips the equipped filters when isCompose is true. This
        // way both are selected in either mode.
        content1GetList[0] = false;
        content1GetList[1] = true;
    }

    public void InitUpgrade()
    {
        gameObject.SetActive(true);
		
        noEquipText.text = StrUtil.GetStr("[ffffff]未装备");
        equipText.text = StrUtil.GetStr("[ffffff]已装备");
        // Restores the marks from the saved flags. Compose may have left them all forced on.
        noEquip.transform.FindChild("getChoose").gameObject.SetActive(noEquipedChooseState);
        equiped.transform.FindChild("getChoose").gameObject.SetActive(equipedChooseState);
        isCompose = false;
    }

    public void InitCompose()
    {
        gameObject.SetActive(true);
		
        noEquipText.text = StrUtil.GetStr("[909090]未装备");
        equipText.text = StrUtil.GetStr("[909090]已装备");
        // Compose forces both marks on for display only. The saved upgrade flags are not changed.
        noEquip.transform.FindChild("getChoose").gameObject.SetActive(true);
        equiped.transform.FindChild("getChoose").gameObject.SetActive(true);
        isCompose = true;
    }

    /// <summary>
    /// Filters in two stages. First it keeps equipment by equipped state: both keys keep
    /// everything, one key keeps the matching state, and none keeps nothing. Then it keeps
    /// equipment by quality: all five keys keep the whole stage-one list, otherwise each selected
    /// button adds the items whose prototype quality is one of its two values.
    /// </summary>
    public List<Equip> GetUpgradeScreen(List<Equip> equipList)
    {
        List<Equip> content1 = new List<Equip>();
        foreach (KeyValuePair<int, bool> p_content1 in content1GetList)
        {
            // Both equipment filters are selected, so the whole list passes unchanged without
            // per-item checks.
            if (content1GetList.Count == 2)
            {
                content1.AddRange(equipList);
                break;
            }
            bool equipState = p_content1.Value;//取出是否已经装备过的bool值
            foreach (Equip equip in equipList)
            {
                bool state = false;
                // An item counts as equipped when roleData is non-null.
                if (equip.roleData != null)
                {
                    state = true;
                }
                else
                {
                    state = false;
                }
                if (state == equipState)
                {
                    content1.Add(equip);
                }
            }
        }
        List<Equip> content = new List<Equip>();
        foreach (KeyValuePair<int, int[]> p_content2 in content2GetList)
        {
            if (content2GetList.Count == 5)
            {
                content.AddRange(content1);
                break;
            }
            int[] qualityType = p_content2.Value;
            foreach (Equip equip in content1)
            {
                for (int i = 0; i < qualityType.Length; i++)
                {
                    // Example: with only blue selected, the dictionary is {2:[2,7]}. An item of
                    // quality 7 is kept and one of quality 3 is dropped. Each item's quality is
                    // looked up once per value in the pair.
                    if (qualityType[i] == ItemPrototypeLoad.GetItemPrototype(equip.itemid).quality)
                    {
                        content.Add(equip);
                    }
                }
            }
        }
        return content;
    }

    /// <summary>
    /// Only the quality stage applies here, matched against the quality of the compose target item
    /// rather than the source. The equipped filters are ignored.
    /// </summary>
    public List<ItemEvolve> GetComposeScreen(List<ItemEvolve> itemEvolveList)
    {
        List<ItemEvolve> content = new List<ItemEvolve>();
        foreach (KeyValuePair<int, int[]> p_content2 in content2GetList)
        {
            if (content2GetList.Count == 5)
            {
                content.AddRange(itemEvolveList);
                break;
            }
            int[] qualityType = p_content2.Value;
            foreach (ItemEvolve equip in itemEvolveList)
            {
                for (int i = 0; i < qualityType.Length; i++)
                {
                    //-- 传人合成目标 装备id -//
                    if (qualityType[i] == ItemPrototypeLoad.GetItemPrototype(equip.targetItemId).quality)
                    {
                        content.Add(equip);
                    }
                }
            }
        }
        return content;
    }

    void Content1Screen(GameObject go)
    {
        // In compose mode the equipped toggles do nothing, so their marks stay forced on.
        if (isCompose) return;
        GameObject choosed = go.transform.FindChild("getChoose").gameObject;
        choosed.SetActive(!choosed.activeSelf);
        // The parameter is the pair set in Awake, so the key tells the unequipped toggle (0) from
        // the equipped one (1).
        KeyValuePair<int, bool> isActive = (KeyValuePair<int, bool>)UIEventListener.Get(go).parameter;//附带是否已经装备过的bool值
        //切换布尔值
        if (isActive.Key == 0)
        {
            if (choosed.activeSelf)
            {
                noEquipedChooseState = true;
            }
            else
            {
                noEquipedChooseState = false;
            }
        }
        else if (isActive.Key == 1)
        {
            if (choosed.activeSelf)
            {
                equipedChooseState = true;
            }
            else
            {
                equipedChooseState = false;
            }
        }

        // Unchecking any single filter also removes the select-all mark. Checking one never sets
        // it back.
        if (!choosed.activeSelf)
        {
            getAll.transform.FindChild("getChoose").gameObject.SetActive(false);
        }
        Content1GetData(choosed, isActive);
    }

    void Content2Screen(GameObject go)
    {
        GameObject choosed = go.transform.FindChild("getChoose").gameObject;
        choosed.SetActive(!choosed.activeSelf);
        KeyValuePair<int, int[]> qualitys = (KeyValuePair<int, int[]>)UIEventListener.Get(go).parameter;
        if (!choosed.activeSelf)
        {
            getAll.transform.FindChild("getChoose").gameObject.SetActive(false);
        }
        Content2GetData(choosed, qualitys);
    }

    /// <summary>
    /// Flips the select-all mark, then sets every filter toggle to match it and syncs the
    /// dictionaries. Turning it off therefore clears every filter, and then both lists filter to
    /// empty.
    /// </summary>
    void SelectAll(GameObject go)
    {
        GameObject choosed = go.transform.FindChild("getChoose").gameObject;
        choosed.SetActive(!choosed.activeSelf);
        bool right = choosed.activeSelf;
        // Compose mode leaves the equipped filters and their saved flags unchanged.
        if (!isCompose)
        {
            noEquip.transform.FindChild("getChoose").gameObject.SetActive(right);
            noEquipedChooseState = noEquip.transform.FindChild("getChoose").gameObject.activeSelf;
            Content1GetData(noEquip.transform.FindChild("getChoose").gameObject, new KeyValuePair<int, bool>(0, false));

            equiped.transform.FindChild("getChoose").gameObject.SetActive(right);
            equipedChooseState = equiped.transform.FindChild("getChoose").gameObject.activeSelf;
            Content1GetData(equiped.transform.FindChild("getChoose").gameObject, new KeyValuePair<int, bool>(1, true));
        }

        white.transform.FindChild("getChoose").gameObject.SetActive(right);
        // The pairs here must match the ones set in Awake, since the dictionaries keep whichever
        // value was added first for a key.
        Content2GetData(white.transform.FindChild("getChoose").gameObject, new KeyValuePair<int, int[]>(0, new int[] { 0, 5 }));
        green.transform.FindChild("getChoose").gameObject.SetActive(right);
        Content2GetData(green.transform.FindChild("getChoose").gameObject, new KeyValuePair<int, int[]>(1, new int[] { 1, 6 }));
        blue.transform.FindChild("getChoose").gameObject.SetActive(right);
        Content2GetData(blue.transform.FindChild("getChoose").gameObject, new KeyValuePair<int, int[]>(2, new int[] { 2, 7 }));
        violet.transform.FindChild("getChoose").gameObject.SetActive(right);
        Content2GetData(violet.transform.FindChild("getChoose").gameObject, new KeyValuePair<int, int[]>(3, new int[] { 3, 8 }));
        gold.transform.FindChild("getChoose").gameObject.SetActive(right);
        Content2GetData(gold.transform.FindChild("getChoose").gameObject, new KeyValuePair<int, int[]>(4, new int[] { 4, 9 }));
    }

    /// <summary>
    /// Adding an existing key or removing a missing one is skipped. Repeated calls with the same
    /// mark state change nothing.
    /// </summary>
    void Content1GetData(GameObject choosed, KeyValuePair<int, bool> isActive)
    {
        if (choosed.activeSelf)
        {
            if (!content1GetList.ContainsKey(isActive.Key))
            {
                content1GetList.Add(isActive.Key, isActive.Value);
            }
        }
        else
        {
            if (content1GetList.ContainsKey(isActive.Key))
            {
                content1GetList.Remove(isActive.Key);
            }
        }
    }

    void Content2GetData(GameObject choosed, KeyValuePair<int, int[]> qualitys)
    {
        if (choosed.activeSelf)
        {
            if (!content2GetList.ContainsKey(qualitys.Key))
            {
                content2GetList.Add(qualitys.Key, qualitys.Value);
            }
        }
        else
        {
            if (content2GetList.ContainsKey(qualitys.Key))
            {
                content2GetList.Remove(qualitys.Key);
            }
        }
    }

    /// <summary>
    /// Hides the popup and makes the tab that opened it rebuild its list with the new filters.
    /// </summary>
    void ClosePanel()
    {
        gameObject.SetActive(false);
        if (!isCompose)
        {
            UIEquipInfoUpgrade.instance.Refresh();
        }
        else
        {
            UIEquioInfoCompose.instance.Refresh();
        }
    }

    /// <summary>
    /// Each toggle's parameter is its dictionary entry. The click handlers read it back with a
    /// cast, so the types must stay KeyValuePair&lt;int,bool&gt; and KeyValuePair&lt;int,int[]&gt;.
    /// </summary>
    void Awake()
    {
        instance = this;
        UIEventListener p_noEquip = UIEventListener.Get(noEquip.gameObject);
        p_noEquip.onClick = Content1Screen;
        p_noEquip.parameter = new KeyValuePair<int, bool>(0, false);
        UIEventListener p_equiped = UIEventListener.Get(equiped.gameObject);
        p_equiped.onClick = Content1Screen;
        p_equiped.parameter = new KeyValuePair<int, bool>(1, true);

        UIEventListener p_white = UIEventListener.Get(white.gameObject);
        p_white.onClick = Content2Screen;
        p_white.parameter = new KeyValuePair<int, int[]>(0, new int[] { 0, 5 });
        UIEventListener p_green = UIEventListener.Get(green.gameObject);
        p_green.onClick = Content2Screen;
        p_green.parameter = new KeyValuePair<int, int[]>(1, new int[] { 1, 6 });
        UIEventListener p_blue = UIEventListener.Get(blue.gameObject);
        p_blue.onClick = Content2Screen;
        p_blue.parameter = new KeyValuePair<int, int[]>(2, new int[] { 2, 7 });
        UIEventListener p_violet = UIEventListener.Get(violet.gameObject);
        p_violet.onClick = Content2Screen;
        p_violet.parameter = new KeyValuePair<int, int[]>(3, new int[] { 3, 8 });
        UIEventListener p_gold = UIEventListener.Get(gold.gameObject);
        p_gold.onClick = Content2Screen;
        p_gold.parameter = new KeyValuePair<int, int[]>(4, new int[] { 4, 9 });

        UIEventListener p_getAll = UIEventListener.Get(getAll.gameObject);
        p_getAll.onClick = SelectAll;

        EventDelegate.Set(shade.onClick, ClosePanel);
        EventDelegate.Set(button_close.onClick, ClosePanel);
    }
}
