/*
 * Base move strategy whose virtual members do nothing: UpdateMove reports false and IsFinish
 * reports true unless overridden.
 */
using UnityEngine;

public class RoleBaseMove
{
    public virtual void InitMove()
    {

    }

    public virtual void StopMove()
    {

    }

    public virtual bool UpdateMove()
    {
        return false;
    }

    public virtual bool IsFinish()
    {
        return true;
    }

    public virtual void SetTargetGO(GameObject go)
    {
    }
}
