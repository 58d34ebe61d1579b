namespace NetCore
{
    /// <summary>
    /// Modules of the operating activities.
    /// </summary>
    public enum OperateIdx
    {
        // the events hub (Activity* requests)
        ACTIVE = 46,
        // the activity module (SObject.Module.ActivityModule): the hub's 7 asks for its panel's data
        BIRTH_MILESTONE = 24,
        // the shop (StoreItemTempletNetMessage): the hub's 5 asks for the VIP gifts
        SHOP_GIFT = 44,
        // phone binding (ActivityBindMobil)
        PHONE = 38,
    }
}
