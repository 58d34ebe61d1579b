/*
 * One pooled, floating attribute-change label owned by UIAttributeHintManager. ShowValue positions
 * and fills it. Update hides it after hiddentTime seconds. OnPlayFinished marks it free in the
 * manager's pool.
 */
using UnityEngine;

public class UIAttributeHintItem : MonoBehaviour
{
    private UIAttributeHintManager manager;
    public UILabel attributeName;
    public UILabel attributeValue;
    public Animator effectAnimator;
    public float hiddentTime = 1.9f;
    private float timer;

    public void Init(UIAttributeHintManager manager)
    {
        base.gameObject.SetActive(false);
        this.manager = manager;
    }

    public void OnPlayFinished()
    {
        this.manager.SetHintItemState(this, false);
        base.gameObject.SetActive(false);
    }

    public void SetAttributeName(int attributeId)
    {
        this.attributeName.text = ComAttribute.GetUIName(attributeId);
    }

    public void SetDepth(int depth)
    {
        this.attributeName.depth = depth;
        this.attributeValue.depth = depth;
    }

    /// <summary>
    /// Rates format as percentages with two decimals, and other values are truncated to int.
    /// Positive values get a green "+" tag, everything else red. For example, rate 0.125 shows
    /// "+12.50%", and 37.9 as a plain value shows "+37".
    /// </summary>
    public void SetNumber(int attribute, float fVal, bool rate)
    {
        string str = string.Empty;
        if (rate)
        {
            str = fVal.ToString("0.00%");
        }
        else
        {
            str = ((int)fVal).ToString();
        }
        if (fVal > 0f)
        {
            this.attributeValue.text = "[61ef83]+" + str;
        }
        else
        {
            this.attributeValue.text = "[ff4141]" + str;
        }
    }

    public void ShowValue(UIAttributeHintManager.Entry entry, int depth, int height)
    {
        // A zero value is released at once without being shown.
        if (entry.fValue == 0f)
        {
            this.OnPlayFinished();
        }
        else
        {
            base.gameObject.SetActive(true);
            // Resets the hide countdown, since pooled items are reused.
            this.timer = 0f;
            this.SetDepth(depth);
            this.SetNumber(entry.attributeId, entry.fValue, entry.isRate);
            this.SetAttributeName(entry.attributeId);
            Vector3 localPosition = base.transform.localPosition;
            // Only y changes. The height comes from the manager's stacking.
            localPosition.y = height;
            base.transform.localPosition = localPosition;
            if (this.effectAnimator != null)
            {
                Animation effectAnimation = this.effectAnimator.GetComponent<Animation>();
                if (effectAnimation != null)
                {
                    effectAnimation.Play();
                }
            }
        }
    }

    private void Update()
    {
        this.timer += Time.deltaTime;
        if (this.timer >= this.hiddentTime)
        {
            this.OnPlayFinished();
        }
    }
}
