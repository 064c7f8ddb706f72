/*
 * Holds one block's connection ordering data as bindable properties: integer addresses, two point
 * arrays, per-entry rotation bytes and the connection index. Each setter stores the value and then
 * calls OnPropertyChanged with the property's own name. The copy constructor and CopyData both
 * build fresh arrays and copy the elements, so a copy never shares an array with its source. They
 * differ only in how a null source array is treated.
 */
using System.Drawing;

namespace SoldeTia.LedConnect
{
    /// <summary>
    /// 提供显示块连插的数据项
    /// </summary>
    public class CDistributorPortOrderModel : ModelBase
    {
        /// <summary>
        /// 保存实际数据的地址
        /// </summary>
        private int[] m_arrayPhyAddress;
        /// <summary>
        /// 保存视图数据的地址
        /// </summary>
        private Point[] m_arrayViewAddress;
        /// <summary>
        /// 应用显示块真实地址的连插顺序数据项
        /// </summary>
        private Point[] m_arrayCellPoint;
        /// <summary>
        /// 显示快旋转角度
        /// </summary>
        private byte[] m_arrayRotation;
        /// <summary>
        /// 显示块的连插值
        /// </summary>
        private int m_nIndexOrder;
        public int[] PhyAddress
        {
            get { return m_arrayPhyAddress; }
            // The setter keeps the array reference it is given, so changing elements in place
            // never passes through here and raises no notification.
            set
            {
                m_arrayPhyAddress = value;
                OnPropertyChanged("PhyAddress");
            }
        }

        public Point[] ViewAddress
        {
            get { return m_arrayViewAddress; }
            set
            {
                m_arrayViewAddress = value;
                OnPropertyChanged("ViewAddress");
            }
        }
        public Point[] CellPoint
        {
            get { return m_arrayCellPoint; }
            set
            {
                m_arrayCellPoint = value;
                OnPropertyChanged("CellPoint");
            }
        }
        public byte[] Rotation
        {
            get { return m_arrayRotation; }
            set
            {
                m_arrayRotation = value;
                OnPropertyChanged("Rotation");
            }
        }
        public int IndexOrder
        {
            get { return m_nIndexOrder; }
            set
            {
                m_nIndexOrder = value;
                OnPropertyChanged("IndexOrder");
            }
        }

        public CDistributorPortOrderModel()
        {

        }
        /// <summary>
        /// 生成一个数据项的复本
        /// </summary>
        /// <param name="order">数据源</param>
        public CDistributorPortOrderModel(CDistributorPortOrderModel order)
        {
            #region 创建一个数据项取代原数据项
            // order must not be null. A null array in the source leaves the matching field at its
            // default null, and each non-null array is reallocated and filled element by element.
            if (order.Rotation != null)
            {
                // The new array is assigned through the setter before its elements are copied, so
                // the Rotation notification goes out while the array still holds zeros.
                this.Rotation = new byte[order.Rotation.Length];
                for (int i = 0; i < order.Rotation.Length; i++)
                {
                    this.Rotation[i] = order.Rotation[i];
                }
            }
            if (order.PhyAddress != null)
            {
                this.PhyAddress = new int[order.PhyAddress.Length];
                for (int i = 0; i < this.PhyAddress.Length; i++)
                {
                    this.PhyAddress[i] = order.PhyAddress[i];
                }
            }
            if (order.ViewAddress != null)
            {
                this.ViewAddress = new Point[order.ViewAddress.Length];
                for (int i = 0; i < this.ViewAddress.Length; i++)
                {
                    // Point is a value type, so building a new Point copies the coordinates rather
                    // than sharing anything with the source.
                    this.ViewAddress[i] = new Point(order.ViewAddress[i].X, order.ViewAddress[i].Y);
                }
            }
            if (order.CellPoint != null)
            {
                this.CellPoint = new Point[order.CellPoint.Length];
                for (int i = 0; i < this.CellPoint.Length; i++)
                {
                    this.CellPoint[i] = new Point(order.CellPoint[i].X, order.CellPoint[i].Y);
                }
            }
            this.IndexOrder = order.IndexOrder;
            #endregion
        }
        /// <summary>
        /// 复制CDistributorPortOrderModel
        /// </summary>
        /// <param name="order">数据源</param>
        public void CopyData(CDistributorPortOrderModel order)
        {
            #region 复制order数据
            // Unlike the copy constructor, a null source array sets this side to null, so each
            // field ends up mirroring order. order must be a different instance: copying onto
            // itself replaces each array with a new one and then reads from that zero-filled
            // array, leaving every element zero.
            if (order.Rotation != null)
            {
                this.Rotation = new byte[order.Rotation.Length];
                for (int i = 0; i < order.Rotation.Length; i++)
                {
                    this.Rotation[i] = order.Rotation[i];
                }
            }
            else
            {
                this.Rotation = null;
            }
            if (order.PhyAddress != null)
            {
                this.PhyAddress = new int[order.PhyAddress.Length];
                for (int i = 0; i < this.PhyAddress.Length; i++)
                {
                    this.PhyAddress[i] = order.PhyAddress[i];
                }

            }
            else
            {
                this.PhyAddress = null;
            }
            if (order.ViewAddress != null)
            {
                this.ViewAddress = new Point[order.ViewAddress.Length];
                for (int i = 0; i < this.ViewAddress.Length; i++)
                {
                    this.ViewAddress[i] = new Point(order.ViewAddress[i].X, order.ViewAddress[i].Y);
                }
            }
            else
            {
                this.ViewAddress = null;
            }
            if (order.CellPoint != null)
            {
                this.CellPoint = new Point[order.CellPoint.Length];
                for (int i = 0; i < this.CellPoint.Length; i++)
                {
                    this.CellPoint[i] = new Point(order.CellPoint[i].X, order.CellPoint[i].Y);
                }
            }
            else
            {
                this.CellPoint = null;
            }
            this.IndexOrder = order.IndexOrder;
            #endregion
        }
    }
}
