/*
 * Gives a decoration object with no hit points a scene model that loads asynchronously from its
 * prototype's model id. CreateObject registers the object with the role manager and starts the
 * prefab load. OnPrefabLoadEnd then builds the instance, parents it under the extra-object root,
 * caches its "model" and "Title" children, runs the InitAfterLoad hook and fires the pending
 * LoadEnd callback once. Until the load succeeds, transform is null.
 */
using UnityEngine;

public class BaseDecorate :IObject {

	protected Transform m_trans;
	public GameObject m_model;
	public Transform title;
	public RolePrototype roleprototype;
	public BaseDecorate()
	{

	}

	protected void CreateObject(RolePrototype roleprototype, Room.MonsterData data)
	{
		// The id is taken before the null check, so a call with a null prototype still uses up an
		// id but registers nothing.
		objid = RoleManager.getCreateId;

		if (roleprototype == null)
		{
			return;
		}
		this.roleprototype = roleprototype;
		m_roomData = data;

		// Registered with true before the load starts; OnPrefabLoadEnd calls the same method again
		// with false when the load returns.
		MainThread.instance.roleManager.AddNoInstanceObject(this, true);
		PackTool.PrefabLoad.Load(roleprototype.modId, OnPrefabLoadEnd, null, false, false);
	}

    public override RolePrototype prototype
	{
		get { return roleprototype; }
	}
	public override int getHp()
	{
		return 0;
	}
	public override int getMaxHp()
	{
		return 0;
	}

	public override void DestoryObject()
	{
		m_state = State.Destroy;
		if (transform != null)
		{
            AssetsUnLoadLite.Destroy(transform.gameObject);
		}
	}
	void OnPrefabLoadEnd(GameObject obj,object p)
	{
		// An object that died while its prefab was loading stays in its current state and gets no
		// instance.
		if (isdeath)
        {
            return;
        }
		m_state = State.Play;
		MainThread.instance.roleManager.AddNoInstanceObject(this,false);
		// On a failed load the state is already Play but m_trans stays null, so transform-based
		// calls such as SetGroundPosition will fail.
		if(obj==null)
		{
			Debuger.LogError("OnPrefabLoadEnd Error, role id :" + roleprototype.modId);
			return;
		}

		GameObject goModel = (GameObject) GameObject.Instantiate(obj);
		m_trans = goModel.transform;
		InitRoomData(goModel);

        goModel.transform.parent = ExtraObjectManage.ExtraObjRoot;
		
		Transform box = m_trans.FindChild("model");
		if(box!=null)
		{
			m_model = box.gameObject ;
		}
		
		title = m_trans.FindChild("Title");
		
		InitAfterLoad();
		if (LoadEnd != null)
        {
			LoadEnd(this,LoadEndp);
        }
		// Clearing after the call means a pending LoadEnd callback runs at most once.
		LoadEnd = null;
		LoadEndp = null;
	}
	protected virtual void InitAfterLoad()
	{

	}
	public override Transform transform { get { return m_trans; } }
    /// <summary>
    /// 设置地面位置
    /// </summary>
    public override void SetGroundPosition(Vector3 wroldPos)
    {
        wroldPos.y = ObjectHelp.GetTerrainY(wroldPos, true);
        // Lifts the object 0.1 units above the sampled terrain height.
        wroldPos.y += 0.1f;
        transform.position = wroldPos;
    }

    public virtual void Free()
    {

    }
	public override void Reset ()
	{
		base.Reset ();
		m_trans = null ;
		m_model = null ;
		title = null ;
		roleprototype = null ;
	}
}
