/*
 * Holds one row of the shop table: shop code and type, a note, a count, the item id list, the
 * exchange times, and up to two refresh costs.
 */
using UnityEngine;
using Csv;

/// <summary>
/// 以兑换商店的Id和类型为基准配置唯一
/// </summary>
public class UIShopConfig {
	#region 成员变量
	public ShopCode shopCode;
	public int type;//类型 配置1和茶会0 客栈0
	public string beizhu;
	public int num;
	public string[] itemIds;//物品Id
	public string ExchangeTimes;//次数
	/// <summary>
	/// 刷新消耗类型(是否存在有消耗和免费的)
	/// </summary>
	public struct ConsumeData
	{
		public enum State
		{
			None = 0,
			Active = 1,
		}
		public string itemId;
		public int itemNum;
		public State state;

        /// <summary>
        /// Init with arguments marks the cost Active. The parameterless Init marks it None, which
        /// tells a configured cost apart from an absent one.
        /// </summary>
        public void Init(string itemId, int itemNum)
        {
            this.itemId = itemId;
            this.itemNum = itemNum;
            state = State.Active;
        }

        public void Init()
        {
            this.state = State.None;
        }
	}

    public ShopType shopType; //商店类型,用于区别兑换商店和神秘商店,对应ShopConvert表shopType
    /// <summary>
    /// These are struct fields, so Init called on them changes the stored values in place.
    /// </summary>
    public ConsumeData refreshFirstConsumeData;  //刷新的优先消耗数据
    public ConsumeData refreshSecondConsumeData; //刷新的第二优先消耗数据

    /// <summary>
    /// 商店类型，对应ShopConvert表shopType列
    /// </summary>
    public enum ShopType
    {
        None = 0,
        /// <summary>
        /// 兑换商店
        /// </summary>
        DuiHuan = 1,
        /// <summary>
        /// 神秘商店
        /// </summary>
        ShenMi = 2,
    }
    #endregion
}
