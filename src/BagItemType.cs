/// <summary>
/// Item types of the bag beyond ItemTypeLoad's list (ItemPrototype.type).
/// </summary>
public enum BagItemType
{
    BagItemType_Skin = 30,
}
