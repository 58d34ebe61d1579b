/*
 * Keeps attached transforms, starting with the model's title, above a role model and moving with
 * the vertical motion of the bone that FindBip picks. A 2-unit dead zone ignores small bone
 * bobbing. The constructor finds the bone, records its resting height and the title height, and
 * places the title once. AddToFollow places a transform and can register it. UpdateFollow
 * repositions registered entries and drops destroyed ones, while RemoveFollowObject and
 * DestroyFollow unregister or destroy them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleFollowBone
{
    private const float MIN_OFF = 2f;

    private List<RoleFollowBone.Info> m_followTrans = new List<RoleFollowBone.Info>();

    private List<RoleFollowBone.Info> m_removeInfos = new List<RoleFollowBone.Info>();

    public Transform m_bip;

    private BaseRoleModel m_rolemodel;

    /// <summary>
    /// Resting height of the bone above the model root, captured once. It stays 0 when no bone is
    /// found and the model transform is used instead.
    /// </summary>
    private float m_bipypos;

    /// <summary>
    /// Title height above the role root at construction; each entry scales it by its ymul.
    /// </summary>
    public float m_height;

    public RoleFollowBone(BaseRoleModel rolemodel)
    {
        this.m_rolemodel = rolemodel;
        this.m_height = rolemodel.title.position.y - rolemodel.transform.position.y;
        this.m_bip = null;
        if (rolemodel.model != null)
        {
            this.m_bip = this.FindBip(rolemodel.model.transform);
        }
        if (this.m_bip == null)
        {
            if (rolemodel.model != null)
            {
                this.m_bip = rolemodel.model.transform;
            }
        }
        else
        {
            this.m_bipypos = this.m_bip.position.y - rolemodel.transform.position.y;
        }
        // followPos is false, so the title is placed once and not tracked. With no model, this
        // call returns without placing it.
        this.AddToFollow(rolemodel.title, 1f, 1f, false, false);
    }

    /// <summary>
    /// Checks only direct children, and key order takes priority: a child containing Bip wins over
    /// an earlier child containing only Bone. Contains is case-sensitive, so Bip and bip are
    /// separate keys.
    /// </summary>
    private Transform FindBip(Transform model)
    {
        string[] boneKeys = new string[]
        {
            "Bip",
            "bip",
            "Bone",
            "Object01"
        };
        string[] keysToTry = boneKeys;
        for (int i = 0; i < keysToTry.Length; i++)
        {
            string key = keysToTry[i];
            foreach (Transform transform in model)
            {
                if (transform.name.Contains(key))
                {
                    return transform;
                }
            }
        }
        return null;
    }

    public Vector3 GetModelPos(float min_off = 2f)
    {
        if (this.m_bip == null)
        {
            return Vector3.zero;
        }
        // Computes the bone's displacement from rest with a ±min_off dead zone, beyond which only
        // the excess counts. With min_off 2, a bone 3.5 above rest lifts the position by 1.5,
        // while 1.5 above rest gives 0. Displacements over 100 are treated as 0.
        float yOffset = this.m_bip.position.y - this.m_bipypos - this.m_rolemodel.transform.position.y;
        if (Mathf.Abs(yOffset) > 100f)
        {
            yOffset = 0f;
        }
        else if (yOffset < -min_off)
        {
            yOffset += min_off;
        }
        else if (yOffset > min_off)
        {
            yOffset -= min_off;
        }
        else
        {
            yOffset = 0f;
        }
        Vector3 position = this.m_rolemodel.transform.position;
        position.y += yOffset;
        return position;
    }

    public void AddToFollow(Transform trans, float heightmul, float yoff, bool followPos, bool followRotate = false)
    {
        // With no bone, the transform is neither placed nor registered. This first placement
        // ignores scale and uses world up; UpdateFollow later applies lossyScale.y and the model's
        // up axis.
        if (this.m_bip == null || this.m_rolemodel.transform == null)
        {
            return;
        }
        RoleFollowBone.Info info = new RoleFollowBone.Info();
        info.trans = trans;
        info.ymul = heightmul;
        info.yoff = yoff;
        info.followRotate = followRotate;
        if (followPos)
        {
            this.m_followTrans.Add(info);
        }
        trans.position = this.m_rolemodel.transform.position + new Vector3(0f, this.m_height * info.ymul + info.yoff, 0f);
        if (followRotate)
        {
            trans.rotation = this.m_rolemodel.transform.rotation;
        }
    }

    /// <summary>
    /// Removes every entry for trans, including duplicates that AddToFollow allows. Entries are
    /// collected first so the list is not changed while foreach enumerates it.
    /// </summary>
    public void RemoveFollowObject(Transform trans)
    {
        this.m_removeInfos.Clear();
        foreach (RoleFollowBone.Info current in this.m_followTrans)
        {
            if (current.trans != null)
            {
                if (current.trans == trans)
                {
                    this.m_removeInfos.Add(current);
                }
            }
        }
        if (this.m_removeInfos.Count > 0)
        {
            for (int i = 0; i < this.m_removeInfos.Count; i++)
            {
                this.m_followTrans.Remove(this.m_removeInfos[i]);
            }
        }
    }

    public void DestroyFollow()
    {
        // Destroys the followed objects but leaves their entries; UpdateFollow removes them once
        // their transforms compare equal to null.
        foreach (RoleFollowBone.Info current in this.m_followTrans)
        {
            if (current.trans != null)
            {
                AssetsUnLoadLite.Destroy(current.trans.gameObject);
            }
        }
    }

    public void UpdateFollow()
    {
        if (this.m_bip == null)
        {
            return;
        }
        // Uses the same dead zone as GetModelPos with min_off 2, but without the over-100 reset.
        // Example: ymul 1, yoff 0.5, m_height 2, scale 1 and no displacement place the entry 2.5
        // along the model's up axis.
        float yOffset = this.m_bip.transform.position.y - this.m_bipypos - this.m_rolemodel.transform.position.y;
        if (yOffset < -2f)
        {
            yOffset += 2f;
        }
        else if (yOffset > 2f)
        {
            yOffset -= 2f;
        }
        else
        {
            yOffset = 0f;
        }
        // Walking backwards lets RemoveAt drop destroyed entries without skipping the next one.
        for (int i = this.m_followTrans.Count - 1; i >= 0; i--)
        {
            RoleFollowBone.Info info = this.m_followTrans[i];
            if (info.trans == null)
            {
                this.m_followTrans.RemoveAt(i);
            }
            else
            {
                float d = this.m_rolemodel.transform.lossyScale.y * info.ymul;
                info.trans.position = this.m_rolemodel.transform.position + this.m_rolemodel.model.transform.up * (yOffset + info.yoff + d * this.m_height);
                if (info.followRotate)
                {
                    info.trans.rotation = this.m_rolemodel.transform.rotation;
                }
            }
        }
    }

    private class Info
    {
        public Transform trans;

        public float ymul;

        public float yoff;

        public bool followRotate;
    }
}
