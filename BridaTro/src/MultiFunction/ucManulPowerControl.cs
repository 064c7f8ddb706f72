/*
 * Tree control that selects the first item of treeCard whenever a TreeViewSelected message
 * arrives. The payload is only passed along when the method calls itself again after the
 * containers are generated.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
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
                // ContainerFromIndex returns null while the item containers have not been
                // generated yet, for example right after the items change.
                TreeViewItem treeNode = (TreeViewItem)this.treeCard.ItemContainerGenerator.ContainerFromIndex(0);
                if (treeNode == null)
                {
                    // The handler is declared before it is assigned, so the delegate can refer to
                    // itself and detach after it has run once.
                    EventHandler handler = null;
                    handler = delegate(Object s, EventArgs e)
                    {
                        // StatusChanged also fires for other generator states. The retry runs only
                        // once containers exist, so that the first item can then be found.
                        if (this.treeCard.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                        {
                            this.treeCard.ItemContainerGenerator.StatusChanged -= handler;
                            this.TreeViewSelected(obj);
                        }
                    };
                    this.treeCard.ItemContainerGenerator.StatusChanged += handler;
                    return;
                }
                treeNode.IsSelected = true;
            }
        }
    }
}
