/*
 * Loading overlay that becomes active at once but shows its animated bar only after delayTime
 * seconds, unless Show is called with isDelay false. Update first counts up to delayTime, then
 * steps the fill every intervalTime seconds. Callers reach the one instance owned by NGUIManager
 * through SetVisible.
 */
using UnityEngine;

public class UIPanelLoading : MonoBehaviour {

    public UISprite point;
    public GameObject loading;

    private float timer = 0;
    private int index = 0;
    private bool IsShow = false;
    public float intervalTime = 0.2f;
    public float delayTime = 1f;

    private bool isDelay = true;

    static UIPanelLoading instance { get { return NGUIManager.instance == null ? null : NGUIManager.instance.loadingPanel;} }

    public static void SetVisible(bool value)
    {
        if (instance != null)
        {
            // 前置loading窗口可见时, 在进入游戏后, 在3d场景资源卸载完并开始预加载的过程中, 该窗口不允许设置为隐藏
            if (GameChangeLoadUI.s_uiPreLoading) return;
            if (value)
                instance.Show();
            else
                instance.Close();
        }
    }

    public void Show(bool isDelay = true) {

        // In single mode Show does nothing, so SetVisible(true) has no effect there.
        if (Config.instance.IsSingleMode())
        {
            return;
        }
        this.isDelay = isDelay;
        gameObject.SetActive(true);
        // Skipping the delay sets IsShow now, so Update goes straight to the fill animation.
        if (!isDelay)
        {
            loading.SetActive(true);
            IsShow = true;
        }
    }

    public void Close() {
        gameObject.SetActive(false);
    }
    void Start() {
        point.fillAmount = 0f;
        point.fillDirection = UIBasicSprite.FillDirection.Horizontal;
        loading.SetActive(false);
    }

    void OnEnable() {
        point.fillAmount = 0f;
        timer = 0;
        index = 0;
         
    }

    void OnDisable() {
        if (loading != null) {
            loading.SetActive(false);
        }

        // Resetting IsShow means the next activation waits through delayTime again, unless Show
        // skips the delay.
        IsShow = false;
    }
 
    void Update() {
        #region 因时间未到而不显示进度条
        if (!IsShow)
        {
            timer += Time.deltaTime;
            if (timer >= delayTime)
            {
                timer = 0;
                loading.SetActive(true);
                IsShow = true;
            }
            else
            {
                return;
            }
        }
        #endregion
        // The timer was reset to 0 when the bar appeared, so interval timing starts fresh from
        // that frame.
        timer += Time.deltaTime;
        if (timer >= intervalTime) {
            timer = 0;
            // index cycles from 0 to 6, giving fills of 0, 1/6 and so on up to 1, then wraps at 7.
            // With intervalTime 0.2, one full cycle takes 7 steps, or 1.4 seconds.
            if (index > 6) {
                index = 0;
            }
            point.fillAmount = (float)index / 6f;
            ++index;
        }
    }
}
