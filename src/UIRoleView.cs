/*
 * Shows a 3D role model inside the UI. It instantiates a preview prefab far from the scene with
 * its own camera, whose viewport is offset by the UI element's screen position. The hero model is
 * then loaded asynchronously into the prefab's "offset" child. Init reuses the live preview when
 * the role id repeats; otherwise it destroys the old one, records role, scale and fashion, and
 * starts a new load. OnCreateHeroModel discards a load whose context no longer matches those
 * values. Update then keeps the model alternating between a leisure clip and idles every three to
 * four seconds.
 */
using PackTool;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 有主角色的角色展示.
/// </summary>
public class UIRoleView : MonoBehaviour
{
    /// <summary>
    /// 主角色 预制.
    /// </summary>
    [Pack]
    public GameObject prefabTrueSelf;

    /// <summary>
    /// 记录实例化出来的prefab，下次显示的时候，直接启用已经存在的就可以了.
    /// </summary>
    public GameObject objTrueSelf;

    /// <summary>
    /// 模型显示的父节点.
    /// </summary>
    private GameObject modleRoot;

    /// <summary>
    /// 动画.
    /// </summary>
    private Animation modleAnimation;

    /// <summary>
    /// Used to find this element's screen position; when unset, Init picks the camera for this
    /// object's layer.
    /// </summary>
    public Camera uiCam;

    /// <summary>
    /// Counts live previews across every UIRoleView; it rises in Init and falls in DestroyPreview,
    /// and spreads the instances apart on x.
    /// </summary>
    private static int existCount = 0;

    /// <summary>
    /// 记录当前显示的角色ID.
    /// </summary>
    private string curRoleId = string.Empty;

    /// <summary>
    /// 模型的缩放.
    /// </summary>
    private float curScale = 1f;

    /// <summary>
    /// 当前的时装.
    /// </summary>
    private string curFashion = string.Empty;

    private void OnDestroy()
    {
        DestroyPreview();
    }

    /// <summary>
    /// Destroys the current preview instance, if any.
    /// </summary>
    private void DestroyPreview()
    {
        // Unity's bool check is false for null or destroyed objects, so a second call neither
        // decrements the counter again nor destroys twice.
        if (objTrueSelf)
        {
            existCount--;
            AssetsUnLoadLite.Destroy(objTrueSelf);

            objTrueSelf = null;
            modleRoot = null;
            modleAnimation = null;
        }
    }

	/// <summary>
    /// 默认播放.
    /// </summary>
    private bool isPlay = true;

	/// <summary>
	/// 开启关闭.
	/// </summary>
    private bool checkActive = false;
    /// <summary>
    /// Seconds until Update next changes animation; it starts at 0, so the first Update with a
    /// model acts at once.
    /// </summary>
    private float randamTime;

    private void Start()
    {
    }

    /// <summary>
    /// 初始化.
    /// </summary>
    /// <param name="roleId">Role identifier.</param>
    /// <param name="scale">Role scale.</param>
    /// <param name="fashionTexture">时装.</param>
    public void Init(string roleId, float scale = 1f, string fashionTexture = "", int depth = 0, bool dragRotate = true)
    {
        //特殊，不让秘书显示.
        transform.Find("bk").gameObject.SetActive(false);

        HeroPrototype proto;
        // An unknown role id removes the current preview and shows nothing.
        if (!MainThread.instance.roleManager.heroPrototypes.TryGetValue(roleId, out proto))
        {
            DestroyPreview();
            return;
        }
        //相同.
        if (curRoleId == roleId && objTrueSelf != null)
        {
            // Same role: the instance is reactivated and, once a model is loaded, its animation
            // restarts. Only curScale and curFashion are updated, and the loaded model's transform
            // is left as it is.
            objTrueSelf.SetActive(true);

            if (modleAnimation != null)
            {
                curScale = scale;
                curFashion = fashionTexture;

                // Stops the current clip and queues one leisure clip followed by idles, the same
                // sequence OnCreateHeroModel uses.
                modleAnimation.Stop();
                modleAnimation.wrapMode = WrapMode.Loop;
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.CompleteOthers);
                modleAnimation.PlayQueued("xiuxian_xiugai", QueueMode.PlayNow);
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);

                SetTexture();
            }
            return;
        }

        //不同的把原来的给删除.
        DestroyPreview();

        // Recorded before the load starts so OnCreateHeroModel can tell whether its result is
        // still wanted.
        curRoleId = roleId;
        curScale = scale;
        curFashion = fashionTexture;

        existCount++;
        objTrueSelf = GameObject.Instantiate(prefabTrueSelf);
        // Placed far away at x = 500 * (existCount + 1); the first preview lands at x = 1000 and
        // the second at 1500.
        objTrueSelf.transform.localPosition = new Vector3((float)(500 * (existCount + 1)), 1000f, 0f);

        modleAnimation = null;
        uiCam = uiCam == null ? NGUITools.FindCameraForLayer(gameObject.layer) : uiCam;

        Camera cam = objTrueSelf.transform.Find("Camera").gameObject.GetComponent<Camera>();

        // Integer division happens before the float conversion, so a width of 1281 gives 640.
        float halfWidth = Screen.width / 2;
        float halfHeight = Screen.height / 2;
        // A depth of 0 keeps the prefab camera's own depth.
        cam.depth = depth == 0 ? cam.depth : depth;

        var uiScrPos = uiCam.WorldToScreenPoint(transform.position);
        // The viewport origin is the element's offset from screen centre in half-screen units. On
        // a 1280x720 screen with the element at (960, 360), the rect is (0.5, 0, 1, 1).
        cam.rect = new Rect((uiScrPos.x - halfWidth) / halfWidth, (uiScrPos.y - halfHeight) / halfHeight, 1f, 1f);

        HeroCxt cxt = new HeroCxt(curRoleId, curScale, curFashion, dragRotate);
        Dictionary<string, HeroPrototype> heroPrototypes = MainThread.instance.roleManager.heroPrototypes;
        // The load is asynchronous; cxt carries the requested values to the callback.
        PrefabLoad.Load(heroPrototypes[roleId].modelName, OnCreateHeroModel, cxt, false, false);
    }

    private void OnCreateHeroModel(GameObject obj, object p)
    {
        HeroCxt cxt = (HeroCxt)p;
        // A failed load, or one overtaken by a newer Init with a different role, scale or fashion,
        // is dropped; dragRotate is not part of that check.
        if (obj == null || !cxt.Equal(curRoleId, curScale, curFashion))
        {
            return;
        }

        modleRoot = GameObject.Instantiate(obj);
        // Needs objTrueSelf to still exist; the copy goes under its "offset" child.
        modleRoot.transform.parent = objTrueSelf.transform.Find("offset");

        Vector3 scale = modleRoot.transform.localScale;
        // Multiplies the prefab's own scale, so (1, 1, 1) at scale 1.5 becomes (1.5, 1.5, 1.5).
        modleRoot.transform.localScale = new Vector3(scale.x * cxt.scale, scale.y * cxt.scale, scale.z * cxt.scale);
        modleRoot.transform.localPosition = new Vector3(0f, 0f, 0f);
        modleAnimation = modleRoot.transform.Find("model").GetComponent<Animation>();

        // The drag component is added only when cxt asks for it and the model lacks one.
        if (cxt.dragRotate && modleRoot.transform.Find("model").GetComponent<ModelDragRotate>() == null)
        {
            modleRoot.transform.Find("model").gameObject.AddComponent<ModelDragRotate>();
        }

        // Two effect children are hidden when present; their absence is fine.
        Transform tran = modleRoot.transform.Find("model").Find("fx_hourenHD_ringmesh");
        if (tran != null)
        {
            tran.gameObject.SetActive(false);
        }

        tran = modleRoot.transform.Find("fx_kapai_mesh_zhs");
        if (tran != null)
        {
            tran.gameObject.SetActive(false);
        }
        modleAnimation.Stop();
        modleAnimation.wrapMode = WrapMode.Loop;
        modleAnimation.PlayQueued("daiji_xiugai", QueueMode.CompleteOthers);
        modleAnimation.PlayQueued("xiuxian_xiugai", QueueMode.PlayNow);
        modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
        modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
        modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
        modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);

        SetTexture();
    }

    /// <summary>
    /// Hides the preview but keeps it and existCount, so a later Init with the same role reuses it.
    /// </summary>
    public void Release()
    {
        if (objTrueSelf)
        {
            objTrueSelf.SetActive(false);
        }
    }

    private void SetTexture()
    {
    }

    private void Update()
    {
        // Counts down by frame time; nothing changes until it reaches zero.
        randamTime -= Time.deltaTime;
        if(randamTime > 0)
        {
            return;
        }
        // isPlay alternates the two branches: one queues a leisure clip and idles, and the other
        // waits until the animation stops and then queues idles only. Both restart the timer.
        if (isPlay)
        {
            if (modleAnimation != null)
            {
                modleAnimation.PlayQueued("xiuxian_xiugai", QueueMode.CompleteOthers);
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
                isPlay = false;
                ResetTimer();
            }
        }
        else
        {
            if (modleAnimation != null && !modleAnimation.isPlaying)
            {
                isPlay = true;
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.CompleteOthers);
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
                modleAnimation.PlayQueued("daiji_xiugai", QueueMode.PlayNow);
                ResetTimer();
            }
        }

    }

    private void ResetTimer()
    {
        // Picks a fresh delay between 3 and 4 seconds.
        randamTime = Random.Range(3f,4f);
    }
    //------------------------------------------
    class HeroCxt
    {
        /// <summary>
        /// Request context passed through PrefabLoad and compared against the current values when
        /// the model arrives.
        /// </summary>
        public string roleId;
        public float scale;
        public string fashionTexture;
        public bool dragRotate;
        public HeroCxt(string roleId, float scale, string fashionTexture, bool dragRotate)
        {
            this.roleId = roleId;
            this.scale = scale;
            this.fashionTexture = fashionTexture;
            this.dragRotate = dragRotate;
        }

        public bool Equal(string roleId, float scale, string fashionTexture)
        {
            // Compares role, exact float scale and fashion; dragRotate is ignored.
            return this.roleId == roleId && this.scale == scale && this.fashionTexture == fashionTexture;
        }
    }
}
