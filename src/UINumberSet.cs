/*
 * Adds a stepper to a number label. Holding the add or sub button repeats the step at a rate that
 * speeds up the longer it is held. The value lives in the label's text, is clamped to min and max,
 * and the buttons are set to state 1 at the limit they reached and state 0 otherwise.
 */
using UnityEngine;
using System.Collections;

public class UINumberSet : MonoBehaviour {

    [SerializeField]
    private int minValue;
    [SerializeField]
    private int maxValue;
    [SerializeField]
    private int stepValue;

    [SerializeField]
    private int startValue;


    [SerializeField]
    private UIItemEx addBtn;

    [SerializeField]
    private UIItemEx subBtn;

    [SerializeField]
    private UILabel valueLabel;

    private bool isAddBtnDown;
    private bool isSubBtnDown;

    private float startTime;
    [SerializeField]
    private float startStepTime = 0.5f;

    public int MinValue
    {
        get { return minValue; }
        set { minValue = value; }
    }

    public int MaxValue
    {
        get { return maxValue; }
        set { maxValue =value; }
    }

    public int StepValue
    {
        get { return stepValue; }
        set { stepValue = value; }
    }

    public float StartStepTime
    {
        get { return startStepTime; }
        set { startStepTime = value; }
    }

    /// <summary>
    /// Reads the value back by parsing the label, falling back to startValue when the text is not
    /// an integer.
    /// </summary>
    public int currentValue
    {
        get { 
            int rev = startValue;
            string revString = valueLabel.text;
            if (int.TryParse(revString, out rev))
            {
                return rev;
            }
            return startValue;
        }
        set {
            // Values at or beyond a bound are clamped to it before being written to the label.
            if (value >= maxValue)
            {
                addBtn.SetState(1,true);
                subBtn.SetState(0,true);
                value = maxValue;
            }
            else if (value <= minValue)
            {
                addBtn.SetState(0,true);
                subBtn.SetState(1,true);
                value = minValue;
            }
            else
            {
                addBtn.SetState(0,true);
                subBtn.SetState(0,true);

            }

            valueLabel.text = value + "";
        
        }
    }

    void Awake()
    {
        UIEventListener.Get(addBtn.gameObject).onPress = OnAddBtn;
        UIEventListener.Get(subBtn.gameObject).onPress = OnSubBtn;
        valueLabel.text = startValue + "";
    }

    /// <summary>
    /// Pressing one button clears the other's flag, so only one direction steps at a time.
    /// </summary>
    private void OnAddBtn(GameObject go, bool state)
    {
        isAddBtnDown = state;
        isSubBtnDown = false;
        SetStart();
    }

    private void OnSubBtn(GameObject go,bool state)
    {
        isSubBtnDown = state;
        isAddBtnDown = false;
        SetStart();
    }

    /// <summary>
    /// Releasing stops every coroutine on this component; each new press starts a fresh stepping
    /// loop.
    /// </summary>
    private void SetStart()
    {
        if (!isSubBtnDown && !isAddBtnDown)
        {
            StopAllCoroutines();
        }
        else
        {
            StartCoroutine(UpdateValue());
        }
    }

    private IEnumerator UpdateValue()
    {
        startTime = Time.unscaledTime;
        float stepV = 0;
        while (true)
        {

            // Elapsed time is doubled and truncated: with 0.5 s, the wait is 0.5 s for the first
            // second, 0.25 s from 1 to 1.5 s, and 0.1 s at 2.5 s.
            stepV = (startStepTime * 1.0f / ((int)Mathf.Max(1, 2*(Time.unscaledTime - startTime))));
            // The first step happens before any wait, so a single tap changes the value once.
            int newValue = currentValue;
            if (isSubBtnDown)
            {
                newValue -= stepValue;
            }
            else if (isAddBtnDown)
            {
                newValue += stepValue;
            }
            currentValue = newValue;
            yield return new WaitForSeconds(stepV);
        }
    }
}
