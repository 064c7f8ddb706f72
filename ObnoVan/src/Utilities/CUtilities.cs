/*
 * Helpers shared across the application. They hand out a single lazily created UDP server and
 * convert objects to and from XML and JSON files. The helpers differ in how they fail. LoadFromXml
 * hides every error and returns null. SaveToXml and SaveToJson log the error and return false.
 * LoadFromJson handles only IOException and lets other exceptions reach the caller.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using ObnoVan.Interaction;

namespace ObnoVan.Utilities
{
    public static class CUtilities
    {
        /// <summary>
        /// Filled by the first GetInstanceUdpServer call and shared by every later one.
        /// </summary>
        private static InteractionUdpSever udpServer = null;
        /// <summary>
        /// 获取UDPServer唯一的实例
        /// </summary>
        /// <returns></returns>
        public static InteractionUdpSever GetInstanceUdpServer()
        {
            // There is no lock, so two threads calling this at the same moment could each create a
            // server.
            if (null == udpServer)
            {
                udpServer = new InteractionUdpSever();
            }

            return udpServer;
        }

        /// <summary>
        /// 从xml中反序列化出对应的类型
        /// </summary>
        /// <param name="path"></param>
        /// <param name="type">对应的类型\r\n/// e.g: CUtilities.LoadFromXml( path,typeof( CConfigClass  ) ); </param>
        /// <returns></returns>
        public static object LoadFromXml(string path, Type type)
        {
            object obj = null;
            FileStream fs = null;
            try
            {
                // Any failure here, including a missing file or XML that does not match the type,
                // ends up in the empty catch, so the caller gets null.
                fs = new FileStream(path, FileMode.Open);
                XmlSerializer xmlSerializer = new XmlSerializer(type);
                obj = xmlSerializer.Deserialize(fs);
            }
            catch (Exception)
            {
            }
            finally
            {
                // The stream is closed even when deserialization throws.
                if (null != fs)
                {
                    fs.Close();
                }
            }

            return obj;
        }

        /// <summary>
        /// 序列化出一个保存路径
        /// </summary>
        /// <param name="path"></param>
        /// <param name="obj">需要序列化的对象</param>
        /// <returns>成功时返回true</returns>
        public static bool SaveToXml(string path, object obj)
        {
            bool brt = false;

            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(path);
                // The serializer is built from the object's runtime type, so a null obj throws
                // here and the method returns false.
                XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
                xmlSerializer.Serialize(sw, obj);
                // Set only after Serialize returns, so a partial write still reports false.
                brt = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("SaveToXml-->" + ex.Message + "\r\n" + ex.StackTrace.ToString());
            }
            finally
            {
                if (null != sw)
                {
                    sw.Close();
                }
            }
            return brt;
        }

        /// <summary>
        /// 保存到json
        /// </summary>
        /// <param name="path"></param>
        /// <param name="obj"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool SaveToJson(string path, object obj, Type type)
        {
            try
            {

                // The type passed in, not obj's runtime type, defines the JSON shape.
                DataContractJsonSerializer dcjs = new DataContractJsonSerializer(type);
                MemoryStream ms = new MemoryStream();
                dcjs.WriteObject(ms, obj);
                ms.Position = 0;
                // The JSON is first turned into a string and then written as UTF-8 bytes.
                // FileMode.Create replaces any existing file.
                string strJson = new StreamReader(ms, Encoding.UTF8).ReadToEnd();
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    byte[] data = Encoding.UTF8.GetBytes(strJson);
                    fs.Write(data, 0, data.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("SaveToJson-->Exception:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 加载Json配置文件
        /// </summary>
        /// <returns></returns>
        public static object LoadFromJson(string path, Type type)
        {
            try
            {
                FileStream fs = new FileStream(path, FileMode.Open);
                fs.Seek(0, SeekOrigin.Begin);
                byte[] buff = new byte[fs.Length];
                // The whole file is read in one call; the length cast to int limits it to
                // int.MaxValue bytes.
                fs.Read(buff, 0, (int)fs.Length);
                string text = Encoding.UTF8.GetString(buff);
                fs.Close();
                // The text is re-encoded as UTF-16 bytes, and the serializer reads it in that
                // encoding.
                using (MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(text)))
                {
                    DataContractJsonSerializer ser = new DataContractJsonSerializer(type);
                    return ser.ReadObject(ms);
                }
            }
            catch (IOException)
            {
                System.Console.WriteLine("LoadFromJson-->Exception!");
                return null;
            }
        }
    }
}
