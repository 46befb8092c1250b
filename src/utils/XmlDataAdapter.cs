/*
 * Extension helpers over System.Xml nodes for reading attributes with defaults, filtering or
 * listing children, keying nodes by an attribute, printing and parsing. Attribute readers return
 * 0, an empty string or false when the attribute is missing. Child helpers look only at direct
 * children and match by exact node name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace utils
{
	public static class XmlDataAdapter
	{
		
		public static bool hasOwnProperty(this XmlNode node, string key){
			// Attributes is null on non-element nodes such as text, so this method and the attr
			// readers throw NullReferenceException on them.
			return node.Attributes[key] != null;
		}
		
		public static List<XmlNode> getChildrenOfType(this XmlNode node, string typeName){
			var res = new List<XmlNode> ();
			var nodes = node.ChildNodes;
			
			for (int i = 0; i < nodes.Count; i++) {
				var n = nodes [i];
				if (n.Name == typeName)
					res.Add (n);
			}
			
			return res;
		}
		
		public static List<XmlNode> getChildrenAsList(this XmlNode node){
			var res = new List<XmlNode> ();
			var nodes = node.ChildNodes;
			
			for (int i = 0; i < nodes.Count; i++) {
				var n = nodes [i];
				res.Add (n);
			}
			
			return res;
		}

		public static int countChildrenOfType(this XmlNode node, string typeName){
			var count = 0;
			var nodes = node.ChildNodes;
			
			for (int i = 0; i < nodes.Count; i++) {
				var n = nodes [i];
				if (n.Name == typeName)
					count += 1;
			}
			
			return count;
		}
		
		/**
		 * Вызывает передаваемую функцию для каждой внутренней xml-ки по имени или вообще для всех детей, если типа имя не указано
		 * */
		public static void foreachChild(this XmlNode node, Action<XmlNode> func, string typeName = null){
			var nodes = node.ChildNodes;
			if (string.IsNullOrEmpty(typeName))
			{
				for (int i = 0; i < nodes.Count; i++)
				{
					func(nodes[i]);
				}
			}
			else
			{
				for (int i = 0; i < nodes.Count; i++)
				{
					if (nodes[i].Name == typeName)
						func(nodes[i]);
				}
			}
		}
		
		/**
		 * Создает словарь, где ключ - значение атрибута определенного имени (keyAttribute)
		 * */
		public static Dictionary<string, XmlNode> asDictionary(this List<XmlNode> list, string keyAttribute)
		{
			// Dictionary.Add throws ArgumentException on a repeated key. Nodes missing the
			// attribute all get the key "", so two of them also collide.
			var res = new Dictionary<string, XmlNode>(list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				var node = list[i];
				res.Add(node.attrAsString(keyAttribute), node);
			}
			
			return res;
		}
		
		public static XmlNode findChild(this XmlNode node, Predicate<XmlNode> predicate){
			var nodes = node.ChildNodes;
			for (int i = 0; i < nodes.Count; i++) {
				var n = nodes [i];
				if (predicate (n)) {
					return n;
				}
			}
			return null;
		}
		
		public static int attrAsInt(this XmlNode node, string attrName, bool emptyResponceNotZero = false){
			var attr = node.Attributes[attrName];
			// Missing or unparsable values give 0, or -1 when emptyResponceNotZero is set; parsing
			// uses the current culture.
			if (attr == null)
				return emptyResponceNotZero ? -1 : 0;
			if (int.TryParse (attr.Value, out var res))
				return res;
			return emptyResponceNotZero ? -1 : 0;
		}
		
		public static float attrAsFloat(this XmlNode node, string attrName){
			var attr = node.Attributes[attrName];
			if (attr == null)
				return 0f;
			// Invariant culture makes "1.5" parse the same way whatever the device locale is.
			if (float.TryParse (attr.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var res))
				return res;
			return 0f;
		}
		
		public static double attrAsDouble(this XmlNode node, string attrName){
			var attr = node.Attributes[attrName];
			if (attr == null)
				return 0f;
			if (double.TryParse (attr.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double res))
				return res;
			return 0f;
		}
		
		public static string attrAsString(this XmlNode node, string attrName){
			var attr = node.Attributes[attrName];
			if (attr == null)
				return "";
			return attr.Value;
		}
		
		public static bool attrAsBool(this XmlNode node, string attrName){
			var attr = node.Attributes[attrName];
			if (attr == null)
				return false;
			var text = attr.Value;
			// bool.TryParse accepts true or false in any case; otherwise the text must be an
			// integer, so "2" is true, "0" is false and "yes" throws FormatException.
			if (bool.TryParse(text, out bool isTrue))
			{
				return isTrue;
			}
			return int.Parse(text) != 0;
		}

        public static string ToString(this XmlNode node, int indentation)
        {
            using (var sw = new StringWriter())
            {
                using (var xmlTextWriter = new XmlTextWriter(sw))
                {
                    xmlTextWriter.Formatting = Formatting.Indented;
                    xmlTextWriter.Indentation = indentation;

                    // WriteContentTo writes the node's children, not the node's own tag.
                    node.WriteContentTo(xmlTextWriter);
                }

                return sw.ToString();
            }
        }
        
        public static XmlNode nodeFromText(string text)
        {
            var xdoc = new XmlDocument();
            // A null resolver stops LoadXml from fetching external DTDs or entities; only the root
            // element is returned.
            xdoc.XmlResolver = null;
            xdoc.LoadXml(text);
            return xdoc.DocumentElement;
        }

		public static void AppendExternalChild(this XmlNode node, XmlNode nodeToAdd) {
			// AppendChild rejects a node from another document, so a deep copy is first imported
			// into this node's owner document.
			nodeToAdd = node.OwnerDocument.ImportNode(nodeToAdd, true);
			node.AppendChild(nodeToAdd);
		}
	}
}
