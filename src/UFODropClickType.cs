/*
 * Drops a projectile onto a ground point at a fixed downward speed. Options add a sideways curve,
 * turning to face the travel direction, and an effect prefab at the landing point. New clicks can
 * move the target: CheckInput compares the input's click count and projects the latest screen
 * point onto the ground. It finishes when it reaches the target or is no longer above it, which
 * IsDestroy reports. The effect is removed if it loads after finishing, or on OnDestroy.
 */
using System;
using UnityEngine;

/// <summary>
/// 飞道物 掉落类型
/// </summary>
public class UFODropClickType : UFOBaseType
{
    Vector3 m_target;
    bool m_finish;
    float m_dropSpeed;
    int m_curClickCount;
    float m_spendTime;
    float m_beginTime;
    float m_offset;
    string m_fx;
    float m_fxSize;       
    GameObject m_fxGo;
    bool m_changeRotate;
    public UFODropClickType(UFO ufo)
    {
        var param = ufo.m_ufoPrototype.type;
        // Type entries: 1 drop speed (default 1), 2 curve offset, 3 random-offset flag, 4 effect
        // prefab, 5 effect size, 6 rotate flag (default on).
        if (param.Length < 2 || !float.TryParse(param[1], out m_dropSpeed))
        {
            m_dropSpeed = 1;
        }
        if (param.Length < 3 || !float.TryParse(param[2], out m_offset))
        {
            m_offset = 0;
        }
        int value;
        bool autoOffset;
        // Randomising is enabled only when a nonzero offset was parsed and the flag is nonzero.
        if (param.Length < 4 || !int.TryParse(param[3], out value) || m_offset == 0)
        {
            autoOffset = false;
        }
        else
        {
            autoOffset = value != 0;
        }
        if (param.Length < 5)
        {
            m_fx = string.Empty;
        }
        else
        {
            m_fx = param[4];
        }
        if (param.Length < 6 || !float.TryParse(param[5], out m_fxSize))
        {
            m_fxSize = 1;
        }

        if (param.Length < 7 || !int.TryParse(param[6], out value))
        {
            m_changeRotate = true;
        }
        else
        {
            m_changeRotate = value != 0;
        }

        m_ufo = ufo;
        m_target = ufo.m_targetPos;
        CheckInput();
        // A zero target position counts as unset, so the target object's position is used instead.
        if (m_target == Vector3.zero)
        {
            m_target = ufo.m_target.transform.position;
        }
        // This is the time to fall the height to m_targetPos at the drop speed: 10 units high at
        // speed 5 gives 2 seconds.
        m_spendTime = Mathf.Abs(ufo.transform.position.y - ufo.m_targetPos.y) / m_dropSpeed;
        m_beginTime = Time.realtimeSinceStartup;
        if (autoOffset)
        {
            // The offset becomes a random value between -offset and +offset.
            m_offset = UnityEngine.Random.RandomRange(-m_offset, m_offset);
        }
        var way = m_target - ufo.transform.position;
        // The start heading is only bent when the target is below and more than half a unit away.
        if (way.magnitude > 0.5f && way.y < 0)
        {
            // (-z, 0, x) is the travel direction turned 90 degrees horizontally, so adding it
            // bends the heading sideways by m_offset.
            var param2 = new Vector3(-way.z, 0, way.x);
            way += param2 * m_offset;
            ufo.transform.forward = way;
            m_way = way;
        }
        if (!string.IsNullOrEmpty(m_fx))
        {
            // The prefab loads through a callback, which may arrive after the drop has already
            // finished.
            ObjectPool.LoadPrefab(m_fx, OnPrefabLoadEnd, new object[] { }, m_target, Quaternion.identity, true);
        }
    }
    void OnPrefabLoadEnd(GameObject go, object p)
    {
        m_fxGo = go;
        if (m_finish)
        {
            ObjectPool.DestroyImpl(m_fxGo);
            m_fxGo = null;
        }
        else
        {
            // A zero y scale flattens the effect onto the ground.
            go.transform.localScale = new Vector3(m_fxSize, 0, m_fxSize);
        }
    }
    public override void OnUpdate()
    {
        if (m_finish)
            return;
        var way = m_target - m_ufo.transform.position;
        // Within 0.1 units, or once the target is no longer below, the projectile snaps onto the
        // target and stops.
        if (way.magnitude < 0.1f || way.y >= 0)
        {
            m_ufo.transform.position = m_target;
            m_finish = true;
        }
        else
        {
            CheckInput();
            way = m_target - m_ufo.transform.position;
            float timePass = Time.realtimeSinceStartup - m_beginTime;
            if (timePass <= m_spendTime)
            {
                var param = new Vector3(-way.z, 0, way.x);
                // The sideways bias fades linearly to zero at m_spendTime: with offset 2 at half
                // time it adds the perpendicular times 1.
                way += param * (1 - timePass/m_spendTime)*m_offset;
            }
            if (m_changeRotate)
            {
                var rot = Quaternion.FromToRotation(m_ufo.transform.forward,way.normalized);
                // Turns under 5 degrees snap directly; larger ones blend a 10 * deltaTime fraction
                // of the rotation each frame.
                if (rot.eulerAngles.magnitude < 5)
                {
                    m_ufo.transform.forward = way.normalized;
                }
                else
                {
                    m_ufo.transform.forward = Quaternion.Lerp(Quaternion.identity, rot, Time.deltaTime*(10)) * m_ufo.transform.forward;
                }
            }
            // The direction is scaled so its vertical part equals the drop speed, and the
            // horizontal part is capped at the prototype speed. Example: way (4,-2,0) with drop
            // speed 5 becomes (10,-5,0), then with speed 6 it becomes (6,0,0), and finally y is
            // set to -5.
            way *= Mathf.Abs(m_dropSpeed / way.y);
            way.y = 0;
            if (way.magnitude > m_ufo.m_ufoPrototype.speed)
            {
                way = way.normalized * m_ufo.m_ufoPrototype.speed;
            }
            way.y = -m_dropSpeed;
            m_ufo.transform.position += way * Time.deltaTime;
        }
    }

    public override void OnDestroy()
    {
        if (m_fxGo != null)
        {
            ObjectPool.DestroyImpl(m_fxGo);
            m_fxGo = null;
        }
    }

    public override bool IsDestroy()
    {
        return m_finish;
    }

    void CheckInput()
    {
        if (m_ufo.m_inputInfo == null)
            return;
        // Only a click count higher than the last one seen retargets the drop.
        if (m_curClickCount >= m_ufo.m_inputInfo.clickCount)
            return;
        m_curClickCount = m_ufo.m_inputInfo.clickCount;
        Vector3 sp = m_ufo.m_inputInfo.point;
        if (sp == Vector3.zero) 
            return;
        Vector3 wp;
        if (!RoleInputTouch.ScreenToGround(sp, out wp, false)) 
            return;
        // The new target sits 0.2 units above the ground hit point.
        m_target = wp + Vector3.up * 0.2f;
    }
}
