/*
 * Holds the UI language code as an ISettingsInfo that can be compared and copied, and writes it to
 * or reads it from XML under LanguageSettings/UILanguage. A read accepts only codes registered in
 * UILanguageDefn, so registration must happen before settings are restored.
 */
using System;
using System.Xml;

using SoldeTia.Flags;

namespace SoldeTia.Language
{
    public class LanguageSettings : ISettingsInfo, ISettingsSerialiser
    {
        private string _uiLanguageCode;

        /// <summary>
        /// Always starts as "ch", whether or not that code has been registered.
        /// </summary>
        public LanguageSettings()
        {
            // Default language code
            _uiLanguageCode = "ch";

            // Make sure this is a valid option
            if (!UILanguageDefn.AllSupportedLanguageCodes.Contains(_uiLanguageCode))
            {
                _uiLanguageCode = "ch";
            }
        }

        /// <summary>
        /// 获取/设置UI正在使用的语言
        /// </summary>
        public string UILanguageCode
        {
            get { return _uiLanguageCode; }
            set { _uiLanguageCode = value; }
        }

        /// <summary>
        /// 来自ISettingsInfo：用对象中的值替换我们的值
        /// </summary>
        public bool SetValues(ISettingsInfo other)
        {
            LanguageSettings newVals = other as LanguageSettings;

            // The change flag is taken before the copy, so it compares the old value against the
            // new one.
            bool hasChanged = !IsEqualTo(other);

            if (newVals != null)
            {
                _uiLanguageCode = newVals._uiLanguageCode;
            }

            return hasChanged;
        }

        /// <summary>
        /// 来自ISettingsInfo：确定该对象是否与other相同
        /// </summary>
        public bool IsEqualTo(ISettingsInfo other)
        {
            // Only another LanguageSettings with the same code is equal; null or any other type
            // compares unequal.
            LanguageSettings oth = other as LanguageSettings;

            if (oth != null)
            {
                if (_uiLanguageCode != oth._uiLanguageCode)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// 来自ISettingsSerialiser：在给定XmlElement的情况下，将该对象的属性添加为子项
        /// </summary>
        public void SaveToXml(System.Xml.XmlDocument targetDocument, System.Xml.XmlElement targetElement)
        {
            XmlElement subsection = XmlUtility.AppendElement(targetElement, targetDocument, "LanguageSettings");

            XmlUtility.AppendElement(subsection, targetDocument, "UILanguage", _uiLanguageCode.ToString());
        }

        /// <summary>
        /// 来自ISettingsSerialiser：给定一个XmlElement，恢复属性
        /// </summary>
        public bool ExtractFromXml(System.Xml.XmlElement parentElement)
        {
            // The path is relative to parentElement, which must be the element SaveToXml wrote
            // into. A code not in the supported list is rejected and the current code is kept.
            string tempLanguageCode = XmlUtility.GetTextValue(parentElement, "LanguageSettings/UILanguage");

            if (UILanguageDefn.AllSupportedLanguageCodes.Contains(tempLanguageCode))
            {
                _uiLanguageCode = tempLanguageCode;
                return true;
            }
            return false;
        }
    }
}
