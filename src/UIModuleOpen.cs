/*
 * Plays one module-unlock announcement on a loaded UI prefab. StartOpen resets the icon and text,
 * then the DisplayModule coroutine scales the card in, plays sounds, records the opening, flies
 * the icon toward the main city entry and shrinks the card. FinishOpen destroys the object and
 * calls the end callback, which UIModuleOpenLogic uses to move to the next queued module.
 * InterruptOpen tears the object down without calling that callback.
 */
using UnityEngine;
using System.Collections;

public class UIModuleOpen : MonoBehaviour
{
	public const string PREFAB_NAME = "UIModuleOpen";
	public GameObject m_moduleRootObj;
	public UIPanel m_effectPanel;
	public UIPanel m_trailEffectPanel;
	public UISprite m_iconSprite;
	public UILabel m_descriptionLabel;
	public float m_displayTime = 2.0f;

	GameObject m_go;
	Vector3 m_iconStartPos;
	ModulePrototype m_curModule;
	SystemManager.SystemEnum m_sysEnum;
	System.Action ModuleOpenEnd;
	bool m_isModuleOpenning = false;
	TweenPosition m_iconTween;
	GameObject m_trailObject;
	
	public void StartOpen(ModulePrototype openModule, System.Action endFun = null)
	{
		m_isModuleOpenning = true;
		m_curModule = openModule;
		ModuleOpenEnd = endFun;

		// The root module id is cast to a SystemManager.SystemEnum value, which is later passed to
		// the main city in OpenSystemFunc and Show.
		m_sysEnum = (SystemManager.SystemEnum)m_curModule.m_rootModuleId;
		ShowModuleUI(m_curModule.m_icon, m_curModule.m_word);
	}
	
	private void FinishOpen()
	{
		m_isModuleOpenning = false;
		ObjectPool.Destroy(m_go);
		if (ModuleOpenEnd != null)
		{
            ModuleOpenEnd();
		}
	}
	
	public void InterruptOpen()
	{
		if (!m_isModuleOpenning)
		{
			return;
		}
		m_isModuleOpenning = false;
		ObjectPool.Destroy(m_go);
	}
	
	void ShowModuleUI(string icon, string text)
	{
		m_iconSprite.gameObject.SetActive(false);
        m_iconSprite.transform.localScale = Vector3.one;
        // A root module (id equal to its root id) goes back to the position saved in Awake, while
        // a sub-module is placed at a fixed offset. Both are sized 108 by 98.
        if (m_curModule.m_idNum == m_curModule.m_rootModuleId)
        {
            m_iconSprite.transform.localPosition = m_iconStartPos;
            m_iconSprite.SetDimensions(108, 98);
        }
        else
        {
            m_iconSprite.transform.localPosition = new Vector3(-6.0f, 50.0f, 0.0f);
            m_iconSprite.SetDimensions(108, 98);
        }
        UIHelper.SetUISpriteAtlas(m_iconSprite, icon, false);
		m_descriptionLabel.text = text;
		m_effectPanel.gameObject.SetActive(false);
        // The card starts at scale zero so that DisplayModule can tween it in.
        m_moduleRootObj.transform.localScale = Vector3.zero;

		// Stopping earlier coroutines keeps a previous announcement's timeline from running over
		// this one.
		StopAllCoroutines();
		StartCoroutine(DisplayModule());
	}

	/// <summary>
	/// With the default m_displayTime of 2 s, the waits are 0.05 s, 0.1 s, 2 s and 1 s, so
	/// FinishOpen runs about 3.15 s after start, plus frame time.
	/// </summary>
	IEnumerator DisplayModule()
	{
		m_effectPanel.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.05f);

		TweenScale.Begin(m_moduleRootObj, 0.2f, Vector3.one);

		yield return new WaitForSeconds(0.1f);
		
		m_iconSprite.gameObject.SetActive(true);
		SndManage.PlayUISnd(SndManage.UISndType.ui_open_build);
		if (!string.IsNullOrEmpty (m_curModule.m_sndId))
		{
			SndManage.PlayTalkSnd(m_curModule.m_sndId, 0f);
		}

		yield return new WaitForSeconds(m_displayTime);
		// The opening is recorded only once the full display time has passed.
		NGUIManager.instance.uiGuideAgent.SendModuleOpenedRecord (m_curModule.m_id);

        MainThread.instance.nguiManager.mainCityAgent.OpenSystemFunc(TweenToList,m_sysEnum);
		//轨迹特效
		m_trailEffectPanel.gameObject.SetActive(true);

        ObjectPool.LoadPrefab("fx_ui_kaiqixinjineng_trail", LoadTrailEffectEnd, null, false);

        TweenScale.Begin(m_moduleRootObj, 0.2f, Vector3.zero);
		yield return new WaitForSeconds(1.0f);

		// Detaching the trail before FinishOpen takes it out of this object's hierarchy.
		if (m_trailObject != null)
		{
			m_trailObject.transform.parent = null;
		}
		m_iconSprite.gameObject.SetActive(false);

		FinishOpen();
	}

	/// <summary>
	/// Converts the world point v3 into the icon's parent space. The icon is unparented, moved to
	/// v3 and reparented (Unity keeps the world position), and its new localPosition is read before
	/// the old one is restored. The icon then tweens there over 0.5 s, shrinking to 0.8 unless the
	/// system is mission.
	/// </summary>
	public void TweenToList(Vector3 v3)
	{
		Vector3 lp = m_iconSprite.transform.localPosition;
		Transform pt = m_iconSprite.transform.parent;
		m_iconSprite.transform.parent = null;
		m_iconSprite.transform.position = v3;
		m_iconSprite.transform.parent = pt;
		Vector3 pos = m_iconSprite.transform.localPosition;
		m_iconSprite.transform.localPosition = lp;
		m_iconTween = TweenPosition.Begin(m_iconSprite.gameObject, 0.5f, pos);
		if (m_sysEnum != SystemManager.SystemEnum.mission)
		{
			TweenScale.Begin(m_iconSprite.gameObject, 0.5f, new Vector3(0.8f, 0.8f, 1.0f));
		}
		
		EventDelegate.Add(m_iconTween.onFinished, OnTweenOver);
	}

	void OnTweenOver()
	{
		// Unhooks itself so the handler runs once for each TweenToList call.
		EventDelegate.Remove(m_iconTween.onFinished, OnTweenOver);
		MainThread.instance.nguiManager.mainCityAgent.Show(m_sysEnum);
	}

    void LoadOpenEffectEnd(GameObject go, object para)
    {
        if (go == null)
        {
            return;
        }

        GameObject effectObj = Instantiate(go) as GameObject;
        effectObj.transform.parent = m_effectPanel.transform;
        effectObj.transform.localPosition = Vector3.zero;
        effectObj.transform.localScale = Vector3.one;
		UIHelper.SetUIEffectQueue (m_effectPanel, effectObj, 1);
    }

    void LoadTrailEffectEnd(GameObject go, object para)
    {
        if (go == null)
        {
            return;
        }

        m_trailObject = go;

        m_trailObject.transform.parent = m_trailEffectPanel.transform;
        m_trailObject.transform.localPosition = Vector3.zero;
        m_trailObject.transform.localScale = Vector3.one;
		UIHelper.SetUIEffectQueue (m_trailEffectPanel, m_trailObject, 1);
    }

	// Use this for initialization
	void Awake()
	{
		m_go = gameObject;
		// Saved before any announcement moves the icon, so ShowModuleUI can return root modules to
		// this position.
		m_iconStartPos = m_iconSprite.transform.localPosition;
		m_effectPanel.gameObject.SetActive(false);
        PackTool.PrefabLoad.Load("Fx_Ui_kaiqixingongneng", LoadOpenEffectEnd, null, false, false);
	}

	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{

	}
}
