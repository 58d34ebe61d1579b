/*
 * Moves the camera under this object toward a target CameraCustomInfo, easing position, rotation
 * and field of view a little each LateUpdate until all are within small thresholds. CheckInit
 * builds the default info from the camera's starting local pose. SetCustom swaps the target and
 * prepares look-at or world-to-local transitions so the camera does not jump. PushCustom and
 * PopCustom keep a stack of trigger infos: the most recent one still on the stack stays applied,
 * and removing it falls back to the next one or to the default. Motion only runs while needChange
 * and IsGameCameraControllInit are both true and m_editing is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PackTool;


public class SceneCameraAwake : MonoBehaviour {

	 /// <summary>
	 /// Base speed copied into the default info by CheckInit, InitDefCustomAndCa and the fresh
	 /// refresh.
	 /// </summary>
	 public float speed = 2;

	/// <summary>
	/// Set by SetCustom and cleared by LateUpdate once every value has converged.
	/// </summary>
	private bool needChange;

    public bool m_lockx;

    public bool m_locky;

    public bool m_lockz;

    /// <summary>
    /// Seconds since NeedChange was last set; GetSpeed uses it to ramp speed up or down.
    /// </summary>
    private float mChangeTime;

	private bool isGameCameraControllInit;

	/// <summary>
	/// When true, Awake deactivates this GameObject before initialising.
	/// </summary>
	public bool disableCamera = true;

	public CameraCustomInfo.SpeedType m_SpeedType;

	/// <summary>
	/// Inspector switch: the next LateUpdate copies speed, locks and speed type into the default
	/// info and then clears it again, so defInfo must exist by then.
	/// </summary>
	public bool fresh;
    private CameraCustomInfo defInfo;
    public bool m_editing;

    [Pack]
    public GameObject m_endingPrefab;
    [Pack]
    public GameObject m_endingPrefab2;

    /// <summary>
    /// Returns false only for names that begin with "js_"; every other name counts as a prefab.
    /// </summary>
    public static bool EndingGoIsPrefab(string endingGoName)
    {
        return !endingGoName.StartsWith("js_");
    }
    /// <summary>
    /// Deactivates each assigned ending object whose name begins with "js_"; others are left as
    /// they are.
    /// </summary>
    public void HideEndingPrefab()
    {
        if (m_endingPrefab != null&& !EndingGoIsPrefab(m_endingPrefab.name))
        {
            m_endingPrefab.gameObject.SetActive(false);
        }
        if (m_endingPrefab2 != null && !EndingGoIsPrefab(m_endingPrefab2.name))
        {
            m_endingPrefab2.gameObject.SetActive(false);
        }
    }

    private CameraCustomInfo curInfo;

    /// <summary>
    /// Infos pushed by PushCustom; the top entry is the one PopCustom falls back from.
    /// </summary>
    private Stack<CameraCustomInfo> m_triggerStackInfos = new Stack<CameraCustomInfo>();



    /// <summary>
    /// Set by the latest Awake and cleared when any instance is destroyed.
    /// </summary>
    public static SceneCameraAwake instance = null;

	/// <summary>
	/// Setting the flag, even to the same value, restarts mChangeTime so GetSpeed's ramp starts
	/// again.
	/// </summary>
	public bool NeedChange
	{
		set{
			mChangeTime = 0;
			needChange = value;
		}
		get{return needChange;}
	}


	public bool IsGameCameraControllInit 
	{
		set{isGameCameraControllInit = value;}
		get{ return isGameCameraControllInit;}
	}

	private Camera ca;

	private Transform offset;

	private bool m_needSmoothWorldToLocal = false;
	private Vector3 m_lookAtPos = new Vector3();
	private float m_lookAtDis = 0;
	private bool needLookAtBack = false;

	/// <summary>
	/// True when the current target pins a world position or locks all three axes; false with no
	/// target. SetCustom compares this before and after switching to detect leaving such a mode.
	/// </summary>
	public bool IsNotFollow{
		get{
			if(curInfo == null){
				return false;
			}
			return curInfo.worldpos != Vector3.zero || (curInfo.m_lockx && curInfo.m_locky && curInfo.m_lockz);
		}
	}

	public bool m_debug = false;

	public Camera Ca
	{
		get{ return ca;}
	}

	void Awake()
	{
		instance = this;
        if (disableCamera)
        {
            this.gameObject.SetActive(false);
        }
		CheckInit ();
	}

	public void SetCamera(Camera ca)
	{
		this.ca = ca;
		offset = GetOffset (ca);
	}

	/// <summary>
	/// Picks the transform that gets moved: the camera itself when it is a direct child of this
	/// object, otherwise the camera's parent, so a camera nested under an intermediate node moves
	/// that node. Returns null for a null camera.
	/// </summary>
	public Transform GetOffset(Camera ca)
	{
		if (ca == null) {
			return null;
		}
		if (ca.transform.parent == transform) {
			return ca.transform;
		} else {
			return ca.transform.parent;
		}
	}

	/// <summary>
	/// Runs only until offset is found. The default info records the camera's current local pose,
	/// speed and fov, and a CameraLockInfo on the camera overrides the inspector lock flags. With
	/// no child camera both infos stay null, and SetCustom reads curInfo, so it needs one to exist.
	/// </summary>
	void CheckInit()
	{
		if (offset == null) {
			SetCamera (GetComponentInChildren<Camera> ());
			if(ca != null){
				defInfo = new CameraCustomInfo ();
				defInfo.pos = offset.localPosition;
				defInfo.rotation = offset.localRotation;
				defInfo.speed = speed;
				defInfo.fov = ca.fieldOfView;
                CameraLockInfo info = ca.GetComponent<CameraLockInfo>();
                if (info == null)
                {
                    defInfo.m_lockx = m_lockx;
                    defInfo.m_locky = m_locky;
                    defInfo.m_lockz = m_lockz;
                }
                else
                {
                    defInfo.m_lockx = info.m_lockx;
                    defInfo.m_locky = info.m_locky;
                    defInfo.m_lockz = info.m_lockz;
                }
				defInfo.m_SpeedType = m_SpeedType;
				curInfo = defInfo;
			}else{
				curInfo = null;
				defInfo = null;
			}
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	// Use this for initialization
	void Start ()
	{
		
	}

	/// <summary>
	/// normal returns the info's speed. speedUp multiplies it by 1 + t² with t capped at 3, and the
	/// other types divide it by 1 + t² with t capped at 2. Example with speed 2 and t = 1: speedUp
	/// gives 4 and the slowing type gives 1. From t = 3 speedUp holds at 20, and from t = 2 the
	/// slowing type holds at 0.4.
	/// </summary>
	private float GetSpeed()
	{
		if (curInfo.m_SpeedType == CameraCustomInfo.SpeedType.normal) {
			return curInfo.speed;
		}
		if (curInfo.m_SpeedType == CameraCustomInfo.SpeedType.speedUp) {
			return curInfo.speed * (1 + Mathf.Min (mChangeTime, 3) * Mathf.Min (mChangeTime, 3));
		} else {
			return curInfo.speed / (1 + Mathf.Min (mChangeTime, 2) * Mathf.Min (mChangeTime, 2));
		}
	}
	

	// Update is called once per frame
	void LateUpdate () 
	{
		if (fresh) {
			defInfo.speed = speed;
            defInfo.m_lockx = m_lockx;
            defInfo.m_locky = m_locky;
            defInfo.m_lockz = m_lockz;
			defInfo.m_SpeedType = m_SpeedType;
			fresh = false;
		}


		// Nothing moves without a camera and offset, while the camera is inactive, while editing,
		// or before the game camera control reports ready.
		if (ca == null || offset == null || !ca.gameObject.activeInHierarchy ||  !needChange || m_editing || !isGameCameraControllInit)
			return;
		float delta = Time.deltaTime;
		mChangeTime += delta;
		// Stays false only if every check below finds its value already within threshold.
		bool _needChange = false;
		// Used after leaving a world-pinned or fully locked mode: the camera keeps its world pose
		// and blends toward the local target expressed in world space, at half speed in the
		// non-look-at case.
		if (m_needSmoothWorldToLocal) {
			Transform baseTran = transform;
			if(!needLookAtBack){
				Vector3 worldPos = baseTran.TransformPoint (curInfo.pos);
				if (Vector3.Distance (offset.position, worldPos) >= 0.01f   ) {
					offset.position = Vector3.Slerp (offset.position, worldPos, delta * GetSpeed () / 2);
					_needChange = true;
				}

				// The target rotation adds this object's Euler angles to the target's, so the
				// result follows the rig's heading.
				Quaternion r = Quaternion.Euler( baseTran.eulerAngles + curInfo.rotation.eulerAngles);
				if (Quaternion.Angle (offset.rotation, r) >= 0.1f ) {
					offset.rotation = Quaternion.Slerp (offset.rotation, r, delta * GetSpeed () / 2);
					_needChange = true;
				}
			}else{
				Quaternion r = Quaternion.Euler( baseTran.eulerAngles + curInfo.rotation.eulerAngles);
				if (Quaternion.Angle (offset.rotation, r) >= 0.05f ) {
					offset.rotation = Quaternion.Slerp (offset.rotation, r, delta * GetSpeed ());
					_needChange = true;
				}
				Vector3 worldPos = baseTran.TransformPoint (curInfo.pos) + r * Vector3.forward * m_lookAtDis;
				if (Vector3.Distance (m_lookAtPos, worldPos) >= 0.01f ) {
					m_lookAtPos = Vector3.Slerp (m_lookAtPos, worldPos, delta * GetSpeed ());
					_needChange = true;
				}
				offset.position = m_lookAtPos - offset.forward * m_lookAtDis;
			}
		}else{
			// A zero worldpos means local mode: the offset's local pose blends toward the target
			// with factor delta × speed. For example, speed 2 at 50 fps covers 4% of the remaining
			// gap per frame.
			if(curInfo.worldpos == Vector3.zero){
				if (Vector3.Distance (offset.localPosition, curInfo.pos) >= 0.01f   ) {
					offset.localPosition = Vector3.Lerp (offset.localPosition, curInfo.pos, delta * GetSpeed ());
					_needChange = true;
				}

				if (Quaternion.Angle (offset.localRotation, curInfo.rotation) >= 0.1f ) {
					offset.localRotation = Quaternion.Slerp (offset.localRotation, curInfo.rotation, delta * GetSpeed ());
					_needChange = true;
				}
			}else{
				// World-pinned target: position and rotation blend in world space.
				if(!curInfo.isLookAt){
					if (Vector3.Distance (offset.position, curInfo.worldpos) >= 0.01f   ) {
						offset.position = Vector3.Slerp (offset.position, curInfo.worldpos, delta * GetSpeed ());
						_needChange = true;
					}

					if (Quaternion.Angle (offset.rotation, curInfo.worldRotation) >= 0.1f ) {
						offset.rotation = Quaternion.Slerp (offset.rotation, curInfo.worldRotation, delta * GetSpeed ());
						_needChange = true;
					}
				}else{
					if (Quaternion.Angle (offset.rotation, curInfo.worldRotation) >= 0.1f ) {
						offset.rotation = Quaternion.Slerp (offset.rotation, curInfo.worldRotation, delta * GetSpeed ());
						_needChange = true;
					}
					if (Vector3.Distance (m_lookAtPos, curInfo.worldpos) >= 0.01f ) {
						m_lookAtPos = Vector3.Slerp (m_lookAtPos, curInfo.worldpos, delta * GetSpeed ());
						_needChange = true;
					}
					offset.position = m_lookAtPos - offset.forward * m_lookAtDis;
				}
			}
		}

		// Fov blends at half the speed and counts as converged within 0.1 degree.
		if (Mathf.Abs (ca.fieldOfView - curInfo.fov) > 0.1f) 
		{
			ca.fieldOfView = Mathf.Lerp (ca.fieldOfView, curInfo.fov, delta * GetSpeed () * 0.5f);
			_needChange = true;
		}
		needChange = _needChange;

		// Once settled, the world-to-local blend is finished. On the level with id "100000" the
		// final fov is also handed to the camera controller as its default.
		if (!needChange) 
		{
			m_needSmoothWorldToLocal = false;
            if(MainThread.instance != null&& MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo.levelId == "100000")
            {
                MainThread.instance.m_cameraCtrl.m_fov.ResetDefaultFov(ca.fieldOfView);
            }
        }

		// Logs the total transition time when debugging.
		if (m_debug && !needChange) {
			Debug.LogError ("转换用时："+ mChangeTime);
		}
	}
		
	/// <summary>
	/// Switches the target; null selects the default info. It reads curInfo first, so a target must
	/// already exist. needLookAtBack records whether the previous target was look-at, which steers
	/// LateUpdate's world-to-local branch.
	/// </summary>
	public void SetCustom(CameraCustomInfo info, bool smooth = true)
	{
		needLookAtBack = curInfo.isLookAt;
		bool notfollowHistory = IsNotFollow;
		curInfo = info == null ? defInfo : info;
		NeedChange = true;
		Transform baseTran = transform;

		// Entering look-at from a non-look-at target: the pivot starts at this object's position,
		// and the distance is the world length of the current local offset.
		if(!needLookAtBack && curInfo.isLookAt){
			m_lookAtPos = baseTran.position;
			m_lookAtDis = baseTran.TransformVector(offset.localPosition).magnitude;
		}

		// Leaving a world-pinned or fully locked mode: the current world pose is saved, the
		// controller follows immediately, and then the pose is put back, so LateUpdate blends from
		// where the camera was rather than jumping.
		if (notfollowHistory && !IsNotFollow) 
		{
			Vector3 historyWorldPos = offset.position;
			Quaternion historyWorldRot = offset.rotation;
            if (MainThread.instance != null)
            {
                MainThread.instance.m_cameraCtrl.FollowImmediate();
            }
			m_needSmoothWorldToLocal = true;
			offset.position = historyWorldPos;
			offset.rotation = historyWorldRot;

			// Coming back from look-at, the distance is taken from the new target's local
			// position, and the look point is set that far in front of the camera.
			if(needLookAtBack){
				m_lookAtDis = baseTran.TransformVector(curInfo.pos).magnitude;
				m_lookAtPos = offset.position + offset.forward * m_lookAtDis;
			}

		} else {
			m_needSmoothWorldToLocal = false;
		}

		if (m_debug) {
			Debuger.LogError (string.Format ("Camera Set Custom.pos:{0} rot:{1} speed:{2} fov:{3} worldPos:{4} worldRot:{5} lockX:{6} lockY:{7} lockZ:{8}",
				curInfo.pos,curInfo.rotation.eulerAngles, curInfo.speed, curInfo.fov, curInfo.worldpos, curInfo.worldRotation.eulerAngles, curInfo.m_lockx ,curInfo.m_locky, curInfo.m_lockz));
		}

		// Without smoothing, the target pose and fov are applied at once, and setting NeedChange
		// to false stops LateUpdate from moving the camera further.
		if (!smooth) {
			if (curInfo.worldpos == Vector3.zero) {
				offset.localPosition = curInfo.pos;
				offset.localRotation = curInfo.rotation;
			} else {
				offset.position = curInfo.worldpos;
				offset.rotation = curInfo.worldRotation;
			}
			ca.fieldOfView = curInfo.fov;
			NeedChange = false;
		}
	}

	public CameraCustomInfo GetCustom()
	{
		return curInfo;
	}

	public CameraCustomInfo GetDefCustom()
	{
		return defInfo;
	}



	/// <summary>
	/// Rejects null and infos already on the stack, logging each case; otherwise pushes the info
	/// and applies it with smoothing.
	/// </summary>
	public void PushCustom(CameraCustomInfo info)
	{
		if (info == null) {
			Debug.LogError ("PushCustom 为空");
			return;
		}
		if (m_triggerStackInfos.Contains (info)) {
			Debug.LogError ("PushCustom 重复");
			return;
		}

		m_triggerStackInfos.Push (info);
		SetCustom (info);
		if (m_debug) {
			Debug.LogError (string.Format("栈上数量:{0}", m_triggerStackInfos.Count));
		}
	}

	/// <summary>
	/// Does nothing on an empty stack. Popping the top reapplies the next top, or the default when
	/// the stack is empty, but only if the popped info is the one currently applied. An info lower
	/// down is removed without changing the current target, and one not on the stack is only
	/// logged.
	/// </summary>
	public void PopCustom(CameraCustomInfo info, bool smooth = true)
	{
		if (m_triggerStackInfos.Count == 0) {
			return;
		}
		if (info == null) {
			Debug.LogError ("PopCustom 为空");
			return;
		}
		if (m_triggerStackInfos.Peek () == info) {
			m_triggerStackInfos.Pop ();
			if (GetCustom () == info) {
				if (m_triggerStackInfos.Count == 0) {
					SetCustom (null, smooth);
				} else {
					SetCustom (m_triggerStackInfos.Peek (), smooth);
				}
			}
		} else if (m_triggerStackInfos.Contains (info)) {
			// Stack(IEnumerable) pushes in enumeration order, and ToArray lists top first, so the
			// list is reversed before the rebuild to keep the remaining order.
			List<CameraCustomInfo> temp = new List<CameraCustomInfo>(m_triggerStackInfos.ToArray());
			temp.Remove (info);
			temp.Reverse ();
			m_triggerStackInfos = new Stack<CameraCustomInfo> (temp);
		} else {
			Debug.LogError ("PushCustom 元素不在栈中");
		}

		if (m_debug) {
			Debug.LogError (string.Format("出栈 栈上数量:{0}", m_triggerStackInfos.Count));
		}
	}

	/// <summary>
	/// Rebinds to another camera and rewrites the default info's pose, speed, fov and locks from
	/// it. defInfo must already exist from CheckInit. curInfo is not reassigned here, but when it
	/// is the default it sees the new values because it is the same object.
	/// </summary>
	public void InitDefCustomAndCa(Camera c)
	{
		SetCamera (c);
		defInfo.pos = offset.localPosition;
		defInfo.rotation = offset.localRotation;
		defInfo.speed = speed;
		defInfo.fov = c.fieldOfView;
        CameraLockInfo info = c.GetComponent<CameraLockInfo>();
        if (info == null)
        {
            defInfo.m_lockx = m_lockx;
            defInfo.m_locky = m_locky;
            defInfo.m_lockz = m_lockz;
        }
        else
        {
            defInfo.m_lockx = info.m_lockx;
            defInfo.m_locky = info.m_locky;
            defInfo.m_lockz = info.m_lockz;
        }
	}
}
