/*
 * Shows a modal themed message box for errors, warnings, information and yes/no questions. The
 * static Error, Info, Warning and Question helpers all go through Show, which builds the window on
 * the UI thread, gives it an owner and blocks until it closes. The constructor sets the localized
 * title, the message text, a cached foreground brush and an icon glyph per type, and hides buttons
 * for errors. Each button stores its MessageBoxResult in Result before closing, and Show returns
 * that value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using ObnoVan;
using SoldeTia;
using System.ComponentModel;

namespace System.Windows
{
    /// <summary>
    /// MessageBoxYesNo.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxYesNo : BridaTro.Controls.WindowBase
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public enum EnumNotifyType
        {
            /// <summary>
            /// 错误
            /// </summary>
            [Description("错误")]
            Error,
            /// <summary>
            /// 警告
            /// </summary>
            [Description("警告")]
            Warning,
            /// <summary>
            /// 提示消息
            /// </summary>
            [Description("提示信息")]
            Info,
            /// <summary>
            /// 询问消息
            /// </summary>
            [Description("询问信息")]
            Question
        }

        /// <summary>
        /// 对话框选择结果
        /// </summary>
        public MessageBoxResult Result { get; private set; }

        public MessageBoxYesNo(EnumNotifyType type, string mes)
        {
            InitializeComponent();
            this.Title = GetTitle(type);
            this.txtMessage.Text = mes;
            SetForeground(type);
            // Error hides Yes and No so only Cancel remains; the other types show all three
            // buttons.
            switch (type)
            {
                case EnumNotifyType.Error:
                    ficon.Text = "\ue644";
                    btnYes.Visibility = Visibility.Collapsed;
                    btnNo.Visibility = Visibility.Collapsed;
                    break;
                case EnumNotifyType.Warning:
                    ficon.Text = "\ue60b";
                    break;
                case EnumNotifyType.Info:
                    ficon.Text = "\ue659";
                    break;
                case EnumNotifyType.Question:
                    ficon.Text = "\ue60e";
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Shared by every dialog instance: each resource key is looked up once, and the brush is
        /// reused after that, including a null when the resource is missing.
        /// </summary>
        static Dictionary<string, Brush> _Brushes = new Dictionary<string, Brush>();

        private void SetForeground(EnumNotifyType type)
        {
            // The key is the type's string form followed by "Foreground", so each message type can
            // have its own themed brush resource.
            var key = type.ToSafeString() + "Foreground";
            if (!_Brushes.ContainsKey(key))
            {
                var bs = this.TryFindResource(key) as Brush;
                _Brushes.Add(key, bs);
            }
            this.Foreground = _Brushes[key];
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Yes;
            this.Close();
            // Marking the click handled stops the routed event from bubbling further up the
            // element tree.
            e.Handled = true;
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.No;
            this.Close();
            e.Handled = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            this.Close();
            e.Handled = true;
        }

        /// <summary>
        /// 显示一个错误信息
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="mes"></param>
        public static void Error(string mes, Window owner = null)
        {
            // Error dialogs only offer Cancel, so their result is discarded here.
            Show(EnumNotifyType.Error, mes, owner);
        }

        /// <summary>
        /// 显示一个提示消息
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="mes"></param>
        public static void Info(string mes, Window owner = null)
        {
            Show(EnumNotifyType.Info, mes, owner);
        }

        /// <summary>
        /// 显示一个警告消息
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="mes"></param>
        public static void Warning(string mes, Window owner = null)
        {
            Show(EnumNotifyType.Warning, mes, owner);
        }

        /// <summary>
        /// 显示一个询问消息
        /// </summary>
        public static MessageBoxResult Question(string mes, Window owner = null)
        {
            return Show(EnumNotifyType.Question, mes, owner);
        }

        private static MessageBoxResult Show(EnumNotifyType type, string mes, Window owner = null)
        {
            // If the window is closed without a button, Result keeps its default None, which
            // replaces this initial OK.
            MessageBoxResult res = MessageBoxResult.OK;
            // Invoke runs synchronously on the UI thread, so worker threads can call these helpers
            // and still wait for the answer captured in res.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MessageBoxYesNo win = new MessageBoxYesNo(type, mes);
                // Without an explicit owner, the window from ControlHelper.GetTopWindow becomes
                // the owner, which CenterOwner in the markup uses for placement.
                win.Owner = owner ?? ControlHelper.GetTopWindow();
                win.ShowDialog();
                res = win.Result;
            }));
            return res;
        }



        /// <summary>
        /// 获取默认标题 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetTitle(EnumNotifyType type)
        {
            // Titles come from MainViewModel.GetTextValue with the type's name as the text key;
            // any other value gets an empty title.
            switch (type)
            {
                case EnumNotifyType.Error: return MainViewModel.GetTextValue("Error");
                case EnumNotifyType.Warning: return MainViewModel.GetTextValue("Warning");
                case EnumNotifyType.Info: return MainViewModel.GetTextValue("Info");
                case EnumNotifyType.Question: return MainViewModel.GetTextValue("Question");
                default: return "";
            }
        }
    }

}
