/*
 * Owns the restorable language settings and the list of language codes, and moves the saved
 * settings to and from an XML file. Edits go into CurrentSettings, and ApplyLanguageSettings
 * copies them into SavedSettings. Only SavedSettings is read from or written to the file, so
 * unapplied edits are not saved. A restored value reaches the current copy only after
 * RevertLanguageSettings.
 */
using System;
using System.Collections.Generic;
using System.Resources;

using System.Xml;

namespace SoldeTia.Language
{
    class LanguageModel
    {
        // 我们的全局状态
        private MainModel _globalState = null;

        // 语言设置
        private RestorableSettings<LanguageSettings> _langSettings = null;

        // 可用的语言代码列表
        private List<string> _languageCodes = null;


        public LanguageModel(MainModel globalState)
        {
            _globalState = globalState;

            _langSettings = new RestorableSettings<LanguageSettings>();

            // 准备可用的语言代码列表
            _languageCodes = UILanguageDefn.AllSupportedLanguageCodes;
        }

        /// <summary>
        /// 获取语言设置状态
        /// </summary>
        public RestorableSettings<LanguageSettings> LanguageSettings
        {
            get { return _langSettings; }
        }

        /// <summary>
        /// 获取可用语言代码列表
        /// </summary>
        public List<string> AvailableLanguageCodes
        {
            get { return _languageCodes; }
        }


        /// <summary>
        /// 将语言设置应用于我们的全局状态
        /// </summary>
        /// <returns>如果设置发生了变化则为true</returns>
        public bool ApplyLanguageSettings()
        {
            return _langSettings.ApplyChanges();
        }

        /// <summary>
        /// 放弃尚未应用的语言设置更改
        /// </summary>
        /// <returns>如果设置发生了变化则为true</returns>
        public bool RevertLanguageSettings()
        {
            return _langSettings.RevertChanges();
        }

        /// <summary>
        /// 从指定文件中恢复我们的状态
        /// </summary>
        /// <returns>如果成功，则返回true。</returns>
        public bool RestoreStateFromFile(string filename)
        {
            bool wasAllRestoredOk = true;

            XmlDocument data = new XmlDocument();
            // With no resolver, Load does not fetch external resources, such as DTDs, that the
            // file refers to.
            data.XmlResolver = null;
            try
            {
                data.Load(filename);
            }
            catch (Exception)
            {
                return false;
            }
            // A file that loads but lacks a supported UILanguage value returns false and keeps the
            // saved code.
            wasAllRestoredOk = wasAllRestoredOk &
                                _langSettings.SavedSettings.ExtractFromXml(data.DocumentElement);


            return wasAllRestoredOk;
        }

        /// <summary>
        /// 将当前状态保存到文件中
        /// </summary>
        /// <returns>如果成功，则返回true</returns>
        public bool SaveStateToFile(string filename)
        {
            XmlDocument data = new XmlDocument();
            // The LanguageSettings/UILanguage child written below must match the path that
            // ExtractFromXml reads relative to this root element.
            XmlElement target = data.CreateElement("UserSettings");

            data.AppendChild(target);

            _langSettings.SavedSettings.SaveToXml(data, target);

            try
            {
                data.Save(filename);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

    }
}
