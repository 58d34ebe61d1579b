/*
 * Draws an energy bar for a SwitchRole and refreshes its fill each frame from the role's energy
 * percent while the role is alive.
 */
using UnityEngine;

public class HUDEnergyBar : MonoBehaviour
{
    public UISprite sprEnergyBar;
    public UISprite sprBg;

    SwitchRole m_role;
    public void InitBar(SwitchRole role, float val)
    {
        m_role = role;
        sprEnergyBar.fillAmount = val;
    }

    void OnDestroy()
    {
        HUDRoot.nameDepth -= 2;
    }

    void Start()
    {
        // Takes two consecutive shared depths, with the background below the bar; OnDestroy gives
        // both back.
        sprBg.depth = HUDRoot.nameDepth;
        HUDRoot.nameDepth++;

        sprEnergyBar.depth = HUDRoot.nameDepth;
        HUDRoot.nameDepth++;
    }

    void Update()
    {
        if(m_role != null && m_role.afterCreateAndAlive)
        {
            sprEnergyBar.fillAmount = m_role.GetEnergyPercent();
        }
    }
}
