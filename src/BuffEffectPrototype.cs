/*
 * Holds one effect table row read as three string columns: id, effect type, and a parameter string
 * that each BuffEffect parses itself.
 */
using Csv;

public class BuffEffectPrototype
{
    public string effectID;
    public string effectType;
    public string effectPara;

    public BuffEffectPrototype(CsvReader reader, int i)
    {
        int n = 0;
        this.effectID = reader.getStr(i, n++);
        this.effectType = reader.getStr(i, n++);
        this.effectPara = reader.getStr(i, n++);
    }
}
