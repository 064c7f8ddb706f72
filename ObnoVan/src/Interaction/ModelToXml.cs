/*
 * Reads and writes objects as XML files with XmlSerializer. Loading returns null when the file is
 * absent, and saving does nothing for a null object or an empty path.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace ObnoVan.Interaction
{
    class ModelToXml
    {
        /// <summary>
        /// 从XML文件反序列化对象
        /// </summary>
        public static object DeserializeFromXml(string xmlFilePath, Type type)
        {
            object result = null;
            // Only a missing file yields null; unreadable or mismatched XML lets the serializer's
            // exception propagate.
            if (File.Exists(xmlFilePath))
            {
                using (StreamReader reader = new StreamReader(xmlFilePath))
                {
                    XmlSerializer serializer = new XmlSerializer(type);
                    result = serializer.Deserialize(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// 将对象序列化到XML文件
        /// </summary>
        public static void SerializeToXml(object srcObject, Type type, string xmlFilePath, string xmlRootName)
        {
            if (srcObject != null && !string.IsNullOrEmpty(xmlFilePath))
            {
                // A null type falls back to the object's runtime type. A non-empty root name
                // switches to the serializer from XmlHelper.GetRootSerializer built with that
                // name. An existing file is overwritten.
                type = type != null ? type : srcObject.GetType();
                using (StreamWriter writer = new StreamWriter(xmlFilePath))
                {
                    XmlSerializer serializer = string.IsNullOrEmpty(xmlRootName)
                        ? new XmlSerializer(type)
                        : SoldeTia.Interaction.XmlHelper.GetRootSerializer(type, xmlRootName);
                    serializer.Serialize(writer, srcObject);
                }
            }
        }
    }
}
