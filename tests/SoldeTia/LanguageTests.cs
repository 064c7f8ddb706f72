using System;
using SoldeTia;
using SoldeTia.Language;
using Xunit;

namespace Tests
{
    public class LanguageTests
    {
        // MainModel registers the language codes for the whole process, and a second MainModel throws
        // (a code registered twice); the program's one belongs to CommonViewModel. So this test builds
        // its own in a fresh AppDomain.
        public class Lookup : MarshalByRefObject
        {
            public string[] Texts(string key)
            {
                MainModel model = new MainModel();
                string ch = model.CurrentLanguage.GetTextValue(key);

                model.LanguageSettings.CurrentSettings.UILanguageCode = "en";
                model.LanguageSettings.ApplyChanges();
                model.UpdateLanguageData();

                return new[] { ch, model.CurrentLanguage.GetTextValue(key), model.CurrentLanguage.GetTextValue("NoSuchKey"),
                               UILanguageDefn.GetLanguageName("en") };
            }
        }

        [Fact]
        public void TextIsChineseByDefaultEnglishAfterSwitchAndEmptyForUnknownKey()
        {
            AppDomain domain = AppDomain.CreateDomain("LanguageTests", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Lookup lookup = (Lookup)domain.CreateInstanceAndUnwrap(typeof(Lookup).Assembly.FullName, typeof(Lookup).FullName);
                Assert.Equal(new[] { "保存成功", "Saved", "", "English" }, lookup.Texts("SaveSuccess"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
