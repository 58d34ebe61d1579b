/// <summary>
/// Module numbers of the mail commands (MODULE_MAIL).
/// </summary>
public enum ProtoIndexDefines
{
    PTA_MAIL = 36,
}
