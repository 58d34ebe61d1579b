/*
 * Draws a boss health bar split into stacked layers, each a copy of the bloodArea object holding a
 * "blood" sprite and an "attackblood" sprite. InitData reads the layer count from the current
 * level's config, creates or resizes the layer list, resets fills, depths and atlases, and sets
 * the starting HP. InitBloodAniData sets a new target HP and a speed. Update then moves the
 * trailing value imitateBlood toward that target each frame and redraws the layers. A drop shrinks
 * the attackblood sprite gradually behind the blood sprite, while a rise snaps at once. InitData
 * has to run before any change is drawn, since oneCengHp and bloodAreaList are only set there.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGameBossAttackBlood : MonoBehaviour
{
    /// <summary>
    /// Template layer; it becomes element 0 of bloodAreaList and the other layers are cloned from
    /// it.
    /// </summary>
    public Transform bloodArea;
    /// <summary>
    /// Seconds a drop animation takes to catch up, whatever the size of the drop.
    /// </summary>
    public float limitTime;
    public int firstDepth_main;
    public int firstDepth_vice;
    private float speed;
    /// <summary>
    /// Layers from lowest HP (index 0) to highest; each holds HP up to oneCengHp.
    /// </summary>
    private List<Transform> bloodAreaList;
    private int index;
    private bool debug;
    private float recordFillAmount;
    private BloodMoveType bloodMoveType;
    private int nowCeng;
    private float nowFillAmount;
    /// <summary>
    /// Trailing HP value shown by the attackblood sprites; it lags behind hpNext while dropping.
    /// </summary>
    private float imitateBlood;
    private float maxHp;
    private float hpNext;
    private float hpNow;
    private float leftTime;
    private float allFillAmount;
    /// <summary>
    /// HP held by one layer, maxHp divided by the configured layer count.
    /// </summary>
    private float oneCengHp;

    private enum BloodMoveType
    {
        No,
        Plus,
        Reduction,
    }

    void Awake()
    {
        bloodMoveType = BloodMoveType.No;
    }

    void OnEnable()
    {
        bloodMoveType = BloodMoveType.No;
    }

    void Start()
    {
        leftTime = 0;
    }

    void Update()
    {
        // A drop is stepped down gradually, but a rise jumps straight to the target.
        if (imitateBlood > hpNext)
        {
            bloodMoveType = BloodMoveType.Reduction;
            imitateBlood -= speed*Time.deltaTime;
        }
        else if (imitateBlood < hpNext)
        {
            bloodMoveType = BloodMoveType.Plus;
            imitateBlood = hpNext;
        }

        // Clamps the step so imitateBlood never passes hpNext. After reaching it, the mode stays
        // set, so the same values are redrawn every frame.
        if (bloodMoveType == BloodMoveType.Reduction)
        {
            if (imitateBlood <= hpNext)
            {
                imitateBlood = hpNext;
            }
            
        }
        else if (bloodMoveType == BloodMoveType.Plus)
        {
            if (imitateBlood >= hpNext)
            {
                imitateBlood = hpNext;
            }
        }

        if (bloodMoveType == BloodMoveType.Reduction)
        {
            SetReductionShowBloodData(imitateBlood, hpNext);
        }else if (bloodMoveType == BloodMoveType.Plus)
        {
            SetPlusShowBloodData(hpNext);
        }

    }

    public float GetImitateBlood()
    {
        return imitateBlood;
    }
    /// <summary>
    /// 得到当前所在层数
    /// </summary>
    public int GetIndex()
    {
        // index is 0-based internally, so callers get a 1-based layer number.
        return index + 1;
    }
    /// <summary>
    /// Speed covers the current gap in limitTime seconds. Example: imitateBlood 250, hpNext 150,
    /// limitTime 0.5 gives 200 HP per second.
    /// </summary>
    public void InitBloodAniData(float hpNext)
    {
        float subValue = Mathf.Abs(imitateBlood - hpNext);
        speed = subValue / limitTime;
        this.hpNext = hpNext;
        leftTime = limitTime;
    }
    /// <summary>
    /// A nowHp of -1 means start at full HP. Example: maxHp 300 with 3 layers gives oneCengHp 100.
    /// </summary>
    public void InitData(float maxHp,float nowHp=-1)
    {
        string levelId = MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo.levelId; 
        int cengCount = MapLevelInfo.Get(levelId).bossBloodCount;
        // Starts on the top layer, the one shown at full HP.
        index = cengCount - 1;
        if (cengCount==0)
        {
            Debuger.LogError("BOSS血条数没有配");
            return;
        }
        oneCengHp = maxHp / cengCount;
        this.maxHp = maxHp;
        if (nowHp == -1)
        {
            imitateBlood = maxHp;
            hpNext = maxHp;
        }
        else
        {
            imitateBlood = nowHp;
            hpNext = nowHp;
        }
        
        // The first call clones the template; later calls only add or destroy layers to match a
        // new count.
        if (bloodAreaList == null)
        {
            bloodAreaList = CreateBloodObj(bloodArea, cengCount);
        }
        else
        {
            UpdateBloodObj(bloodArea, cengCount);
        }
        // Resets every layer to full before drawing the starting HP.
        SetBloodObjData(bloodAreaList);

        SetReductionShowBloodData(hpNext, hpNext);
        
    }

    /// <summary>
    /// Shows targetHp immediately on both sprites. Example with oneCengHp 100 and targetHp 150:
    /// layer 0 is full, layer 1 is half, and layer 2 and above are empty.
    /// </summary>
    void SetPlusShowBloodData(float targetHp)
    {
        int targetIndex = (int)(targetHp / oneCengHp);
        index = targetIndex;
        float fillAmount_buttom = (targetHp % oneCengHp) / oneCengHp;
        // Guards against a target past the last layer, such as targetHp equal to maxHp, which
        // gives index equal to the count.
        if (targetIndex < 0 || targetIndex >= bloodAreaList.Count)
        {
            return;
        }
        bloodAreaList[targetIndex].Find("blood").GetComponent<UISprite>().fillAmount = fillAmount_buttom;
        bloodAreaList[targetIndex].Find("attackbloodArea/attackblood").GetComponent<UISprite>().fillAmount = fillAmount_buttom;
        for (int i = targetIndex + 1; i < bloodAreaList.Count; i++)
        {
            bloodAreaList[i].Find("blood").GetComponent<UISprite>().fillAmount = 0;
            bloodAreaList[i].Find("attackbloodArea/attackblood").GetComponent<UISprite>().fillAmount = 0;
        }
        for (int i = 0; i < targetIndex; i++)
        {
            bloodAreaList[i].Find("blood").GetComponent<UISprite>().fillAmount = 1;
            bloodAreaList[i].Find("attackbloodArea/attackblood").GetComponent<UISprite>().fillAmount = 1;
        }
    }
    /// <summary>
    /// Draws a drop in progress: the blood sprite shows targetHp and the attackblood sprite shows
    /// the trailing nowHp.
    /// </summary>
    void SetReductionShowBloodData(float nowHp,float targetHp)
    {

        if (nowHp == this.maxHp || targetHp == this.maxHp)
        {//满血不显示
            return;
        }
        // Example with oneCengHp 100 and nowHp 180, targetHp 150: both indexes are 1, so blood is
        // 0.5 and attackblood is 0.8.
        int targetIndex = (int)(targetHp / oneCengHp);
        int nowIndex = (int)(nowHp / oneCengHp);
        index = nowIndex;
        float fillAmount_Buttom = (targetHp % oneCengHp) / oneCengHp;
        float fillAmount_Top = (nowHp % oneCengHp) / oneCengHp;
        if (targetIndex == nowIndex)
        {
            bloodAreaList[nowIndex].Find("blood").GetComponent<UISprite>().fillAmount = fillAmount_Buttom;
            bloodAreaList[nowIndex].Find("attackbloodArea/attackblood").GetComponent<UISprite>().fillAmount = fillAmount_Top;
            for (int i = nowIndex + 1; i < bloodAreaList.Count; i++)
            {
                bloodAreaList[i].Find("blood").GetComponent<UISprite>().fillAmount = 0;
                bloodAreaList[i].Find("attackbloodArea/attackblood").GetComponent<UISprite>().fillAmount = 0;
            }
        }
        else if (targetIndex < nowIndex)
        {
            bloodAreaList[nowIndex].Find("blood").GetComponent<UISprite>().fillAmount = 0;
            bloodAreaList[nowIndex].Find("attackbloodArea/attackblood").GetComponent<UISprite>().fillAmount = fillAmount_Top;
            for (int i = nowIndex + 1; i < bloodAreaList.Count; i++)
            {
                bloodAreaList[i].Find("blood").GetComponent<UISprite>().fillAmount = 0;
                bloodAreaList[i].Find("attackbloodArea/attackblood").GetComponent<UISprite>().fillAmount = 0;
            }
        }
        else
        {
            Debuger.LogError("血条数据计算有误");
        }
    
    }

    /// <summary>
    /// Depths rise by 2 per layer, so each higher layer draws over the ones below it.
    /// </summary>
    void SetBloodObjData(List<Transform> bloodAreaList)
    {
        int index = 0;
        foreach (var item in bloodAreaList)
        {
            item.Find("blood").GetComponent<UISprite>().fillAmount = 1;
            item.Find("attackbloodArea/attackblood").GetComponent<UISprite>().fillAmount = 1;
            item.Find("attackbloodArea/attackblood").GetComponent<UISprite>().depth = firstDepth_vice + index * 2;
            item.Find("blood").GetComponent<UISprite>().depth = firstDepth_main + index * 2;
            // Atlas sprite names cycle 1 to 5: index 0 uses 1, index 4 uses 5, and index 5 wraps
            // back to 1.
            var name_index = ((index + 1) % 5);
            int realValue = (name_index == 0 ? 5 : name_index);
            UIHelper.SetUISpriteAtlas(item.Find("attackbloodArea/attackblood").GetComponent<UISprite>(), "ui_comon_xuetiao0" + realValue, false);
            UIHelper.SetUISpriteAtlas(item.Find("blood").GetComponent<UISprite>(), "ui_comon_xuetiao0" + realValue, false);
            index++;
        }
    }

    /// <summary>
    /// Clones are placed under the same parent at the same local position, so all layers overlap
    /// exactly. Each clone is named with its index as a suffix.
    /// </summary>
    List<Transform> CreateBloodObj(Transform bloodObj, int count)
    {
        List<Transform> list = new List<Transform>();
        list.Add(bloodObj);
        for (int i = 1; i < count; i++)
        {
            GameObject obj;
            obj = Object.Instantiate(bloodObj.gameObject) as GameObject;
            obj.transform.localScale = Vector3.one;
            obj.transform.parent = bloodObj.transform.parent;
            obj.transform.localPosition = bloodObj.transform.localPosition;
            obj.name = bloodObj.name + i.ToString();
            list.Add(obj.transform);
        }
        return list;
    }

    void UpdateBloodObj(Transform bloodObj, int count)
    {
        if (bloodAreaList.Count < count)
        {
            for (int i = bloodAreaList.Count; i < count; i++)
            {
                GameObject obj;
                obj = Object.Instantiate(bloodObj.gameObject) as GameObject;
                obj.transform.localScale = Vector3.one;
                obj.transform.parent = bloodObj.transform.parent;
                obj.transform.localPosition = bloodObj.transform.localPosition;
                obj.name = bloodObj.name + i.ToString();
                bloodAreaList.Add(obj.transform);
            }
        }
        else if(bloodAreaList.Count > count)
        {
            // Removes surplus layers from the end, so the template at index 0 is kept.
            for (int i = bloodAreaList.Count-1; i >= count; i--)
            {
                Transform temp = bloodAreaList[i];
                bloodAreaList.RemoveAt(i);
                Destroy(temp.gameObject);
            }
        }

    }
}
