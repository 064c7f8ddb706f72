/*
 * Two small helpers for System.Xml: one creates a child element, sets optional text and attaches
 * it; the other reads the text at a relative XPath, with null when nothing matches.
 */
using System.Xml;

namespace SoldeTia.Flags
{
    /// <summary>
    /// XML读写辅助
    /// </summary>
    public static class XmlUtility
    {
        /// <summary>
        /// 在parent下添加名为name的子节点（可带文本），返回该节点
        /// </summary>
        public static XmlElement AppendElement(XmlElement parent, XmlDocument doc, string name, string text = null)
        {
            // The element must come from the same XmlDocument that owns parent, or AppendChild
            // throws.
            XmlElement element = doc.CreateElement(name);
            // A null text adds no text node; an empty string sets InnerText to empty.
            if (text != null)
            {
                element.InnerText = text;
            }
            parent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// 取xpath所指节点的文本，找不到时返回null
        /// </summary>
        public static string GetTextValue(XmlElement parent, string xpath)
        {
            // Only the first match counts, and InnerText joins the text of all descendants.
            XmlNode node = parent.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }
    }
}
