/*
 * A sequencer event that makes one camera the only active one among the objects tagged CameraTag,
 * then puts the others back. FireEvent records the chosen camera's starting state, activates it,
 * and deactivates every other active tagged camera, keeping them in unactives. RestoreCamera
 * undoes this once per firing, guarded by isFireEvent. It runs on stop, end, undo and disable, and
 * on any update while the sequence is not playing.
 */
using System.Collections.Generic;
using WellFired;
using UnityEngine;

[USequencerFriendlyName("CameraActive")]
[USequencerEvent("Camera/Active")]
public class USCameraActive : USEventBase
{
    public Camera activeCamera;

    public string CameraTag = "SceneAnimCamera";

    [System.NonSerialized]
    private bool startActive;

    [System.NonSerialized]
    private bool isFireEvent;

    [System.NonSerialized]
    private List<Camera> unactives = new List<Camera>();

    void OnDisable()
    {
        RestoreCamera();
    }

    /// <summary>
    /// Returns the T component of each object that has one and skips the rest. An empty array gives
    /// an empty list.
    /// </summary>
    public static List<T> GetComponent<T>(GameObject[] objs) where T : Component
    {
        List<T> list = new List<T>();
        T t;
        foreach(GameObject go in objs)
        {
            if((t = go.GetComponent<T>()) != null)
            {
                list.Add(t);
            }
        }

        return list;
    }

    public override void FireEvent()
    {
        if(activeCamera == null)
        {
            return;
        }

        isFireEvent = true;

        startActive = activeCamera.gameObject.activeSelf;
        activeCamera.gameObject.SetActive(true);
        activeCamera.enabled = true;

        List<Camera> cs = GetComponent<Camera>(GameObject.FindGameObjectsWithTag(CameraTag));

        foreach(Camera c in cs)
        {
            if(c != activeCamera && c.gameObject.activeSelf)
            {
                c.gameObject.SetActive(false);
                unactives.Add(c);
            }
        }
    }

    public override void ProcessEvent(float deltaTime)
    {
        if(!this.Sequence.IsPlaying)
        {
            RestoreCamera();
        }
    }

    private void RestoreCamera()
    {
        if(isFireEvent)
        {
            isFireEvent = false;
            if(activeCamera != null)
            {
                // Because enabled is restored to startActive, a camera that was inactive at firing
                // ends up both disabled and inactive.
                activeCamera.enabled = startActive;
                activeCamera.gameObject.SetActive(startActive);
            }

            foreach(Camera c in unactives)
            {
                if(c != null) c.gameObject.SetActive(true);
            }
            unactives.Clear();
        }
    }

    public override void StopEvent()
    {
        RestoreCamera();
    }

    public override void EndEvent()
    {
        RestoreCamera();
    }

    public override void UndoEvent()
    {
        RestoreCamera();
    }
}
