/// <summary>
/// The advice shown on the level-fail screen; the value is its id in FailMessageConfig's lists
/// (min: none).
/// </summary>
public enum enFailMessage
{
    min = 0,
    skill = 1,
    fuwen = 2,
    stage = 3,
    slave = 4,
    baoZang = 5,
    equipEquip = 6,
    upgradeEquip = 7,
    changeEquip = 8,
}
