/// <summary>
/// Ring match commands, numbered as MODULE_RING_NEW.
/// </summary>
public enum MSG_RING_NEW
{
    ID_queryMyRingData = 1,
    ID_buyPkTime = 2,
    ID_giveUpRing = 3,
    ID_challenge = 6,
    ID_battleRingResult = 7,
    ID_queryRingInfoById = 8,
    ID_queryHistory = 9,
    ID_getRingListByPage = 10,
    ID_getRingListByQuick = 11,
}
