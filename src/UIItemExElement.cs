/*
 * Drives one property of one GameObject, chosen by type, between stored snapshots, one
 * UIItemExStateInfo per state. InitStateInfo copies the property's current value into a snapshot,
 * and AddState and ResetState use it so new states start from what is on screen. SetState applies
 * a snapshot, either at once or blended over smoothTime. SetStateInfo returns true while a blend
 * is unfinished, so the caller starts it with first = true and then calls again with first = false
 * until it returns false. Each snapshot keeps its own IsSmoothing, BeginSmoothTime and start value
 * across those calls.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class UIItemExElement
{
    /// <summary>
    /// Selects which single property SetStateInfo writes and InitStateInfo reads; max is not
    /// handled by either, so it matches no branch.
    /// </summary>
    public enum enType
    {
        go = 0,
        button,
        sprite,
        labelTxt,
        collider,
        clr,
        pos,
        rotate,
        scale,
        alpha,
        shader ,
        itemEx,
        labelcolorTop,
        labelcolorButtom,
        width,
        height,
        max,
    }
    /// <summary>
    /// Holds one entry for each enType value before max, 16 in all, in the same order as the enum.
    /// </summary>
    public static string[] TypeName = { "对象", "按钮", "图片", "标签", "碰撞", "颜色", "位置", "旋转","缩放", "透明", "Shader", "状态","色上","色下","宽度","高度"};
    public UIItemExElement()
    {

    }
    public GameObject go;
    public enType type = enType.go;

    public List<UIItemExStateInfo> stateInfos = new List<UIItemExStateInfo>();

    /// <summary>
    /// Grows or shrinks the list to count, removing from the end and appending snapshots of current
    /// values; for example, going from 5 to 3 drops indices 3 and 4, and going from 2 to 4 adds two
    /// snapshots.
    /// </summary>
    public void ResetState(int count)
    {
        int oldCount =  stateInfos.Count;
        if (count < oldCount)
        {
            for (int i = count; i < oldCount; i++)
            {
                RemoveState();
            }
        }
        else if (count > oldCount)
        {
            for (int i = oldCount; i < count; i++)
            {
                AddState();
            }
        }

    }
    public void InitState()
    {
        foreach (UIItemExStateInfo info in stateInfos)
        {
            InitStateInfo(info);
        }
    }
    /// <summary>
    /// The default of -1 matches no index, so every state's blend is stopped.
    /// </summary>
    public void StopSmoothExcept(int state = -1)
    {
        for (int i = 0; i < stateInfos.Count;i++ )
        {
            if (state != i)
            {
                stateInfos[i].IsSmoothing = false;
                stateInfos[i].BeginSmoothTime = 0;
            }
            
        }
    }
    /// <summary>
    /// The state must be a valid index into stateInfos. A first call also cancels the blends of
    /// every other state, so their later calls with first = false return without writing.
    /// </summary>
    public bool SetState(int state, bool smoothing,bool first = true)
    {
        if (first)
        {
            StopSmoothExcept(state);
        }
        return SetStateInfo(stateInfos[state], smoothing, first);
    }
    public void AddState()
    {
        UIItemExStateInfo info = new UIItemExStateInfo();
        InitStateInfo(info);
        stateInfos.Add(info);
    }

    /// <summary>
    /// An idx of -1 removes the last state rather than a specific one.
    /// </summary>
    public void RemoveState(int idx = -1)
    {
        if (idx == -1)
        {
            stateInfos.RemoveAt((stateInfos.Count - 1));
        }
        else
        {
            stateInfos.RemoveAt(idx);
        }
    }

    /// <summary>
    /// Returns true only while a smooth blend is still running, and false when it applied
    /// instantly, finished, was skipped or had no target.
    /// </summary>
    public bool SetStateInfo(UIItemExStateInfo info, bool smoothing,bool first)
    {
        if (go == null || info == null)
            return false;
        // Components are looked up on each call and any of them may be null; each type branch
        // checks only the component it uses.
        UIButton btn = go.GetComponent<UIButton>();
        UISprite sprite = go.GetComponent<UISprite>();
        UILabel txt = go.GetComponent<UILabel>();
        UIWidget widgeten = go.GetComponent<UIWidget>();
        BoxCollider collider = go.GetComponent<BoxCollider>();
        UISpriteEx spriteEx = go.GetComponent<UISpriteEx>();
        UIRect uc = go.GetComponent<UIRect>();
        UIItemEx itemex = go.GetComponent<UIItemEx>();




        float ratio = 0f;
        bool finished = false;
        // Blending needs both the snapshot's smooth flag and the caller's smoothing argument;
        // otherwise the target value is written directly.
        if (info.smooth && smoothing)
        {
            if (first)
            {
                info.IsSmoothing = true;
                info.BeginSmoothTime = Time.time;
            }
            else
            {
                // A continuation call for a state whose blend was cancelled or already finished
                // returns without touching the object.
                if (!info.IsSmoothing)
                {
                    return false;
                }
            }

            // With smoothTime 0.5 and 0.2 s elapsed, ratio is 0.4; at 0.6 s it is 1.2, which marks
            // finished and is clamped to 1, so the exact target is written on the last step.
            ratio = (Time.time - info.BeginSmoothTime) / info.smoothTime;
            finished = ratio > 1f;
            ratio = Mathf.Clamp01(ratio);
        }

        if (type == enType.go)
        {
            if (go != null)
            {
                go.SetActive(info.isShow);
            }
        }
        else if (type == enType.button)
        {
            if (btn != null)
            {
                btn.normalSprite = info.name;
                btn.pressedSprite = info.otherName;
            }
        }
        else if (type == enType.sprite)
        {
            if (sprite != null)
            {


                sprite.spriteName = info.name;
            }
        }
        else if (type == enType.labelTxt)
        {
            if (txt != null)
            {
                txt.text = info.name;
            }
        }
        else if (type == enType.collider)
        {
            if (collider != null)
            {
                collider.enabled = info.isShow;
            }
        }
        else if (type == enType.clr)
        {
            if (!info.smooth || !smoothing)
            {
                if (widgeten != null)
                {
                    widgeten.color = info.clr;
                }

            }
            else
            {
                if (widgeten != null)
                {
                    // The start colour is captured only on the first call; every later frame lerps
                    // from that fixed start, not from the colour written on the previous frame.
                    if (first)
                        info.BeginSmoothClr = widgeten.color;
                    widgeten.color = Color.Lerp(info.BeginSmoothClr, info.clr, ratio);

                }
            }
        }
        else if (type == enType.pos)
        {
            if (!info.smooth || !smoothing)
            {
                if (go != null)
                {
                    go.transform.localPosition = info.v3;
                }
            }
            else
            {
                if (go != null)
                {
                    if (first)
                        info.BeginSmoothVec = go.transform.localPosition;
                    // This is a linear blend from the position captured at the start: ratio 0.25
                    // moves a quarter of the way to v3.
                    go.transform.localPosition = info.BeginSmoothVec * (1f - ratio) + info.v3 * ratio;
                }
            }
        }
        else if (type == enType.rotate)
        {
            if (!info.smooth || !smoothing)
            {
                if (go != null)
                {
                    go.transform.localEulerAngles = info.v3;
                }
            }
            else
            {
                if (go != null)
                {
                    if (first)
                        info.BeginSmoothVec = go.transform.localEulerAngles;
                    // Euler angles are blended component by component, so going from 350 to 10 on
                    // one axis passes through 180 rather than through 0.
                    go.transform.localEulerAngles = info.BeginSmoothVec * (1f - ratio) + info.v3 * ratio;
                }
            }
        }
        else if (type == enType.scale)
        {
            if (!info.smooth || !smoothing)
            {
                if (go != null)
                {
                    go.transform.localScale = info.v3;
                }
            }
            else
            {
                if (go != null)
                {
                    if (first)
                        info.BeginSmoothVec = go.transform.localScale;
                    go.transform.localScale = info.BeginSmoothVec * (1f - ratio) + info.v3 * ratio;
                }
            }
        }
        else if (type == enType.alpha)
        {
            if (!info.smooth || !smoothing)
            {
                if (uc != null)
                {
                    uc.alpha = info.f;
                }
            }
            else
            {
                if (uc != null)
                {
                    if (first)
                        info.BeginSmoothF = uc.alpha;
                    uc.alpha = info.BeginSmoothF * (1f - ratio) + info.f * ratio;
                }
            }
        }
        else if (type == enType.shader)
        {
            if (spriteEx != null)
            {
                spriteEx.ReplaceShader = info.Shader;
            }
        }
        else if (type == enType.itemEx)
        {
            // An i of -1 leaves the nested UIItemEx alone. Otherwise its SetState is called with
            // first = true, and its return value is not used here.
            if (info.i != -1)
                if (itemex != null)
                {
                    itemex.SetState(info.i, smoothing, true);
                }
        }
        else if (type == enType.labelcolorTop)
        {
            if (!info.smooth || !smoothing)
            {
                if (txt != null)
                {
                    txt.gradientTop = info.clr;
                }

            }
            else
            {

                if (txt != null)
                {

                    if (first)
                        info.BeginSmoothClr = txt.gradientTop;
                    txt.gradientTop = Color.Lerp(info.BeginSmoothClr, info.clr, ratio);

                }
            }
        }
        else if (type == enType.labelcolorButtom)
        {
            if (!info.smooth || !smoothing)
            {
                if (txt != null)
                {
                    txt.gradientBottom = info.clr;
                }

            }
            else
            {
                if (txt != null)
                {
                    if (first)
                        info.BeginSmoothClr = txt.gradientBottom;
                    txt.gradientBottom = Color.Lerp(info.BeginSmoothClr, info.clr, ratio);
                }
            }
        }
        else if (type == enType.width)
        {
            if (!info.smooth || !smoothing)
            {
                if (widgeten != null)
                {
                    widgeten.width = (int)info.f;
                }

            }
            else
            {
                if (widgeten != null)
                {
                    if (first)
                        info.BeginSmoothF = widgeten.width;
                    // The blended width is truncated to an int on each step, so a move from 100 to
                    // 103 at ratio 0.5 sets 101.
                    widgeten.width = (int)Mathf.Lerp(info.BeginSmoothF, info.f, ratio);
                }
            }
        }
        else if (type == enType.height)
        {
            if (!info.smooth || !smoothing)
            {
                if (widgeten != null)
                {
                    widgeten.height = (int)info.f;
                }

            }
            else
            {
                if (widgeten != null)
                {
                    if (first)
                        info.BeginSmoothF = widgeten.height;
                    widgeten.height = (int)Mathf.Lerp(info.BeginSmoothF, info.f, ratio);
                }
            }
        }
            




        // A finished blend clears its own flags so that later continuation calls stop at the
        // IsSmoothing check.
        if (info.smooth && smoothing)
        {
            if (finished)
            {
                info.IsSmoothing = false;
                info.BeginSmoothTime = 0f;
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Copies the current value of the property chosen by type into info; it does nothing when go
    /// is unassigned.
    /// </summary>
    public void InitStateInfo(UIItemExStateInfo info)
    {
        if (go == null)
            return;
        UIButton btn = go.GetComponent<UIButton>();
        UISprite sprite = go.GetComponent<UISprite>();
        UILabel txt = go.GetComponent<UILabel>();
        UIWidget widgeten = go.GetComponent<UIWidget>();
        BoxCollider collider = go.GetComponent<BoxCollider>();
        UISpriteEx spriteEx = go.GetComponent<UISpriteEx>();
        UIRect uc = go.GetComponent<UIRect>();
        UIItemEx itemex = go.GetComponent<UIItemEx>();

        if (type == enType.go)
        {
            info.isShow = go.activeSelf;
        }
        else if (type == enType.button)
        {
            info.name = btn.normalSprite;
            info.otherName = btn.pressedSprite;
        }
        else if (type == enType.sprite)
        {
            info.name = sprite.spriteName;
        }
        else if (type == enType.labelTxt)
        {
            info.name = txt.text;
        }
        else if (type == enType.collider)
        {
            info.isShow = collider.enabled;
        }
        else if (type == enType.clr)
        {
            info.clr = widgeten.color;
        }
        else if (type == enType.pos)
        {
            info.v3 = go.transform.localPosition;
        }
        else if (type == enType.rotate)
        {
            info.v3 = go.transform.localEulerAngles;
        }
        else if (type == enType.scale)
        {
            info.v3 = go.transform.localScale;
        }
        else if (type == enType.alpha)
        {
            info.f = uc.alpha;
        }
        else if (type == enType.shader)
        {
            info.Shader = spriteEx.ReplaceShader;
        }
        else if (type == enType.itemEx)
        {
            // Records the nested UIItemEx's current state index, which SetStateInfo later passes
            // back to that object.
            info.i = itemex.m_curState;
        }
        else if (type == enType.labelcolorTop)
        {
            info.clr = txt.gradientTop;
        }
        else if (type == enType.labelcolorButtom)
        {
            info.clr = txt.gradientBottom;
        }
        else if (type == enType.width)
        {
            info.f = widgeten.width;
        }
        else if (type == enType.height)
        {
            info.f = widgeten.height;
        }

    }
}
