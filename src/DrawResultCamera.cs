/*
 * Loads a dragon model asynchronously, places it under this object, plays its draw animation and
 * keeps it over a UI anchor. playAndShow is the entry point: it stores the type and anchor, then
 * SetLong destroys any previous model and starts the CreateLong coroutine. CreateLong creates the
 * prefab, sets layer and render queue through SetLayer, and starts the clips in play. Each frame,
 * Update maps the anchor's position from the UI camera into caSelf's view, so the model follows
 * the anchor at any aspect ratio. isCreating blocks new requests while a load is pending.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PackTool;

	/// <summary>
	/// 获得武将抽取结果摄像机
	/// </summary>
	public class DrawResultCamera : MonoBehaviour
	{
		public GameObject container;

		/// <summary>
		/// Indexed by the integer value of LongType, so the array order must follow the enum's
		/// order.
		/// </summary>
		private string[] longResPathArr = new string[] { "mod_feilong_01", "mod_dalong_01" };

		private GameObject modleRoot;
		private Animation modleAnimation;
		private UISlaveDrawLong.LongType curType;
		private bool		isCreating;
		
		public UIPanel rootPanel;

		public GameObject smallAnchor;
		public GameObject bigAnchor;
		private GameObject curAnchor;

		public Camera caSelf;
		private Camera uiCam;
		public float m_bigLongZpos = 100f;
		/// <summary>
		/// Deactivating the object stops its coroutines, so the flag is cleared here; otherwise a
		/// load cut short would leave playAndShow returning early.
		/// </summary>
		private void OnDisable()
		{
			isCreating = false;
		}


		private void SetLong(UISlaveDrawLong.LongType longType)
		{
			if (modleRoot != null)
				Object.Destroy(modleRoot);
			isCreating = true;
			// The coroutine is started with curType, which playAndShow sets before calling here.
			StartCoroutine(CreateLong(curType));
		}


		private IEnumerator CreateLong(UISlaveDrawLong.LongType longType ) {
			
			var load_mod = PackTool.PrefabLoad.LoadAsync (longResPathArr [(int)longType]);
					
			while (!load_mod.isDone) {
						yield return 0;
			}
					
			// Runs only once the load has finished; SubRef then releases the loader's reference
			// and the handle is cleared.
			modleRoot = (GameObject)Instantiate (load_mod.asset);
			load_mod.SubRef ();
			load_mod = null;
			modleRoot.transform.parent = gameObject.transform;
			if((int)longType == ((int)(UISlaveDrawLong.LongType.small))){
				modleRoot.transform.localScale = new Vector3(20,20,20);
			}else{
				modleRoot.transform.localScale = new Vector3(16,16,16);
			}
			modleRoot.transform.localEulerAngles = new Vector3 (0f, 180f, 0f);

			//需要注意的是，要兼容不同宽高比，最终缩放比例不要改变，故使用计算设置model位置
			modleRoot.transform.localPosition = Vector3.zero;
			modleAnimation = modleRoot.transform.Find ("model").GetComponent<Animation> ();
			SetLayer(modleRoot);

			SetLayer(modleRoot);


			isCreating = false;
			play();

			// Places the model once right away, so it does not sit at the local origin until the
			// next frame's Update.
			Update();
		}
		

		void Update() {

			if (modleRoot != null && curAnchor != null){

				//长的坐标值
				Vector3 pos = uiCam.WorldToViewportPoint(curAnchor.transform.position);
				pos = new Vector3(pos.x, pos.y, m_bigLongZpos);
				// For example, an anchor at the screen centre gives viewport (0.5, 0.5), so the
				// model lands m_bigLongZpos units straight ahead of caSelf's centre.
				Vector3 position = caSelf.ViewportToWorldPoint(pos);
				modleRoot.transform.position = position;

				modleRoot.gameObject.transform.LookAt(caSelf.gameObject.transform, Vector3.up);
				if(curType == UISlaveDrawLong.LongType.big){
					Vector3 tempE = modleRoot.gameObject.transform.localEulerAngles;
					modleRoot.gameObject.transform.localEulerAngles = new Vector3(15, tempE.y, tempE.z);
				}
			}
		}

		/// <summary>
		/// Walks the whole hierarchy recursively and gives every object the ui_animation layer and
		/// a render queue relative to rootPanel.
		/// </summary>
		private void SetLayer(GameObject goChild)
		{
			NGUITools.SetLayer(goChild, LayerMask.NameToLayer("ui_animation"));
			UIRenderQueue queue = goChild.AddComponent<UIRenderQueue>();
			queue.panel = rootPanel;
			queue.type = UIRenderQueue.Type.Relatively;
			queue.renderQueue = 1;
			int childNum = goChild.transform.childCount;
			if (childNum > 0)
			{
				for (int i = 0; i < childNum; i++)
				{
					GameObject child = goChild.transform.GetChild(i).gameObject;
					SetLayer(child);
				}
			}
		}

		private void play()
		{

			modleRoot.SetActive(true);
			modleAnimation.Stop();
			modleAnimation.wrapMode = WrapMode.ClampForever;

			switch (curType)
			{
				case UISlaveDrawLong.LongType.small:
					modleAnimation.GetComponent<Animation>()["zhandoudaiji"].wrapMode = WrapMode.Loop;
					modleAnimation.PlayQueued("jineng_shirenhuoyan");
					modleAnimation.PlayQueued("zhandoudaiji");
					break;
				case UISlaveDrawLong.LongType.big:
					modleAnimation.GetComponent<Animation>()["zhandoudaiji"].wrapMode = WrapMode.Loop;
					modleAnimation.PlayQueued("jineng_juduzhiquan");
					modleAnimation.PlayQueued("zhandoudaiji");
					break;
				default:
					break;
			}
		}


		public void playAndShow(UISlaveDrawLong.LongType longType){
			
			if(isCreating){
				return;
			}
			curType = longType;
			if((int)curType == ((int)(UISlaveDrawLong.LongType.small))){
				curAnchor = smallAnchor;
			}else{
				curAnchor = bigAnchor;
			}
			uiCam = uiCam == null ? NGUITools.FindCameraForLayer(curAnchor.layer) : uiCam;
			//创建好后就播放
			SetLong(longType);
		}
	}
