/*
 * Loads the UI language data from XML resources embedded in the executing assembly. At
 * construction it registers every supported code, reads the table of language names, creates the
 * restorable language settings, and then loads the definition for the saved language code. The
 * loaded definition is exposed as CurrentLanguage.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using SoldeTia.Language;

namespace SoldeTia
{
    public class MainModel : ModelBase
    {
        #region MainModel

        private RestorableSettings<LanguageSettings> _langSettings;
        private UILanguageDefn _languageMapping;

        public RestorableSettings<LanguageSettings> LanguageSettings 
        {get { return _langSettings; }}

        public UILanguageDefn CurrentLanguage
        {get { return _languageMapping; }}

        #endregion MainModel

        #region Constructors

        /// <summary>
        /// UpdateLanguageData reads LanguageSettings, so _langSettings must be assigned before that
        /// call; otherwise the getter returns null and the call throws.
        /// </summary>
        public MainModel()
        {
            RegisterLanguages();
            LoadLanguageList();
            _langSettings = new RestorableSettings<LanguageSettings>();
            UpdateLanguageData();
        }

        #endregion Constructors

        #region Language settings

        private void RegisterLanguages()
        {
            foreach (String code in Constants.SupportedLanguageCodes)
            {
                UILanguageDefn.RegisterSupportedLanguage(code);
            }
        }

        private void LoadLanguageList()
        {
            String path = Constants.LanguageNamesPath;
            XmlDocument layoutDoc = new XmlDocument();
            // GetManifestResourceStream returns null when no resource has that name, and loading
            // the document then fails with an exception.
            using (Stream layoutStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(path))
            {
                layoutDoc.Load(layoutStream);
            }
            UILanguageDefn.LoadLanguageNames(layoutDoc.DocumentElement);
        }

        public bool UpdateLanguageData()
        {
            String languageCode = LanguageSettings.SavedSettings.UILanguageCode;
            // With no saved code the method returns false and leaves _languageMapping as it was,
            // which right after construction is null.
            if (String.IsNullOrEmpty(languageCode))
            {
                return false;
            }

            String path = String.Format(Constants.LanguageDefnPathTemplate, languageCode.ToUpper());
            XmlDocument layoutDoc = new XmlDocument();
            using (Stream layoutStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(path))
            {
                layoutDoc.Load(layoutStream);
            }

            // A new definition object replaces the old one only after the XML has loaded, so a
            // failed load keeps the previous CurrentLanguage.
            _languageMapping = new UILanguageDefn();
            _languageMapping.LoadLanguageData(layoutDoc.DocumentElement);
            return true;
        }

        #endregion Language settings
    }
}
