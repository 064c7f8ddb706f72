namespace ObnoVan.Properties
{
    /// <summary>
    /// 命令类使用的提示文字
    /// </summary>
    internal class Resources
    {
        internal static string DelegateCommandDelegatesCannotBeNull
        {
            get { return "Neither the executeMethod nor the canExecuteMethod delegates can be null."; }
        }

        internal static string DelegateCommandInvalidGenericPayloadType
        {
            get { return "T for DelegateCommand<T> is not an object nor Nullable."; }
        }
    }
}
