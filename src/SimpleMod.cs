/*
 * Swaps a role between its normal model and a simpler one that loads asynchronously, and only in
 * the main city. Init records the current model as the normal one and clears any earlier simple
 * model. Load starts loading the simple prefab once, and OnLoadEnd builds it hidden, applying it
 * at once if a swap was already requested. Change(bool) records the request and swaps when the
 * needed model exists. OnDestroyRole discards the simple model.
 */
using PackTool;
using System;
using UnityEngine;

public class SimpleMod
{
    private BaseRole m_parent;

    private bool m_isLoad;

    /// <summary>
    /// Holds the requested state, kept even before the simple model has loaded so OnLoadEnd can
    /// apply it later.
    /// </summary>
    private bool m_change;

    private BaseRoleModel m_simpleMod;

    private BaseRoleModel m_mod;

    public bool IsChange
    {
        get
        {
            return this.m_change;
        }
    }

    public SimpleMod(BaseRole parent)
    {
        this.m_parent = parent;
    }

    public void Init()
    {
        this.m_mod = this.m_parent.m_roleModel;
        this.m_change = false;
        // Clearing m_isLoad lets the next Load start a fresh load.
        this.m_isLoad = false;
        if (this.m_simpleMod != null && this.m_simpleMod.transform != null)
        {
            AssetsUnLoadLite.Destroy(this.m_simpleMod.transform.gameObject);
        }
        this.m_simpleMod = null;
    }

    public void OnDestroyRole()
    {
        this.m_isLoad = false;
        if (this.m_simpleMod != null && this.m_simpleMod.transform != null)
        {
            AssetsUnLoadLite.Destroy(this.m_simpleMod.transform.gameObject);
        }
        this.m_simpleMod = null;
    }

    private void OnLoadEnd(GameObject prefab, object p)
    {
        // If the role has left the Play state by the time loading ends, the prefab is not
        // instantiated.
        if (this == null || this.m_parent == null || this.m_parent.m_state != IObject.State.Play || this.m_parent == null)
        {
            return;
        }
        GameObject modelObject = (GameObject)UnityEngine.Object.Instantiate(prefab);
        modelObject.name += "(ChangeModel)";
        this.m_simpleMod = new BaseRoleModel(this.m_parent.prototype);
        this.m_simpleMod.SetModel(modelObject, this.m_parent);
        modelObject.gameObject.SetActive(false);
        modelObject.transform.parent = RoleManager.GetNpcRoot();
        if (this.m_change)
        {
            this.Change(this.m_simpleMod);
        }
    }

    private void Change(BaseRoleModel mod)
    {
        // The patrol controller is captured before the swap so patrol can restart afterwards with
        // the same points, mode, radius and current point index. Roles that are not patrolling
        // fall back to the default controller.
        PatrolController patrolController = this.m_parent.baseController.controller.GetCurController() as PatrolController;
        this.m_parent.ChangeAddActiveModel(mod, 0.25f);
        if (mod.skillAgent == null)
        {
            this.m_simpleMod.InitModel(this.m_parent, this.m_parent.transform.position, this.m_parent.transform.rotation, true);
        }
        this.m_parent.SetGroundPosition(this.m_parent.transform.position);
        if (patrolController != null)
        {
            this.m_parent.baseController.controller.ForceChangeController("巡逻", new object[]
            {
                patrolController.m_patrolPoints,
                patrolController.m_param1,
                patrolController.m_mode,
                false,
                true,
                patrolController.m_pointRadius,
                patrolController.m_curPointIndex
            });
        }
        else
        {
            this.m_parent.baseController.controller.ChangeToDefaultIfNotInit();
        }
        if (this.m_parent.m_isMe)
        {
            MainThread.instance.m_cameraCtrl.SetMe(this.m_parent, true);
        }
    }

    public void Load()
    {
        if (this.m_isLoad)
        {
            return;
        }
        this.m_isLoad = true;
        HeroPrototype heroPrototype = MainThread.instance.roleManager.GetHeroPrototype(this.m_parent.m_initPrototypeId);
        // The first prefab name is used when no hero prototype is found or its sex flag is true,
        // and the second otherwise.
        PrefabLoad.Load((heroPrototype == null || heroPrototype.sex) ? "mod_nan_zhucheng" : "mod_nv_zhucheng", new ResourcesEnd<GameObject>(this.OnLoadEnd), null, false, false);
    }

    /// <summary>
    /// Does nothing outside the main city, while a room change is in progress, or when the state is
    /// unchanged. If the simple model has not loaded yet, only m_change is stored and OnLoadEnd
    /// applies it.
    /// </summary>
    public void Change(bool changeSimple)
    {
        if (!MainThread.instance.IsMainCity())
        {
            return;
        }
        if (MainThread.instance.roomManager.isChangeing)
        {
            return;
        }
        if (this.m_change == changeSimple)
        {
            return;
        }
        this.m_change = changeSimple;
        if (this.m_change && this.m_simpleMod != null && this.m_parent.m_roleModel != this.m_simpleMod)
        {
            this.Change(this.m_simpleMod);
        }
        else if (!this.m_change && this.m_parent.m_roleModel != this.m_mod)
        {
            this.Change(this.m_mod);
        }
    }
}
