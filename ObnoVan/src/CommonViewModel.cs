/*
 * Holds the process-wide UI language. One static instance, created when the class is first used,
 * owns a MainModel and exposes that model's current language texts. ChangeLanguage stores the new
 * code, applies the settings, reloads the texts and then raises a change notice for LanguageDefn
 * so bindings refresh.
 */
using SoldeTia;
using SoldeTia.Language;

namespace ObnoVan
{
    /// <summary>
    /// 全局共用的视图模型：当前语言（由MainModel加载，进程内只建一次）
    /// </summary>
    public class CommonViewModel : ViewModelBase
    {
        private static readonly CommonViewModel m_cCurrent = new CommonViewModel();
        private MainModel m_cMainModel;

        private CommonViewModel()
        {
            m_cMainModel = new MainModel();
        }

        public static CommonViewModel Current
        {
            get { return m_cCurrent; }
        }

        /// <summary>
        /// 当前语言的界面文字
        /// </summary>
        public UILanguageDefn LanguageDefn
        {
            get { return m_cMainModel.CurrentLanguage; }
        }

        /// <summary>
        /// 切换界面语言（语言代码如"ch"、"en"）：记入MainModel的语言设置并重新加载文字
        /// </summary>
        public bool ChangeLanguage(string strCode)
        {
            m_cMainModel.LanguageSettings.CurrentSettings.UILanguageCode = strCode;
            m_cMainModel.LanguageSettings.ApplyChanges();
            bool bRet = m_cMainModel.UpdateLanguageData();
            // Raised even when reloading fails, so bindings re-read whatever texts MainModel holds
            // at that point.
            OnPropertyChanged("LanguageDefn");
            return bRet;
        }
    }
}
