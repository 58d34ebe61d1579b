/*
 * Runs one countdown timer on a lazily created object. registerTime arms it with a duration and a
 * callback. Update counts down by frame time and calls the callback once when time runs out.
 */
using UnityEngine;

public class UIqdWaitTime : MonoBehaviour
{
    static UIqdWaitTime instance;
    private float time;
    private bool isReg = false;
    public delegate void hide();
    public hide hidePanel;

    void OnDestroy()
    {
        instance = null;
    }

    public static UIqdWaitTime Instance
    {
        get
        {
            // Creates a new GameObject with this component on first access. OnDestroy clears the
            // field, so the next access builds another.
            if (instance != null) return instance;
            GameObject go = new GameObject("UIqdWaitTime");
            instance = go.AddComponent<UIqdWaitTime>();
            return instance;
        }
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (isReg)
        {
            time -= Time.deltaTime;
            // Fires once when the countdown reaches zero, then disarms. For example, time 3 runs
            // out after about 3 seconds of frames.
            if (time <= 0)
            {
                hidePanel();
                isReg = false;
            }
        }

    }

    /// <summary>
    /// A new call replaces any pending countdown. Passing false for isReg stores the values without
    /// starting the countdown.
    /// </summary>
    public void registerTime(float time, bool isReg, hide hidePanel)
    {
        this.time = time;
        this.hidePanel = hidePanel;
        this.isReg = isReg;
    }
}
