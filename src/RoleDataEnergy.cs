/*
 * Holds a role's energy in an anti-cheat ObscuredInt, starting at RoleEnergyAgent.DEFAULT_ENERGY.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class RoleDataEnergy
{
    private ObscuredInt value;

    public RoleDataEnergy()
    {
        value = RoleEnergyAgent.DEFAULT_ENERGY;
    }
    public void SetValue(int energy)
    {
        value = energy;
    }

    public int GetValue()
    {
        return value;
    }
}
