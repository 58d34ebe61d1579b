/*
 * Numbers the guild requests and notifications sent in module ProtocalType.Union. The negative
 * members are all named as notifications, and the positive ones are request ids running from 1 to
 * 32. No member takes 12 or 16, so those numbers match nothing here.
 */
namespace NetCore
{
    /// <summary>
    /// Guild commands in module ProtocalType.Union, numbered as MODULE_GUILD (a donation is
    /// COMMAND_CONTRI_WITH_CONFIG, as the donation panel sends it).
    /// </summary>
    public enum SFSActionEnum
    {
        /// <summary>
        /// The notifications count down from -1 to -5, one for each kind of change.
        /// </summary>
        unionNotifyForInunionerChanged = -1,
        unionNotifyForAccuseStart = -2,
        unionNotifyForPKBoss = -3,
        unionNotifyForApplyCount = -4,
        unionPromoNoneNotify = -5,
        createUnion = 1,
        getUnionInfoForOpen = 2,
        applyToUnion = 3,
        unionSearch = 4,
        showUnionInfoRankList = 5,
        modifyUnionInfo = 6,
        quitUnion = 7,
        showUnionApplyList = 8,
        acceptApply = 9,
        quitUnionInfoForCreator = 10,
        refuseApply = 11,
        /// <summary>
        /// The numbering skips 12 just above and 16 after unionTranPosition.
        /// </summary>
        unionPositionUp = 13,
        UnionPositionFirePersion = 14,
        unionTranPosition = 15,
        showUnionLog = 17,
        unionRankList = 18,
        unionChangeStatus = 19,
        unionAccuse = 20,
        unionAccuseAgree = 21,
        unionContribute = 22,
        unionBuyGoods = 23,
        unionSetBoss = 24,
        unionEnterBarrier = 25,
        unionEndBarrier = 26,
        unionShowRewardForBossDead = 27,
        unionHasSomeoneCanUse_forCurUnion_inWar = 28,
        unionShowbossInfo = 29,
        showInUnionerList = 30,
        unionOpenAccusePanel = 31,
        unionMemberContributeInfo = 32,
    }
}
