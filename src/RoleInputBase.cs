/*
 * Base input mode with empty Init and Exit; m_role reads RoleInput.role.
 */
using UnityEngine;

public class RoleInputBase
{
    public BaseRole m_role
    {
        get
        {
            return RoleInput.role;
        }
    }

    public virtual void Init() { }

    public virtual void Exit() { }
}
