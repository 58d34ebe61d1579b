/*
 * Holds the serializable settings for one state of an item, together with the runtime bookkeeping
 * for a smoothed transition into it. That bookkeeping records whether a transition is running,
 * when it began, and the starting float, color and vector values it blends from.
 */
using UnityEngine;
using System;

[Serializable]
public class UIItemExStateInfo
{
    public bool isShow;
    public string name;
    public string otherName;
    public Color clr;
    public Vector3 v3;
    public float f;
    public int i;
    public string shader;
    public float smoothTime = 1;
    public bool smooth;

    private bool isSmoothing;
    public bool IsSmoothing
    {
        get
        {
            return isSmoothing;
        }
        set
        {
            this.isSmoothing = value;
        }
    }
    float beginSmoothTime;
    public float BeginSmoothTime
    {
        get
        {
            return beginSmoothTime;
        }
        set
        {
            this.beginSmoothTime = value;
        }
    }
    public float BeginSmoothF
    {
        get
        {
            return beginSmoothF;
        }
        set
        {
            this.beginSmoothF = value;
        }
    }
    float beginSmoothF;
    Color beginSmoothClr;
    public Color BeginSmoothClr
    {
        get
        {
            return beginSmoothClr;
        }
        set
        {
            this.beginSmoothClr = value;
        }
    }
    Vector3 beginSmoothVec;
    public Vector3 BeginSmoothVec
    {
        get
        {
            return beginSmoothVec;
        }
        set
        {
            this.beginSmoothVec = value;
        }
    }

    /// <summary>
    /// Only the shader's name is stored, and the getter looks it up with Shader.Find on every read,
    /// so a null value set here reads back as null.
    /// </summary>
    public Shader Shader
    {
        get
        {
            if (string.IsNullOrEmpty(shader))
                return null;
            return Shader.Find(shader);
        }
        set
        {
            if(value == null)
            {
                shader = string.Empty;
                return;
            }
            shader = value.name;
        }
    }
}
