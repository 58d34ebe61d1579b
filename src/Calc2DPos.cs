/*
 * Holds one source point (a transform, a world position or a 2D UI point) and turns it into a
 * UI-camera world position on demand. For the transform and 3D cases, Get projects through the
 * main camera to screen space and back through the current UI camera, then pins z to -1. A 2D
 * point is returned as given. If the transform is gone, or either camera is missing, disabled or
 * inactive, Get logs an error and returns Invalid_Pos, which callers compare against.
 */
using UnityEngine;

public class Calc2DPos
{
    public enum enType
    {
        tran,
        pos2d,
        pos3d
    }
    public Calc2DPos(Transform t)
    {
        this.t = t;
        type = enType.tran;
    }
    public Calc2DPos(Vector3 p)
    {
        this.pos = p;
        type = enType.pos3d;
    }
    public Calc2DPos(Vector2 p)
    {
        this.pos = new Vector3(p.x, p.y, 0);
        type = enType.pos2d;
    }
    /// <summary>
    /// Sentinel result placed far along +z; callers test for it by equality.
    /// </summary>
    static public Vector3 Invalid_Pos = Vector3.forward * 10000;

    private Transform t;
    private Vector3 pos;
    private enType type;

    public Vector3 Get()
    {
        if (type == enType.tran)
        {
            if (t == null || !CheckCamera())
            {
                return Invalid_Pos;
            }
            // The transform's position is read on every call, so a moving target is tracked.
            Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(t.position));
            pos.z = -1;
            return pos;
        }
        else if (type == enType.pos3d)
        {
            if (!CheckCamera())
            {
                return Invalid_Pos;
            }
            Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(this.pos));
            pos.z = -1;
            return pos;
        }
        else if (type == enType.pos2d)
        { 
            return pos;
        }
        else
        {
            Debug.LogError("未知的类型");
            return Invalid_Pos;
        }
    }

    public bool CheckCamera()
    {
        if (Camera.main == null || !Camera.main.enabled || !Camera.main.gameObject.activeInHierarchy)
        {
            Debug.LogError("主相机不正常，不能计算点");
            return false;
        }
        if (UICamera.currentCamera == null || !UICamera.currentCamera.enabled || !UICamera.currentCamera.gameObject.activeInHierarchy)
        {
            Debug.LogError("ui相机不正常，不能计算点");
            return false;
        }
        return true;
    }
}
