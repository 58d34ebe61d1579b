/*
 * Turns the target role to face the position of the current camera, and fails when there is no
 * target or no camera.
 */
using UnityEngine;

public class FaceToCameraEvent : BaseEvent
{
	public const string NAME = "朝向相机";

	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		if (target == null)
			return false;

		Camera cam = MainThread.instance.m_cameraCtrl.CurCam;
		if (cam == null)
		{
			Debuger.LogError("面向相机事件找不到相机");
			return false;
		}

		ObjectHelp.LookAt(target.transform, cam.transform.position);
		return true;
	}
}
