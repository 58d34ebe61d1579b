/*
 * Loads and animates a character model that is shown through a child camera. playAndShow loads the
 * prefab once in a coroutine, parents it under pos, then plays an intro clip followed by a looping
 * idle clip, with a timer that sometimes replays the intro. feed runs a three-stage effect
 * sequence in which each stage waits until the model's animation stops, while a delayed call shows
 * the diamond object. LateUpdate widens the camera's field of view on screens narrower than the
 * target aspect.
 */
using UnityEngine;
using System.Collections;
using PackTool;

public class DrawluoluoCamera : MonoBehaviour {
    GameObject modleRoot = null;
    Animation modleAnimation = null;
    /// <summary>
    /// Set while CreateLong is loading, so repeated playAndShow calls don't start a second load.
    /// </summary>
    bool isCreating = false;

    public GameObject pos;


    #region shengchan

    EffectTriggerManage effTrigger;
    public GameObject zuanshiobj;
    public float late = 0.7f;
    /// <summary>
    /// Needs the model to exist; isStandby reports whether CreateLong has finished assigning the
    /// animation.
    /// </summary>
    public void feed()
    {
        modleAnimation.Stop();
        modleAnimation.wrapMode = WrapMode.Once;
        // With the component's wrap mode set to Once, clips end and isPlaying turns false, which
        // the coroutines wait for; only the idle clip keeps looping.
        modleAnimation.GetComponent<Animation>()["daiji"].wrapMode = WrapMode.Loop;

        effTrigger.PlayAni("shengchan01");

        StartCoroutine(toShengchan02());
        //shengchan第二段缓升和 钻石飞
        Invoke("zuanshiFly", late);
    }

    IEnumerator toShengchan02()
    {
        while (modleAnimation.isPlaying)
            yield return 0;
        // Hides the diamond object that zuanshiFly showed after late seconds.
        zuanshiobj.SetActive(false);

        effTrigger.PlayAni("shengchan02");

        StartCoroutine(toShengchan03());
    }

    IEnumerator toShengchan03()
    {
        while (modleAnimation.isPlaying)
            yield return 0;
        effTrigger.PlayAni("shengchan03");

        modleAnimation.PlayQueued("daiji");
    }
    void zuanshiFly()
    {
        zuanshiobj.SetActive(true);
    }

    #endregion shengchan

    public bool isStandby()
    {
        if (modleAnimation != null)
            return true;
        return false;
    }

    public void playAndShow()
    {
        if(isCreating)
        {
            return;
        }

        if (modleRoot != null)
        {
            play();
            return;
        }

        isCreating = true;
        StartCoroutine(CreateLong());
    }

    IEnumerator CreateLong()
    {
        PackTool.PrefabLoad.PrefabData load_mod = PackTool.PrefabLoad.LoadAsync("mod_luoluo_01");
        while (!load_mod.isDone)
        {
            yield return 0;
        }
        modleRoot = (GameObject)GameObject.Instantiate(load_mod.asset);
        // Releases the load handle's reference once the instance exists.
        load_mod.SubRef();
        load_mod = null;

        modleRoot.transform.parent = pos.transform;

        modleRoot.transform.localRotation = Quaternion.identity;
        modleRoot.transform.localScale = Vector3.one;
        modleRoot.transform.localPosition = Vector3.zero;

        modleAnimation = modleRoot.transform.Find("model").GetComponent<Animation>();

        effTrigger = modleRoot.transform.Find("model").GetComponent<EffectTriggerManage>();

        isCreating = false;

      

        play();
    }

    float oldFov = 45f;

    void LateUpdate()
    {
        float target_asp = 1.775f;  // 宽屏模型的宽高比

        float fov_orgin = 45f; // 对应当前标准cameraAnchor的fov
        float asp = (float)Screen.width / (float)Screen.height;
        // For example, a 4:3 screen gives asp 1.333 and a ratio of 0.751, so fov is 45 + 0.249 *
        // 50, about 57.4. At an aspect of 1.775 or wider, the field of view is left alone.
        float fov = fov_orgin + (1 - asp/target_asp) * 50f; // 由经验值和几何学共同构建

        // oldFov caches the last applied value, so the camera node is only looked up when the
        // computed value changes.
        if (asp < target_asp && Mathf.Abs(oldFov - fov) > 0.01f)
        {
            oldFov = fov;
            Transform cameranode = transform.Find("Camera");  // 模型相机节点名 
            if (cameranode == null)
            {
                Debug.LogError("没有找到界面模型对应的相机");
                return;
            }

            cameranode.camera.fieldOfView = oldFov;
        }
    }

    void play()
    {
        modleRoot.SetActive(true);
        modleAnimation.Stop();

        modleAnimation.wrapMode = WrapMode.Once;
        modleAnimation.GetComponent<Animation>()["daiji"].wrapMode = WrapMode.Loop;

        modleAnimation.PlayQueued("xiuxian");
        modleAnimation.PlayQueued("daiji");

        zuanshiobj.SetActive(false);

        // Cancelling first keeps repeated play calls from stacking timers; randomPlay then fires
        // after 8 seconds and every 13 seconds after that.
        CancelInvoke("randomPlay");
        InvokeRepeating("randomPlay", 8, 13);
    }
    

    void randomPlay()
    {
        if (modleAnimation != null 
            && modleAnimation.IsPlaying("daiji"))
        {
            System.Random random = new System.Random();
            int val = random.Next(10);
            // Next(10) yields 0 to 9, so values 0 to 4 give a one-in-two chance of replaying the
            // intro clip.
            if (val < 5)
            {
                modleAnimation.wrapMode = WrapMode.Once;
                modleAnimation.GetComponent<Animation>()["daiji"].wrapMode = WrapMode.Loop;
                modleAnimation.PlayQueued("xiuxian");
                modleAnimation.PlayQueued("daiji");
            }
        }
    }

    void OnDisable()
    {
        // Clearing the flag lets a later playAndShow start loading again.
        isCreating = false;
        CancelInvoke("randomPlay");
    }
}
