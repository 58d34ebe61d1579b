/*
 * Serves as the shared base for role components. Init builds the animation controller and picks
 * one of two movement controllers, and the Ani* helpers forward play requests to the animation
 * controller. Init must run before any Ani* call, because anictrl is null until then.
 */
using UnityEngine;

public class BaseController : MonoBehaviour
{
    public bool debugSkill = false;
    public bool debugCtrl = false;
    public bool debugAni = false;
    public bool debugEvent = false;
    public bool debugBuff = false;
    public bool debugAI = false;
    public CharacterController characterController;
    protected RoleAnimationControl anictrl;
    public RoleMoveControl movectrl;

    public int initLayer;
    public string debugRoldId = string.Empty;

    public Vector3 m_lastPos;
    public float m_yoff = -5f;

    protected void Init(string modid, GameObject model)
    {
        anictrl = new RoleAnimationControl(this, modid, model);
        // The static s_moveUseRigidbody flag selects RoleMoveControl1 when set and
        // RoleMoveControl2 otherwise.
        if (GameCameraController.s_moveUseRigidbody)
        {
            movectrl = new RoleMoveControl1(this);
        }
        else
        {
            movectrl = new RoleMoveControl2(this);
        }
    }

    public RoleAnimationControl GetAniCtrl()
    {
        return anictrl;
    }
    public AnimationState AniPlay(string ani, WrapMode mode = WrapMode.Once, bool useEffect = true)
    {
        return anictrl.Play(ani, mode, false, useEffect);
    }
    public AnimationState AniFade(string ani, WrapMode mode = WrapMode.Once, bool useEffect = true)
    {
        return anictrl.Play(ani, mode, true, useEffect);
    }

    public AnimationState AniPlayDaijiLoop(bool force = false)
    {
        bool isPlayDaiji = GetAniCtrl().IsPlayDaiji();
        // Restarts the looping DAIJI animation only when it is not already playing or when force
        // is set. Otherwise the current state is returned, and the loop is not restarted.
        if (isPlayDaiji == false || force)
        {
            return this.anictrl.Play(GetAniCtrl().DAIJI, WrapMode.Loop, false, true);
        }
        return this.anictrl.GetCurState();
    }
}
