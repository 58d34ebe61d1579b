/*
 * Holds a camera setup for one trigger zone and hands it to SceneCameraAwake when the local player
 * enters or leaves the zone. Start copies the pose, field of view and speed from a child named
 * "camInfo" into the info object. The trigger callbacks pass that same info reference to
 * PushCustom on enter and to PopCustom on exit.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CameraCustomInfo
{
    public Vector3 pos;
    public Quaternion rotation;
    public bool m_lockx;
    public bool m_locky;
    public bool m_lockz;
    public enum SpeedType
    {
        normal,
        speedUp,
        slowDown,
    };

    public SpeedType m_SpeedType;
    public bool isLookAt;
    public float speed = 2;
    public float fov = 60;
    public Vector3 worldpos = Vector3.zero;
    public Quaternion worldRotation = Quaternion.identity;
}

public class CameraCustom : MonoBehaviour
{
    public float speed = 2;
    /// <summary>
    /// One instance per component, and both PushCustom and PopCustom receive this same reference.
    /// If there is no camInfo child, it keeps its serialized values.
    /// </summary>
    public CameraCustomInfo info=new CameraCustomInfo();
    void Start()
    {
        Transform t = transform.Find("camInfo");
        if (t != null)
        {
            // Local values are relative to the camInfo child's parent, which is this object.
            info.pos = t.transform.localPosition;
            info.rotation = t.transform.localRotation;
            info.speed = speed;
            info.fov = t.GetComponent<Camera>().fieldOfView;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other == null || other.gameObject == null)
        {
            return;
        }
        bool isEnter = false;
        if (other.tag == "Player")
        {
            RoleController rc = other.gameObject.GetComponent<RoleController>();
            // Only the character flagged m_isMe counts, so other objects tagged Player do not
            // change the camera.
            if(rc!=null&&rc.character!=null&& rc.character.m_isMe)
            {
                isEnter = true;
            }
            
        }
        if (isEnter && info != null && SceneCameraAwake.instance != null)
        {
            SceneCameraAwake.instance.PushCustom(info);
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other == null || other.gameObject == null)
        {
            return;
        }
        bool isEnter = false;
        if (other.tag == "Player")
        {
            RoleController rc = other.gameObject.GetComponent<RoleController>();
            // Uses the same local-player test as OnTriggerEnter, so a push and its pop come from
            // the same player.
            if (rc != null && rc.character != null && rc.character.m_isMe)
            {
                isEnter = true;
            }
        }
        if (isEnter && info != null && SceneCameraAwake.instance != null)
        {
            SceneCameraAwake.instance.PopCustom(info, true);
        }
    }
}
