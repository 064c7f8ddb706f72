using System.Drawing;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SoldeTia.LedConnect;
using ObnoVan.Interaction;
using ObnoVan.Light;
using ObnoVan.MicroAdvanced;

namespace ObnoVan
{
    /// <summary>
    /// 打开对话框的命令中，其视图模型还不能编译（或还没有）的部分；此文件暂不在编译列表中。
    /// 某个视图模型能编译后，把它的命令移到 MainViewModel.Dialogs.cs。
    /// </summary>
    public partial class MainViewModel
    {
        #region 亮度、自动亮度：等 LightViewModel、AutoLightViewModel
        /// <summary>
        /// 亮度设置（灯光参数即配置文件中的参数）
        /// </summary>
        public LightViewModel m_vmLight
        {
            get
            {
                LightViewModel vm = new LightViewModel(this);
                vm.LightModel = m_cConfigFile.m_cLightModel;
                return vm;
            }
        }

        public ICommand LightSetDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(m_vmLight, "LightSetDlg"); }); }
        }

        public ICommand AutoLightDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new AutoLightViewModel(this), "AutoLightDlg"); }); }
        }
        #endregion

        #region 微板高级设置：等 MicroAdvancedViewModel
        public ICommand MicroAdvancedDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new MicroAdvancedViewModel(this), "MicroAdvancedDlg"); }); }
        }
        #endregion

        #region 屏幕互动：等 InteractionViewModel
        public ICommand InteractionDlgCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    //互动区域：所有箱体所占的范围
                    Rectangle rtArea = Rectangle.Empty;
                    foreach (CLedConnectData data in LedConnectData)
                    {
                        foreach (CMainPortData port in data.MainPortData)
                        {
                            foreach (ShapeBase shape in port.ListShapes)
                            {
                                Rectangle rt = new Rectangle(shape.Location, shape.Size);
                                rtArea = rtArea.IsEmpty ? rt : Rectangle.Union(rtArea, rt);
                            }
                        }
                    }
                    Messenger.Default.Send<object>(new InteractionViewModel(this, rtArea, LedConnectData), "InteractionDlg");
                });
            }
        }
        #endregion

        #region 千兆接收卡：等 GigabitAdvancedViewModel（还没有）
        public ICommand CorrectionDlgCmd
        {
            get { return new RelayCommand(() => { Messenger.Default.Send<object>(new GigabitAdvanced.GigabitAdvancedViewModel(this), "CorrectionDlg"); }); }
        }
        #endregion
    }
}
