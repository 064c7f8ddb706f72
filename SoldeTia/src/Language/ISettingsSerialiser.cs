/*
 * Internal contract to write settings into XML elements and read them back.
 */
using System;
using System.Xml;

namespace SoldeTia.Language
{
    internal interface ISettingsSerialiser
    {
        void SaveToXml(XmlDocument targetDocument, XmlElement targetElement);
        Boolean ExtractFromXml(XmlElement parentElement);
    }
}
