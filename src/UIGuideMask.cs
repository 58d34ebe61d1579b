/*
 * A MonoBehaviour shell that builds a UIGuideMask_HotImp in Awake, then forwards Awake, Update,
 * OnDestroy and each of its public calls to that instance. Its only logic of its own is for robot
 * test runs. When AutoPlayManage.instance.m_isTestRobot is set, arming the global tap, the self
 * button or a guide button also starts a one-second coroutine that completes that hook without
 * player input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGuideMask : MonoBehaviour
{
    public const string PREFAB_NAME = "UIGuideMarsk";
    public const int GUIDE_PANEL_DEPTH = 10100;

    //热更实例
    public UIGuideMask_HotImp m_hotImpl = null;

    //手指UI
    public GameObject m_handObj;
    //方向箭头
    public GameObject m_arrowObj;
    //遮罩UI对象
    public GameObject m_maskObj;
    //新手引导完成的按钮引导点击
    public GameObject m_selfBtnObj;
    //新手完成的按钮控件
    public UIButton m_selfBtn;

    void Awake()
    {
        // Created before anything else touches it; every forwarding method below dereferences
        // m_hotImpl without a null check, so none of them may run before Awake.
        m_hotImpl = new UIGuideMask_HotImp(this);
        m_hotImpl.OnAwake();
    }

    void OnDestroy()
    {
        m_hotImpl.OnDestroy();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        m_hotImpl.OnUpdate();
    }

    #region basic hook

    //全屏幕幕点击事件
    public void SetGlobalTap(Action finishFun)
    {
        m_hotImpl.SetGlobalTap(finishFun);

        if (AutoPlayManage.instance.m_isTestRobot)
        {
            // Stopping by name before starting keeps one pending auto-finish per hook when the
            // hook is armed again. StopCoroutine with a string only stops coroutines started with
            // the same string, which is why both calls use the name form.
            this.StopCoroutine("AutoEndGuideStep");
            this.StartCoroutine("AutoEndGuideStep");
        }
    }

    IEnumerator AutoEndGuideStep()
    {
        yield return new WaitForSeconds(1f);
        // Passes a null gesture, so the robot takes the same path as a real full-screen tap.
        OnTap();
    }

    public void CloseGlobalTap()
    {
        m_hotImpl.CloseGlobalTap();
    }

    void OnTap(TapGesture gesture = null)
    {
        m_hotImpl.OnTap(gesture);
    }

    public bool SetTips(string talkId)
    {
        return m_hotImpl.SetTips(talkId);
    }

    //设置手的位置
    public void SetHand(Transform posObj)
    {
        m_hotImpl.SetHand(posObj);
    }

    public void SetHand(Vector3 pos)
    {
        m_hotImpl.SetHand(pos);
    }

    //显示方向箭头
    public void SetArrow(Transform posObj, string paramStr)
    {
        m_hotImpl.SetArrow(posObj, paramStr);
    }

    public void SetMaskAlpha(float alpha = 0.5f)
    {
        m_hotImpl.SetMaskAlpha(alpha);
    }

    //设置引导对象
    public bool SetGuideObject(GameObject guideObj, bool changePanel)
    {
        return m_hotImpl.SetGuideObject(guideObj, changePanel);
    }

    public void SetSelfButton(EventDelegate.Callback clickEvent)
    {
        m_hotImpl.SetSelfButton(clickEvent);
        if (AutoPlayManage.instance.m_isTestRobot)
        {
            this.StopCoroutine("AutoEndSelfBtnClick");
            this.StartCoroutine("AutoEndSelfBtnClick");
        }
    }

    IEnumerator AutoEndSelfBtnClick()
    {
        yield return new WaitForSeconds(1f);
        m_hotImpl.AutoEndSelfBtnClick();
    }

    public void SetGuideButton(UIButton btn, EventDelegate.Callback clickEvent)
    {
        m_hotImpl.SetGuideButton(btn, clickEvent);

        if (AutoPlayManage.instance.m_isTestRobot)
        {
            this.StopCoroutine("AutoEndBtnClick");
            this.StartCoroutine("AutoEndBtnClick");
        }
    }

    IEnumerator AutoEndBtnClick()
    {
        yield return new WaitForSeconds(1f);
        m_hotImpl.AutoEndBtnClick();
    }

    public void ShowGuideMask(Action updateFun)
    {
        m_hotImpl.ShowGuideMask(updateFun);
    }

    //关闭引导
    public void CloseGuideMask(bool normalFinished = false)
    {
        m_hotImpl.CloseGuideMask(normalFinished);
    }

    public void DisableSelfObjects()
    {
        m_hotImpl.DisableSelfObjects();
    }

    #endregion
}
