/*
 * Gathers shared constants: the language codes the UI supports, embedded-resource names and XPath
 * expressions used to read language XML, node names for the saved user settings, and a few numeric
 * and display values. MainModel registers each entry of SupportedLanguageCodes and builds resource
 * names from the templates here.
 */
using System;

namespace SoldeTia
{
    public class Constants
    {
        /// <summary>
        /// Each code is registered at startup and, upper-cased, fills the {0} of
        /// LanguageDefnPathTemplate. The array is public and static but not readonly, so its
        /// contents can be changed at runtime.
        /// </summary>
        public static string[] SupportedLanguageCodes = new[]
                                          {
                                              "en",
                                              "ch",
                                              "zh",
                                              "ar",
                                              "de",
                                              "el",
                                              "es",
                                              "fr",
                                              "ko",
                                              "hi",
                                              "it",
                                              "he",
                                              "jp",
                                              "ru",
                                              "sv",
                                          };

        public const int m_nMaxAreaSize = 4096;

        /// <summary>
        /// Static and not const, so unlike the neighbouring limit this value can be reassigned at
        /// runtime.
        /// </summary>
        public static int m_nPortNumPerDistributor = 8;

        public const String DefaultLanguageCode = "ch";

        public const String LanguageNamesPath = "SoldeTia.LanguageData.LanguageNames.xml";
        /// <summary>
        /// For code "de", MainModel formats this as "SoldeTia.LanguageData.LangDE.xml", so each
        /// code that is loaded needs an embedded resource named with its upper-cased code.
        /// </summary>
        public const String LanguageDefnPathTemplate = "SoldeTia.LanguageData.Lang{0}.xml";
        public const String LanguageCodeAttr = "code";
        /// <summary>
        /// The leading "//" makes these XPaths match nodes at any depth in the loaded document.
        /// </summary>
        public const String TextEntryXPath = "//UIText/Entry";
        public const String TextEntryKeyAttr = "key";
        internal const String IsRtlXPath = "//IsRtl";
        internal const String IsNotRtlValue = "0";
        internal const String MinFontSizeXPath = "//MinFontSize";
        internal const String HeadingFontSizeXPath = "//HeadingFontSize";



        public const String UserSettingsRootNodeName = "UserSettings";
        public const String LangSettingsNodeName = "LanguageSettings";
        public const String CurrentLanguageNodeName = "UILanguage";
        public const String CurrentLanguageXPath = LangSettingsNodeName + "/" + CurrentLanguageNodeName; //"LanguageSettings/UILanguage";

        public const String WindowSettingsNodeName = "WindowSettings";
        public const String IsMaximisedNodeName = "IsMaximised";
        public const String WindowWidthNodeName = "Width";
        public const String WindowHeightNodeName = "Height";
        /// <summary>
        /// These paths have no leading slash, so they are evaluated relative to the node they are
        /// selected from.
        /// </summary>
        public const String IsMaximisedXPath = WindowSettingsNodeName + "/" + IsMaximisedNodeName; // "WindowSettings/IsMaximised";
        public const String WindowWidthXPath = WindowSettingsNodeName + "/" + WindowWidthNodeName; // "WindowSettings/Width";
        public const String WindowHeightXPath = WindowSettingsNodeName + "/" + WindowHeightNodeName; // "WindowSettings/Height";

        /// <summary>
        /// Four entries in 90-degree steps, so index i reads as i times 90 degrees.
        /// </summary>
        public static string[] RotationArray = new[]
                                          {
                                            "0°",
                                            "90°",
                                            "180°",
                                            "270°",
                                          };
    }
}
