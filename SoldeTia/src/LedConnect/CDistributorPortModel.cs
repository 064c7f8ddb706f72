/*
 * Describes how a distributor port is loaded: unit size, unit counts, rotation and plug-in order,
 * the per-port order data, the selection state and the distributor and port it belongs to. Setters
 * store the value and notify under the property's name. PortSize multiplies unit size by unit
 * count, and CalculateDisInfo splits a global port index into distributor and port. The copy
 * constructor deep-copies the order object and rebuilds the check icon from the checked state.
 */
using System.Drawing;

namespace SoldeTia.LedConnect
{
    /// <summary>
    /// 分配板端口模式：单元尺寸、单元个数、旋转、连插方式与连插数据，以及所在的分配板和端口
    /// </summary>
    public class CDistributorPortModel : ModelBase
    {
        #region 变量
        private string m_strModeName;
        private int m_nSizeX;
        private int m_nSizeY;
        private int m_nNumX;
        private int m_nNumY;
        private int m_nRotation;
        private int m_nOrder;
        private CDistributorPortOrderModel m_cDisPortOrder;
        private bool m_isChecked;
        /// <summary>
        /// Icon string shown for the selected state; it is a second field, not computed from
        /// m_isChecked, so setting IsChecked alone does not change it.
        /// </summary>
        private string m_isCheckIcon;
        private int m_nDistributorIndex;
        private int m_nDistributorPort;
        #endregion

        #region 属性
        public string ModeName
        {
            get { return m_strModeName; }
            set { m_strModeName = value; OnPropertyChanged("ModeName"); }
        }

        public int SizeX { get { return m_nSizeX; } set { m_nSizeX = value; OnPropertyChanged("SizeX"); } }
        public int SizeY { get { return m_nSizeY; } set { m_nSizeY = value; OnPropertyChanged("SizeY"); } }
        public int NumX { get { return m_nNumX; } set { m_nNumX = value; OnPropertyChanged("NumX"); } }
        public int NumY { get { return m_nNumY; } set { m_nNumY = value; OnPropertyChanged("NumY"); } }

        /// <summary>
        /// 旋转，Constants.RotationArray的序号
        /// </summary>
        public int Rotation { get { return m_nRotation; } set { m_nRotation = value; OnPropertyChanged("Rotation"); } }

        /// <summary>
        /// 连插方式（0~7）
        /// </summary>
        public int Order { get { return m_nOrder; } set { m_nOrder = value; OnPropertyChanged("Order"); } }

        public CDistributorPortOrderModel DisPortOrder
        {
            get { return m_cDisPortOrder; }
            set { m_cDisPortOrder = value; OnPropertyChanged("DisPortOrder"); }
        }

        public bool IsChecked
        {
            get { return m_isChecked; }
            set { m_isChecked = value; OnPropertyChanged("IsChecked"); }
        }

        public string IsCheckIcon
        {
            get { return m_isCheckIcon; }
            set { m_isCheckIcon = value; OnPropertyChanged("IsCheckIcon"); }
        }

        public int DistributorIndex
        {
            get { return m_nDistributorIndex; }
            set { m_nDistributorIndex = value; OnPropertyChanged("DistributorIndex"); }
        }

        public int DistributorPort
        {
            get { return m_nDistributorPort; }
            set { m_nDistributorPort = value; OnPropertyChanged("DistributorPort"); }
        }

        /// <summary>
        /// 端口带载尺寸
        /// </summary>
        public Size PortSize
        {
            // Computed on each read, with no notification of its own. Example: SizeX 128 and NumX
            // 4 give width 512; SizeY 64 and NumY 2 give height 128. With the defaults the size is
            // 0 by 0.
            get { return new Size(m_nSizeX * m_nNumX, m_nSizeY * m_nNumY); }
        }
        #endregion

        public CDistributorPortModel()
        {
            // An empty name and a fresh order object mean neither reference is null after default
            // construction; the icon starts as the unchecked glyph, which matches m_isChecked
            // being false.
            m_strModeName = "";
            m_cDisPortOrder = new CDistributorPortOrderModel();
            m_isCheckIcon = "\ue68b";
        }

        /// <summary>
        /// 生成一个数据项的复本
        /// </summary>
        public CDistributorPortModel(CDistributorPortModel model)
        {
            m_strModeName = model.ModeName;
            m_nSizeX = model.SizeX;
            m_nSizeY = model.SizeY;
            m_nNumX = model.NumX;
            m_nNumY = model.NumY;
            m_nRotation = model.Rotation;
            m_nOrder = model.Order;
            // Deep copy: the clone gets its own order object, so edits to one model's order data
            // do not reach the other.
            m_cDisPortOrder = new CDistributorPortOrderModel(model.DisPortOrder);
            m_isChecked = model.IsChecked;
            // The icon is chosen from the copied checked state, not copied, so the copy's icon
            // always agrees with IsChecked.
            m_isCheckIcon = m_isChecked ? "\ue62a" : "\ue68b";
            m_nDistributorIndex = model.DistributorIndex;
            m_nDistributorPort = model.DistributorPort;
        }

        /// <summary>
        /// 由显示块的连插序号计算所在的分配板序号和分配板端口
        /// </summary>
        public void CalculateDisInfo(int nIndex)
        {
            // Integer division gives the distributor and the remainder gives the port. With a
            // per-distributor port count of 4, index 9 gives distributor 2, port 1. Both setters
            // raise notifications.
            DistributorIndex = nIndex / Constants.m_nPortNumPerDistributor;
            DistributorPort = nIndex % Constants.m_nPortNumPerDistributor;
        }
    }
}
