/*
 * Holds one code-to-message pair and loads a whole CSV file of such pairs into a dictionary the
 * caller supplies. Column 0 is the code and column 1 the message. Get is a plain lookup that
 * yields null on a miss.
 */
using System.Collections.Generic;

public class CodeMessage
{
    public string code;
    public string message;

    public string Text
    {
        get {
            // Runs the raw message through ParserSymbol on every read; the result is not cached.
            return ParserSymbol.Instance.To(message);
        }
    }

    public static void Init(Dictionary<string, CodeMessage> CodeMessageList, string file)
    {
        // Clearing first means a second Init replaces the table rather than merging into it.
        CodeMessageList.Clear();
        Csv.CsvReader mCsvReader = new Csv.CsvReader();
        mCsvReader.LoadURL( file, ',', false, true );
        for ( int line = 0; line < mCsvReader.getYCount(); line++ )
        {
            string code = mCsvReader.getStr( line ,0 );
            if ( string.IsNullOrEmpty( code )  )
                continue;
            // Rows whose code cell is only a tab, or a tab and a space, are treated as blank.
            if (code == "\t " || code == "\t")
                continue;
            // On a duplicate code the first row wins, and later rows are logged and skipped.
            if ( CodeMessageList.ContainsKey(code) )
            {
                Debuger.LogError("systemmessage.csv id重复!" + code );
                continue;
            }
            CodeMessage messageData = new CodeMessage();
            messageData.code = code;
            messageData.message = mCsvReader.getStr( line ,1 );
            CodeMessageList.Add( messageData.code, messageData );
        }
    }

    public static CodeMessage Get( string id , Dictionary<string, CodeMessage> CodeMessageList)
    {
        CodeMessage node = null;
        if (CodeMessageList.TryGetValue(id, out node))
            return node;
        return null;
    }
}
