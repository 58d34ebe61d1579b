using System;
using UnityEngine;

/// <summary>
/// Places an object between the main camera and a role each frame and carries the FMOD studio
/// system's transform with it. Each Update also drives SndManage.UpdateSnd, even when no role is
/// set.
/// </summary>
public class SndFollowCamera : MonoBehaviour
{
    public static SndFollowCamera instance;
    [NonSerialized]
    public BaseRole m_role;

    /// <summary>
    /// 距离系数
    /// </summary>
    public float m_disMul = 0.9f;
    /// <summary>
    /// 升高系数
    /// </summary>
	public float m_heightMul = 0.5f;

    void Awake()
    {
        // Requires FMOD_StudioSystem.instance to exist already. Its transform is attached under
        // this object with zero local offset, so it moves exactly with this object.
        instance = this;
        var tmpTran = FMOD_StudioSystem.instance.transform;
        tmpTran.transform.parent = this.transform;
        tmpTran.localRotation = Quaternion.identity;
        tmpTran.localPosition = Vector3.zero;
    }

	void Update()
	{
        var cam = Camera.main;
        if (cam != null && m_role != null && m_role.isCreate && m_role.transform != null)
        {
            Vector3 fromPos = cam.transform.position;
            Vector3 toPos = m_role.transform.position;
            toPos.y += m_role.m_roleModel.followBone.m_height * m_heightMul;
            // Moves m_disMul of the way from the camera to a point raised above the role. For
            // example, with the camera at (0,10,0), the role at (0,0,10), a bone height of 2 and
            // the default multipliers, the target is (0,1,10) and the result is (0,1.9,9).
            this.transform.position = fromPos + (toPos - fromPos) * m_disMul;
        }
        SndManage.UpdateSnd();
    }
}
