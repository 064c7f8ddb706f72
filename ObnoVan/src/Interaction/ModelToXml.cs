using System;
using System.Collections.Generic;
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

        private static readonly Dictionary<Tuple<Type, string>, XmlSerializer> rootedSerializers = new Dictionary<Tuple<Type, string>, XmlSerializer>();

        private static XmlSerializer GetRootedSerializer(Type type, string xmlRootName)
        {
            Tuple<Type, string> key = Tuple.Create(type, xmlRootName);
            lock (rootedSerializers)
            {
                XmlSerializer serializer;
                if (!rootedSerializers.TryGetValue(key, out serializer))
                {
                    serializer = new XmlSerializer(type, new XmlRootAttribute(xmlRootName));
                    rootedSerializers[key] = serializer;
                }
                return serializer;
            }
        }

        /// <summary>
        /// 将对象序列化到XML文件
        /// </summary>
        public static void SerializeToXml(object srcObject, Type type, string xmlFilePath, string xmlRootName)
        {
            if (srcObject != null && !string.IsNullOrEmpty(xmlFilePath))
            {
                type = type != null ? type : srcObject.GetType();
                using (StreamWriter writer = new StreamWriter(xmlFilePath))
                {
                    XmlSerializer serializer = string.IsNullOrEmpty(xmlRootName)
                        ? new XmlSerializer(type)
                        : GetRootedSerializer(type, xmlRootName);
                    serializer.Serialize(writer, srcObject);
                }
            }
        }
    }
}
