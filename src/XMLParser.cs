/*
 * Walks a parsed TinyXML tree depth-first and reports it to an XMLHandler: elementStart for a
 * node, then each of its children in order, then elementEnd for the same node. Input comes either
 * from a string or from a stream turned into characters by CsvReader.GetChars. The root node is
 * released after the walk.
 */
using UnityEngine;
using TinyXML;
using System.IO;
using Csv;

// xml工具库。
public abstract class XMLHandler
{
	// handler用
	public abstract void elementStart(string element, XMLAttributes attributes);
	public abstract void elementEnd(string element);

	~XMLHandler() { }

	public virtual void text(string text) { }
}

public class XMLParser
{
	public static System.Func<int, char> ReadStream(Stream stream, out int lenght)
	{
        int startp = (int)stream.Position;
        char[] chars = CsvReader.GetChars(stream, out lenght);
		// Each index is offset by the stream position read before the characters are fetched.
		return (i) => { return chars[startp + i]; };
	}

	// 直接读xml文件
	public static void parseXMLFile(XMLHandler handler, Stream stream)
	{
        int length;
        var func = ReadStream(stream, out length);
        XMLNode n = TinyXML.XMLParser.Parse(func, length);
        parserNode(n, handler);
        n.Release();
	}

	public static void parseXMLFile(XMLHandler handler, string s)
	{
		XMLNode n = TinyXML.XMLParser.Parse(i => { return s[i]; }, s.Length);
        parserNode(n, handler);
        n.Release();
	}


	//private
	private static void parserNode(XMLNode node, XMLHandler handler)
	{
        XMLAttributes attributes = new XMLAttributes(node.text, node.attributes);
		handler.elementStart(node.name, attributes);
		
		for (int i = 0; i < node.childList.Count; i++)
		{
			parserNode(node.childList[i], handler);
		}
		handler.elementEnd(node.name);
	}
}
