/*
 * Move places animationObject linearly between neighbouring children, giving each segment an equal
 * share of time; for example, with three children at t = 0.75, pos is 1.5, halfway from child 1 to
 * child 2.
 */
using UnityEngine;

// Stand-in for the Camera Path Animator asset: moves animationObject along the path made by this
// object's children (in order) over animationTime seconds, raising AnimationFinishedEvent at the
// end; Stop halts it and raises AnimationStoppedEvent.
public class CameraPathAnimator : MonoBehaviour
{
    public delegate void AnimationFinishedEventHandler();
    public delegate void AnimationStoppedEventHandler();

    public event AnimationFinishedEventHandler AnimationFinishedEvent;
    public event AnimationStoppedEventHandler AnimationStoppedEvent;

    public Transform animationObject;
    public float animationTime = 10f;

    private bool playing;
    private float time;

    public void Play()
    {
        playing = true;
        time = 0f;
        Move(0f);
    }

    public void Stop()
    {
        playing = false;
        if (AnimationStoppedEvent != null)
            AnimationStoppedEvent();
    }

    void Update()
    {
        if (!playing)
            return;
        time += Time.deltaTime;
        float t = animationTime > 0f ? Mathf.Clamp01(time / animationTime) : 1f;
        Move(t);
        if (t >= 1f)
        {
            playing = false;
            if (AnimationFinishedEvent != null)
                AnimationFinishedEvent();
        }
    }

    private void Move(float t)
    {
        int count = transform.childCount;
        if (animationObject == null || count == 0)
            return;
        float pos = t * (count - 1);
        int i = Mathf.Min((int)pos, count - 1);
        int j = Mathf.Min(i + 1, count - 1);
        Transform a = transform.GetChild(i);
        Transform b = transform.GetChild(j);
        float f = pos - i;
        animationObject.position = Vector3.Lerp(a.position, b.position, f);
        animationObject.rotation = Quaternion.Slerp(a.rotation, b.rotation, f);
    }
}
