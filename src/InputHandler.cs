/*
 * A lazily created, scene-persistent component that NGUI sends every input event to, and that
 * passes those events on to registered callbacks. Each event kind has two delegate chains. The All
 * chain always fires; the plain chain fires only when CanProcessEvent finds the pointer is not
 * over blocking UI. Press state recorded in OnPress drives Update, which reports the last touch
 * position every frame while held. The drag start time and position are kept for the drag-end
 * callback.
 */
using UnityEngine;
using System;


public class InputHandler : MonoBehaviour
{

    private static InputHandler _instance;
    private static object lockOjb = new object();
    private static bool isShuttingDown = false;

    /// <summary>
    /// Double-checked locking: the outer test skips the lock once the instance exists, and the
    /// inner test stops two threads from both creating it. After OnApplicationQuit no new object is
    /// made, so this may return null during teardown.
    /// </summary>
    public static InputHandler Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (lockOjb)
                {
                    if (_instance == null && !isShuttingDown)
                    {
                        GameObject throwAwayObject = new GameObject("InputHandler");
                        _instance = throwAwayObject.AddComponent<InputHandler>();
                    }
                }
            }
            return _instance;
        }

    }

    public void GameExit()
    {
        // isShuttingDown stays false here, so the next Instance access creates a fresh handler.
        Destroy(Instance.gameObject);
        _instance = null;
    }

    private void OnApplicationQuit()
    {
        isShuttingDown = true;
    }
    
    private System.Action<GameObject> onClick;
    private System.Action<GameObject> onDoubleClick;
    private System.Action<GameObject, bool> onPress;
    private System.Action<GameObject, Vector2> onDrag;
    private System.Action<float, Vector2, Vector2> onDragEnd;

    private System.Action<GameObject> onClickAll;
    private System.Action<GameObject> onDoubleClickAll;
    private System.Action<GameObject, bool> onPressAll;
    private System.Action<GameObject, Vector2> onDragAll;
    private System.Action<GameObject, Vector2> onPressDragAll;
    private System.Action<float, Vector2, Vector2> onDragEndAll;

    /// <summary>
    /// With all = true the callback joins the chain that fires regardless of UI. Adding the same
    /// delegate twice makes it fire twice, and each remove takes off one occurrence.
    /// </summary>
    public void RegisterClickEvent(System.Action<GameObject> onClick, bool all = false)
    {
        if (all)
        {
            onClickAll += onClick;
        }
        else
        {
            this.onClick += onClick;
        }
    }

    public void RemoveClickEvent(System.Action<GameObject> onClick, bool all = false)
    {
        if (all)
        {
            onClickAll -= onClick;
        }
        else
        {
            this.onClick -= onClick;
        }
    }

    public void RegisterDoubleClickEvent(System.Action<GameObject> onDoubleClick, bool all = false)
    {
        if (all)
        {
            onDoubleClickAll += onDoubleClick;
        }
        else
        {
            this.onDoubleClick += onDoubleClick;
        }
    }

    public void RemoveDoubleClickEvent(System.Action<GameObject> onDoubleClick, bool all = false)
    {
        if (all)
        {
            onDoubleClickAll -= onDoubleClick;
        }
        else
        {
            this.onDoubleClick -= onDoubleClick;
        }
    }

    public void RegisterPressEvent(System.Action<GameObject, bool> onPress, bool all = false)
    {
        if (all)
        {
            onPressAll += onPress;
        }
        else
        {
            this.onPress += onPress;
        }
    }

    public void RemovePressEvent(System.Action<GameObject, bool> onPress, bool all = false)
    {
        if (all)
        {
            onPressAll -= onPress;
        }
        else
        {
            this.onPress -= onPress;
        }
    }

    public void RegisterDragEvent(System.Action<GameObject, Vector2> onDrag, bool all = false)
    {
        if (all)
        {
            onDragAll += onDrag;
        }
        else
        {
            this.onDrag += onDrag;
        }
    }

    public void RemovetDragEvent(System.Action<GameObject, Vector2> onDrag, bool all = false)
    {
        if (all)
        {
            onDragAll -= onDrag;
        }
        else
        {
            this.onDrag -= onDrag;
        }
    }

    public void RegisterDragEndEvent(System.Action<float, Vector2, Vector2> onDragEnd, bool all = false)
    {
        if (all)
        {
            onDragEndAll += onDragEnd;
        }
        else
        {
            this.onDragEnd += onDragEnd;
        }
    }

    public void RemoveDragEndEvent(System.Action<float, Vector2, Vector2> onDragEnd, bool all = false)
    {
        if (all)
        {
            onDragEndAll -= onDragEnd;
        }
        else
        {
            this.onDragEnd -= onDragEnd;
        }
    }

    /// <summary>
    /// Press-drag has only the unfiltered chain.
    /// </summary>
    public void RegisterPressDragEvent(System.Action<GameObject, Vector2> onPressDrag)
    {
        onPressDragAll += onPressDrag;
    }

    public void RemovePressDragEvent(System.Action<GameObject, Vector2> onPressDrag)
    {
        onPressDragAll -= onPressDrag;
    }

    GameObject thisObj;

    void Awake()
    {
        thisObj = this.gameObject;
        // As NGUI's generic event handler, this object receives a copy of every UI event, which
        // calls the On* methods below.
        UICamera.genericEventHandler = thisObj;
        PackTool.SceneDestroy.SetDontDestroyOnLoad(thisObj);
    }

    bool result;

    bool CanProcessEvent()
    {
        bool overUI = UICamera.isOverUI;

        // With touch input, any UI under the pointer blocks the filtered callbacks.
        if (RoleInput.IsTouchInput)
        {
            return !overUI;
        }

        // With other input, UI also blocks, except when the current touch is on the joystick, so
        // joystick use still reaches filtered listeners.
        if (overUI && Joystick.instance != null && UICamera.currentTouch.current == Joystick.instance.gameObject)
        {
            return true;
        }

        return !overUI;
    }

    void OnClick()
    {
        if (onClickAll != null)
        {
            // Callbacks receive this handler's own GameObject, not the object that was clicked.
            onClickAll(thisObj);
        }

        if (CanProcessEvent() && onClick != null)
        {
            onClick(thisObj);
        }
    }

    void OnDoubleClick()
    {
        if (onDoubleClickAll != null)
        {
            onDoubleClickAll(thisObj);
        }

        if (CanProcessEvent() && onDoubleClick != null)
        {
            onDoubleClick(thisObj);
        }
    }

    bool isDown;

    void OnPress(bool isDown)
    {
        if (onPressAll != null)
        {
            onPressAll(thisObj, isDown);
        }

        if (CanProcessEvent() && onPress != null)
        {
            onPress(thisObj, isDown);
        }
        // Stored after notifying listeners. Update uses it to send press-drag positions until the
        // release arrives.
        this.isDown = isDown;
    }

    float startDragTime;
    Vector2 startDragPos;

    void OnDragStart()
    {
        // realtimeSinceStartup ignores time scale, so drag durations stay in real time even while
        // the game is paused.
        startDragTime = Time.realtimeSinceStartup;
        startDragPos = UICamera.currentTouch.pos;
    }

    void OnDragEnd()
    {
        // For example, a drag starting at 10.2 s and ending at 10.7 s passes 0.5, together with
        // the start and end screen positions.
        float time = Time.realtimeSinceStartup - startDragTime;

        if (onDragEndAll != null)
        {
            onDragEndAll(time, startDragPos, UICamera.currentTouch.pos);
        }

        if (CanProcessEvent() && onDragEnd != null)
        {
            onDragEnd(time, startDragPos, UICamera.currentTouch.pos);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (onDragAll != null)
        {
            onDragAll(thisObj, delta);
        }


        if (CanProcessEvent() && onDrag != null)
        {
            onDrag(thisObj, delta);
        }
    }

    void OnPressDrag(Vector2 vec)
    {
        if (onPressDragAll != null)
        {
            onPressDragAll(thisObj, vec);
        }
    }

    void Update()
    {
        if (isDown)
        {
            // Runs every frame while pressed, whether or not the pointer moved, and without
            // checking CanProcessEvent.
            OnPressDrag(UICamera.lastTouchPosition);
        }
    }
}
