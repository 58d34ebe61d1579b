namespace NetCore
{
    /// <summary>
    /// Modules of the operating activities.
    /// </summary>
    public enum OperateIdx
    {
        // the events hub (Activity* requests)
        ACTIVE = 46,
        BIRTH_MILESTONE = 27,
        SHOP_GIFT = 28,
        // phone binding (ActivityBindMobil)
        PHONE = 38,
    }
}
