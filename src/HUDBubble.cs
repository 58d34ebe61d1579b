/*
 * Shows a timed speech bubble for a target object and can lock the screen so that taps are routed
 * to this bubble. ShowContent schedules Remove after showTime and lifts a one-second tap guard.
 * Taps before the guard lifts are ignored, and later taps dismiss the bubble early. Remove unlocks
 * the screen, resumes plot playback if asked, and returns the object to ObjectPool.
 */
using UnityEngine;

public class HUDBubble : MonoBehaviour
{
    public UILabel content_lab;
    public UISprite bgSp;

    [HideInInspector]
    public GameObject targetGO;

    bool _isContinue;
    bool _isLockScreen;
    bool isProtectSign;

    public bool IsBubblePlaying { get; private set; }

    /// <summary>
    /// p_targetGO 显示对白的GO
    /// contentStr 对白内容
    /// showTime 显示时间
    /// </summary>
    public void ShowContent(GameObject p_targetGO, string contentStr, float showTime = 2f, bool isContinue = false, bool isLockScreen = false)
    {
        targetGO = p_targetGO;
        gameObject.SetActive(true);

        content_lab.text = contentStr;
        _isContinue = isContinue;
        _isLockScreen = isLockScreen;
        if (isLockScreen)
        {
            HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
            HUDRoot.tapRecognizer.EventMessageTarget = gameObject;
        }

        // With showTime 2, taps in the first second are ignored, a tap after that dismisses the
        // bubble at once, and otherwise Remove runs at 2 seconds.
        isProtectSign = true;
        IsBubblePlaying = true;
        CancelInvoke("Remove");
        Invoke("Remove", showTime);

        CancelInvoke("CleanProtect");
        Invoke("CleanProtect", 1f);
    }

    void CleanProtect()
    {
        isProtectSign = false;
    }
    void Remove()
    {
        isProtectSign = false;
        IsBubblePlaying = false;
        if (_isLockScreen)
        {
            HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
        }
        
        if (_isContinue)
        {
            PlotManager.Play();
            // Cleared so that OnDestroy does not resume the plot a second time.
            _isContinue = false;
        }

        ObjectPool.Destroy(gameObject);
    }
    
    void OnDestroy()
    {
        if (_isContinue)
        {
            PlotManager.Play();
            _isContinue = false;
        }
    }

    public void OnTap(TapGesture gesture)
    {
        if (isProtectSign)
        {
            return;
        }
        Del();
    }
    public void Del()
    {
        if (this != null && gameObject != null)
        {
            CancelInvoke("Remove");
            Remove();
        }
    }
}
