/*
 * Modal window for editing a micro-adjustment area. It closes with a true result when any message
 * with the token OK and an object payload is sent while it is loaded.
 */
using System.Windows;
using System.Windows.Controls;
using BridaTro.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace BridaTro.MicroAdvanced
{
    /// <summary>
    /// ModifyAdjustAreaView.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyAdjustAreaView : WindowBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ModifyAdjustAreaView()
        {
            this.InitializeComponent();
            Messenger.Default.Register<object>(this, "OK", OKAction);
            this.Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<object>(this, "OK");
            };
        }

        /// <summary>
        /// OK
        /// </summary>
        /// <param name="obj"></param>
        public void OKAction(object obj)
        {
            // Opened by PopModifyAdjustValue in ucMicroCorrection; setting DialogResult ends that
            // ShowDialog call.
            this.DialogResult = true;
        }
    }
}
