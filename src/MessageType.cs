/// <summary>
/// Adventure (qiyu) commands, numbered as MODULE_QIYU; the module is MessageModule.
/// </summary>
public enum MessageType
{
    CONTROL = 1,
    GET = 2,
    POST = 3,
    DELETE = 4,
}
