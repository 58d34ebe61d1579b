/*
 * One roster entry on the hero selection panel. UpdateData picks one of four states from the
 * hero's revive time, placement and team, then shows the portrait, battle value and HP. While the
 * hero is reviving, a countdown runs once per second. When it ends, or Relive is called during
 * revival, OnRelive restores full HP and the normal state.
 */
using System;
using UnityEngine;
using System.Collections;

public class GWSelectHeroItem : MonoBehaviour
{
    public enum State
    {
        normal,
        selected,
        otherselected,
        reliving,
    }

    [SerializeField]
    private UIItemEx itemEx;

    [SerializeField]
    private UISprite icon;

    [SerializeField]
    private UILabel battle;

    [SerializeField]
    private UILabel hp;

    [SerializeField]
    private UISprite progresss;

    [SerializeField]
    private UILabel relive;

    [SerializeField]
    private UILabel reliveMoney;

    public Action<GWSelectHeroItem> OnClick;

    public State state
    {
        get { return (State)itemEx.m_curState; }
        set { itemEx.SetState((int)value); }
    }

    public void SetOnClick(Action<GWSelectHeroItem> click)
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

    public GW.GWHeroInfo HeroInfo { get; protected set; }

    public void OnReliveBtn()
    {
        // Only sends the request; the entry changes once Relive or the countdown calls OnRelive.
        Singleton<GuildWarMgr>.Instance.SendReliveHero(HeroInfo.heroid);
    }

    public void Relive()
    {
        if (state != State.reliving) return;
        OnRelive();
    }

    public void UpdateData(GW.GWHeroInfo info, GW.Local current)
    {
        HeroInfo = info;
        gameObject.SetActive(true);

        // Revival takes precedence. Otherwise, a hero with no valid Local is normal, and one at
        // the panel's Local on the panel's team (teamid not -1) is selected. Any other placement
        // is otherselected.
        if (info.relivetime != 0)
        {
            state = State.reliving;
            reliveMoney.text = Singleton<GuildWarMgr>.Instance.reliveMoney.ToString();
        }
        else if (!info.local.isVaild())
        {
            state = State.normal;
        }
        else if (info.local.isSame(current)&& GWSelectBattleHero.teamid != -1 && GWSelectBattleHero.teamid == info.teamid)
        {
            state = State.selected;
        }
        else
        {
            state = State.otherselected;
        }

        RolePrototype role = RolePrototype.Get(info.heroid);
        if (role != null)
        {
            UIHelper.SetUISpriteAtlas(icon, role.halfPicture);
        }else
        {
            UIHelper.SetUISpriteAtlas(icon, string.Empty);
        }

        battle.text = info.battle.ToString();
        hp.text = string.Format("{0}/{1}", info.currentHp, info.maxHp); 
        float currentHp = info.maxHp == 0 ? 0 : 1f * info.currentHp / info.maxHp;
        progresss.fillAmount = currentHp;

        // Any countdown from an earlier UpdateData on this recycled item stops, reviving hero or not.
        StopAllCoroutines();
        if (info.relivetime != 0)
        {
            StartCoroutine(UpdateReliveTime(info.relivetime));
        }
    }

    void OnRelive()
    {
        state = State.normal;
        hp.text = string.Format("{0}/{1}", HeroInfo.maxHp, HeroInfo.maxHp);
        progresss.fillAmount = 1f;
        // Also writes full HP into the GWHeroInfo object, so anything holding that same object
        // sees the revived value.
        HeroInfo.currentHp = HeroInfo.maxHp;
        // Also stops the countdown when the call comes from Relive rather than from the countdown
        // itself.
        StopAllCoroutines();
    }

    IEnumerator UpdateReliveTime(long endtime)
    {
        DateTime end = UIHelper.JavaTicks2DateTime(endtime);
        WaitForSeconds wfs = new WaitForSeconds(1f);
        while (true)
        {
            var span = end - ServerTimeSynch.GetServerTime();
            if (span.Ticks <= 0)
            {
                OnRelive();
                break;
            }
            // Shows whole seconds, truncated, so 12.7 seconds left displays 12.
            relive.text = StrUtil.GetStr("复活倒计时\n{0}", (int)span.TotalSeconds);
            yield return wfs;
        }
    }
}
