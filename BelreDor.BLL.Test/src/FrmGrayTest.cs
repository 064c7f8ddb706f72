/*
 * Sends single-colour grey levels to the controller that the form was given. One SGray instance
 * holds the chosen colour and level. Each colour radio button sets its colour, takes the level
 * from the spin box (0 to 255) and sends the SGray. A level change instead starts from the
 * controller's Data, so it keeps the colour the controller already holds.
 */
using System.Windows.Forms;

namespace BelreDor.BLL.Test
{
    internal partial class FrmGrayTest : Form 
    {
        private IGrayTest _iGrayTest;
        private SGray sg;
        public FrmGrayTest()
        {
            InitializeComponent();
            this.sg = new SGray();
        }
        public FrmGrayTest(IGrayTest iGrayTest)
            : this()
        {
            this._iGrayTest = iGrayTest;
            // Sends red at the spin box's starting level as soon as the form is built, before it
            // is shown.
            sg.Color = EColor.Red;
            sg.Value = (int)txtGray_ColorValue.Value;
            this._iGrayTest.SetGray(sg);
        }
        /// <summary>
        /// CheckedChanged fires both when a radio button gains the check and when it loses it. One
        /// colour switch therefore sends only from the button that gains the check.
        /// </summary>
        private void rbtnGray_Red_CheckedChanged(object sender, System.EventArgs e)
        {
            if (sender is RadioButton && !((RadioButton)sender).Checked) return;
            sg.Color = EColor.Red;
            sg.Value = (int)txtGray_ColorValue.Value;
            this._iGrayTest.SetGray(sg);
        }
        private void rbtnGray_Green_CheckedChanged(object sender, System.EventArgs e)
        {
            if (sender is RadioButton && !((RadioButton)sender).Checked) return;
            sg.Color = EColor.Green;
            sg.Value = (int)txtGray_ColorValue.Value;
            this._iGrayTest.SetGray(sg);
        }
        private void rbtnGray_Blue_CheckedChanged(object sender, System.EventArgs e)
        {
            if (sender is RadioButton && !((RadioButton)sender).Checked) return;
            sg.Color = EColor.Blue;
            sg.Value = (int)txtGray_ColorValue.Value;
            this._iGrayTest.SetGray(sg);
        }
        private void rbtnGray_White_CheckedChanged(object sender, System.EventArgs e)
        {
            if (sender is RadioButton && !((RadioButton)sender).Checked) return;
            sg.Color = EColor.White;
            sg.Value = (int)txtGray_ColorValue.Value;
            this._iGrayTest.SetGray(sg);
        }

        private void txtGray_ColorValue_ValueChanged(object sender, System.EventArgs e)
        {
            // Replaces the local sg with the controller's Data, so later Enter clicks resend that
            // object.
            sg = this._iGrayTest.Data;
            sg.Value = (int)txtGray_ColorValue.Value;
            this._iGrayTest.SetGray(sg);
        }
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void FrmGrayTest_Load(object sender, System.EventArgs e)
        {
            this.Text = Application.ProductName;
        }

        private void btnEnter_Click(object sender, System.EventArgs e)
        {
            // Resends sg unchanged, even when nothing has changed.
            this._iGrayTest.SetGray(sg);
        }
    }
}
