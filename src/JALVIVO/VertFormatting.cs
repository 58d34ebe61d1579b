namespace JALVIVO
{
    /// <summary>
    /// Vertical alignment of the whole text inside the label when it is shorter than the label.
    /// </summary>
    public enum VertFormatting
    {
        TopAligned,
        VertCentred,
        BottomAligned,
    }
}
