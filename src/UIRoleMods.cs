/*
 * Shows role models at a fixed list of UI anchor transforms. It keeps one pooled RoleModInfo per
 * model id and uses each entry's parent field to record which anchor it occupies. The Set
 * overloads hide whatever sits at an index, then fetch or create the pooled entry and call Show,
 * which either starts an asynchronous prefab load or reattaches the already loaded instance. The
 * load callback instantiates the prefab, sets up its animation layers and calls CheckShow, which
 * places and activates the model only if an anchor is still assigned. Update lets shown models
 * play an idle clip at random intervals, and LateUpdate widens the child camera's field of view on
 * screens narrower than the target aspect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PackTool;

public class UIRoleMods : MonoBehaviour
{
    /// <summary>
    /// Reassigned from GameData on every Set call that resolves role ids, and read only right after
    /// that assignment.
    /// </summary>
    private SummonerData sd;

    /// <summary>
    /// 展示模型的位置
    /// </summary>
    public List<Transform> mPoss = new List<Transform>();

    /// <summary>
    /// roleId：对象
    /// </summary>
    private Dictionary<string, RoleModInfo> mPools = new Dictionary<string, RoleModInfo>();

    const float fov = 45;
    /// <summary>
    /// Last field of view applied; starting equal to fov means nothing is written while the screen
    /// is at or wider than the target ratio.
    /// </summary>
    float oldFov = fov;
    void Awake()
    {
        	
    }

    void LateUpdate()
    {
        const float forceRatio = 1.775f;
        float ratio = (float)Screen.width / (float)Screen.height;
        // Example: a 1.5 aspect gives 45 + (1 - 1.5/1.775) * 50 ≈ 52.7 degrees, and 4:3 gives
        // about 57.4; the narrower the screen, the wider the view.
        float newFov = fov + (1 - ratio / forceRatio) * 50f;

        if (ratio < forceRatio && Mathf.Abs(oldFov - newFov) > 0.01f)
        {
            // Stored before the camera lookup, so a missing camera is logged once per aspect
            // change rather than every frame.
            oldFov = newFov;
            var temp = transform.Find("Camera");

            if (temp == null)
            {
                Debug.LogError("没有找到界面模型对应的相机");
                return;
            }

            temp.camera.fieldOfView = oldFov;
        }
    }

    /// <summary>
    /// Keyed by model id. A missing entry is created but not loaded. A grey entry whose instance
    /// already exists is destroyed and replaced by a fresh, unloaded entry, so the following Show
    /// reloads the prefab.
    /// </summary>
    RoleModInfo GetByRoleId(string modelId)
    {
        RoleModInfo rmInfo;
        if (!mPools.TryGetValue(modelId, out rmInfo))
        {
            rmInfo = new RoleModInfo(modelId);
            mPools[modelId] = rmInfo;
        }

        if (rmInfo.grey && rmInfo.mod != null)
        {
            AssetsUnLoadLite.Destroy(rmInfo.mod);
            rmInfo = new RoleModInfo(modelId);
            mPools[modelId] = rmInfo;
        }

        return rmInfo;
    }

    public GameObject GetMod(int idx)
    {
        var rmi = Get(idx);
        if (rmi == null)
            return null;
        return rmi.mod;
    }

    /// <summary>
    /// Finds the occupant by scanning the pool for the entry whose parent is this anchor. Hidden
    /// entries have a null parent and are never returned. If two entries share an anchor,
    /// dictionary enumeration order decides.
    /// </summary>
    public RoleModInfo Get(int idx)
    {
        if(idx >= mPoss.Count)
        {
            Debuger.LogError(string.Format("设置位置{0}无效，ui角色模型只有{1}个位置", idx, mPoss.Count));
            return null;
        }

        foreach (var rmi in mPools.Values)
        {
            if (rmi.parent == mPoss[idx])
                return rmi;
        }

        return null;
    }

    public void PlayAni(int idx, string aniName, WrapMode mode = WrapMode.Once)
    {
        if (idx >= mPoss.Count)
        {
            Debuger.LogError(string.Format("设置位置{0}无效，ui角色模型只有{1}个位置", idx, mPoss.Count));
            return;
        }

        var rmInfo = Get(idx);
        if (rmInfo == null) return;
        rmInfo.Play(aniName, mode);
    }

    /// <summary>
    /// Plays the clip on every occupied anchor; empty anchors are skipped.
    /// </summary>
    public void PlayAni( string aniName, WrapMode mode = WrapMode.Once)
    {
        for (int i = 0; i < mPoss.Count; i++)
        {
            var rmInfo = Get(i);
            if (rmInfo == null) continue;
            rmInfo.Play(aniName, mode);
        }
    }

    public void Set(int idx, string roleId, bool showWing = true, bool playXiuxian = true, bool notChangePlayState = false, bool grey = false, bool isPlayImmediately = true)
    {
        // An empty role id clears the slot by passing a null model id.
        if (string.IsNullOrEmpty(roleId))
        {
            Set(idx, null, null, showWing, playXiuxian, notChangePlayState, grey, isPlayImmediately);
        }
        else
        {
            sd = GameData.instance.summoner;
            RoleData rd = sd.GetRoleData(roleId);
            // The model shown is the role's current fashion, and the RoleData is kept so CheckShow
            // can attach the role's wings.
            Set(idx, rd.GetCurFashion(), rd, showWing, playXiuxian, notChangePlayState, grey, isPlayImmediately);
        }
    }

    public void Set(int idx,string modelId, RoleData rd, bool showWing = true, bool playXiuxian = true, bool notChangePlayState = false, bool grey = false, bool isPlayImmediately = true)
    {
        if (idx >= mPoss.Count)
        {
            Debuger.LogError(string.Format("设置位置{0}无效，ui角色模型只有{1}个位置", idx, mPoss.Count));
            return;
        }

        // The current occupant is hidden first, which clears its anchor. Setting the same model id
        // again therefore finds that same entry and shows it back at this anchor.
        var rmInfo = Get(idx);
        if (rmInfo != null)
            rmInfo.Hide();

        if (string.IsNullOrEmpty(modelId))
            return;

        // GetByRoleId runs before Show because Show sets grey; a grey entry from an earlier call
        // is discarded here and rebuilt.
        rmInfo = GetByRoleId(modelId);
        rmInfo.Show(mPoss[idx], rd, showWing, playXiuxian, notChangePlayState, grey, isPlayImmediately);
    }

    /// <summary>
    /// Variant for models with no RoleData: the wing is chosen by name instead of from role data.
    /// </summary>
    public void Set(string modelId,string windName = null,int idx = 0, bool playXiuxian = true, bool notChangePlayState = false, bool grey = false, bool isPlayImmediately = true)
    {
        if (idx >= mPoss.Count)
        {
            Debuger.LogError(string.Format("设置位置{0}无效，ui角色模型只有{1}个位置", idx, mPoss.Count));
            return;
        }

        var rmInfo = Get(idx);
        if (rmInfo != null)
            rmInfo.Hide();

        if (string.IsNullOrEmpty(modelId))
            return;

        rmInfo = GetByRoleId(modelId);
        rmInfo.Show(mPoss[idx], windName, playXiuxian, notChangePlayState,grey, isPlayImmediately);
    }

    public void Set(List<string> roleIds, bool playXiuxian = true, bool notChangePlayState = false)
    {
        // Fills anchors in order. Anchors beyond the list are cleared, and ids beyond the anchor
        // count are ignored. Example: 3 anchors and 2 ids leave anchor 2 empty.
        for (int i = 0; i < mPoss.Count; i++)
        {
            if (i < roleIds.Count)
            {
                sd = GameData.instance.summoner;
                RoleData rd = sd.GetRoleData(roleIds[i]);
                Set(i, rd.GetCurFashion(), rd, true, playXiuxian, notChangePlayState);
            }
            else
            {
                Set(i, null, null, false, playXiuxian, notChangePlayState);
            }
        }
    }

    public void Swap(int a,int b, float duration = 0.5f)
    {
        if(a >= mPoss.Count || b>=mPoss.Count)
        {
            Debuger.LogError(string.Format("Swap无效，ui角色模型只有{0}个位置", mPoss.Count));
            return;
        }

        // Both occupants are looked up before either is moved, so the second lookup still finds
        // the original occupant of b.
        var at = Get(a);
        var bt = Get(b);

        if(at !=null)
        {
            at.parent = mPoss[b];
            if (at.mod != null)
            {
                // Assigning Transform.parent keeps the world pose, so the tweens to local zero
                // position and rotation animate the model from its old spot onto the new anchor.
                at.mod.transform.parent = at.parent;
                TweenPosition.Begin(at.mod, duration, Vector3.zero );
                var tweenRo = TweenRotation.Begin(at.mod, duration, Quaternion.Euler(0,0,0));
                tweenRo.quaternionLerp = true;
            }
        }

        if(bt!=null)
        {
            bt.parent = mPoss[a];
            if (bt.mod != null)
            {
                bt.mod.transform.parent = bt.parent;
                TweenPosition.Begin(bt.mod, duration, Vector3.zero );
                var tweenRo = TweenRotation.Begin(bt.mod, duration, Quaternion.Euler(0, 0, 0));
                tweenRo.quaternionLerp = true;
            }
        }
    }

    /// <summary>
    /// 可以提前创建对象
    /// </summary>
    public void PreLoad(List<string> roleIds)
    {
        // Creates entries and starts loads without an anchor. OnLoad's CheckShow then returns
        // early, leaving the instance inactive until a Show assigns an anchor.
        foreach (string id in roleIds)
        {
            var rmInfo = GetByRoleId(id);
            rmInfo.Load();
        }
    }

    public void Hide()
    {
        // While inactive, Update and LateUpdate stop. ShowAndFresh reactivates the object and
        // reruns CheckShow for occupied anchors.
        gameObject.SetActive(false);
    }

    public bool HaveModelShowing()
    {
        for (int i = 0; i < mPoss.Count; i++)
        {
            var rmInfo = Get(i);
            // An anchor whose model is still loading does not count as showing.
            if (rmInfo != null && rmInfo.mod != null)
                return true;
        }

        return false;
    }

    public void ShowAndFresh(bool notChangePlayState = false)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < mPoss.Count; i++)
        {
            var rmInfo = Get(i);
            if (rmInfo != null)
                rmInfo.CheckShow(notChangePlayState);
        }
    }

    void Update()
    {
        for (int i = 0; i < mPoss.Count; i++)
        {
            var rmInfo = Get(i);
            if (rmInfo != null)
            {
                rmInfo.Update();
                // readamTime counts down only for entries at an anchor, starting from the 2–3
                // second value set in Load.
                rmInfo.readamTime -= Time.deltaTime;
            }
        }
    }

    public void ChangeMaterial( string modeId,EffectManage.OnChangeMaterail onchage)
    {
        // Creates the pool entry if absent; the fixed material is applied to whatever instance
        // that entry holds.
        RoleModInfo info = GetByRoleId(modeId);
        info.ChangeMaterialNew("fx_dxl_buff", onchage);
    }

    public bool IsLoad(string modeId)
    {
        RoleModInfo info;
        // Looking up directly first skips GetByRoleId's grey replacement for existing entries. A
        // newly created entry starts no load, so it reports false until something loads it.
        if (!mPools.TryGetValue(modeId, out info))
            info = GetByRoleId(modeId);
        return info.IsAloadEnd();
    }

    public void ReSetWing(string modid,string wingname)
    {
        if (!string.IsNullOrEmpty(modid))
        {
            RoleModInfo info;
            // Acts only on an already loaded instance; the wing is attached to its "model" child
            // using the entry's stored RoleData.
            if (mPools.TryGetValue(modid, out info) && info.mod != null)
            {
                Transform modelTrans = info.mod.transform.Find("model");
                WingsManage.AddWingByName(modelTrans.gameObject, wingname, info.rd);
            }
        }
    }

    /// <summary>
    /// One pooled model instance together with its current anchor and display options, which Show
    /// sets and CheckShow and OnLoad read.
    /// </summary>
    public class RoleModInfo
    {
        public readonly string modelId;
        public Transform parent;
        public GameObject mod;
        public bool loading;
        private float aniChangeTime;
        /// <summary>
        /// The first idle check comes 1 second after load or show; Update then picks a new gap of
        /// 10–30 seconds each time it fires.
        /// </summary>
        private float aniChangeDuration = 1;
        public bool grey;
        public float readamTime = 0;
        public RoleData rd;
        public bool showWind;
        public string windName;
        public bool playXiuxian = true;
        public bool isPlayImmediately = true;

        public string matName = string.Empty;
        public RoleModInfo(string modelId)
        {
            this.modelId = modelId;
        }

        /// <summary>
        /// loading is set here and never cleared in this class, so each entry requests its prefab
        /// at most once.
        /// </summary>
        public void Load()
        {
            if (loading)
                return;
            loading = true;
            readamTime = UnityEngine.Random.Range(2f, 3f);
            PrefabLoad.Load(modelId + "_light", OnLoad);
        }

        void OnLoad(GameObject obj, object p)
        {
            // A failed load leaves mod null; the entry then never reports loaded or shows.
            if (obj == null)
                return;

            mod = GameObject.Instantiate(obj);
            // Activated so the animation can be configured and sampled, then deactivated again
            // before CheckShow decides whether to show it.
            mod.SetActive(true);
            var ani = mod.transform.Find("model").GetComponent<Animation>();
            ani.enabled = true;
            ani.playAutomatically = true;
            ani.cullingType = AnimationCullingType.AlwaysAnimate;
            ani.Stop();

            ModEffectAgent.CheckAdd( mod.transform.Find("model").gameObject );

            var daiji = ani["daiji_xiugai"];
            if (daiji != null)
            {
                // Animation layers: the looping idle sits on 10, the one-shot idle variant on 11
                // and the looping grey clip on 12. The higher layer wins while it plays, and the
                // lower loop resumes when the one-shot ends.
                daiji.layer = 10;
                daiji.wrapMode = WrapMode.Loop;

                if (ani.clip == null)
                    ani.clip = ani.GetClip("daiji_xiugai");

                // Sampling frame 0 of the idle clip sets the rest pose before the instance is
                // first rendered.
                daiji.time = 0;
                daiji.enabled = true;
                ani.Sample();
                daiji.enabled = false;
            }

            var xiuxian = ani["xiuxian_xiugai"];
            if (xiuxian != null)
            {
                xiuxian.layer = 11;
                xiuxian.wrapMode = WrapMode.Once;
            }

            var shibai = ani["shibai"];
            if (shibai != null)
            {
                shibai.layer = 12;
                shibai.wrapMode = WrapMode.Loop;
            }

            // Grey models play the failure loop; the other two branches both start the plain idle.
            if (grey)
                ani.Play("shibai");
            else if (playXiuxian)
                ani.Play("daiji_xiugai");
            else
                ani.Play("daiji_xiugai");
            mod.SetActive(false);

            aniChangeTime = Time.unscaledTime;
            CheckShow();
        }

        public bool IsAloadEnd()
        {
            if (mod == null)
                return false;
            return true;
        }

        public void CheckShow(bool notChangePlayState = false)
        {
            if (parent == null  || mod == null)
                return;

            var modTrans = mod.transform;
            // Reparents and resets the local transform so the model sits exactly on the anchor at
            // unit scale.
            modTrans.parent = parent;
            modTrans.localPosition = Vector3.zero;
            modTrans.localEulerAngles = Vector3.zero;
            modTrans.localScale = Vector3.one;
            mod.SetActive(true);
            var modelTrans = mod.transform.Find("model");
            // A wing name takes precedence; RoleData wings are added only when showWind is set and
            // role data exists.
            if (!string.IsNullOrEmpty(windName) )
                WingsManage.AddWingByName(modelTrans.gameObject, windName, rd);
            else if (showWind && rd != null)
                WingsManage.AddWings(modelTrans.gameObject, rd);


            var ani = modelTrans.GetComponent<Animation>();
            ani.enabled = false;
            ani.enabled = true;

            // With notChangePlayState, the clips already playing are left alone and the idle timer
            // is not reset.
            if (notChangePlayState)
                return;

            if (grey)
                ani.Play("shibai");
            else if (playXiuxian)
            {
                // The idle loop starts, and with isPlayImmediately the layer-11 one-shot plays
                // over it at once.
                ani.Play("daiji_xiugai");
                if (isPlayImmediately)
                    ani.Play("xiuxian_xiugai");
            }
            else
                ani.Play("daiji_xiugai");
            aniChangeTime = Time.unscaledTime;
        }

        public void Show(Transform parent, string windName, bool playXiuxian, bool notChangePlayState, bool grey, bool isPlayImmediately)
        {

            if (parent == null)
            {
                Debug.LogError("父节点不能为空");
                return;
            }

            this.playXiuxian = playXiuxian;
            this.parent = parent;
            this.grey = grey;
            this.isPlayImmediately = isPlayImmediately;
            // Clearing rd and showWind makes CheckShow choose the wing by name only.
            this.rd = null;
            showWind = false;
            this.windName = windName;

            if (mod == null)
                Load();
            else
                CheckShow(notChangePlayState);
        }


        public void Show(Transform parent, RoleData rd, bool showWind, bool playXiuxian, bool notChangePlayState, bool grey, bool isPlayImmediately)
        {
            if (parent == null)
            {
                Debug.LogError("父节点不能为空");
                return;
            }

            this.playXiuxian = playXiuxian;
            this.parent = parent;
            this.grey = grey;
            this.isPlayImmediately = isPlayImmediately;
            this.rd = rd;
            this.showWind = showWind;
            // Clearing windName lets CheckShow fall through to RoleData wings.
            windName = string.Empty;

            if (mod == null)
                Load();
            else
                CheckShow(notChangePlayState);
        }

        public void Hide()
        {
            // Clearing parent is what removes the entry from Get lookups; the instance stays
            // pooled for reuse.
            parent = null;
            if (mod != null)
                mod.SetActive(false);
        }

        public void Play(string aniName, WrapMode mode)
        {
            if (mod == null)
                return;

            var ani = mod.transform.Find("model").GetComponent<Animation>();
            var aniState = ani[aniName];
            if (aniState == null)
                return;
            // Layer 12 places the clip above the idle and one-shot layers, on the same layer as
            // the grey clip.
            aniState.layer = 12;
            aniState.wrapMode = mode;
            ani.Play(aniName);

        }

        public void Update()
        {
            // Example: after load the duration is 1, so the check passes 1 second later. With
            // readamTime started at 2.5, it is still 1.5, so the one-shot plays only if
            // isPlayImmediately is set. Otherwise it plays at the next check 10–30 seconds later.
            if (parent == null || mod == null || Time.unscaledTime - aniChangeTime < aniChangeDuration || !playXiuxian)
                return;
            aniChangeTime = Time.unscaledTime;
            aniChangeDuration = UnityEngine.Random.Range(10f, 30f);

            var ani = mod.transform.Find("model").GetComponent<Animation>();
            if (readamTime < 1 || isPlayImmediately)
                ani.Play("xiuxian_xiugai");
        }

        public void ChangeMaterialNew(string mat, EffectManage.OnChangeMaterail fun)
        {
            EffectManage.GameObjectAddMat(mod, mat, fun);
        }
    }
}
