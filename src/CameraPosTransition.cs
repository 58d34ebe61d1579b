/*
 * Moves a camera between numbered or named poses, blending position, rotation and field of view
 * over a chosen transition. Transition picks the transition index and records the starting pose
 * and time. LateUpdate then samples the curves each frame until the duration ends, and Set snaps
 * the camera to the target. Index -2 means cut directly and -1 means use the default; the
 * name-list helpers map these to popup slots, where slot 0 is a direct cut and slot 1 is the
 * default unless it is hidden.
 */
using UnityEngine;
using System;
using System.Linq;

public class CameraPosTransition : MonoBehaviour
{
    public const int None_Transition = -2;
    public const int Def_Transition = -1;

    /// <summary>
    /// Unclamped linear blend: a factor of 0 gives from and 1 gives to, and curve values outside
    /// that range extrapolate. For example, from 0 to 10 with factor 1.2 gives 12.
    /// </summary>
    public static float LerpFloat(float from, float to, float factor)
    {
        return from * (1f - factor) + to * factor;
    }

    public static Vector3 LerpVector3(Vector3 from, Vector3 to, float factor)
    {
        return from * (1f - factor) + to * factor;
    }

    /// <summary>
    /// Quaternion.Slerp clamps the factor to 0..1, so, unlike the position and field of view
    /// blends, curve overshoot has no effect on rotation. It also takes the shorter way round, so
    /// 350 to 10 degrees turns 20 degrees.
    /// </summary>
    public static Quaternion LerpQuaternionByEuler(Vector3 from, Vector3 to, float factor)
    {
        return Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
    }

    [Serializable]
    public class CameraInfo
    {
        public int id;
        public string name = "相机";
        public Vector3 pos = Vector3.zero;
        public Vector3 euler = Vector3.zero;
        public float fov = 60;
        public int enterTransition = Def_Transition;
        public int leaveTransition = Def_Transition;
    }

    [Serializable]
    public class CameraTransition
    {
        public int id;
        public string name = "转换";

        public float duration = 1;
        /// <summary>
        /// Each default curve runs from 0 to 1 with slope 1 at both ends, a straight line, so the
        /// blend is linear in time.
        /// </summary>
        public AnimationCurve posCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
        public AnimationCurve eulerCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
        public AnimationCurve fovCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    }

    private Camera mCa;
    public Camera Ca
    {
        get { CheckInit(); return mCa; }
    }
    private Transform mT;
    public Transform Tr
    {
        get { CheckInit(); return mT; }
    }

    public CameraInfoList mInfos = new CameraInfoList();
    public CameraTransitionList mTrans = new CameraTransitionList();
    /// <summary>
    /// Starts as a direct cut, so poses with no explicit transition snap instead of blending.
    /// </summary>
    public int mDefTranIdx = None_Transition;

    private bool mIsChanging = false;
    private Vector3 mBeginPos;
    private Vector3 mBeginEuler;
    private float mBeginFov = 60;
    private float mBeginTime;
    private CameraInfo mCurInfo;
    private CameraTransition mCurTran;

    private void Awake()
    {
        CheckInit();
    }

    /// <summary>
    /// Also called from the properties and public methods so they work in edit mode or before
    /// Awake. If this object has no Camera, it uses one found in the children.
    /// </summary>
    private void CheckInit()
    {
        if (mCa == null || mT == null)
        {
            mCa = GetComponent<Camera>();
            if (mCa == null)
            {
                mCa = GetComponentInChildren<Camera>();
            }
            mT = transform;
        }
    }

    public CameraTransition GetTran(int idx)
    {
        CheckInit();
        // -2 always means no transition; -1 means no transition only when the default is itself
        // -2.
        if (idx == None_Transition || (idx == Def_Transition && mDefTranIdx == None_Transition))
        {
            return null;
        }

        return mTrans.Get(idx);
    }

    /// <summary>
    /// Unscaled time keeps transitions running when Time.timeScale is 0. Outside play mode, the
    /// wall clock's seconds since midnight are used instead.
    /// </summary>
    public float GetTime()
    {
        if (Application.isPlaying)
        {
            return Time.unscaledTime;
        }
        else
        {
            return (float)(DateTime.Now.TimeOfDay.TotalSeconds);
        }
    }

    public void Transition(string name, bool noTransition = false)
    {
        // The first info whose name matches wins; a name with no match logs an error and leaves
        // the camera unchanged.
        foreach (var info in mInfos.mList)
        {
            if (info.name == name)
            {
                Transition(info.id, noTransition);
                return;
            }
        }
        Debug.LogError("没有名字为" + name + "的相机信息");
    }

    public void Transition(int id, bool noTransition = false)
    {
        CheckInit();
        CameraInfo info = mInfos.Get(id);
        int idx;
        // The target's enterTransition comes first, then the current pose's leaveTransition, then
        // mDefTranIdx. For example, target enter -1 and current leave 3 gives transition 3.
        if (info.enterTransition != Def_Transition)
        {
            idx = info.enterTransition;
        }
        else if (mCurInfo != null && mCurInfo.leaveTransition != Def_Transition)
        {
            idx = mCurInfo.leaveTransition;
        }
        else
        {
            idx = mDefTranIdx;
        } 
        // Replaced before the transition is resolved, so the next call's leaveTransition lookup
        // uses this target.
        mCurInfo = info;
        mCurTran = GetTran(idx);
        if (mCurTran == null || noTransition)
        {
            mIsChanging = false;
            Set(mCurInfo);
        }
        else
        {
            mIsChanging = true; 
            // The start pose is read from the live transform, so a transition started mid-blend
            // carries on from wherever the camera is.
            mBeginPos = mT.position;
            mBeginEuler = mT.eulerAngles;
            mBeginFov = mCa.fieldOfView;

            mBeginTime = GetTime(); 
            Sample(0);
        }
    }

    public void Set(CameraInfo info)
    {
        CheckInit();
        mT.position = info.pos;
        mT.rotation = Quaternion.Euler(info.euler);
        mCa.fieldOfView = info.fov;
    }

    /// <summary>
    /// Needs mCurInfo and mCurTran as set by Transition. The factor is normalized time, and each
    /// curve turns it into the blend weight for its own channel.
    /// </summary>
    public void Sample(float factor)
    {
        CheckInit();
        mT.position = LerpVector3(mBeginPos, mCurInfo.pos, mCurTran.posCurve.Evaluate(factor));
        mT.rotation = LerpQuaternionByEuler(mBeginEuler, mCurInfo.euler, mCurTran.eulerCurve.Evaluate(factor));
        mCa.fieldOfView = LerpFloat(mBeginFov, mCurInfo.fov, mCurTran.fovCurve.Evaluate(factor));
    }

    public void LateUpdate()
    {
        CheckInit();
        if (mIsChanging)
        {
            float diff = GetTime() - mBeginTime;
            // For example, duration 0.5 with 0.25 seconds elapsed gives factor 0.5.
            float factor = diff / mCurTran.duration;
            if (factor >= 1)
            {
                // Snaps to the exact target when the blend finishes, so the final pose does not
                // depend on the curves' end values.
                Set(mCurInfo);
                mIsChanging = false;
            }
            else
            {
                Sample(factor);
            }
        }
    }

    public string[] GetTranNames(bool ingoreDef)
    {
        // One slot for the direct cut, one more for the default unless ingoreDef is set, then one
        // per transition.
        string[] names = new string[ingoreDef ? 1 + mTrans.mList.Count : 2 + mTrans.mList.Count];
        int idx = 0;

        names[idx++] = "直接切";
        if (!ingoreDef)
        {
            names[idx++] = "默认";
        }
        foreach (var tran in mTrans.mList)
        {
            names[idx++] = tran.name;
        }
        return names;
    }

    public int TranNamesIdxToIdx(int nameIdx, bool ingoreDef)
    {
        if (nameIdx == 0)
        {
            return None_Transition;
        }
        else if (nameIdx == 1 && !ingoreDef)
        {
            return Def_Transition;
        }
        // For example, with the default shown, slot 3 maps to mTrans.mList[1].id.
        return mTrans.mList[nameIdx - (ingoreDef ? 1 : 2)].id;
    }

    public int IdxToNameIdx(int id, bool ingoreDef)
    {
        // -1 has no slot when the default entry is hidden, so it logs an error and maps to the
        // direct-cut slot.
        if (id == Def_Transition && ingoreDef)
        {
            Debug.LogError("逻辑错误");
            return 0;
        }
        else if (id == None_Transition)
        {
            return 0;
        }
        else if (id == Def_Transition)
        {
            return 1;
        }
        // Adds the same offset that TranNamesIdxToIdx subtracts.
        return mTrans.GetAt(id) + (ingoreDef ? 1 : 2);
    }
}
