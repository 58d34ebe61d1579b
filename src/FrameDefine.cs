/*
 * Base class for frame-timed entries on an animation. Subclasses override Update, Finish and
 * SetAnimation. The shared layer value is applied to spawned objects only after SetLayer has set
 * it.
 */
using System;
using UnityEngine;

public class FrameDefine
{

    [NonSerialized]
    public Transform transform;
    [NonSerialized]
    public EffectTriggerManage triggerManage;
    /// <summary>
    /// -10 is the sentinel for no layer override. Only values greater than -10 are applied by
    /// SetLayer2Obj.
    /// </summary>
    [NonSerialized]
    public int layer = -10;
    public void SetLayer(int layer)
    {
        this.layer = layer;
    }
    public void SetLayer2Obj(GameObject go)
    {
        if (layer > -10)
        {
            ComLayer.SetLayerInHierarchy(go, layer);
        }
    }
    public virtual void Update(int frame, int loopCnt, string ani)
    {
    }
    /// <summary>
    /// 结束时调用
    /// </summary>
    public virtual void Finish()
    { }

    /// <summary>
    /// 动作改变时会被调用到
    /// </summary>
    /// <param name="ani"></param>
    public virtual void SetAnimation(Animation ani)
    {

    }
}
