/// <summary>
/// Key strings for the rune shop texts, one per purchase message or failure reason.
/// </summary>
public class UIWarStudioConst
{
    /// <summary>
    /// 购买一个符文
    /// </summary>
    public const string kWARSTUDIO_RUNE_BUY_ADD_ONE = "warstudio_rune_buy_add_one";

    /// <summary>
    /// 符文不够的描述
    /// </summary>
    public const string kWARSTUDIO_RUNE_COUNT_NOT_ENOUGH = "warstudio_rune_count_not_enough";

    /// <summary>
    /// 打开消耗钻石书心
    /// </summary>
    public const string KWARSTUDIO_RUNE_CHANE_OP_GOLD_FORMAT = "warstudio_rune_change_op_gold_format";

    /// <summary>
    /// 购买符文达到上限
    /// </summary>
    public const string kWARSTUDIO_RUNE_BUY_NOT_ENOUGH = "warstudio_rune_buy_not_enough";

    /// <summary>
    /// 钻石不足
    /// </summary>
    public const string kWARSTUDIO_RUNE_GEM_NOT_ENOUGH = "warstudio_rune_gem_not_engouh";

    /// <summary>
    /// 购买符文描述
    /// </summary>
    public const string kWARSTUDIO_RUNE_BUY_COUNT_INFO_FORMAT = "warstudio_rune_buy_count_info_format";

    /// <summary>
    /// 金币不足
    /// </summary>
    public const string kWARSTUDIO_RUNE_GOLD_NOT_ENOUGH_FORMAT = "warstudio_rune_gold_not_enough_format";
}
