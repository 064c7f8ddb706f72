/*
 * Short forms of the themed message box: Error, Info and YesNo show MessageBoxYesNo over the owner.
 */
namespace System.Windows
{
    public static class MessageBoxX
    {
        public static void Error(string mes, Window owner = null)
        {
            MessageBoxYesNo.Error(mes, owner);
        }

        public static void Info(string mes, Window owner = null)
        {
            MessageBoxYesNo.Info(mes, owner);
        }

        public static MessageBoxResult YesNo(string mes, Window owner = null)
        {
            return MessageBoxYesNo.Question(mes, owner);
        }
    }
}
