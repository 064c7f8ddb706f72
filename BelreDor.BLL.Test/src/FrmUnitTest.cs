/*
 * Edits the settings of the unit test held by the IUnitTest passed in, and reruns that test on
 * every change. Load copies the current Data into the size, count and colour controls. Test reads
 * the controls back into a fresh SUnit, stores it as Data and calls Start. Every control handler
 * funnels into Test.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelreDor.BLL.Test {
    internal partial class FrmUnitTest : Form {
        /// <summary>
        /// Set only by the two-argument constructor. Load reads its Data, so the form must be built
        /// through that constructor.
        /// </summary>
        private IUnitTest _iUnitTest;
        private IBorder _iBorder;

        public FrmUnitTest() {
            InitializeComponent();
        }

        private void FrmUnitTest_Load(object sender, EventArgs e) {
            Text = Application.ProductName;

            var unit = _iUnitTest.Data;
            btnAddress_ForeColor.BackColor = unit.FontColor;
            btnAddress_BlackColor.BackColor = unit.BlackColor;
            // Values must lie within the designer ranges (10 to 512 pixels, 1 to 255 counts) or
            // the assignment throws. Each changed value also raises txt_ValueChanged, so Test can
            // run several times before the final call below.
            txtAddress_ColPixel.Value = unit.Width;
            txtAddress_RowPixel.Value = unit.Height;

            txtAdress_ColNum.Value = unit.CNum;
            txtAdress_RowNum.Value = unit.RNum;

            Test();
        }

        public FrmUnitTest(IUnitTest iUnitTest, IBorder iBorder) : this() {
            _iUnitTest = iUnitTest;
            _iBorder = iBorder;
        }

        private void Test() {
            var unit = new SUnit();
            unit.CNum = (int) txtAdress_ColNum.Value;
            unit.RNum = (int) txtAdress_RowNum.Value;
            unit.Width = (int) txtAddress_ColPixel.Value;
            unit.Height = (int) txtAddress_RowPixel.Value;
            unit.FontColor = btnAddress_ForeColor.BackColor;
            unit.BlackColor = btnAddress_BlackColor.BackColor;
            // Data is set before Start so that the rerun uses the new values.
            _iUnitTest.Data = unit;

            _iUnitTest.Start();
        }

        private void btnAddress_ForeColor_Click(object sender, EventArgs e) {
            // The chosen colour is kept as the button's BackColor, which Test reads. Cancelling
            // the dialog leaves it unchanged and skips the rerun.
            if (colorDialog1.ShowDialog() == DialogResult.OK) {
                btnAddress_ForeColor.BackColor = colorDialog1.Color;
                Test();
            }
        }

        private void btnAddress_BlackColor_Click(object sender, EventArgs e) {
            if (colorDialog1.ShowDialog() == DialogResult.OK) {
                btnAddress_BlackColor.BackColor = colorDialog1.Color;
                Test();
            }
        }

        private void btnApply_Click(object sender, EventArgs e) {
            Test();
        }

        private void btnCanle_Click(object sender, EventArgs e) {
            Close();
        }

        private void txt_ValueChanged(object sender, EventArgs e) {
            Test();
        }
    }
}
