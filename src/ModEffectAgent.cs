/*
 * Sets up effect triggering on a model object when it starts. If the object already has an
 * EffectTriggerManage, it makes sure an EffectCGTrigger is present and turns on multi-check.
 * Otherwise, an EffectTriggerManageSetting that names an effect prefab starts a coroutine. The
 * coroutine loads that prefab asynchronously, instantiates it, binds its EffectTriggerManage to
 * this transform and turns on multi-check on its trigger.
 */
using UnityEngine;
using System.Collections;
public class ModEffectAgent : MonoBehaviour
{
    /// <summary>
    /// Returns the agent already on go when there is one, so repeated calls never stack a second
    /// component.
    /// </summary>
    public static ModEffectAgent CheckAdd(GameObject go)
    {
        ModEffectAgent agent = go.GetComponent<ModEffectAgent>();
        if (agent != null)
            return agent;
        return go.AddComponent<ModEffectAgent>();
    }
    void Start()
    {
        var setting = GetComponent<EffectTriggerManage>();
        if (setting != null)
        {
            var cg = GetComponent<EffectCGTrigger>();
            if (cg == null)
            {
                cg = gameObject.AddComponent<EffectCGTrigger>();
            }
            if (cg != null)
            {
                cg.SetCheckMulti(true);
            }
            else
            {
                Debuger.LogError(transform.parent.name + "有EffectTriggerManage但是没有EffectCGTrigger");
            }
        }
        else
        {
            EffectTriggerManageSetting st = GetComponent<EffectTriggerManageSetting>();
            if (st != null)
            {
                StartCoroutine(StartLoadModelEffect(st));
            }
        }
    }

    /// <summary>
    /// An empty prefab name ends the coroutine without loading anything. Otherwise it yields one
    /// frame at a time until the load handle reports isDone.
    /// </summary>
    IEnumerator StartLoadModelEffect(EffectTriggerManageSetting setting)
    {
        if (string.IsNullOrEmpty(setting.m_effectPrefabsName))
        {
            yield break;
        }

        var effectAsset = PackTool.PrefabLoad.LoadAsync(setting.m_effectPrefabsName);
        while (!effectAsset.isDone)
        {
            yield return 0;
        }
        GameObject effectgo = Instantiate(effectAsset.asset) as GameObject;
        // SubRef is called on the handle only after Instantiate has cloned the asset, and the
        // local is cleared.
        effectAsset.SubRef();
        effectAsset = null;
        // The component is used without a null check, so the loaded prefab must carry an
        // EffectTriggerManage.
        EffectTriggerManage m_effectScript = effectgo.GetComponent<EffectTriggerManage>();
        m_effectScript.SetModel(transform);
        var trigger = effectgo.GetComponent<EffectCGTrigger>();
        if (trigger == null)
        {
            trigger = effectgo.AddComponent<EffectCGTrigger>();
        }
        trigger.SetCheckMulti(true);
    }
}
