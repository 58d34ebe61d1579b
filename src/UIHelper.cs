/*
 * Static helpers for an NGUI-based Unity interface: binding data lists to pooled item views,
 * assigning atlas sprites and textures through asynchronous loaders, walking and clearing
 * transform hierarchies, scrolling scroll views to targets, spawning UI effects with render-queue
 * setup, and formatting times and reward strings. The sprite and texture setters share the static
 * loading_total counter. They raise it before each asynchronous load and lower it first thing in
 * the load callback, so isLoadEnd reports idle only when none of these loads and no PrefabLoad
 * load is pending. Most scroll helpers check ScrollCanDrag before moving anything. LimitLength
 * fills the shared character-width table through CacheLimitDict on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using PackTool;

public class UIHelper
{
    /// <summary>
    /// Count of atlas and texture loads started by this class whose callbacks have not yet run;
    /// read through isLoadEnd.
    /// </summary>
    public static int loading_total { get; protected set; }

    /// <summary>
    /// Width charged by LimitLength for any character that has no entry in _limitDict.
    /// </summary>
    public static int _defLength = 18;
    /// <summary>
    /// Filled only once, by CacheLimitDict; any entry already present makes that method skip
    /// filling.
    /// </summary>
    public static Dictionary<char, int> _limitDict = new Dictionary<char, int>();//一个字符的长度定义,25=1个float长，另外主要是尽量保证这些数字和符号居中

    //通过时间转换string
    public static string GetDateTimeText(DateTime time)
    {
        // Fields are written without zero padding, so single-digit months, hours or minutes print
        // as one digit.
        return string.Format("{0}-{1}-{2}-{3}-{4}-{5}", new object[] {
        time.Year, time.Month,time.Day,time.Hour,time.Minute,time.Second });
    }

    /// <summary>
    /// 设置数据列表
    /// </summary>
    public static void SetItemDataList<T1, T2>(GameObject parent, UIGrid grids, T1 stencil, List<T1> items, List<T2> datas, Action<T1, T2, int> fun)
        where T1 : MonoBehaviour
    {
        // Reuses existing views in order and clones the stencil only when there are more data
        // entries than views. Example: 5 views and 3 data entries reuse views 0 to 2, fill them
        // through fun and hide views 3 and 4.
        T1 item = null;
        for (int i = 0; i < datas.Count; i++)
        {
            if (i >= items.Count)
            {
                // The new clone is appended to items, so the caller's list grows and keeps the
                // pool for later calls.
                item = NGUITools.AddChild(parent, stencil.gameObject).GetComponent<T1>();
                items.Add(item);
            }
            else
            {
                item = items[i];
                // Reactivation is needed because an earlier call with fewer data entries may have
                // hidden this view.
                item.gameObject.SetActive(true);
            }
            fun(item, datas[i], i);
        }
        // Surplus views are hidden rather than destroyed, so they stay in items for reuse.
        for (int i = datas.Count; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }
        // UnityEngine.Object converts to bool, so a null or destroyed grid skips the layout step.
        if (grids)
        {
            // Only the first datas.Count views are laid out, which leaves the hidden surplus out
            // of the layout.
            grids.Reposition(items, 0, datas.Count);
        }
    }

    public static bool isLoadEnd
    {
        get
        {
            // Both counters must be zero: the ones started here and the ones PrefabLoad is
            // tracking.
            if (loading_total == 0 && PrefabLoad.CurrentLoading == 0)
            {
                return true;
            }
            return false;
        }
    }

    public static T GetOrAddComponent<T>(GameObject go) where T : MonoBehaviour
    {
        // Returns an existing T if present, so repeated calls never add a second component of the
        // same type.
        var comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    static void SetUISprite(UISprite sprite, string spriteName, bool isPerfect = false, Action fun = null)
    {
        if (sprite == null)
        {
            return;
        }
        // An empty name clears both atlas and sprite name instead of loading, so the sprite ends
        // up blank.
        if (string.IsNullOrEmpty(spriteName))
        {
            sprite.atlas = null;
            sprite.spriteName = string.Empty;
            return;
        }
        SetUISpriteAtlasImp(sprite, spriteName, isPerfect, fun);
    }

    public static void SetUISpriteAtlas(UISprite sprite, string spriteName, bool isPerfect = false)
    {
        SetUISprite(sprite, spriteName, isPerfect);
    }

    public static void SetUISpriteTexture(UISprite sprite, string spriteName, bool isPerfect = false, Action fun = null)
    {
        SetUISprite(sprite, spriteName, isPerfect, fun);
    }

    static void SetUISpriteAtlasImp(UISprite sprite, string spriteName, bool isPerfect = false, Action fun = null)
    {
        // Only the bare name goes to the loader and is stored as spriteName. For example,
        // "ui/common/btn.png" becomes "btn".
        spriteName = UIHelper.AtlasAssetPath(spriteName);
        // Raised before the load starts and lowered at the top of the callback, so the count
        // balances even when the sprite is gone by then.
        loading_total += 1;
        // fun is passed as the loader's user-data object and returns as obj, where it is cast back
        // to Action and invoked after the sprite is set.
        UISpriteDataLoad.Load(spriteName, (UIAtlas atlas, object obj) =>
        {
            loading_total -= 1;
            // Unity's overloaded equality makes a destroyed sprite compare equal to null, so a
            // view destroyed while loading is left alone.
            if (sprite == null)
            {
                return;
            }
            sprite.atlas = atlas;
            sprite.spriteName = spriteName;
            if (isPerfect)
            {
                sprite.MakePixelPerfect();
            }
            if (obj != null)
            {
                Action act = (Action)obj;
                act();
            }
        }, fun);
    }

    /// <summary>
    /// 图标路径变名称：一级目录？：/分割
    /// </summary>
    static public string AtlasAssetPath(string spriteName)
    {
        // Keeps only the text after the last '/' or ':'. For example, "icons/item:sword.png"
        // becomes "sword.png" and then "sword".
        int index = spriteName.LastIndexOfAny(new char[] { '/', ':' });
        if (index != -1)
            spriteName = spriteName.Substring(index + 1);

        // The ".png" check is case-sensitive, so a name ending in ".PNG" keeps its extension.
        if (spriteName.EndsWith(".png"))
            spriteName = spriteName.Substring(0, spriteName.Length - 4);
        return spriteName;
    }

    #region Icon(char sprite -> icon)

    public static void SetItemIcon(UISprite sprite, string spriteName, bool opeClip = false, bool isPerfect = false, System.Action fun = null)
    {
        if (sprite == null)
        {
            Debuger.LogError("SetItemIcon sprite == null");
            return;
        }
        if (string.IsNullOrEmpty(spriteName))
        {
            Debuger.LogError("SetItemIcon: empty!");
            sprite.atlas = null;
            sprite.spriteName = string.Empty;
            return;
        }

        spriteName = UIHelper.AtlasAssetPath(spriteName);
        loading_total += 1;
        // Unlike SetUISpriteAtlasImp, no user-data object is passed; fun is captured by the
        // closure and runs at the end.
        UISpriteDataLoad.Load(spriteName, (UIAtlas atlas, object o) =>
        {
            loading_total -= 1;
            if (sprite == null)
            {
                return;
            }
            // The clip flag is applied before the atlas check, so it is set even when the load
            // fails.
            if (sprite is UIClipSprite)
            {
                UIClipSprite spriteClip = sprite as UIClipSprite;
                spriteClip.OpeClip = opeClip;
            }
            // A failed load leaves the sprite blank instead of keeping its previous image.
            if (atlas == null)
            {
                Debuger.LogError("OnLoadAtlasEnd 加载资源失败!" + spriteName);
                sprite.spriteName = string.Empty;
                sprite.atlas = null;
                return;
            }
            sprite.spriteName = spriteName;
            sprite.atlas = atlas;
            if (isPerfect)
            {
                sprite.MakePixelPerfect();
            }
            UISpriteData d = sprite.GetAtlasSprite();
            // Both branches apply the same rule to a height-driven sprite. The ratio is the padded
            // sprite width over the padded height, and then the width is recomputed from the
            // current height. Example: width 60 with padding 2 on each side and height 40 with no
            // padding gives 64/40 = 1.6.
            if ((sprite.type == UIBasicSprite.Type.Simple || sprite.spriteName.StartsWith("ui_fuwenicon_di")) && d != null && sprite.keepAspectRatio == UIBasicSprite.AspectRatioSource.BasedOnHeight)
            {
                sprite.aspectRatio = (float)(d.width + d.paddingLeft + d.paddingRight) / (float)(d.height + d.paddingTop + d.paddingBottom);
                sprite.SetDimensions(0, sprite.height);
            }
            else if (d != null && sprite.keepAspectRatio == UIBasicSprite.AspectRatioSource.BasedOnHeight)
            {
                sprite.aspectRatio = (float)(d.width + d.paddingLeft + d.paddingRight) / (float)(d.height + d.paddingTop + d.paddingBottom);
                sprite.SetDimensions(0, sprite.height);
            }

            // The mirror case for width-driven sprites: the width is kept and the height is
            // derived from the same padded ratio.
            if (sprite.type == UIBasicSprite.Type.Simple || sprite.spriteName.StartsWith("ui_fuwenicon_di"))
            {
                if (d != null && sprite.keepAspectRatio == UIBasicSprite.AspectRatioSource.BasedOnWidth)
                {
                    sprite.aspectRatio = (float)(d.width + d.paddingLeft + d.paddingRight) / (float)(d.height + d.paddingTop + d.paddingBottom);
                    sprite.SetDimensions(sprite.width, 0);
                }
            }
            else if (d != null && sprite.keepAspectRatio == UIBasicSprite.AspectRatioSource.BasedOnWidth)
            {
                sprite.aspectRatio = (float)(d.width + d.paddingLeft + d.paddingRight) / (float)(d.height + d.paddingTop + d.paddingBottom);
                sprite.SetDimensions(sprite.width, 0);
            }
            // Runs only after a successful load; the failure path returns before reaching it.
            if (fun != null)
            {
                fun();
            }
        }, null);
    }

    public static void AutoSetItemIconByID(UIClipSprite sprite, string itemID, bool isSmall = false, bool isPerfect = false)
    {
        if (sprite == null || string.IsNullOrEmpty(itemID))
        {
            return;
        }

        string icon = string.Empty;
        // Picks the large or small icon name for the item, then delegates with clipping turned
        // off.
        if (!isSmall)
            icon = MainThread.instance.itemManager.GetIconByItemId(itemID);
        else
            icon = MainThread.instance.itemManager.GetSmallIconByItemId(itemID);

        UIHelper.SetItemIcon(sprite, icon, false, isPerfect);
    }

    #endregion

    #region UITexture

    public static void SetUITexture(UITexture texture, string textureName, bool isPerfect = false, Action fun = null)
    {
        if (texture == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(textureName))
        {
            Debuger.LogError("SetUITexture: empty!");
            texture.mainTexture = null;
            return;
        }
        // If the texture already shows an asset with the same file name, the load is skipped and
        // fun runs immediately, on the same call. Example: the current texture "main" and the
        // request "Bg/main.png" match.
        if (texture.mainTexture != null && texture.mainTexture.name == System.IO.Path.GetFileNameWithoutExtension(textureName))
        {
            if (fun != null)
            {
                fun();
            }
            return;
        }
        // Names are resolved under "Textures/" unless they already start with it, so "Bg/main"
        // loads "Textures/Bg/main".
        if (!textureName.StartsWith("Textures/"))
        {
            textureName = "Textures/" + textureName;
        }
        loading_total += 1;
        // As with sprites, fun travels as the loader's user-data object and is cast back and
        // invoked after the texture is assigned.
        AssetsLoad.Load(textureName, (Texture t, object obj) =>
        {
            loading_total -= 1;
            if (texture == null)
            {
                return;
            }
            texture.mainTexture = t;
            // Marks the widget dirty so it redraws with the new texture.
            texture.SetDirty();
            if (isPerfect)
            {
                texture.MakePixelPerfect();
            }
            if (obj != null)
            {
                Action act = (Action)obj;
                act();
            }
        }, fun);
    }

    #endregion

    #region Transform

    public static Vector3 WorldPointToLocalPoint(Transform trans, Vector3 worldPoint)
    {
        if (trans == null)
        {
            return Vector3.zero;
        }
        // MultiplyPoint3x4 applies the inverse transform as an affine matrix. A null transform
        // yields the origin instead of throwing.
        return trans.worldToLocalMatrix.MultiplyPoint3x4(worldPoint);
    }

    public static void ClearAllChildren(Transform t)
    {
        // Passes a null array, which the overload below treats as "ignore nothing".
        ClearAllChildren(t, null);
    }

    public static void ClearAllChildren(Transform t, params string[] ignoreName)
    {
        // Children are gathered first and destroyed afterwards, so removing objects cannot disturb
        // the index-based GetChild loop.
        List<Transform> ltDest = new List<Transform>();
        int childs = t.childCount;
        for (int i = 0; i < childs; ++i)
        {
            // Ignore names are matched exactly and case-sensitively against each direct child's
            // name; deeper descendants go along with their parent.
            if (ignoreName != null && CheckIsIgnoreName(t.GetChild(i).name, ignoreName))
            { }
            else
            {
                ltDest.Add(t.GetChild(i));
            }
        }

        foreach (Transform child in ltDest)
        {
            AssetsUnLoadLite.DestroyImmediate(child.gameObject);
        }
    }
    /// <summary>
    /// 清除所有孩子，忽略列表中的孩子除外
    /// </summary>
    public static void ClearAllChildrenIgnoreList(Transform t, List<Transform> ignoreList)
    {
        List<Transform> ltDest = new List<Transform>();
        int childs = t.childCount;
        Transform go;
        for (int i = 0; i < childs; ++i)
        {
            go = t.GetChild(i);
            if (ignoreList != null && ignoreList.Contains(go))
            { }
            else
            {
                ltDest.Add(go);
            }
        }
        foreach (Transform child in ltDest)
        {
            // Goes through AssetsUnLoadLite.Destroy rather than the DestroyImmediate used by
            // ClearAllChildren. Children are matched by reference against ignoreList, not by name.
            AssetsUnLoadLite.Destroy(child.gameObject);
        }
    }

    static public bool CheckIsIgnoreName(string name, string[] ignoreName)
    {
        foreach (string str in ignoreName)
        {
            // Calls Equals on each ignore entry, so a null entry in the array throws.
            if (str.Equals(name))
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// 把毫秒时间转为本地时间
    /// </summary>
    public static DateTime JavaTicks2DateTime(long javaTicks)
    {
        // The value is read as milliseconds from the 1970-01-01 epoch, then converted to the local
        // time zone.
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0);
        dt = dt.AddMilliseconds(javaTicks);
        DateTime dtLocal = TimeZone.CurrentTimeZone.ToLocalTime(dt);
        return dtLocal;
    }
    /// <summary>
    /// 把时间转化为正常的时间格式T
    /// </summary>
    public static String TimeSpan2DateFormat(TimeSpan ts)
    {
        string date = string.Empty;
        // Shows at most two units: the largest nonzero one plus the next unit. When that next unit
        // is zero it falls back to seconds. Example: 1 day, 0 hours, 0 minutes, 30 seconds gives
        // "1" + day unit + "30" + second unit.
        if (ts.Days > 0)
        {
            if (ts.Hours == 0)
            {
                if (ts.Minutes == 0)
                {
                    date = date + ts.Days + StrUtil.GetStr("天") + ts.Seconds + StrUtil.GetStr("秒");
                }
                else
                {
                    date = date + ts.Days + StrUtil.GetStr("天") + ts.Minutes + StrUtil.GetStr("分");
                }
            }
            else
            {
                date = date + ts.Days + StrUtil.GetStr("天") + ts.Hours + StrUtil.GetStr("时");
            }

        }
        else
        {
            if (ts.Hours > 0)
            {
                if (ts.Minutes == 0)
                {
                    date = date + ts.Hours + StrUtil.GetStr("时") + ts.Seconds + StrUtil.GetStr("秒");
                }
                else
                {
                    date = date + ts.Hours + StrUtil.GetStr("时") + ts.Minutes + StrUtil.GetStr("分");
                }
            }
            else
            {
                // Under one hour, minutes pair with seconds. A span under one minute, or a
                // negative one, shows seconds only.
                if (ts.Minutes > 0)
                {
                    date = date + ts.Minutes + StrUtil.GetStr("分") + ts.Seconds + StrUtil.GetStr("秒");
                }
                else
                {
                    date = date + ts.Seconds + StrUtil.GetStr("秒");
                }
            }

        }
        return date;
    }

    /// <summary>
    /// Pre-order depth-first walk: the action runs on a node before any of its descendants.
    /// </summary>
    public static void DoAllChild(Transform t, Action<Transform> a)
    {
        if (t == null)
        {
            return;
        }

        a(t);
        // imax is read once at the start of the loop, so children added by the action during the
        // walk are not visited.
        for (int i = 0, imax = t.childCount; i < imax; ++i)
        {
            DoAllChild(t.GetChild(i), a);
        }
    }

    public static void DoAllChild<T>(Transform t, Action<T> a) where T : UnityEngine.Component
    {
        if (t == null)
        {
            return;
        }

        // Nodes without a T are skipped, but their children are still visited.
        T com = t.GetComponent<T>();
        if (com != null)
        {
            a(com);
        }
        for (int i = 0, imax = t.childCount; i < imax; ++i)
        {
            // a is an Action<T>, so this call binds to the generic overload and the walk stays
            // typed.
            DoAllChild(t.GetChild(i), a);
        }
    }

    public static Transform FindChild(Transform t, string name)
    {
        if (t == null || string.IsNullOrEmpty(name))
        {
            return null;
        }

        Transform trans;
        // Depth-first search. Each child's whole subtree is searched before its next sibling, so a
        // deep match under an earlier child wins over a later direct child. t itself is never
        // compared.
        for (int i = 0, imax = t.childCount; i < imax; ++i)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.name == name)
            {
                return child;
            }
            else
            {
                trans = FindChild(child, name);
                if (trans != null)
                    return trans;
            }
        }

        return null;
    }
    #endregion

    #region UIScrollView util
    public static void ScrollCenter(UIScrollView scroll, Transform target)
    {
        // Returns without moving when the content already fits inside the clip region, because
        // there is nothing to scroll.
        if (target == null || !ScrollCanDrag(scroll))
        {
            return;
        }

        Transform panelTrans = scroll.transform;
        UIPanel panel = scroll.panel;
        // An inactive scroll view may have no panel yet. The object is switched on just long
        // enough to get one and then switched off again.
        if (panel == null && !scroll.gameObject.activeSelf)
        {
            scroll.gameObject.SetActive(true);
            panel = scroll.panel;
            scroll.gameObject.SetActive(false);
        }
        // co is the centre of the clip region in panel space. Moving by co minus the target's
        // local position puts the target at that centre, and RestrictWithinBounds then pulls the
        // content back if the move overshoots the edges.
        Vector2 co = panel.clipOffset + new Vector2(panel.baseClipRegion.x, panel.baseClipRegion.y);
        Vector3 tarp = panelTrans.InverseTransformPoint(target.position);
        scroll.MoveRelative((Vector3)co - tarp);
        scroll.RestrictWithinBounds(true);
    }

    public static void ScrollVisible(UIScrollView scroll, UIWidget w, bool smooth = false)
    {
        ScrollVisible(scroll, w.transform, w.width, w.height, smooth);
    }

    public static bool ScrollCanDrag(UIScrollView scroll)
    {
        // Same brief activation as ScrollCenter, used to get a panel for an inactive scroll view.
        UIPanel panel = scroll.panel;
        if (panel == null && !scroll.gameObject.activeSelf)
        {
            scroll.gameObject.SetActive(true);
            panel = scroll.panel;
            scroll.gameObject.SetActive(false);
        }
        if (panel == null)
        {
            Debug.Log("找不到UIScrollView的panel");
            return false;
        }
        // finalClipRegion holds the centre in x,y and the size in z,w, so hw and hh are half
        // sizes. A zero size falls back to the full screen dimension.
        Vector4 re = panel.finalClipRegion;
        Bounds b = scroll.bounds;
        float hw = re.z == 0f ? Screen.width : re.z * 0.5f;
        float hh = re.w == 0f ? Screen.height : re.w * 0.5f;
        // Draggable means the content sticks out of the clip on a movable axis. Example: a clip
        // centred at 0 with width 400 gives hw 200, so content with min x -250 is draggable
        // horizontally.
        if (scroll.canMoveHorizontally)
        {
            if (b.min.x < re.x - hw)
                return true;
            if (b.max.x > re.x + hw)
                return true;
        }
        if (scroll.canMoveVertically)
        {
            if (b.min.y < re.y - hh)
                return true;
            if (b.max.y > re.y + hh)
                return true;
        }

        return false;
    }

    public static void ScrollVisible(UIScrollView scroll, Transform target, float w, float h, bool smooth = false)
    {
        if (target == null)
        {
            return;
        }

        // The target is converted into scroll-view space and given the supplied width and height
        // as a box for the bounds-based overload.
        Vector3 tarp = scroll.transform.InverseTransformPoint(target.position);
        Bounds tarb = new Bounds(tarp, new Vector3(w, h));
        ScrollVisible(scroll, tarb, smooth);
    }

    public static void ScrollVisible(UIScrollView scroll, Bounds b, bool smooth = false)
    {
        if (!ScrollCanDrag(scroll))
        {
            return;
        }

        // v is the offset that brings the bounds inside the panel's clip area; it is zero when the
        // bounds are already visible.
        Vector3 v = scroll.panel.CalculateConstrainOffset(b.min, b.max);
        if (smooth)
        {
            Vector3 tv = scroll.transform.localPosition + v;
            // The spring target is rounded to whole units on x and y before the animated move
            // starts.
            tv.x = Mathf.Round(tv.x);
            tv.y = Mathf.Round(tv.y);
            SpringPanel.Begin(scroll.gameObject, tv, 13.0f).strength = 8.0f;
        }
        else
        {
            scroll.MoveRelative(v);
            scroll.RestrictWithinBounds(true);
        }
    }
    #endregion

    #region UI specific

    public static void SetSpriteName(UISprite s, string name)
    {
        // Both checks only log; the name is still assigned below.
        if (s.atlas == null)
        {
            Debuger.LogError("这个精灵没有图集，不能设置图片名:" + name);
        }
        else if (s.atlas.GetSprite(name) == null)
        {
            Debuger.LogError(string.Format("图集{0}里没有图片{1}", s.atlas.name, name));
        }

        // With a UIButton present, the button's normal sprite is set instead, so the button state
        // and the image do not disagree.
        UIButton btn = s.GetComponent<UIButton>();
        if (btn == null)
        {
            s.spriteName = name;
        }
        else
        {
            btn.normalSprite = name;
        }
    }
    #endregion

    public static void PlayAnimator(GameObject go, string name)
    {
        Animator animator = go.GetComponent<Animator>();
        if (animator == null)
        {
            Debuger.LogError("该对象上没有Animator，不能播放" + name);
            return;
        }
        // Disabling and re-enabling the Animator resets it before Play, so the state can start
        // over even if it is already running.
        animator.enabled = false;
        animator.enabled = true;
        animator.Play(name);
    }

    public static Vector3 WorldToUI(Vector3 point)
    {
        // Projects through the main camera to screen space and back out through the current UI
        // camera. Both cameras must exist when this is called.
        Vector3 ss = Camera.main.WorldToScreenPoint(point);
        Vector3 UIpos = UICamera.currentCamera.ScreenToWorldPoint(ss);
        // z is zeroed so the point lies on the UI plane.
        UIpos.z = 0f;
        return UIpos;
    }

    public static bool IsVisible(UIPanel p, Transform t)
    {
        Vector3 tarp = p.transform.InverseTransformPoint(t.position);
        // A 1x1 box around the transform's position. It counts as visible when the panel would
        // need almost no offset (squared length up to 0.1) to contain it.
        Bounds tarb = new Bounds(tarp, new Vector3(1f, 1f));
        return p.CalculateConstrainOffset(tarb.min, tarb.max).sqrMagnitude <= 0.1f;
    }

    #region 循环数字

    /// <summary>
    /// 返回循环数字
    /// 范围在 [a,b,可可以[b-1]
    /// </summary>
    /// <param name="value">原数</param>
    /// <param name="a">最小值</param>
    /// <param name="b">最大值</param>
    public static int Clamp(int value, int a, int b)
    {
        // Wraps value into the half-open range from the smaller bound up to, but not including,
        // the larger. Bounds given in reverse order are swapped. Examples with a=0 and b=5: 7
        // gives 2 and -1 gives 4.
        if (a == b) return a;
        else if (a > b)
        {
            int c = a;
            a = b;
            b = c;
        }
        int repeat = (value - a) % (b - a);
        // C# % keeps the sign of the dividend, so a negative remainder is moved up by the range
        // width.
        if (repeat < 0)
        {
            repeat = b - a + repeat;
        }
        return a + repeat;
    }

    #endregion

    public static T GetRoot<T>(Transform t) where T : Component
    {
        // Walks from t up through its parents, t included, and returns the first T found, or null
        // once the root has none. t must not be null.
        for (; ; )
        {
            T com = t.GetComponent<T>();
            if (com != null)
            {
                return com;
            }
            else if (t.parent != null)
            {
                t = t.parent;
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// 根据奖励ID获取图文混排的字符串
    /// </summary>
    /// <param name="rewardId"></param>
    /// <returns></returns>
    public static string GetSymbolTextByRewardId(string rewardId)
    {
        var reward = RewardData.GetRewardByID(rewardId);
        if (reward == null || reward.itemsList.Count == 0)
            return string.Empty;
        var items = reward.itemsList;
        string[] itemTags = new string[items.Count];
        for (int i = 0; i < items.Count; i++)
        {
            // Each reward item becomes an image tag followed by its count padded by LimitLength.
            // Example: a count of 5 costs 9 of the 60 width, giving "5#x51".
            itemTags[i] = string.Format("#W#i{0}[30,30]#i{1}", items[i].itemData.smallIcon, LimitLength(items[i].itemCnt.ToString(), 60));
        }
        return string.Join(" ", itemTags);
    }

    public static void CacheLimitDict()
    {
        // Fills the table once. Later calls return at once, so values set here cannot be changed
        // by calling it again.
        if (_limitDict.Count != 0) return;

        _limitDict[' '] = 9;
        _limitDict['0'] = 9;
        _limitDict['1'] = 9;
        _limitDict['2'] = 9;
        _limitDict['3'] = 9;
        _limitDict['4'] = 9;
        _limitDict['5'] = 9;
        _limitDict['6'] = 9;
        _limitDict['7'] = 9;
        _limitDict['8'] = 9;
        _limitDict['9'] = 9;
        _limitDict['_'] = 9;
        _limitDict['-'] = 6;
        _limitDict['+'] = 9;
        _limitDict['.'] = 5;
        _limitDict[','] = 5;
        _limitDict['('] = 6;
        _limitDict[')'] = 6;
        _limitDict['?'] = 7;

        // Sets every lowercase letter to 9 and every uppercase letter to 12. The narrow lowercase
        // letters are overridden right after the loop.
        for (int i = 0; i < 26; ++i)
        {
            char c = (char)('a' + i);
            _limitDict[c] = 9;
            c = (char)('A' + i);
            _limitDict[c] = 12;
        }

        _limitDict['i'] = 3;
        _limitDict['l'] = 3;
        _limitDict['r'] = 4;
    }

    /// <summary>
    /// 用#i#x这样的格式拼接在长度要求以内，容量不够部分做透明填充
    /// 大写 W 9
    /// 小写 a 9
    /// 数字	6
    /// 空格	6
    /// </summary>
    public static string LimitLength(string str, int length)
    {
        // Sums a width per character, using _defLength for characters missing from the table, and
        // appends "#x" with the shortfall. Example: "12" costs 9+9=18, so with length 60 the
        // result is "12#x42". A string at or over the limit is returned unchanged.
        CacheLimitDict();
        int totalLength = 0;
        int charLength;
        char c;
        foreach (var tmp in str)
        {
            c = tmp;
            if (!_limitDict.TryGetValue(c, out charLength))
            {
                charLength = _defLength;
            }
            totalLength += charLength;
        }
        if (totalLength < length)
        {
            return string.Format("{0}#x{1}", str, length - totalLength);
        }
        return str;
    }

    /// <summary>
    /// 设置ItemExGroup为奖励图标
    /// </summary>
    public static void SetRewardsToItemExGroup(string rewardId, UIItemExGroup group)
    {
        // A missing reward logs and empties the group, so no stale icons stay visible.
        var reward = RewardData.GetRewardAutoFillByID(rewardId);
        if (reward == null)
        {
            Debuger.LogError("找不到奖励id的配置:" + rewardId);
            group.SetGroupItemCount(0);
            return;
        }
        // The group is sized first so GetItem can return a view for every index up to the item
        // count.
        group.SetGroupItemCount(reward.itemsList.Count);
        UIItemIcon icon;
        for (int i = 0; i < reward.itemsList.Count; i++)
        {
            icon = group.GetItem<UIItemIcon>(i);
            icon.Init(reward.itemsList[i].itemId, reward.itemsList[i].itemCnt, true);
        }
    }

    //加载一个UI特效显示到某一个UI下面
    public static void ShowUIEffect(UIPanel panel, string effectName, bool isLock = false, int queueValue = 1, Action<GameObject> onCreate = null)
    {
        if (panel == null || string.IsNullOrEmpty(effectName))
        {
            return;
        }
        if (isLock)
        {
            // isLock picks AssetsLoad.LoadPrefab; otherwise PrefabLoad.Load is used. Both paths
            // instantiate the prefab, parent it under the panel and apply the same render-queue
            // setup.
            AssetsLoad.LoadPrefab(effectName, (GameObject obj, object p) =>
            {
                // The panel is checked again because it may have been destroyed while the prefab
                // was loading.
                if (obj != null && panel != null)
                {
                    var go = MonoBehaviour.Instantiate(obj) as GameObject;
                    go.transform.parent = panel.transform;
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    // Passes queueValue on to each renderer's UIRenderQueue.
                    SetUIEffectQueue(panel, go, queueValue);
                    if (onCreate != null)
                    {
                        onCreate(go);
                    }
                }
            }, null, true);

        }
        else
        {
            PrefabLoad.Load(effectName, (GameObject obj, object p) =>
            {
                if (obj != null && panel != null)
                {
                    var go = MonoBehaviour.Instantiate(obj) as GameObject;
                    go.transform.parent = panel.transform;
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    SetUIEffectQueue(panel, go, queueValue);
                    if (onCreate != null)
                    {
                        onCreate(go);
                    }
                }
            }, null, false, false);
        }
    }

    public static void PlayerEffect(GameObject go, string effect, int depth, Action<GameObject> oncreate = null, Action<GameObject> ondestory = null)
    {
        PrefabLoad.Load(effect, (GameObject obj, object p) =>
        {
            if (go != null && obj != null)
            {
                // With a parent, the effect takes the parent's layer; without one it is created at
                // scene root on the "NGUI" layer.
                obj = NGUITools.AddChild(go, obj);
                var layer = go.layer;
                // A depth of -1 means only the layer is set. Any other depth gives each renderer,
                // inactive ones included, an absolute render queue equal to depth.
                if (depth != -1)
                {
                    foreach (var r in obj.GetComponentsInChildren<Renderer>(true))
                    {
                        r.gameObject.layer = layer;
                        var rq = UIRenderQueue.Get(r.gameObject);
                        rq.type = UIRenderQueue.Type.Absolutely;
                        rq.renderQueue = depth;
                    }
                }
                else
                {
                    foreach (var r in obj.GetComponentsInChildren<Renderer>(true))
                    {
                        r.gameObject.layer = layer;
                    }
                }
            }
            else if (obj != null)
            {
                obj = NGUITools.AddChild(null, obj);
                if (depth != -1)
                {
                    foreach (var r in obj.GetComponentsInChildren<Renderer>(true))
                    {
                        r.gameObject.layer = LayerMask.NameToLayer("NGUI");
                        var rq = UIRenderQueue.Get(r.gameObject);
                        rq.type = UIRenderQueue.Type.Absolutely;
                        rq.renderQueue = depth;
                    }
                }
                else
                {
                    foreach (var r in obj.GetComponentsInChildren<Renderer>(true))
                    {
                        r.gameObject.layer = LayerMask.NameToLayer("NGUI");
                    }
                }
            }
            // oncreate runs even when loading failed, in which case it receives null.
            if (oncreate != null)
                oncreate(obj);
            // On failure ondestory also runs at once with null. Otherwise it is hooked to the
            // instance's destroy event.
            if (obj == null)
            {
                if (ondestory != null)
                    ondestory(obj);
            }
            else if (ondestory != null && obj != null)
            {
                MonoListener.Get(obj).onDestroy = () =>
                {
                    ondestory(obj);
                };
            }
        }, null, false, false);
    }

    public static void PlayerEffect(GameObject go, string effect, Action<GameObject> oncreate = null, Action<GameObject> ondestory = null)
    {
        // The depth comes from the widget's draw call render queue, or from its raycast depth when
        // it has no draw call yet. It stays -1 when go has no UIWidget. go must not be null.
        int depth = -1;
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null)
        {
            if (widget.drawCall != null)
            {
                depth = widget.drawCall.finalRenderQueue;
            }
            else
            {
                depth = widget.raycastDepth;
            }
        }
        PlayerEffect(go, effect, depth, oncreate, ondestory);
    }

    /// <summary>
    /// 加载相应父节点下的特效
    /// </summary>
    /// <param name="effName"></param> 特效的名字
    /// <param name="goParent"></param> 特效的父亲节点
    /// <param name="size"></param> 特效的缩放
    /// <param name="pos"></param> 特效相对于父亲节点的相对坐标
    public static void CreateUIEff(UIPanel panel, string effName, Vector3 size, Vector3 pos, bool isWorld = false, Action<GameObject> onLoad = null)
    {
        if (panel == null || string.IsNullOrEmpty(effName))
        {
            return;
        }
        PrefabLoad.Load(effName, (GameObject obj, object p) =>
        {
            if (obj != null)
            {
                GameObject Eff = MonoBehaviour.Instantiate(obj) as GameObject;
                // An EffectDestroy on the root is disabled and its destroy time is moved to an
                // added ObjectPoolDestroy, so only the new component governs removal.
                EffectDestroy ed = Eff.GetComponent<EffectDestroy>();
                if (ed != null)
                {
                    ed.enabled = false;
                    ObjectPoolDestroy opd = Eff.AddComponent<ObjectPoolDestroy>();
                    opd.m_destroyTime = ed.m_destroyTime;
                }
                FxDelayDestroyManage fdm = Eff.GetComponent<FxDelayDestroyManage>();
                if (fdm != null)
                {
                    fdm.m_usePool = false;
                }
                Eff.transform.parent = panel.transform;
                // isWorld chooses whether pos is a world position or a position relative to the
                // panel.
                if (isWorld)
                {
                    Eff.transform.position = pos;
                }
                else
                {
                    Eff.transform.localPosition = pos;
                }

                // The scale is set after parenting, so size is relative to the panel.
                Eff.transform.localScale = size;
                SetUIEffectQueue(panel, Eff);
                if (onLoad != null)
                {
                    onLoad(Eff);
                }
            }
        }, null, false, false);
    }

    //加载特效可以设置延长多少时间
    public static void CreateUIEff(UIPanel panel, string effName, Vector3 pos, float destroyTime)
    {
        if (panel == null || string.IsNullOrEmpty(effName))
        {
            return;
        }
        PrefabLoad.Load(effName, (GameObject obj, object p) =>
        {
            if (obj != null)
            {
                GameObject Eff = MonoBehaviour.Instantiate(obj) as GameObject;
                Eff.transform.parent = panel.transform;
                Eff.transform.localPosition = pos;
                // Every EffectDestroy in the hierarchy, inactive ones excluded, gets the caller's
                // destroy time.
                EffectDestroy[] scripts = Eff.GetComponentsInChildren<EffectDestroy>();
                if (scripts != null && scripts.Length > 0)
                {
                    foreach (var sc in scripts)
                    {
                        sc.m_destroyTime = destroyTime;
                    }
                }
                SetUIEffectQueue(panel, Eff);
            }
        }, null, false, false);
    }

    public static void SetUIEffectQueue(UIPanel panel, GameObject obj, int queueValue = 1)
    {
        if (obj == null)
        {
            return;
        }

        // Puts the whole effect on the "NGUI" layer so the UI camera draws it.
        NGUITools.SetLayer(obj, LayerMask.NameToLayer("NGUI"));
        if (obj.GetComponent<Renderer>() != null)
        {
            // Every object in the hierarchy that has a Renderer gets a UIRenderQueue relative to
            // the panel. In a level of type Pata its value is forced to -1 and queueValue is
            // ignored.
            UIRenderQueue queue = obj.AddComponent<UIRenderQueue>();
            queue.panel = panel;
            queue.type = UIRenderQueue.Type.Relatively;
            if (LevelLogicManage.instance.GetLevelType() == MapLevelInfo.LevelType.Pata)
            {
                queue.renderQueue = -1;
            }
            else
            {
                queue.renderQueue = queueValue;
            }
        }
        int childCount = obj.transform.childCount;
        if (childCount > 0)
        {
            GameObject go;
            // Recursion covers every descendant, so nested particle renderers receive a queue too.
            for (int i = 0; i < childCount; i++)
            {
                go = obj.transform.GetChild(i).gameObject;
                if (go != null)
                {
                    SetUIEffectQueue(panel, go, queueValue);
                }
            }
        }
    }

    public static string GetTimeInfo(TimeSpan ts)
    {
        // Non-positive spans and spans under one second fall through to the end string.
        if (ts.Ticks > 0)
        {
            // Pairs the largest unit with the next nonzero one. Example: 1 day, 0 hours, 5 minutes
            // gives the day/minute pattern with 1 and 5.
            if (ts.TotalDays >= 1)
            {
                if (ts.Hours > 0)
                    return StrUtil.GetStr("{0}天{1}时", ts.Days, ts.Hours);
                if (ts.Minutes > 0)
                    return StrUtil.GetStr("{0}天{1}分", ts.Days, ts.Minutes);
                return StrUtil.GetStr("{0}天{1}秒", ts.Days, ts.Seconds);
            }
            if (ts.TotalHours >= 1)
            {
                if (ts.Minutes > 0)
                    return StrUtil.GetStr("{0}时{1}分", ts.Hours, ts.Minutes);
                return StrUtil.GetStr("{0}时{1}秒", ts.Hours, ts.Seconds);
            }
            if (ts.TotalMinutes >= 1)
            {
                return StrUtil.GetStr("{0}分{1}秒", ts.Minutes, ts.Seconds);
            }
            if (ts.TotalSeconds >= 1)
            {
                return StrUtil.GetStr("{0}秒", ts.Seconds);
            }
        }
        return StrUtil.GetStr("结束");
    }

    public static string GetTimeInfoFormat(TimeSpan ts)
    {
        if (ts.Ticks > 0)
        {
            if (ts.TotalDays >= 1)
            {
                if (ts.Hours > 0)
                    return StrUtil.GetStr("{0}天{1}时", ts.Days, ts.Hours);
                if (ts.Minutes > 0)
                    return StrUtil.GetStr("{0}天{1}分", ts.Days, ts.Minutes);
                return StrUtil.GetStr("{0}天{1}秒", ts.Days, ts.Seconds);
            }
            // At an hour or more, hours and minutes are joined with a colon without padding, so 2
            // hours 5 minutes gives "2:5". When minutes are zero, the localized hour/second
            // pattern is used instead.
            if (ts.TotalHours >= 1)
            {
                if (ts.Minutes > 0)
                    return string.Format("{0}:{1}", ts.Hours, ts.Minutes);
                return StrUtil.GetStr("{0}时{1}秒", ts.Hours, ts.Seconds);
            }
            if (ts.TotalMinutes >= 1)
            {
                return string.Format("{0}:{1}", ts.Minutes, ts.Seconds);
            }
            if (ts.TotalSeconds >= 1)
            {
                // Under a minute the minutes field is a literal 0, so 45 seconds gives "0:45".
                return string.Format("0:{0}", ts.Seconds);
            }
        }
        return "0:0";
    }
}
