using System;

/// <summary>
/// A share-thing entry made of two callbacks: onPush(pushParam) runs each time the entry becomes the top
/// of its tag, onEmpty(emptyParam) when it is the last entry of its tag to go. Release removes it.
/// </summary>
public class ShareThingDelegate : IShareThingHandle
{
    private Action<object> m_onPush;
    private Action<object> m_onEmpty;
    private object m_pushParam;
    private object m_emptyParam;

    public ShareThingDelegate(string tag, Action<object> onPush, Action<object> onEmpty, object pushParam, object emptyParam)
        : base(tag)
    {
        m_onPush = onPush;
        m_onEmpty = onEmpty;
        m_pushParam = pushParam;
        m_emptyParam = emptyParam;
    }

    public override void OnPush()
    {
        if (m_onPush != null)
        {
            m_onPush(m_pushParam);
        }
    }

    public override void OnEmpty()
    {
        if (m_onEmpty != null)
        {
            m_onEmpty(m_emptyParam);
        }
    }
}
