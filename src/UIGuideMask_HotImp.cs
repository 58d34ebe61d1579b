/*
 * Forwards every call on a guide mask to the script-side type of the same name, run by the
 * CLRSharp hot-update environment. The constructor asks that type to build its own instance for
 * the given UIGuideMask and keeps it in refType. Each method or property then resolves the
 * matching script member once, caches it in a static slot, and invokes it on refType with
 * LS.HotScriptMgr.Context. Results come back as object and are converted by
 * LS.HotScriptMgr.SwitchType. The static slots are shared by all instances, so each lookup happens
 * only on the first call of that member.
 */
using UnityEngine;

//主工程中的转发类，所有调用都交给热更脚本里的同名类型
public class UIGuideMask_HotImp
{
    /// <summary>
    /// Script-side instance that receives every forwarded call; it is null until the constructor
    /// call returns.
    /// </summary>
    private object refType;

    private static CLRSharp.ICLRType _wantType = null;

    /// <summary>
    /// Each slot caches one member for one exact name and parameter list. A slot is filled on first
    /// use and then reused without checking the name, so two members must never share a slot.
    /// </summary>
    private static CLRSharp.IMethod s_ctor;
    private static CLRSharp.IField s_finishFun;
    private static CLRSharp.IField s_updateFun;
    private static CLRSharp.IMethod s_setGlobalTap;
    private static CLRSharp.IMethod s_closeGlobalTap;
    private static CLRSharp.IMethod s_onTap;
    private static CLRSharp.IMethod s_setTips;
    private static CLRSharp.IMethod s_setHandTransform;
    private static CLRSharp.IMethod s_setHandPosition;
    private static CLRSharp.IMethod s_setArrow;
    private static CLRSharp.IMethod s_setMaskAlpha;
    private static CLRSharp.IMethod s_setGuideObject;
    private static CLRSharp.IMethod s_setSelfButton;
    private static CLRSharp.IMethod s_autoEndSelfBtnClick;
    private static CLRSharp.IMethod s_setGuideButton;
    private static CLRSharp.IMethod s_autoEndBtnClick;
    private static CLRSharp.IMethod s_showGuideMask;
    private static CLRSharp.IMethod s_closeGuideMask;
    private static CLRSharp.IMethod s_disableSelfObjects;
    private static CLRSharp.IMethod s_onAwake;
    private static CLRSharp.IMethod s_onDestroy;
    private static CLRSharp.IMethod s_onUpdate;
    private static CLRSharp.IMethod s_equals;
    private static CLRSharp.IMethod s_getHashCode;
    private static CLRSharp.IMethod s_getType;
    private static CLRSharp.IMethod s_toString;

    /// <summary>
    /// Shared empty parameter list for members that take no arguments; their args are passed as
    /// null.
    /// </summary>
    private static readonly System.Type[] NoParams = new System.Type[0];

    public UIGuideMask_HotImp(UIGuideMask self)
    {
        // refType is still null here, so the script's .ctor is invoked with no target, and its
        // return value becomes the instance that all later calls use.
        refType = CallHot(refType, ref s_ctor, ".ctor", new System.Type[] { typeof(UIGuideMask) }, new object[] { self });
    }

    private static CLRSharp.ICLRType wantType
    {
        get
        {
            // Resolved by name on first access and kept for all later calls, across every
            // instance.
            if (_wantType == null)
            {
                _wantType = LS.HotScriptMgr.Environment.GetType("UIGuideMask_HotImp");
            }
            return _wantType;
        }
    }

    private static CLRSharp.IField GetHotField(ref CLRSharp.IField cache, string name)
    {
        if (cache == null)
        {
            cache = wantType.GetField(name);
        }
        return cache;
    }

    /// <summary>
    /// Lazily resolves the method by name and by the parameter types converted through
    /// LS.HotScriptMgr.Make, stores it in the caller's slot, then invokes it on target with the
    /// shared hot-script context and returns the raw result.
    /// </summary>
    private static object CallHot(object target, ref CLRSharp.IMethod cache, string name, System.Type[] paramTypes, object[] args)
    {
        if (cache == null)
        {
            cache = wantType.GetMethod(name, LS.HotScriptMgr.Make(paramTypes));
        }
        return cache.Invoke(LS.HotScriptMgr.Context, target, args);
    }

    public System.Action FinishFun
    {
        // Reads and writes the script-side field on refType directly, so the value lives in the
        // script instance rather than in this wrapper.
        set { GetHotField(ref s_finishFun, "FinishFun").Set(refType, value); }
        get { return (System.Action)GetHotField(ref s_finishFun, "FinishFun").Get(refType); }
    }

    public System.Action UpdateFun
    {
        set { GetHotField(ref s_updateFun, "UpdateFun").Set(refType, value); }
        get { return (System.Action)GetHotField(ref s_updateFun, "UpdateFun").Get(refType); }
    }

    #region 主界面全屏区域
    public void SetGlobalTap(System.Action finishFun)
    {
        CallHot(refType, ref s_setGlobalTap, "SetGlobalTap", new System.Type[] { typeof(System.Action) }, new object[] { finishFun });
    }

    //退出强制指引框
    public void CloseGlobalTap()
    {
        CallHot(refType, ref s_closeGlobalTap, "CloseGlobalTap", NoParams, null);
    }

    public void OnTap(TapGesture gesture)
    {
        CallHot(refType, ref s_onTap, "OnTap", new System.Type[] { typeof(TapGesture) }, new object[] { gesture });
    }
    #endregion

    #region 提示框
    //显示提示，返回是否成功
    public bool SetTips(string talkId)
    {
        // The script's answer comes back boxed and is converted to bool through SwitchType.
        object result = CallHot(refType, ref s_setTips, "SetTips", new System.Type[] { typeof(string) }, new object[] { talkId });
        return LS.HotScriptMgr.SwitchType<bool>(result);
    }
    #endregion

    #region 手
    //设置手指指向。
    public void SetHand(Transform posObj)
    {
        // The two SetHand overloads use separate slots because each one resolves a different
        // script method by its parameter type; sharing a slot would call whichever overload was
        // cached first.
        CallHot(refType, ref s_setHandTransform, "SetHand", new System.Type[] { typeof(Transform) }, new object[] { posObj });
    }

    public void SetHand(Vector3 pos)
    {
        CallHot(refType, ref s_setHandPosition, "SetHand", new System.Type[] { typeof(Vector3) }, new object[] { pos });
    }
    #endregion

    #region 箭头 走动画
    public void SetArrow(Transform posObj, string paramStr)
    {
        CallHot(refType, ref s_setArrow, "SetArrow", new System.Type[] { typeof(Transform), typeof(string) }, new object[] { posObj, paramStr });
    }
    #endregion

    #region 遮照
    //设置遮罩的透明度
    public void SetMaskAlpha(float alpha)
    {
        CallHot(refType, ref s_setMaskAlpha, "SetMaskAlpha", new System.Type[] { typeof(float) }, new object[] { alpha });
    }

    public bool SetGuideObject(GameObject guideObj, bool changePanel)
    {
        object result = CallHot(refType, ref s_setGuideObject, "SetGuideObject", new System.Type[] { typeof(GameObject), typeof(bool) }, new object[] { guideObj, changePanel });
        return LS.HotScriptMgr.SwitchType<bool>(result);
    }

    public void SetSelfButton(EventDelegate.Callback clickEvent)
    {
        CallHot(refType, ref s_setSelfButton, "SetSelfButton", new System.Type[] { typeof(EventDelegate.Callback) }, new object[] { clickEvent });
    }
    public void AutoEndSelfBtnClick()
    {
        CallHot(refType, ref s_autoEndSelfBtnClick, "AutoEndSelfBtnClick", NoParams, null);
    }

    public void SetGuideButton(UIButton btn, EventDelegate.Callback clickEvent)
    {
        CallHot(refType, ref s_setGuideButton, "SetGuideButton", new System.Type[] { typeof(UIButton), typeof(EventDelegate.Callback) }, new object[] { btn, clickEvent });
    }
    public void AutoEndBtnClick()
    {
        CallHot(refType, ref s_autoEndBtnClick, "AutoEndBtnClick", NoParams, null);
    }
    #endregion

    public void ShowGuideMask(System.Action updateFun)
    {
        CallHot(refType, ref s_showGuideMask, "ShowGuideMask", new System.Type[] { typeof(System.Action) }, new object[] { updateFun });
    }

    //关闭强制指引
    public void CloseGuideMask(bool normalFinished)
    {
        CallHot(refType, ref s_closeGuideMask, "CloseGuideMask", new System.Type[] { typeof(bool) }, new object[] { normalFinished });
    }

    //关闭已显示的其他相关对象
    public void DisableSelfObjects()
    {
        CallHot(refType, ref s_disableSelfObjects, "DisableSelfObjects", NoParams, null);
    }

    public void OnAwake()
    {
        CallHot(refType, ref s_onAwake, "OnAwake", NoParams, null);
    }

    public void OnDestroy()
    {
        CallHot(refType, ref s_onDestroy, "OnDestroy", NoParams, null);
    }

    public void OnUpdate()
    {
        CallHot(refType, ref s_onUpdate, "OnUpdate", NoParams, null);
    }

    /// <summary>
    /// The new modifier only hides object's Equals, so a call made through an object reference
    /// still runs the wrapper's own object.Equals rather than the script's.
    /// </summary>
    public new bool Equals(object obj)
    {
        object result = CallHot(refType, ref s_equals, "Equals", new System.Type[] { typeof(object) }, new object[] { obj });
        return LS.HotScriptMgr.SwitchType<bool>(result);
    }

    public new int GetHashCode()
    {
        // As with Equals, only calls made through this static type reach the script's GetHashCode.
        object result = CallHot(refType, ref s_getHashCode, "GetHashCode", NoParams, null);
        return LS.HotScriptMgr.SwitchType<int>(result);
    }

    public new System.Type GetType()
    {
        object result = CallHot(refType, ref s_getType, "GetType", NoParams, null);
        return LS.HotScriptMgr.SwitchType<System.Type>(result);
    }

    public new string ToString()
    {
        object result = CallHot(refType, ref s_toString, "ToString", NoParams, null);
        return LS.HotScriptMgr.SwitchType<string>(result);
    }
}
