/*
 * Shows a 3D model in front of a UI panel. playAndShow records the type and calls SetLong. SetLong
 * replays an existing model or starts CreateLong on RoomRoot. CreateLong loads the prefab
 * asynchronously, parents and scales it, and puts every node on the ui_animation layer with a
 * render-queue component. It then places the model at a viewport point. isCreating blocks new
 * requests while a load is pending, and OnEnable restarts the looping clip when the object is
 * shown again.
 */
using UnityEngine;
using System.Collections;
using PackTool;

public class UISlaveDrawLong : MonoBehaviour
{
    public enum LongType
    {
        small,
        big,
    }
    private GameObject modleRoot;
    private Animation modleAnimation;
    LongType curType = LongType.small;
    bool isCreating = false;
    public GameObject anchor;
    /// <summary>
    /// Indexed by (int)LongType: small loads the first path, big the second.
    /// </summary>
    string[] longResPathArr = new string[] { "mod_feilong_01", "mod_dalong_01", };
    
    public UIPanel rootPanel;
    public Camera caSelf;

    Camera uiCam = null;


    void SetLong(LongType longType)
    {
        // A big request returns here, so only small ever creates or replays a model through this
        // path.
        if (longType == LongType.big)
        {
            return;
        }

        if (modleRoot != null)
        {
            play();
        }
        else
        {
            isCreating = true;
            // The coroutine runs on RoomRoot, so it does not depend on this object staying active.
            RoomRoot.instance.StartCoroutine(CreateLong(curType));
        }
    }

    IEnumerator CreateLong(LongType longType)
    {
        if (modleRoot == null)
        {
            // Polls load_mod every frame until it is done; SubRef is called only after the asset
            // has been instantiated.
            PrefabLoad.PrefabData load_mod = PrefabLoad.LoadAsync(this.longResPathArr[(int)longType], null, null, false, false);
            while (!load_mod.isDone)
            {
                yield return 0;
            }

            modleRoot = Instantiate(load_mod.asset);
            load_mod.SubRef();
            load_mod = null;
            modleRoot.transform.parent = this.gameObject.transform;
            modleRoot.transform.localScale = new Vector3(9, 9, 9);
            modleRoot.transform.localEulerAngles = new Vector3(0, 180, 0);
            modleRoot.transform.localPosition = Vector3.zero;

            // The prefab must contain a child named "model" with an Animation component.
            modleAnimation = modleRoot.transform.Find("model").GetComponent<Animation>();

            SetLayer(modleRoot);

            isCreating = false;

            UpdatePos();
        }


    }

    /// <summary>
    /// Places the model at viewport x 0.3 (small) or 0.7 (big) and y 0.3. The depth equals the UI
    /// camera's clip range; with near 0.1 and far 100 that is 99.9. The point is converted through
    /// caSelf and the model is turned to face caSelf. playAndShow must have set uiCam first.
    /// </summary>
    void UpdatePos()
    {
        if (modleRoot != null && anchor != null)
        {

            Vector3 top;
            if (curType == LongType.small)
            { 
                top = new Vector3(0.30f, 0.3f, 0);
            }
            else
            {
                top = new Vector3(0.7f, 0.3f, 0);
            }

            top.z = uiCam.farClipPlane - uiCam.nearClipPlane;
            Vector3 vector = caSelf.ViewportToWorldPoint(top);
            modleRoot.transform.position = vector;

            modleRoot.gameObject.transform.LookAt(caSelf.gameObject.transform, Vector3.up);
        }
    }

    /// <summary>
    /// Recurses over every descendant, giving each node the ui_animation layer and its own
    /// UIRenderQueue relative to rootPanel with value 1.
    /// </summary>
    void SetLayer(GameObject goChild)
    {
        NGUITools.SetLayer(goChild, LayerMask.NameToLayer("ui_animation"));

        UIRenderQueue uirq = goChild.AddComponent<UIRenderQueue>();
        uirq.panel = rootPanel;
        uirq.type = UIRenderQueue.Type.Relatively;
        uirq.renderQueue = 1;

        int nChildCount = goChild.transform.childCount;
        if (nChildCount > 0)
        {
            for (int i = 0; i < nChildCount; ++i)
            {
                GameObject childChild = goChild.transform.GetChild(i).gameObject;
                SetLayer(childChild);
            }
        }
    }

    /// <summary>
    /// Reactivates the model and restarts the animation. Both types loop the same clip.
    /// </summary>
    void play()
    {
        modleRoot.SetActive(true);

        modleAnimation.Stop();
        modleAnimation.wrapMode = WrapMode.Once;
        switch (curType)
        {
            case LongType.small:
                modleAnimation.GetComponent<Animation>()["zhandoudaiji"].wrapMode = WrapMode.Loop;
                modleAnimation.Play("zhandoudaiji");
                break;

            case LongType.big:
                modleAnimation.GetComponent<Animation>()["zhandoudaiji"].wrapMode = WrapMode.Loop;
                modleAnimation.Play("zhandoudaiji");
                break;
        }
    }

    public void playAndShow(LongType longType)
    {
        // Ignored while a load is running, or when a model exists and the type is unchanged. uiCam
        // is found once from this object's layer and then reused.
        if (isCreating) return;
        if (modleRoot != null && curType == longType)
        {
            return;
        }

        anchor = this.gameObject;
        uiCam = (uiCam == null) ? NGUITools.FindCameraForLayer(anchor.layer) : uiCam;
        curType = longType;

        SetLong(longType);
    }

    void OnEnable()
    {
        // Restarts the loop only if a model has already been created.
        if (modleRoot != null && modleAnimation != null)
            play();

    }
}
