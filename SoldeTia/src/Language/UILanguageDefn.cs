/*
 * Static fields hold the process-wide list of supported language codes and their display names;
 * each instance holds one language's UI text, reading direction and font sizes. Codes must be
 * registered with RegisterSupportedLanguage before LoadLanguageNames runs, because names are kept
 * only for registered codes. An instance starts with default values and is filled by
 * LoadLanguageData, after which IsLoaded is true. Lookups of an unknown code or key return an
 * empty string.
 */
using System.Collections.Generic;
using System.Xml;

namespace SoldeTia.Language
{
    public class UILanguageDefn
    {
        public const int DefaultMinFontSize = 12;
        public const int DefaultHeadingFontSize = 16;

        // 从语言代码到显示名称的字典
        private static Dictionary<string, string> _languageDisplayNames = new Dictionary<string, string>();

        // UI元素到当前语言所需文本的字典
        private Dictionary<string, string> _uiText;

        // 该语言是否为RTL（例如，希伯来语等）
        private bool _isRightToLeft;

        // 该语言的最小字体大小
        private int _minFontSize;

        // 该语言标题字体的大小
        private int _headingFontSize;

        // 当前是否已加载该语言
        private bool _isLoaded;

        // 我们支持的语言集
        private static List<string> _supportedLanguageCodes = new List<string>();

        static UILanguageDefn()
        {
        }

        internal UILanguageDefn()
        {
            _uiText = new Dictionary<string, string>();
            _isRightToLeft = false;
            _minFontSize = DefaultMinFontSize;
            _headingFontSize = DefaultHeadingFontSize;
            _isLoaded = false;
        }

        /// <summary>
        /// 获取我们支持的所有语言代码的列表
        /// </summary>
        public static List<string> AllSupportedLanguageCodes
        {
            get { return _supportedLanguageCodes; }
        }

        /// <summary>
        /// 获取该语言的最小字体大小
        /// </summary>
        public int MinFontSize
        {
            get { return _minFontSize; }
        }

        /// <summary>
        /// 获取该语言的标题字体大小
        /// </summary>
        public int HeadingFontSize
        {
            get { return _headingFontSize; }
        }

        /// <summary>
        /// 获取此语言当前是否已加载
        /// </summary>
        internal bool IsLoaded
        {
            get { return _isLoaded; }
        }

        /// <summary>
        /// 获取该语言的阅读顺序
        /// </summary>
        public bool IsRightToLeft
        {
            get { return _isRightToLeft; }
        }

        /// <summary>
        /// 返回指定语言代码的显示名称
        /// </summary>
        public static string GetLanguageName(string queriedLanguageCode)
        {
            // ContainsKey throws ArgumentNullException on a null code.
            if (_languageDisplayNames.ContainsKey(queriedLanguageCode))
            {
                return _languageDisplayNames[queriedLanguageCode];
            }
            return "";
        }

        /// <summary>
        /// 为此语言返回给定UI元素的文本
        /// </summary>
        public string GetTextValue(string key)
        {
            if (_uiText.ContainsKey(key))
            {
                return _uiText[key];
            }
            return "";
        }

        /// <summary>
        /// 在应用程序启动时调用以注册支持的语言
        /// </summary>
        internal static void RegisterSupportedLanguage(string languageCode)
        {
            // A code registered twice makes LoadLanguageNames throw when it adds the second
            // display name.
            _supportedLanguageCodes.Add(languageCode);
        }

        /// <summary>
        /// （仅一次）加载适当的语言显示名称标题
        /// </summary>
        internal static void LoadLanguageNames(XmlElement titles)
        {
            // Names are gathered into a local dictionary first, so a duplicate code in the XML
            // throws before the current names are cleared.
            Dictionary<string, string> allSupported = new Dictionary<string, string>();

            foreach (XmlNode node in titles.ChildNodes)
            {
                XmlAttribute attribCode = node.Attributes["code"];

                //跳过没有有效code属性的节点
                if ((attribCode != null) && (!string.IsNullOrEmpty(attribCode.Value)))
                {
                    allSupported.Add(attribCode.Value, node.InnerText);
                }
            }

            // Only registered codes are kept. A registered code with no title gets no display
            // name, and GetLanguageName returns an empty string for it.
            _languageDisplayNames.Clear();
            foreach (string code in _supportedLanguageCodes)
            {
                if (allSupported.ContainsKey(code))
                {
                    _languageDisplayNames.Add(code, allSupported[code]);
                }
            }
        }

        /// <summary>
        /// 用xmlelement加载UI元素的文本值
        /// </summary>
        internal void LoadLanguageData(XmlElement languageData)
        {
            // A path starting with // searches the whole document that languageData belongs to,
            // not only its own subtree.
            XmlNodeList elements = languageData.SelectNodes("//UIText/Entry");

            // Cleared before filling, so a duplicate key makes Add throw part way and leaves only
            // the entries read so far.
            _uiText.Clear();

            foreach (XmlNode node in elements)
            {
                XmlAttribute attribKey = node.Attributes["key"];

                if ((attribKey != null) && (!string.IsNullOrEmpty(attribKey.Value)))
                {
                    _uiText.Add(attribKey.Value, node.InnerText);
                }
            }

            XmlNode isRtl = languageData.SelectSingleNode("//IsRtl");
            // Any text other than "0" turns RTL on; nothing here turns it back off.
            if ((isRtl != null) && (isRtl.InnerText != "0"))
            {
                _isRightToLeft = true;
            }

            XmlNode minfontsize = languageData.SelectSingleNode("//MinFontSize");
            // TryParse writes 0 on failure, so the default is restored: a value of "abc" ends as
            // 12. A missing element keeps the current size.
            if ((minfontsize != null) && (int.TryParse(minfontsize.InnerText, out _minFontSize) == false))
            {
                _minFontSize = DefaultMinFontSize;
            }

            XmlNode headingFontSize = languageData.SelectSingleNode("//HeadingFontSize");
            // Same rule for the heading size, falling back to 16.
            if ((headingFontSize != null) && (int.TryParse(headingFontSize.InnerText, out _headingFontSize) == false))
            {
                _headingFontSize = DefaultHeadingFontSize;
            }

            _isLoaded = true;
        }
    }
}
