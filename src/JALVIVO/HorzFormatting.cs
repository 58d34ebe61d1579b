namespace JALVIVO
{
    /// <summary>
    /// Horizontal alignment of a line of nodes. Null on a node means "use the label's own".
    /// </summary>
    public enum HorzFormatting
    {
        LeftAligned,
        RightAligned,
        HorzCentred,
        Null,
    }
}
