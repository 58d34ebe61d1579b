/*
 * Init creates, or reuses on a pooled projectile, a child named "__pathManage" with a trigger box
 * and a gravity-free Rigidbody, then re-initialises the segment creator and path skill for this
 * launch. Update ticks both each frame. Trigger events from the box go only to the creator, which
 * uses them to detect its own segments.
 */
using UnityEngine;

public class UFOPathManage : MonoBehaviour
{
    public UFOPathSetting m_setting;

    UFOPathCreate m_pathCrate = new UFOPathCreate();

    public UFOPathSkill m_pathSkill = new UFOPathSkill();

    public static void Init(UFO ufo, UFOPathSetting pathsetting)
    {
        // The box is built only when the child is missing, so its size is set from the first
        // launch's setting.
        Transform trans = ufo.gameObject.transform.FindChild("__pathManage");
        if (trans == null)
        {
            GameObject go = new GameObject("__pathManage");
            trans = go.transform;
            go.AddComponent<UFOPathManage>();
            go.transform.parent = ufo.gameObject.transform;
            go.transform.localPosition = Vector3.zero;
            BoxCollider box = go.AddComponent<BoxCollider>();
            // A Rigidbody is needed for trigger callbacks on a moving collider; gravity is off so
            // the child does not fall.
            if (box.gameObject.GetComponent<Rigidbody>() == null)
            {
                Rigidbody rigid = box.gameObject.AddComponent<Rigidbody>();
                rigid.useGravity = false;
            }
            // A cube with edge m_distance; for example, 2 gives 2 by 2 by 2.
            box.size = Vector3.one * pathsetting.m_distance;
            box.isTrigger = true;
        }
        UFOPathManage manage = trans.GetComponent<UFOPathManage>();
        manage.m_setting = pathsetting;
        manage.m_pathCrate.Init(manage);
        manage.m_pathSkill.Init(ufo);
    }

    void Update()
    {
        m_pathCrate.OnUpdate();
        m_pathSkill.OnUpdate();
    }

    public void OnTriggerEnter(Collider other)
    {
        m_pathCrate.OnTriggerEnter(other);
    }

    public void OnTriggerExit(Collider other)
    {
        m_pathCrate.OnTriggerExit(other);
    }
}
