/*
 * Base Unity component for start-up. It first creates global singletons, then keeps itself and two
 * scene objects across scene loads. It starts the subclass's Init coroutine, waits for the shared
 * config loader to finish, and then sets loadOver. The manager properties read from that loader,
 * so reading them before loadOver is true can reach a loader that is absent or still loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 
/// 功能: 初始化
/// </summary>
public abstract class BaseThread : MonoBehaviour
{
	public const string SEED_EDITION = "2014-5-23-20";
	/// <summary>
	/// 加载完成的属性
	/// </summary>
	[HideInInspector]
	public bool loadOver
	{
		get;
		private set;
	}

	/// <summary>
	/// Awake runs before Start, so the one-time guarded setup in Global is done before the Start
	/// code below uses it.
	/// </summary>
	void Awake()
	{
		Global.CreateSingleton();
	}
	
	public IEnumerator Start()
	{
		PackTool.SceneDestroy.SetDontDestroyOnLoad(gameObject);
		Singleton<NetCore.NetDispatcher>.CreateInstance();
		Singleton<ServerTimeSynch>.CreateInstance();
		ParserSymbol.InitDefault();
		Application.runInBackground = true;
		PackTool.ResourcesGroup.Init();
		
		// Init runs as its own coroutine and is not awaited; it proceeds alongside the config wait
		// below.
		StartCoroutine(Init());

		//保留原本长时间呆在场景中的物件
		GameObject.DontDestroyOnLoad(GameObject.Find("GameCameraHost"));
		GameObject.DontDestroyOnLoad(GameObject.Find("UI Root"));

		// Config loads once per process; when the loader already exists, no yield happens and
		// loadOver is set in the same frame.
		if( AllConfigLoad.instance == null )
		{
			PackTool.TextLoad.Init();
			AllConfigLoad.Init();
			while(!AllConfigLoad.instance.isDone)
			{
				yield return 0;
			}
		}

		loadOver = true;
	}

	/// <summary> 子类具体实现方法 </summary>
	public abstract IEnumerator Init();

	//公用属性
	public Config config
	{
		get
		{
			return AllConfigLoad.instance.config;
		}
	}
	
	public RoleManager roleManager
	{
		get
		{
			return AllConfigLoad.instance.roleManager;
		}
	}

	public ItemManager itemManager 
	{ 
		get 
		{
			return AllConfigLoad.instance.itemManager;
		}
	}

	public RoomManager roomManager 
	{ 
		get 
		{
			// Unlike the other accessors, this one returns null when no loader exists; the others
			// would throw a NullReferenceException.
			return AllConfigLoad.instance == null?null:AllConfigLoad.instance.roomManager;
		}
	}

	public SkillManager skillManager 
	{ 
		get 
		{
			return AllConfigLoad.instance.skillManager;
		}
	}

	public BuffManager buffManager 
	{ 
		get 
		{
			return AllConfigLoad.instance.buffManager;
		}
	}

}
