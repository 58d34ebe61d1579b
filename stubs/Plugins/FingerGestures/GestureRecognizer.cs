using UnityEngine;

// Stand-in for the FingerGestures input library: the base of the recognizers. Each frame it follows
// the pointer (mouse button 0) and reports press, move and release to the recognizer, which sends
// the gesture message to EventMessageTarget (or its own object when none is set).
public abstract class GestureRecognizer : MonoBehaviour
{
    public GameObject EventMessageTarget;

    private bool pressed;
    private Vector2 lastPosition;

    protected abstract void OnPress(Vector2 position);
    protected abstract void OnMove(Vector2 position, Vector2 delta);
    protected abstract void OnRelease(Vector2 position);

    protected void Raise(string message, Gesture gesture)
    {
        GameObject target = EventMessageTarget != null ? EventMessageTarget : gameObject;
        target.SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void Update()
    {
        bool down = Input.GetMouseButton(0);
        Vector2 position = Input.mousePosition;
        if (down && !pressed)
        {
            pressed = true;
            lastPosition = position;
            OnPress(position);
        }
        else if (down && pressed)
        {
            if (position != lastPosition)
                OnMove(position, position - lastPosition);
            lastPosition = position;
        }
        else if (!down && pressed)
        {
            pressed = false;
            OnRelease(position);
        }
    }
}
