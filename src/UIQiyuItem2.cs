/*
 * A clickable event slot that passes itself to the handler given to Init when clicked. SetState
 * switches it between a full-colour active look and a dimmed, smaller inactive look.
 */
using UnityEngine;

public class UIQiyuItem2 : MonoBehaviour
{
    public enum State
    {
        none = 0,
        active = 1,
        unactive = 2,
    }

    public UIButton btn;
    public UILabel title;
    public UISprite icon;
    public UISprite iconBack;
    public GameObject fx;

    /// <summary>
    /// SetState records any state here, including none, which changes no visuals and leaves the
    /// previous look in place.
    /// </summary>
    public State curState = State.none;

    System.Action<UIQiyuItem2> onClick;

    public void Init(System.Action<UIQiyuItem2> onClick)
    {
        this.onClick = onClick;
        EventDelegate.Add(btn.onClick, OnButtonClick);
    }

    void OnButtonClick()
    {
        if (onClick != null) onClick(this);
    }

    public void SetState(State state)
    {
        if(state == State.active)
        {
            btn.normalSprite = "ui_qiyu_kuang01";
            icon.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            iconBack.gameObject.SetActive(true);
            btn.transform.localScale = Vector3.one;
            if(fx != null)
            {
                fx.SetActive(true);
            }
        }
        else if(state == State.unactive)
        {
            btn.normalSprite = "ui_qiyu_kuang02";
            // The inactive look dims the icon to 30% brightness with 70% alpha and shrinks the
            // button to 90% scale. The active look restores full colour and scale.
            icon.color = new Color(0.3f, 0.3f, 0.3f, 0.7f);
            iconBack.gameObject.SetActive(false);
            btn.transform.localScale = Vector3.one * 0.9f;
            if (fx != null)
            {
                fx.SetActive(false);
            }
        }
        curState = state;
    }

}
