/*
 * Forwards guide helper calls to the script-side type of the same name in the CLRSharp hot-update
 * environment, resolving each method once into a static slot. The helper methods are static and
 * pass null as the target, so they work without creating an instance. Only the object overrides
 * use refType, which the constructor fills from the script's own constructor.
 */
using UnityEngine;

//主工程中的转发类，所有调用都交给热更脚本里的同名类型
public class UIGuideUtil_HotImp
{
    private object refType;

    private static CLRSharp.ICLRType _wantType = null;

    private static CLRSharp.IMethod s_ctor;
    private static CLRSharp.IMethod s_getScrollView;
    private static CLRSharp.IMethod s_isOnScrollViewPath;
    private static CLRSharp.IMethod s_isPlusSysPath;
    private static CLRSharp.IMethod s_checkAndCloseMainCityOtherPanel;
    private static CLRSharp.IMethod s_closeMainCityOtherPanel;
    private static CLRSharp.IMethod s_equals;
    private static CLRSharp.IMethod s_getHashCode;
    private static CLRSharp.IMethod s_getType;
    private static CLRSharp.IMethod s_toString;

    private static readonly System.Type[] NoParams = new System.Type[0];

    public UIGuideUtil_HotImp()
    {
        // The .ctor result becomes refType, which only the object overrides below use.
        refType = CallHot(refType, ref s_ctor, ".ctor", NoParams, null);
    }

    private static CLRSharp.ICLRType wantType
    {
        get
        {
            if (_wantType == null)
            {
                _wantType = LS.HotScriptMgr.Environment.GetType("UIGuideUtil_HotImp");
            }
            return _wantType;
        }
    }

    private static object CallHot(object target, ref CLRSharp.IMethod cache, string name, System.Type[] paramTypes, object[] args)
    {
        if (cache == null)
        {
            // Resolution happens only while the slot is null; after that, the cached method is
            // reused whatever name is passed, so each slot must stay tied to one member.
            cache = wantType.GetMethod(name, LS.HotScriptMgr.Make(paramTypes));
        }
        return cache.Invoke(LS.HotScriptMgr.Context, target, args);
    }

    //判断某物体是否在ScrollView内
    public static UIScrollView GetScrollView(Transform go)
    {
        // Passes a null target, so no instance is needed, and converts the result to UIScrollView
        // through SwitchType.
        object result = CallHot(null, ref s_getScrollView, "GetScrollView", new System.Type[] { typeof(Transform) }, new object[] { go });
        return LS.HotScriptMgr.SwitchType<UIScrollView>(result);
    }

    //判断一个路径是否在某个 ScrollView内
    public static bool IsOnScrollViewPath(string path)
    {
        // The script's answer comes back boxed and is converted to bool.
        object result = CallHot(null, ref s_isOnScrollViewPath, "IsOnScrollViewPath", new System.Type[] { typeof(string) }, new object[] { path });
        return LS.HotScriptMgr.SwitchType<bool>(result);
    }

    public static bool IsPlusSysPath(string objPath)
    {
        object result = CallHot(null, ref s_isPlusSysPath, "IsPlusSysPath", new System.Type[] { typeof(string) }, new object[] { objPath });
        return LS.HotScriptMgr.SwitchType<bool>(result);
    }

    public static void CheckAndCloseMainCityOtherPanel(string objPath)
    {
        CallHot(null, ref s_checkAndCloseMainCityOtherPanel, "CheckAndCloseMainCityOtherPanel", new System.Type[] { typeof(string) }, new object[] { objPath });
    }

    //关闭主界面上的所有界面
    public static void CloseMainCityOtherPanel()
    {
        CallHot(null, ref s_closeMainCityOtherPanel, "CloseMainCityOtherPanel", NoParams, null);
    }

    public new bool Equals(object obj)
    {
        // Uses refType, so this and the other object overrides need an instance built by the
        // constructor first. The new modifier only hides the object members for calls made through
        // this static type.
        object result = CallHot(refType, ref s_equals, "Equals", new System.Type[] { typeof(object) }, new object[] { obj });
        return LS.HotScriptMgr.SwitchType<bool>(result);
    }

    public new int GetHashCode()
    {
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
