/// <summary>
/// Indices of the role attributes in ComAttribute that the code names; MAX is the number of attributes.
/// 0 hp, 1 attack, 2 armour, 3 magic attack, 4 magic resistance, 5 armour penetration, 6 spell penetration,
/// 7 critical rate, 8 tenacity, 9 critical damage, 10 normal-attack damage, 11 skill damage,
/// 12 damage reduction, 13 life steal, 14 cooldown reduction, 15 physical reflect, 16 magic reflect,
/// 17 mp, 18 move speed, 19 hp recovery, 20 mp recovery.
/// </summary>
public enum ATTRIBUTEINDEX
{
    HP = 0,
    MP = 17,
    MOVE_SPEED = 18,
    MAX = 21,
}
