/*
 * Attaches wing models to a role's "fx_chibang_root" bone and keeps at most one of them visible.
 * One WingsManage sits on each bone and caches loaded wing objects by name. AddWingByName either
 * starts an async prefab load, adding a null placeholder and recording the request, or shows a
 * name that is already known. OnFinish parents the loaded object to the bone, moves it to the role
 * render layer, then shows whichever wing was requested most recently. AddWings picks the wing
 * from the equipment's total star count; AddWingsAfterChangeEquip does the same again, but only
 * when the result has changed.
 */
using UnityEngine;
using System.Collections.Generic;
public class WingsManage : MonoBehaviour
{
    public static int s_wing = 0;
    private Animation[] m_curWingsAni;
    private Dictionary<string, GameObject> wingName = new Dictionary<string, GameObject>();
    private string m_reqWing;
    /// <summary>
    /// Sets the speed of the default clip on each Animation found in the currently shown wing; does
    /// nothing before any wing has been shown.
    /// </summary>
    public void SetAniSpeed(float speed)
    {
        if (m_curWingsAni == null)
            return;

        for(int i =0;i < m_curWingsAni.Length;i++)
        {
            AnimationClip clip = m_curWingsAni[i].clip;
            if (clip != null)
            {
                m_curWingsAni[i][clip.name].speed = speed;
            }
        }

        
    }

    /// <summary>
    /// Shows the entry matching name and hides all others, skipping placeholders that are still
    /// loading; a null or unknown name hides everything and keeps the previous animation list.
    /// </summary>
    void ActiveWing(string name)
    {
        // Recording the request lets a load that finishes later show the latest wanted wing
        // instead of its own.
        m_reqWing = name;
        foreach (KeyValuePair<string, GameObject> kv in wingName)
        {
            if (kv.Value == null)
                continue;

            if (kv.Key == name)
            {
                m_curWingsAni = kv.Value.GetComponentsInChildren<Animation>();
                SetAniSpeed(1);

                kv.Value.SetActive(true);
            }
            else
            {
                kv.Value.SetActive(false);
            }

        }
    }

    /// <summary>
    /// para is the object[] {bone Transform, WingsManage, wing name} built in AddWingByName; a null
    /// result leaves the null placeholder, so later requests for that name only call ActiveWing.
    /// </summary>
    static void OnFinish(GameObject go, object para)
    {
        if (go == null) { return; }

        object[] arr = para as object[];
        Transform trans = (Transform)arr[0];
        WingsManage wm = (WingsManage)arr[1];
        string wing = (string)arr[2];
        // If the bone was destroyed while loading, the new instance is destroyed instead of
        // attached.
        if (null == trans)//角色销毁了，怎么办呢
        {
            GameObject.Destroy(go);
            return;
        }
        wm.wingName[wing] = go;
        SkinnedMeshRenderer[] smrs = go.GetComponentsInChildren<SkinnedMeshRenderer>();
        int roleLayer = ComLayer.GetLayer("RenderRole");
        if (smrs != null)
        {
            foreach (SkinnedMeshRenderer smr in smrs)
            {
                smr.gameObject.layer = roleLayer;
                RoleRaySolid.ChangeRenderQueue(smr);
            }
        }

        ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>();
        if (pss != null)
        {
            foreach (ParticleSystem ps in pss)
            {
                ps.gameObject.layer = roleLayer;
            }
        }

        //pos zhuangtai reset
        go.transform.parent = trans;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        // Shows the latest request, not necessarily the wing just loaded: request A, then B before
        // A arrives, and A is attached but hidden.
        wm.ActiveWing(wm.m_reqWing);
    }

    public static void AddWings(GameObject model, RoleData role, RoleAnimationControl roleani =null)
    {
        // The wing comes from the strengthening entry matched to the role id and its total
        // equipment star count; no entry or no wing name means nothing is added.
        int curTotal = ItemStrongTotalLoad.GetCurTotalStar(role.equipAgent);
        ItemStrongTotalLoad.StrongTotleInfo info = ItemStrongTotalLoad.GetCurAddId(role.roleid, curTotal);
        if (null == info)
            return;

        if (string.IsNullOrEmpty(info.swingsName))
            return;

        AddWingByName(model, info.swingsName, role,roleani);
       
    }
   

    //装备变更改变时才调用。
    public static void AddWingsAfterChangeEquip(RoleData roledata, bool needCheckSame = true)
    {
        if (roledata == null || roledata.equipAgent == null)
        {
            return;
        }
        int curTotal = ItemStrongTotalLoad.GetCurTotalStar(roledata.equipAgent);
        var curInfo = roledata.equipAgent.curStrongTotalInfo;
        // The new entry is stored on the equip agent before the comparison, so the next call
        // compares against it.
        var info = roledata.equipAgent.curStrongTotalInfo = ItemStrongTotalLoad.GetCurAddId(roledata.roleid, curTotal);
        // needCheckSame false forces the wing to be applied again even when nothing changed.
        if(info == curInfo)//无变化就不用更新。
        {
            if(needCheckSame)
                return;
        }

        // A null new wing still reaches AddWingByName, where ActiveWing(null) hides every wing.
        string newswings = info == null ? null : info.swingsName;
        string oldswings = curInfo == null ? null : curInfo.swingsName;
        if (newswings == oldswings && needCheckSame)
        {
            return;
        }

        // The in-scene model is updated only when the role exists; an open hero info panel's
        // preview is updated separately.
        if (roledata.role != null && roledata.role.transform != null)
        {
            AddWingByName(roledata.role.model, newswings, roledata);
        }

        if (UIHeroInfoPanel.instance != null 
            && UIHeroInfoPanel.instance.mMods != null)
        {
            UIHeroInfoPanel.instance.mMods.ReSetWing(roledata.GetCurFashion(), newswings);

        }
    }



    public static void AddWingByName(GameObject model, string swingsName, RoleData roledata, RoleAnimationControl roleani = null)
    {
        // 设置翅膀
        string boneName = "fx_chibang_root";
        Transform trans = ObjectHelp.FindBone(model.transform, ref boneName);
        if (null == trans)
        {
            Debuger.LogError("角色找不到翅膀骨骼 roleid=" + model.transform.parent.name);
            return;
        }

        WingsManage wm = trans.GetComponent<WingsManage>();

        if (null == wm)
        {
            wm = trans.gameObject.AddComponent<WingsManage>();
        }

        // For the local player's own roles, the local hide setting hides all wings and skips both
        // loading and the animation-control link.
        if (null != roledata && roledata.summonerData == GameData.instance.summoner)
        {
            if (LocalDataGlobal.IsWingHide(roledata.roleid))
            {
                if (null != wm)
                {
                    wm.ActiveWing(null);
                }
                return;
            }
        }

        if (null != roleani)
        {
            roleani.m_wingsManage = wm;
        }

        // The null placeholder is added before loading so that repeated requests for the same name
        // do not start a second load.
        if (!string.IsNullOrEmpty(swingsName) && !wm.wingName.ContainsKey(swingsName))
        {
            wm.wingName.Add(swingsName, null);
            wm.m_reqWing = swingsName;
            PackTool.PrefabLoad.Load(swingsName, new PackTool.ResourcesEnd<GameObject>(OnFinish), new object[] { trans, wm, swingsName });
        }
        else
        {
            wm.ActiveWing(swingsName);
        }
    }
}
