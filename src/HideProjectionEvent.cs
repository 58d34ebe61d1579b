/*
 * Toggles the source role's projector: a param of 1 shows it, and any other value, or text that
 * does not parse, hides it. An update object turns the projector back on when it exits.
 */
using UnityEngine;

public class HideProjectionEvent : BaseEvent
{
    public const string NAME = "阴影";

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        int value = 0;
        int.TryParse(param, out value);

        ImplEventUpdate t = new ImplEventUpdate() { m_source = source, m_isShow = value };
        t.Play(this);

        return true;
    }

    public class ImplEventUpdate : EventUpdate
    {
        public BaseRole m_source;
        public int m_isShow;

        public override void Play(BaseEvent e)
        {
            if (m_isShow == 1)
            {
                m_source.ProjectorActive(true);
            }
            else
            {
                m_source.ProjectorActive(false);
            }
            base.Play(e);
        }

        public override void OnExit()
        {
            // Exit turns the projector on whatever m_isShow was, so a hide lasts only as long as
            // this update.
            m_source.ProjectorActive(true);
        }
    }
}
