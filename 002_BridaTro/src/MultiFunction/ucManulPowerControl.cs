using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace BridaTro.MultiFunction
{
    /// <summary>
    /// ucManulPowerControl.xaml 的交互逻辑
    /// </summary>
    public partial class ucManulPowerControl : UserControl
    {
        public ucManulPowerControl()
        {
            InitializeComponent();

            //注册消息事件
            Messenger.Default.Register<Object>(this, "TreeViewSelected", this.TreeViewSelected);
            this.Unloaded += delegate(Object sender, RoutedEventArgs e) { Messenger.Default.Unregister<Object>(this, "TreeViewSelected"); };
        }

        private void TreeViewSelected(object obj)
        {
            //默认选中第一个                
            if (treeCard.Items.Count != 0)
            {
                TreeViewItem treeNode = (TreeViewItem)this.treeCard.ItemContainerGenerator.ContainerFromIndex(0);
                treeNode.IsSelected = true;
            }
        }
    }
}
