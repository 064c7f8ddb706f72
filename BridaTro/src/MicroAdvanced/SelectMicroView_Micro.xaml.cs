/*
 * Modal window for choosing a micro-adjustment area, which waits for a DataValidation verdict to
 * decide whether to close.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using GalaSoft.MvvmLight.Messaging;
using BridaTro.Controls;

using ObnoVan;

namespace BridaTro.MicroAdvanced
{
    /// <summary>
    /// SelectMicroView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectMicroView : WindowBase
    {
        public SelectMicroView()
        {
            InitializeComponent();
            Messenger.Default.Register<Object>(this, "DataValidation", ExecuteDataValidation);
            Unloaded += (sender, e) =>
            {
                Messenger.Default.Unregister<Object>(this, "DataValidation");
            };
        }

        /// <summary>
        /// 微调区域选择是否合法的处理
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteDataValidation(Object obj)
        {
            // A true payload closes the dialog with a true result. False keeps it open and shows
            // the localized InputError text in an error box owned by this window. A non-bool
            // payload throws on the cast.
            if ((bool)obj)
            {
                DialogResult = true;
            }
            else
            {
                MessageBoxX.Error(MainViewModel.GetTextValue("InputError"), this);
            }
        }
    }
}
