/*
 * Console progress sink: the base timer is off and each Advance prints its message, ignoring the
 * work amount.
 */
using System.Windows;

namespace System
{
    /// <summary>
    /// 用于控制台应用程序的进度条
    /// </summary>
    public class ConsoleAsynNotify : System.DefaultAsynNotify
    {
        public ConsoleAsynNotify()
        {
            base.TimerEnable = false;
        }

        public override void Advance(double work, string message = "")
        {
            Console.WriteLine(message);
        }
    }
}
