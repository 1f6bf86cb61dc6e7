// Stand-in for the XMLParser/XMLNode/XMLNodeList helper: XML text to Hashtable nodes ("@attr", "_text", "_name", child lists by tag) walked by "a>0>b" paths.
using System.Collections;
using System.Text;
using System.Xml;

public class XMLNode : Hashtable
{
    // Walks a path like "items>0>item>2>@id": a name looks up a key, a number indexes a list.
    object Walk(string path)
    {
        object cur = this;
        foreach (string part in path.Split('>'))
        {
            if (cur is XMLNodeList list)
            {
                cur = int.TryParse(part, out int i) && i >= 0 && i < list.Count ? list[i] : null;
            }
            else if (cur is XMLNode node)
            {
                cur = node[part];
            }
            else
            {
                return null;
            }
        }
        return cur;
    }

    public XMLNodeList GetNodeList(string path)
    {
        return Walk(path) as XMLNodeList;
    }

    public XMLNode GetNode(string path)
    {
        return Walk(path) as XMLNode;
    }

    public string GetValue(string path)
    {
        return Walk(path)?.ToString();
    }
}

public class XMLNodeList : ArrayList
{
}

public class XMLParser
{
    // The returned root node holds the document element in a list under its tag name.
    public XMLNode Parse(string content)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(content.TrimStart('\uFEFF'));
        XMLNode root = new XMLNode();
        root["_text"] = "";
        Add(root, doc.DocumentElement);
        return root;
    }

    static void Add(XMLNode parent, XmlElement element)
    {
        XMLNode node = new XMLNode();
        node["_name"] = element.Name;
        foreach (XmlAttribute a in element.Attributes)
        {
            node["@" + a.Name] = a.Value;
        }
        StringBuilder text = new StringBuilder();
        foreach (XmlNode child in element.ChildNodes)
        {
            if (child is XmlElement e)
            {
                Add(node, e);
            }
            else if (child is XmlText || child is XmlCDataSection)
            {
                text.Append(child.Value);
            }
        }
        node["_text"] = text.ToString();
        if (!(parent[element.Name] is XMLNodeList list))
        {
            list = new XMLNodeList();
            parent[element.Name] = list;
        }
        list.Add(node);
    }
}
