/*
 * Starts the application on a FrmMain. CreatInstance closes any FrmMain it made earlier, creates a
 * new one and returns it wrapped in a FrmTestTool.
 */
using System;
using System.Windows.Forms;

namespace BelreDor.BLL.Test {
    public static class Program {
        private static FrmMain _frmMain;

        [STAThread]
        public static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }

        public static FrmTestTool CreatInstance() {
            if (_frmMain != null) {
                _frmMain.Close();
            }

            _frmMain = new FrmMain();
            return new FrmTestTool(_frmMain);
        }
    }
}
