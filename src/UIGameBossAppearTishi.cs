/*
 * Plays a warning effect and sound when InitAni is called. Appear, Wait and Disappear chain as
 * coroutines: fade in at 10 alpha per second, hold for waitTime, fade out at 3 per second, then
 * deactivate.
 */
using System.Collections;
using UnityEngine;

public class UIGameBossAppearTishi : MonoBehaviour
{
	public UISprite bossTitle;

	public float waitTime;

    public UIPanel uiEffectPanel;
	
	private float appearSpeed;
	private float disappearSpeed;

	public void InitAni()
	{
        UIHelper.ShowUIEffect(uiEffectPanel, "fx_ui_jinggao", false, 1, null);
		SndManage.PlayUISnd(SndManage.UISndType.BOSS_jinggao);
	}

	IEnumerator Appear()
	{
        while (bossTitle.alpha < 1)
        {
            bossTitle.alpha += appearSpeed * Time.deltaTime;
            yield return 0;
        }
		StartCoroutine(Wait());
	}

	IEnumerator Wait()
	{
        while (waitTime > 0)
        {
            // waitTime itself is used up, so a second run holds for no time unless waitTime is
            // reset.
            waitTime -= Time.deltaTime;
            yield return 0;
        }
		StartCoroutine(Disappear());
	}

	IEnumerator Disappear()
	{
        while (bossTitle.alpha > 0)
        {
            bossTitle.alpha -= disappearSpeed * Time.deltaTime;
            yield return 0;
        }
		gameObject.SetActive(false);
	}

	void Awake () {
        bossTitle.alpha = 0;
		appearSpeed = 10f;
		disappearSpeed = 3f;
    }
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
