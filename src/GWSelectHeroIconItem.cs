/*
 * One hero slot on the selection panel. UpdateData(null) marks the slot empty, while a hero sets
 * it to normal, shows the hero's icon and fills an HP bar. Clicks go to the callback set by
 * SetOnClick.
 */
using System;
using UnityEngine;

public class GWSelectHeroIconItem : MonoBehaviour
{
    public enum State
    {
        normal,
        empty,
    }

    [SerializeField]
    private UIItemEx itemEx;

    [SerializeField]
    private UISprite icon;

    [SerializeField]
    private UISprite progresss;

    public Action<GWSelectHeroIconItem> OnClick;

    public State state
    {
        get { return (State)itemEx.m_curState; }
        protected set { itemEx.SetState((int)value); }
    }

    public GW.GWHeroInfo heroInfo { get; protected set; }

    public void SetOnClick(Action<GWSelectHeroIconItem> click)
    {
        OnClick = click;
    }

    public void OnBtnClick()
    {
        if (OnClick != null)
        {
            OnClick(this);
        }
    }

    public void UpdateData(GW.GWHeroInfo info)
    {
        heroInfo = info;
        if (info == null)
        {
            state = State.empty;
            return;
        }else
        {
            state = State.normal;
        }

        RolePrototype role = RolePrototype.Get(info.heroid);
        if (role != null)
        {
            UIHelper.SetUISpriteAtlas(icon, role.icon);
        }
        else
        {
            // A hero id with no prototype gets an empty sprite name.
            UIHelper.SetUISpriteAtlas(icon, string.Empty);
        }

        // Gives the bar's HP ratio, or 0 when maxHp is 0; for example, 300 of 1200 gives 0.25.
        float currentHp = info.maxHp == 0 ? 0 : 1f * info.currentHp / info.maxHp;
        progresss.fillAmount = currentHp;
    }
}
