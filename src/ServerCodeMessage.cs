/*
 * Static lookup of server code messages loaded from a CSV file; Init must run before Get, which
 * reads the shared dictionary.
 */
using System.Collections.Generic;
public class ServerCodeMessage
{
    public ServerCodeMessage()
    {

    }
    private static Dictionary<string, CodeMessage> CodeMessageList = new Dictionary<string, CodeMessage>();
    public static void Init()
    {
        CodeMessage.Init(CodeMessageList, "Data/Config/systemmessage.csv");
    }

    public static CodeMessage Get(string id)
    {
        return CodeMessage.Get(id, CodeMessageList);
    }
}
