using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 过关特效: when a room is cleared the camera closes in on the last role that died (to tofov at speed,
/// the game running at timeScale) for timeLen seconds while the pass effect plays there; then onEnd runs.
/// </summary>
public static class ScenePassEffect
{
    public static float tofov = 3f;
    public static float speed = 3f;
    public static float timeLen = 3f;
    public static float timeScale = 3f;

    public static void Play(string effectName, Action onEnd)
    {
        Transform target = RoleDeadFallDown.LastRoleDead;
        if (target != null)
        {
            MainThread.instance.m_cameraCtrl.FovChange(target, tofov, speed, timeLen, timeScale);
            Vector3 pos = target.position;
            ObjectPool.LoadPrefab(effectName, (GameObject go, object p) =>
            {
                if (go != null)
                {
                    go.transform.position = pos;
                    EffectDestroyRelyGo.SetDestroy(go, null, timeLen, false);
                }
            });
        }
        MainThread.instance.StartCoroutine(WaitEnd(onEnd));
    }

    static IEnumerator WaitEnd(Action onEnd)
    {
        float begin = MainTime.instance.realTimePassNoScale;
        while (MainTime.instance.realTimePassNoScale - begin < timeLen)
        {
            yield return null;
        }
        if (onEnd != null)
        {
            onEnd();
        }
    }
}
