using System.IO;

/// <summary>
/// A reference to another file of the resource pack as it is written in a packed asset: its key
/// (the pack path) as a string.
/// </summary>
public class ResourceStream
{
    public string Key
    {
        get;
        private set;
    }

    public void Reader(BinaryReader reader)
    {
        Key = reader.ReadString();
    }
}
