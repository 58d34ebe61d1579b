using System.Collections.Generic;

// Stand-in for the TinyXML C# port: one element of a parsed document: its name, its attributes,
// the text directly inside it and its child elements in document order.
namespace TinyXML
{
    public class XMLNode
    {
        public string name = string.Empty;
        public string text = string.Empty;
        public Dictionary<string, string> attributes = new Dictionary<string, string>();
        public List<XMLNode> childList = new List<XMLNode>();

        /// <summary>
        /// Drops the tree below this node once the caller has walked it.
        /// </summary>
        public void Release()
        {
            for (int i = 0; i < childList.Count; i++)
                childList[i].Release();
            childList.Clear();
            attributes.Clear();
        }
    }
}
