using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace ObnoVan
{
    /// <summary>
    /// 打开对话框的命令中，其视图模型还不能编译（或还没有）的部分；此文件暂不在编译列表中。
    /// 某个视图模型能编译后，把它的命令移到 MainViewModel.Dialogs.cs。
    /// </summary>
    public partial class MainViewModel
    {
        #region 千兆接收卡：等 GigabitAdvancedViewModel（还没有）
        public ICommand CorrectionDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new GigabitAdvanced.GigabitAdvancedViewModel(this), "CorrectionDlg"); }); }
        }
        #endregion
    }
}
