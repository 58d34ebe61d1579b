using System;
using System.Collections;
using PackTool;

/// <summary>
/// A startup step that may be tried again: Begin runs the operation made by create, showing it
/// (onShowUI) every frame until it ends; when it ends with an error, onRepeat gets the function
/// that starts it again (a new operation), and the task waits for it. It is done once an
/// operation ends without error.
/// </summary>
public class DTATask : ASyncOperation
{
    public string name
    {
        get;
        private set;
    }

    Func<ASyncOperation> m_create;
    Action<ASyncOperation> m_onShowUI;
    Action<Action> m_onRepeat;

    public DTATask(string name, Func<ASyncOperation> create, Action<ASyncOperation> onShowUI, Action<Action> onRepeat)
    {
        this.name = name;
        m_create = create;
        m_onShowUI = onShowUI;
        m_onRepeat = onRepeat;
    }

    public IEnumerator Begin()
    {
        while (true)
        {
            ASyncOperation op = m_create();
            while (!op.isDone)
            {
                progress = op.progress;
                m_onShowUI(op);
                yield return 0;
            }
            m_onShowUI(op);
            if (string.IsNullOrEmpty(op.error))
            {
                progress = 1f;
                isDone = true;
                yield break;
            }
            Debuger.LogError(name + ":" + op.error);
            bool again = false;
            m_onRepeat(() => { again = true; });
            while (!again)
            {
                yield return 0;
            }
        }
    }
}
