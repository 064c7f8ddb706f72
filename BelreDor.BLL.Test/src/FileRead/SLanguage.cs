/*
 * Applies the user's chosen language to the resource look-ups that follow (ShowBoxLanguage's help
 * texts): the UI culture of the current thread takes the user's culture.
 */
using System.Globalization;
using System.Threading;

namespace BelreDor.BLL.Test.FileRead
{
    public class SLanguage
    {
        public void ChangeCtrlLanguage()
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;
        }
    }
}
