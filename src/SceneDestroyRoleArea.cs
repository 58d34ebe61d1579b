/*
 * Builds trigger volumes from room-area config under one shared root object. When a Player-tagged
 * collider belonging to a living role enters, and the role's refresh id is in the area's list, the
 * role is either killed or destroyed. Create adds a box or sphere trigger plus this component.
 * Start adds a Rigidbody so that trigger callbacks fire.
 */
using System;
using UnityEngine;

/// <summary>
/// 区域销毁计刷新怪物
/// </summary>
public class SceneDestroyRoleArea : MonoBehaviour
{
    private static string DESTROY_AREA_ROOT_NAME = "[DestroyAreaRoot]";
    private static GameObject DESTROY_AREA_ROOT;
    /// <summary>
    /// The root is created on first access and created again if the old one was destroyed, since
    /// Unity's null check treats destroyed objects as null.
    /// </summary>
    public static Transform DestroyAreaRoot
    {
        get
        {
            if (null == DESTROY_AREA_ROOT)
            {
                DESTROY_AREA_ROOT = new GameObject(DESTROY_AREA_ROOT_NAME);
                DESTROY_AREA_ROOT.transform.localPosition = Vector3.zero;
            }
            return DESTROY_AREA_ROOT.transform;
        }
    }
    
    /// <summary>
    /// 创建区域
    /// </summary>
    /// <param name="roomArea"></param>
    /// <returns></returns>
    public static GameObject Create(SceneLogic.RoomArea roomArea)
    {
        // Splitting a non-null string always gives at least one element, so an empty
        // destroyRefreshIds gives one empty id and the area is still created.
        string[] refreshIDs = roomArea.destroyRefreshIds.Split(',');
        if (null == refreshIDs || refreshIDs.Length == 0)
        {
            return null;
        }

        GameObject area = new GameObject(roomArea.id);
        area.transform.parent = SceneDestroyRoleArea.DestroyAreaRoot;
        area.transform.localPosition = roomArea.ori;
        // The collider keeps its default size, so the transform alone sets the extent: Rect areas
        // use roomArea.scale, and any other type gets a uniform scale of roomArea.radius.
        if (roomArea.type == SceneLogic.RoomArea.Type.Rect)
        {
            BoxCollider box = area.AddComponent<BoxCollider>();
            box.isTrigger = true;
            area.transform.localEulerAngles = roomArea.rot;
            area.transform.localScale = roomArea.scale;
        }
        else
        {
            SphereCollider sphere = area.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            area.transform.localEulerAngles = roomArea.rot;
            area.transform.localScale = Vector3.one * roomArea.radius;
        }
        SceneDestroyRoleArea spa = area.AddComponent<SceneDestroyRoleArea>();
        // withDead chooses between killing a matched role and destroying it outright.
        spa.Init(refreshIDs, roomArea.destroyWithDead);
        return area;
    }

    public void Init(string[] refreshIds, bool withDead = false)
    {
        m_destroyWithDead = withDead;
        m_refreshIds = refreshIds;
    }

    void OnTriggerEnter(Collider other)
    {
        // An area with no ids ignores every entry.
        if (null == m_refreshIds || m_refreshIds.Length == 0)
        {
            return;
        }
        if (other.transform.tag != "Player")
        {
            return;
        }
        var controller = other.gameObject.GetComponent<RoleController>();
        if (controller != null)
        {
            BaseRole role = controller.character;
            // Only roles that are fully created and still alive are affected.
            if (role != null 
                && role.transform != null 
                && role.afterCreateAndAlive)
            {
                // The action runs once when the role's m_refreshID matches a listed id.
                // A role whose id is not listed is left alone.
                foreach (var i in m_refreshIds)
                {
                    if (role.m_refreshID != i)
                    {
                        continue;
                    }
                    if (m_destroyWithDead)
                    {
                        role.GotoDead(null, false);
                    }
                    else
                    {
                        role.DestoryObject();
                    }
                    break;
                }
            }
        }
    }

    private bool m_destroyWithDead;
    private string[] m_refreshIds;

    /// <summary>
    /// Unity sends trigger events only when a Rigidbody takes part, so one is added with gravity
    /// off so the area does not fall; the object is also put on layer 0.
    /// </summary>
    void Start()
    {
        Rigidbody rb = this.gameObject.GetComponent<Rigidbody>();
        if (null == rb)
        {
            rb = this.gameObject.AddComponent<Rigidbody>();
        }
        rb.useGravity = false;
        this.gameObject.layer = 0;
    }
}
