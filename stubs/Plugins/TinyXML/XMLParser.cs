/*
 * Gathers the length characters through read, drops a leading byte-order mark, then walks the text
 * with an XmlReader; a stack of open elements files each element under its parent, and only the
 * first top-level element is returned, or null if there is none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

// Stand-in for the TinyXML C# port: parses a document read character by character into a tree of
// XMLNode and returns its root element (built on System.Xml).
namespace TinyXML
{
    public class XMLParser
    {
        public static XMLNode Parse(Func<int, char> read, int length)
        {
            StringBuilder sb = new StringBuilder(length);
            for (int i = 0; i < length; i++)
                sb.Append(read(i));
            if (sb.Length > 0 && sb[0] == '\uFEFF')
                sb.Remove(0, 1);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = true;
            settings.IgnoreWhitespace = true;
            settings.DtdProcessing = DtdProcessing.Ignore;

            XMLNode root = null;
            Stack<XMLNode> open = new Stack<XMLNode>();
            using (XmlReader reader = XmlReader.Create(new StringReader(sb.ToString()), settings))
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            XMLNode node = new XMLNode();
                            node.name = reader.Name;
                            bool empty = reader.IsEmptyElement;
                            while (reader.MoveToNextAttribute())
                                node.attributes[reader.Name] = reader.Value;
                            if (open.Count > 0)
                                open.Peek().childList.Add(node);
                            else if (root == null)
                                root = node;
                            if (!empty)
                                open.Push(node);
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                            if (open.Count > 0)
                                open.Peek().text += reader.Value;
                            break;
                        case XmlNodeType.EndElement:
                            open.Pop();
                            break;
                    }
                }
            }
            return root;
        }
    }
}
