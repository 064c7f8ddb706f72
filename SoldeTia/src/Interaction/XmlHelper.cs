/*
 * Static helpers that read an object from an XML file and write one to it with XmlSerializer, plus
 * a cache of serializers built with a custom root name. DeserializeFromXml returns null when the
 * file is missing and lets parse or read errors escape to the caller. SerializeToXml does nothing
 * for a null object or an empty path and otherwise overwrites the file. A root element other than
 * the type's own comes from GetRootSerializer, which keeps one serializer per type and root name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SoldeTia.Interaction
{
    public class XmlHelper
    {
        /// <summary>
        /// 从XML文件反序列化对象
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object DeserializeFromXml(string xmlFilePath, Type type)
        {
            object result = null;
            // A missing file falls through to return null; every other failure propagates as an
            // exception.
            if (File.Exists(xmlFilePath))
            {
                using (StreamReader reader = new StreamReader(xmlFilePath))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTDs are skipped and no resolver is set, so DTD and external entity
                    // references in the file are neither fetched nor expanded.
                    settings.DtdProcessing = DtdProcessing.Ignore;
                    settings.XmlResolver = null;
                    using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                    {
                        // The single-Type XmlSerializer constructor is cached by the framework, so
                        // building one per call does not regenerate the serializer each time.
                        XmlSerializer serializer = new XmlSerializer(type);
                        result = serializer.Deserialize(xmlReader);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 将对象序列化到XML文件
        /// </summary>
        /// <param name="srcObject"></param>
        /// <param name="type"></param>
        /// <param name="xmlFilePath"></param>
        /// <param name="xmlRootName"></param>
        public static void SerializeToXml(object srcObject, Type type, string xmlFilePath, string xmlRootName)
        {
            // A null object or null or empty path returns without writing, and the caller gets no
            // sign of it.
            if (srcObject != null && !string.IsNullOrEmpty(xmlFilePath))
            {
                // A null type falls back to the object's runtime type.
                type = type != null ? type : srcObject.GetType();
                // FileMode.Create truncates an existing file or creates a new one, so the previous
                // contents are replaced.
                using (FileStream stream = new FileStream(xmlFilePath, FileMode.Create, FileAccess.Write))
                {
                    // An empty root name uses the type's own root, which honors [XmlRoot] on the
                    // class; any other name goes through the cache.
                    XmlSerializer serializer = string.IsNullOrEmpty(xmlRootName)
                        ? new XmlSerializer(type)
                        : GetRootSerializer(type, xmlRootName);
                    serializer.Serialize(stream, srcObject);
                }
            }
        }

        /// <summary>
        /// Serializers built with an XmlRootAttribute are not cached by the framework and generate
        /// a new serializer assembly on every construction, so they are kept here per type and
        /// root-name pair.
        /// </summary>
        private static readonly Dictionary<Tuple<Type, string>, XmlSerializer> rootSerializers = new Dictionary<Tuple<Type, string>, XmlSerializer>();

        public static XmlSerializer GetRootSerializer(Type type, string xmlRootName)
        {
            Tuple<Type, string> key = Tuple.Create(type, xmlRootName);
            // Lookup and insert both happen under one lock on the private dictionary, so
            // concurrent callers get one instance per key; construction also runs inside the lock,
            // so callers for other keys wait while it runs.
            lock (rootSerializers)
            {
                XmlSerializer serializer;
                if (!rootSerializers.TryGetValue(key, out serializer))
                {
                    serializer = new XmlSerializer(type, new XmlRootAttribute(xmlRootName));
                    rootSerializers[key] = serializer;
                }
                return serializer;
            }
        }
    }
}
