/*
 * Code-behind for an empty progress window that only loads its markup and inherits everything else
 * from WindowBase.
 */
namespace BridaTro.WorkProgress {
    
    
    /// <summary>
    /// WorkProgressView.xaml 的交互逻辑
    /// </summary>
    public partial class WorkProgressView : BridaTro.Controls.WindowBase {

        /// <summary>
        /// WorkProgressView
        /// </summary>
        public WorkProgressView() {
            this.InitializeComponent();
        }
    }
}
