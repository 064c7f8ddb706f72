/*
 * UI texts that the XAML files take with {x:Static}: each is the current language's text of its key.
 */
namespace ObnoVan.Utilities
{
    public static class CommonFunc
    {
        public static string AutoLight { get { return MainViewModel.GetTextValue("AutoLight"); } }
        public static string AutoSerach { get { return MainViewModel.GetTextValue("AutoSerach"); } }
        public static string ControlMode { get { return MainViewModel.GetTextValue("ControlMode"); } }
        public static string MainDeviceAdd { get { return MainViewModel.GetTextValue("MainDeviceAdd"); } }
        public static string MainDeviceDetailView { get { return MainViewModel.GetTextValue("MainDeviceDetailView"); } }
        public static string MainDeviceDisType { get { return MainViewModel.GetTextValue("MainDeviceDisType"); } }
        public static string MainDeviceScreens { get { return MainViewModel.GetTextValue("MainDeviceScreens"); } }
        public static string MainDeviceSerialno { get { return MainViewModel.GetTextValue("MainDeviceSerialno"); } }
        public static string Method1 { get { return MainViewModel.GetTextValue("Method1"); } }
        public static string Method2 { get { return MainViewModel.GetTextValue("Method2"); } }
        public static string Offline { get { return MainViewModel.GetTextValue("Offline"); } }
        public static string OK { get { return MainViewModel.GetTextValue("OK"); } }
        public static string Ok { get { return MainViewModel.GetTextValue("OK"); } }
    }
}
