/*
 * Plays a camera-attached effect: the param is a prefab name loaded through ObjectPool, and when
 * loading ends the instance is parented to the current game camera at local origin with no
 * rotation, or passed to ObjectPool.Destroy if there is no camera.
 */
using UnityEngine;

public class CameraEvent : BaseEvent
{
    public const string NAME = "摄像机效果";

    public CameraEvent()
    {
    }

    public static void PlayEffect(string effect)
    {
        // An empty name plays nothing, yet effectImpl still reports success.
        if (string.IsNullOrEmpty(effect))
        {
            return;
        }
        ObjectPool.LoadPrefab(effect, new ObjectPool.OnPrefabLoadEnd(CameraEvent.OnPrefabLoadEnd), null, true);
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        PlayEffect(param);
        return true;
    }

    private static void OnPrefabLoadEnd(GameObject obj, object p)
    {
        Camera currentCamera = GameCameraController.instance.currentCamera;
        if (currentCamera == null)
        {
            ObjectPool.Destroy(obj);
            return;
        }
        obj.transform.parent = currentCamera.transform;
        obj.transform.transform.localPosition = Vector3.zero;
        obj.transform.transform.localRotation = Quaternion.identity;
    }
}
