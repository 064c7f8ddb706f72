/*
 * Adds or removes a value in the machine-wide Windows Run key so the given program starts at
 * logon, and reports the outcome as a string rather than throwing.
 */
using Microsoft.Win32;
using System.IO;

namespace ObnoVan
{
    public class CAutoStart
    {
        public static string SetAutoRun(string fileName, bool isAutoRun)
        {
            string sRet = string.Empty;
            RegistryKey reg = null;
            try
            {
                if (!File.Exists(fileName))
                {
                    sRet = MainViewModel.GetTextValue("PathNoExit");
                    return sRet;
                }
                // The value name is the text after the last backslash, so C:\App\x.exe gives
                // x.exe; with no backslash, LastIndexOf returns -1 and the whole string is used.
                string name = fileName.Substring(fileName.LastIndexOf(@"\") + 1);
                reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\", true);
                if (reg == null)
                {
                    reg = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\");
                }
                if (isAutoRun)
                {
                    reg.SetValue(name, fileName + " Auto");
                    sRet = "1";
                }
                else
                {
                    // Passing false means a missing value raises no error, so disabling twice
                    // still returns empty.
                    reg.DeleteValue(name, false);
                }
            }
            catch (System.Exception ex)
            { sRet = ex.Message; }
            finally
            {
                if (reg != null)
                   reg.Close();
            }
            // The caller gets "1" after enabling, an empty string after disabling, or otherwise a
            // text or exception message.
            return sRet;
        }
    }
}
