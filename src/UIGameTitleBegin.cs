/*
 * Plays the opening title animation of a level, chosen by level type. Boss fades the boss
 * background in over 1.5 s and back out over 0.8 s. Normal picks the title sprite by play type,
 * sets the label and plays the normal tween. Ani2 shows the second panel with the given text. In
 * the Normal and Ani2 cases a coroutine hides the panel after 2.5 s. The GameObject is activated
 * on entry and is not deactivated in this file.
 */
using UnityEngine;
using System.Collections;

public class UIGameTitleBegin : MonoBehaviour {

    //背景
    public UISprite backGround;
    //提示信息
    public UILabel titleText;
    //动态切换的图板
    public UISprite titleSprite;

    //boss关卡图板
    public GameObject bossObj;
    //普通ui图板,及其翻遍元素
    public GameObject normalObj;
    //普通ui，后半段ui
    public GameObject obj2;

    public float endAniHeight;
    public float textAppearHeight;
    public float waitTime;
    public float ySpeed1;
    public float ySpeed2;
    float nowHeight;

    //需要切换的字符
    public string atlasName;
    /// <summary>
    /// Title sprite names in PlayType order starting from Escort; None has no entry.
    /// </summary>
    public string[] spriteName;
    //背景高度
    public int normalBackgroundHeight;

    public enum PlayType
    {
        None,
        Escort,
        Parkour,
        Kill,
        Guard,
        Dodge,
        TowerDefense,
    }

    PlayType playType;
	public void Init(GuanQiaType guanQiaType,string text = "",PlayType playType = PlayType.None)
    {
        gameObject.SetActive(true);
        Debug.Log("播放主题动画");
        switch (guanQiaType)
        {
            case GuanQiaType.Boss:
                bossObj.SetActive(true);
                normalObj.SetActive(false);
                obj2.SetActive(false);
                BeginBossAni();
                break;
            // normalObj is not activated here; BeginNormalAni does that just before playing the
            // tween.
            case GuanQiaType.Normal:
                bossObj.SetActive(false);
                obj2.SetActive(false);
                this.playType = playType;
                // The index is playType minus 1, so Kill (3) reads spriteName[2]. The default None
                // gives -1 and throws, so Normal levels need a real play type.
                string spriteAtlasName = "common/atlas_common:" + spriteName[(int)playType - 1];
                UIHelper.SetUISpriteAtlas(titleSprite, spriteAtlasName);
                normalObj.transform.FindChild("titleText").GetComponent<UILabel>().text = text;
                StartCoroutine(BeginNormalAni());
                break;
            case GuanQiaType.Ani2:
                bossObj.SetActive(false);
                normalObj.SetActive(false);
                obj2.SetActive(true);
                StartCoroutine(BeginAni2(text));
                break;
        }
    }

    void BeginBossAni()
    {
        // The fade-out in EndBossAni is chained as the finish callback of this fade-in, so the two
        // run back to back.
        TweenAlpha ta = TweenAlpha.Begin(bossObj.transform.FindChild("background").gameObject, 1.5f, 1);
        ta.SetOnFinished(new EventDelegate.Callback(EndBossAni));

    }

    void EndBossAni()
    {
        TweenAlpha.Begin(bossObj.transform.FindChild("background").gameObject, 0.8f, 0);
    }


    IEnumerator BeginNormalAni()
    {
        var tweenEx = normalObj.GetComponent<UIPlayTweenEx>();
        normalObj.SetActive(true);
        // The tween is reset first so that a replay starts from the beginning instead of its last
        // state.
        tweenEx.ResetToBeginning();
        tweenEx.Play(true);
        yield return new WaitForSeconds(2.5f);

        normalObj.SetActive(false);
    }

    IEnumerator BeginAni2(string title)
    {
        var tween = obj2.GetComponent<UIPlayTweenEx>();
        var txt = obj2.transform.FindChild("txt").GetComponent<UILabel>();
        obj2.gameObject.SetActive(true);
        txt.text = title;
        tween.ResetToBeginning();
        tween.Play(true);
        yield return new WaitForSeconds(2.5f);
        obj2.gameObject.SetActive(false);
    }

	
	
}
