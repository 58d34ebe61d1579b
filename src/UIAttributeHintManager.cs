/*
 * Queues attribute changes and shows them one at a time through pooled UIAttributeHintItem
 * children, spaced by intervalTime and stacked upward. The two-attribute AddHint resets the queue
 * and the pool, then enqueues each positive base-attribute difference. The int overload
 * initializes from config on first use and merges entries by attribute id. Update dequeues an
 * entry and shows it on a free item from CreatHint. hintCacheList marks items busy, and items mark
 * themselves free through SetHintItemState.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIAttributeHintManager : UnityEngine.MonoBehaviour
{
    public UIAttributeHintItem prefab;
    private bool isInit;
    private float timer;
    private float lastTime;
    private int totalHeight;
    public float intervalTime = 0.2f;
    /// <summary>
    /// Maps each pooled item to whether it is in use (true) or free (false).
    /// </summary>
    public Dictionary<UIAttributeHintItem, bool> hintCacheList = new Dictionary<UIAttributeHintItem, bool>();
    private string[] attributeSpriteNames = new string[0];
    public float duration = 1f;
    public Queue<Entry> entryQueue = new Queue<Entry>();
    public int maxHeight = 90;
    public int increment = 20;
    /// <summary>
    /// Static, so it is shared by every manager. It increases with each shown hint, so newer hints
    /// draw above older ones, and this class never resets it.
    /// </summary>
    private static int depth = 0;

    public void AddHint(ComAttribute fromAttribute, ComAttribute toAttribute)
    {
        ComAttribute attribute = toAttribute.SubAttribute(fromAttribute);
        List<AttributeTip.Tip> baseAttri = AttributeTip.GetBaseAttri(attribute);
        this.entryQueue.Clear();
        this.lastTime = 0f;
        this.totalHeight = 0;
        this.timer = 0f;
        // Removes every pooled child, and the hintCacheList entries for the destroyed items with
        // them.
        UIHelper.ClearAllChildren(base.transform);
        this.hintCacheList.Clear();
        this.prefab.gameObject.SetActive(false);
        foreach (AttributeTip.Tip tip in baseAttri)
        {
            if (tip.value > 0f)
            {
                this.AddHint(tip.attriDefine.id, tip.value, tip.isRate);
            }
        }
    }

    /// <summary>
    /// An entry with the same id is updated in place, so the latest value wins and its queue
    /// position is kept. Otherwise a new entry is appended.
    /// </summary>
    private void AddAttributeEntry(int attributeId, float fVal, bool rate)
    {
        foreach (Entry entry in this.entryQueue)
        {
            if (entry.attributeId == attributeId)
            {
                entry.fValue = fVal;
                entry.isRate = rate;
                return;
            }
        }
        this.entryQueue.Enqueue(new Entry(attributeId, fVal, rate));
    }

    /// <summary>
    /// Reuses the first free item and marks it busy. If none is free, it instantiates a prefab
    /// child, initializes it and registers it as busy.
    /// </summary>
    public UIAttributeHintItem CreatHint()
    {
        UIAttributeHintItem key = null;
        foreach (UIAttributeHintItem hintItem in this.hintCacheList.Keys)
        {
            if (!this.hintCacheList[hintItem])
            {
                key = hintItem;
                this.hintCacheList[hintItem] = true;
                break;
            }
        }
        if (key == null)
        {
            GameObject go = NGUITools.AddChild(base.gameObject, this.prefab.gameObject);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            key = go.GetComponent<UIAttributeHintItem>();
            key.Init(this);
            this.hintCacheList.Add(key, true);
        }
        return key;
    }

    /// <summary>
    /// Reads duration and interval from config, with 1 and 0.2 as the defaults.
    /// </summary>
    private void Init()
    {
        this.prefab.Init(this);
        MainThread.instance.config.TryGetFloatValue("attributeHintDuration", out this.duration, 1f);
        MainThread.instance.config.TryGetFloatValue("attributeHintInterval", out this.intervalTime, 0.2f);
        Transform root = this.prefab.transform.Find("root");
        this.isInit = true;
    }

    public void AddHint(int attributeId, float fVal, bool rate = false)
    {
        if (!this.isInit)
        {
            this.Init();
        }
        this.AddAttributeEntry(attributeId, fVal, rate);
    }

    public void SetHintItemState(UIAttributeHintItem item, bool state)
    {
        if (this.hintCacheList.ContainsKey(item))
        {
            this.hintCacheList[item] = state;
        }
    }

    private void Update()
    {
        if (this.entryQueue.Count > 0)
        {
            this.timer += Time.deltaTime;
            if (this.timer >= this.intervalTime)
            {
                // Hints closer together than duration stack upward. With increment 20 and
                // maxHeight 90, heights go 20, 40, 60, 80, then 100 exceeds 90 and resets to 0. A
                // gap of duration or longer also restarts at 0.
                if ((Time.realtimeSinceStartup - this.lastTime) < this.duration)
                {
                    this.totalHeight += this.increment;
                    if (this.totalHeight > this.maxHeight)
                    {
                        this.totalHeight = 0;
                    }
                }
                else
                {
                    this.totalHeight = 0;
                }
                UIAttributeHintItem item = this.CreatHint();
                item.ShowValue(this.entryQueue.Dequeue(), depth, this.totalHeight);
                depth++;
                this.timer = 0f;
                this.lastTime = Time.realtimeSinceStartup;
            }
        }
    }

    public class Entry
    {
        public int attributeId;
        public float fValue;
        public bool isRate;

        public Entry(int id, float fVal, bool rate)
        {
            this.attributeId = id;
            this.fValue = fVal;
            this.isRate = rate;
        }
    }
}
