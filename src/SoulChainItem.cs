/*
 * Draws one soul chain row in the hero screen, for one of four states. The row shows up to four
 * soul icons, the chain name and the chain's single attribute bonus. The activate button passes
 * the chain id to a handler supplied through init. The disabled button shows a hint.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SoulChainItem : MonoBehaviour
{
    public enum SoulChainStateType
    {
        Activateable,
        Activateless,
        Lock,
        Activated
    }

    /// <summary>
    /// The four icons map in order to soul1 through soul4 of the chain.
    /// </summary>
    public SoulItem m_icnLegend1;
    public SoulItem m_icnLegend2;
    public SoulItem m_icnLegend3;
    public SoulItem m_icnLegend4;
    public UILabel m_lblUnlockLevel;
    public UILabel m_lblName;
    public UILabel m_lblDescription;
    public UIButton m_btnActive;
    public UIButton m_btnActiveless;
    public GameObject m_allReady;

    public int soulChainID { get; set; }

    /// <summary>
    /// Receives soulChainID when the active button is clicked.
    /// </summary>
    private Action<int> m_ActiveCoulChain;

    public void init(Action<int> activeCoulChain)
    {
        m_ActiveCoulChain = activeCoulChain;
        // EventDelegate.Set replaces any existing listeners, so calling init again does not stack
        // click handlers.
        EventDelegate.Set(m_btnActive.onClick, onClickActive);
        EventDelegate.Set(m_btnActiveless.onClick, onClickActiveless);
    }

    public void setItem(ConfigSoul.SoulToHero soulToHero, SoulChainStateType state)
    {
        ConfigSoul.SoulChain soulChain = ConfigSoul.instance.getSoulChain(soulToHero.soulChainId);
        // Stored so the click handler can report which chain to activate.
        soulChainID = soulToHero.soulChainId;
        // Locked rows show only the unlock-level label. Activated rows show only m_allReady.
        // Otherwise one of the two buttons is shown, chosen by whether the chain can be activated.
        if (state == SoulChainStateType.Lock)
        {
            m_btnActive.gameObject.SetActive(false);
            m_btnActiveless.gameObject.SetActive(false);
            m_lblUnlockLevel.gameObject.SetActive(true);
            m_lblUnlockLevel.text = StrUtil.GetStr("英雄进阶+{0}解锁", soulToHero.openLevel);
            m_allReady.SetActive(false);
        }
        else if (state == SoulChainStateType.Activated)
        {
            m_lblUnlockLevel.gameObject.SetActive(false);
            m_allReady.SetActive(true);
            m_btnActive.gameObject.SetActive(false);
            m_btnActiveless.gameObject.SetActive(false);
        }
        else
        {
            m_lblUnlockLevel.gameObject.SetActive(false);
            m_allReady.gameObject.SetActive(false);
            if (state == SoulChainStateType.Activateable)
            {
                m_btnActive.gameObject.SetActive(true);
                m_btnActiveless.gameObject.SetActive(false);
            }
            else
            {
                m_btnActive.gameObject.SetActive(false);
                m_btnActiveless.gameObject.SetActive(true);
            }
        }
        // Icons are refreshed in every state, so locked and activated rows still show the souls
        // they need.
        setSoulImage(m_icnLegend1, soulChain.soul1);
        setSoulImage(m_icnLegend2, soulChain.soul2);
        setSoulImage(m_icnLegend3, soulChain.soul3);
        setSoulImage(m_icnLegend4, soulChain.soul4);
        // BuffTips is built from a single attribute id, and only its first tip is shown. The
        // bracketed hex prefixes are NGUI colour tags for the name, the bonus text and the bonus
        // value.
        List<string> attributes = new List<string>();
        attributes.Add(soulChain.attributeId);
        BuffTips buffTips = new BuffTips(attributes);
        m_lblName.text = "[909090]" + soulChain.name;
        m_lblDescription.text = "[7e94a5]" + buffTips.tips[0].uitext+"[ccbe96]+"+ buffTips.tips[0].uiValue;
    }

    private void setSoulImage(SoulItem item, string id)
    {
        if (id != string.Empty)
        {
            // The -1 count and false flag give an icon with no count, unlike the counts the
            // illustrated panel passes.
            item.update(id, -1, false);
            item.gameObject.SetActive(true);
        }
        else
        {
            item.gameObject.SetActive(false);
        }
    }

    private void onClickActive()
    {
        if (m_ActiveCoulChain != null)
        {
            m_ActiveCoulChain(soulChainID);
        }
    }

    private void onClickActiveless()
    {
        // Shown instead of sending a request when the chain's souls are not all owned.
        ClientCodeMessage.DefaultHint("slave_cant_active");
    }
}
