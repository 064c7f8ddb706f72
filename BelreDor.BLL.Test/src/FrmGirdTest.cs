/*
 * Sends a moving grid test pattern to the controller that the form was given. On load, the form
 * copies that controller's current grid data into its controls. Every later control change
 * rebuilds a complete SGrid from all the controls and passes it to SetGrid, followed by Start.
 * Apply sends the same grid without any change, and Exit only closes the dialog.
 */
using System.Windows.Forms;

namespace BelreDor.BLL.Test
{
    internal partial class FrmGirdTest : Form 
    {
        /// <summary>
        /// Receives every grid and supplies the one shown on load. Only the second constructor sets
        /// it, so forms built with the parameterless constructor cannot load or apply.
        /// </summary>
        private IGridTest _iGridTest;

        public FrmGirdTest()
        {
            InitializeComponent();
        }
        public FrmGirdTest(IGridTest iGridTest)
            : this()
        {
            this._iGridTest = iGridTest;
        }
        /// <summary>
        /// Builds a fresh SGrid each time, so GridType starts with no bits set and gains one flag
        /// per ticked box. For example, H and V ticked gives HorizontalBar | VerticalBar. Scale (2
        /// to 1000) and Speed (10 to 65535) come from the spin boxes as whole numbers.
        /// </summary>
        void Test()
        {
            SGrid sg = new SGrid();
            sg.FontColor = this.btnGrid_ForeColor.BackColor;
            sg.BlackColor = this.btnGrid_BlackColor.BackColor;
            sg.ScaleWidth = (int)this.txtGrid_Scale.Value;
            if (this.cboxGrid_H.Checked)
                sg.GridType |= EGrid.HorizontalBar;
            if (this.cboxGrid_V.Checked)
                sg.GridType |= EGrid.VerticalBar;
            if (this.cboxGrid_L.Checked)
                sg.GridType |= EGrid.LeftDiagonalBar;
            if (this.cboxGrid_R.Checked)
                sg.GridType |= EGrid.RightDiagonalBar;
            sg.Speed = (int)this.txtGrid_Speed.Value;
            this._iGridTest.SetGrid(sg);
            this._iGridTest.Start();
        }
        private void FrmGirdTest_Load(object sender, System.EventArgs e)
        {
            this.Text = Application.ProductName;

            // Each assignment below that changes a control raises that control's change event,
            // which calls Test. The controller can therefore receive several part-filled grids
            // before the last line runs.
            var sg = this._iGridTest.Data;
            this.btnGrid_ForeColor.BackColor = sg.FontColor;
            this.btnGrid_BlackColor.BackColor = sg.BlackColor;
            this.txtGrid_Scale.Value = sg.ScaleWidth;
            int temp = (int)sg.GridType;
            // A direction box is ticked only when its whole flag is set in the stored GridType.
            cboxGrid_H.Checked = (temp & (int)EGrid.HorizontalBar) == (int)(EGrid.HorizontalBar);
            cboxGrid_V.Checked = (temp & (int)EGrid.VerticalBar) == (int)(EGrid.VerticalBar);
            cboxGrid_L.Checked = (temp & (int)EGrid.LeftDiagonalBar) == (int)(EGrid.LeftDiagonalBar);
            cboxGrid_R.Checked = (temp & (int)EGrid.RightDiagonalBar) == (int)(EGrid.RightDiagonalBar);
            this.txtGrid_Speed.Value = sg.Speed;
        }
        #region 事件

        private void btnApply_Click(object sender, System.EventArgs e)
        {
            this.Test();
        }
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        private void btnGrid_ForeColor_Click(object sender, System.EventArgs e)
        {
            // If the colour dialog is cancelled, the button keeps its colour and nothing is sent.
            if (this.colorDialog1.ShowDialog() == DialogResult.OK)
            {
                this.btnGrid_ForeColor.BackColor = this.colorDialog1.Color;
                this.Test();
            }
        }
        private void btnGrid_BlackColor_Click(object sender, System.EventArgs e)
        {
            if (this.colorDialog1.ShowDialog() == DialogResult.OK)
            {
                this.btnGrid_BlackColor.BackColor = this.colorDialog1.Color;
                this.Test();
            }
        }
        private void txtGrid_Speed_ValueChanged(object sender, System.EventArgs e)
        {
            this.Test();
        }
        /// <summary>
        /// All four direction check boxes are wired to this one handler, because each of them just
        /// resends the full grid.
        /// </summary>
        private void cboxGrid_H_CheckedChanged(object sender, System.EventArgs e)
        {
            this.Test();
        }
        private void txtGrid_Scale_ValueChanged(object sender, System.EventArgs e)
        {
            this.Test();
        }

        #endregion
    }
}
