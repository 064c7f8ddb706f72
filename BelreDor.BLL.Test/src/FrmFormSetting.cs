/*
 * Edits the position and size of a window through IBorder, applying each change as soon as a
 * number box changes. Load fills the boxes from the current values. Each ValueChanged handler
 * reads the current location or size, replaces one coordinate and writes it back. The buttons
 * either reset to defaults or just close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelreDor.BLL.Test
{
    internal partial class FrmFormSetting : Form
    {
        /// <summary>
        /// Source and target of every value; the dialog keeps no copy of its own.
        /// </summary>
        private IBorder _iBorder;

        public FrmFormSetting()
        {
            InitializeComponent();
        }

        public FrmFormSetting(IBorder iBorder) : this()
        {
            _iBorder = iBorder;
        }


        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmFormSetting_Load(object sender, EventArgs e)
        {
            this.Text = Application.ProductName;
            Point point = _iBorder.GetLocation();
            Size size = _iBorder.GetSize();
            // Assigning Value fires the ValueChanged handlers, which write the same value back.
            // The width and height boxes have a minimum of 10 and every box a maximum of 65535, so
            // a window outside those ranges makes these assignments throw.
            txtForm_x.Value = point.X;
            txtForm_y.Value = point.Y;
            txtForm_Width.Value = size.Width;
            txtForm_Height.Value = size.Height;

        }

        /// <summary>
        /// X坐标改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtForm_x_ValueChanged(object sender, EventArgs e)
        {
            // Only X is replaced, so Y keeps the window's current value rather than what the Y box
            // shows.
            Point point = _iBorder.GetLocation();
            point.X = (int)txtForm_x.Value;
            _iBorder.SetLocation(point);
        }

        /// <summary>
        /// Y坐标改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtForm_y_ValueChanged(object sender, EventArgs e)
        {
            Point point = _iBorder.GetLocation();
            point.Y = (int)txtForm_y.Value;
            _iBorder.SetLocation(point);
        }

        /// <summary>
        /// 宽改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtForm_Width_ValueChanged(object sender, EventArgs e)
        {
            // This is the same read-modify-write as the location handlers, and the designer also
            // runs it on Enter, reapplying the box's value when it gains focus.
            Size size = _iBorder.GetSize();
            size.Width = (int)txtForm_Width.Value;
            _iBorder.SetSize(size);
        }

        /// <summary>
        /// 高改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtForm_Height_ValueChanged(object sender, EventArgs e)
        {
            Size size = _iBorder.GetSize();
            size.Height = (int)txtForm_Height.Value;
            _iBorder.SetSize(size);
        }

        /// <summary>
        /// 默认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDefault_Click(object sender, EventArgs e)
        {
            // Each assignment goes through its ValueChanged handler, moving the window to 0, 0 and
            // making it 256 by 256; a box already at its value raises no event.
            txtForm_x.Value = 0;
            txtForm_y.Value = 0;
            txtForm_Width.Value = 256;
            txtForm_Height.Value = 256;
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, EventArgs e)
        {
            // Changes were applied as they were entered, so OK and Exit both only close and
            // neither undoes them.
            Close();
        }
    }
}
