/*
 * Drives a separate display window with test patterns and keeps its settings between sessions. The
 * constructor casts the given form to FrmMain and wraps it in one CDraw shared by the gray, grid
 * and unit tests. Load1 then restores the window's position and size and the pattern data from
 * MainSetting. Each tab's handlers read the controls, build an SGray, SGrid or SUnit value and
 * hand it to the matching test through its interface field, which tabControl1_Selected must assign
 * before those handlers run. The form also implements IBorder by forwarding to the display window,
 * and Save writes everything back when the form closes.
 */
using BelreDor.BLL.Test.FileRead;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelreDor.UControl.BaseForm;

namespace BelreDor.BLL.Test
{
    /// <summary>
    /// 各种测试窗口
    /// </summary>
    public partial class FrmTestTool : FrmDialog, IBorder
    {
        /// <summary>
        /// Display window that every pattern draws into and that the frame tab moves and resizes;
        /// the constructor throws InvalidCastException if the given form is not a FrmMain.
        /// </summary>
        private FrmMain _frmMain;
        /// <summary>
        /// Single drawer passed to all three test objects, so they all paint the display window
        /// through the same object.
        /// </summary>
        private CDraw _cDraw;
        /// <summary>
        /// 灰度测试
        /// </summary>
        private CGrayTest _cGrayTest;
        /// <summary>
        /// 网格屏
        /// </summary>
        private CGridTest _cGridTest;
        /// <summary>
        /// 点阵屏
        /// </summary>
        private CUnitTest _cUnitTest;
        /// <summary>
        /// 操作扫描的测试项
        /// </summary>
        private IGridTest _iGridTest;
        /// <summary>
        /// 操作灰度的测试项
        /// </summary>
        private IGrayTest _iGrayTest;
        /// <summary>
        /// 灰度值
        /// </summary>
        private SGray sg;
        /// <summary>
        /// 操作点阵的测试项
        /// </summary>
        private IUnitTest _iUnitTest;
        /// <summary>
        /// 操作窗口大小的测试项
        /// </summary>
        private IBorder _iBorder;
        private SLanguage _language;

        private ComponentResourceManager _resources;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="frmMain">用于显示测试界面的窗口</param>
        public FrmTestTool(Form frmMain)
        {
            InitializeComponent();
            _language = new SLanguage();
            _language.ChangeCtrlLanguage();
            _resources = new ComponentResourceManager(typeof(ShowBoxLanguage));
            _frmMain = (FrmMain)frmMain;
            // The drawer is built before the tests because each test takes it in its constructor,
            // and Load1 comes last because it assigns Data on the grid and unit tests.
            _cDraw = new CDraw(_frmMain);
            _cGrayTest = new CGrayTest(_cDraw);
            _cGridTest = new CGridTest(_cDraw);
            _cUnitTest = new CUnitTest(_cDraw);
            Load1();
        }

        #region 设置
        /// <summary>
        /// 从MainSetting中读设置并显示出来
        /// </summary>
        private void Load1()
        {
            _frmMain.Location = new Point(MainSetting.Default.X, MainSetting.Default.Y);
            _frmMain.Size = new Size(MainSetting.Default.Width, MainSetting.Default.Height);
            // Gird_Type is stored as an int and cast back to EGrid here; Save does the reverse
            // cast, so the flag bits round-trip unchanged.
            _cGridTest.Data = new SGrid()
            {
                FontColor = MainSetting.Default.Gird_ForeColor,
                BlackColor = MainSetting.Default.Gird_BlackColor,
                Speed = MainSetting.Default.Gird_Speed,
                ScaleWidth = MainSetting.Default.Gird_Scale,
                GridType = (EGrid)MainSetting.Default.Gird_Type
            };
            _cUnitTest.Data = new SUnit()
            {
                FontColor = MainSetting.Default.Unit_ForeColor,
                BlackColor = MainSetting.Default.Unit_BlackColor,
                CNum = MainSetting.Default.Unit_CNum,
                RNum = MainSetting.Default.Unit_RNum,
                Width = MainSetting.Default.Unit_Width,
                Height = MainSetting.Default.Unit_Height
            };
            // The display window is shown only when hidden; the same guard comes before every tab
            // and button that draws.
            if (!_frmMain.Visible)
                _frmMain.Show();
        }

        /// <summary>
        /// 将当前界面的设置保存到MainSetting中
        /// </summary>
        private void Save()
        {
            // Values come from the display window and the tests' Data rather than from the
            // controls, so a tab that was never opened still saves back what its test currently
            // holds.
            MainSetting.Default.X = _frmMain.Location.X;
            MainSetting.Default.Y = _frmMain.Location.Y;
            MainSetting.Default.Width = _frmMain.Size.Width;
            MainSetting.Default.Height = _frmMain.Size.Height;
            var gridData = _cGridTest.Data;
            MainSetting.Default.Gird_ForeColor = gridData.FontColor;
            MainSetting.Default.Gird_BlackColor = gridData.BlackColor;
            MainSetting.Default.Gird_Speed = gridData.Speed;
            MainSetting.Default.Gird_Scale = gridData.ScaleWidth;
            MainSetting.Default.Gird_Type = (int)gridData.GridType;
            var unitData = _cUnitTest.Data;
            MainSetting.Default.Unit_ForeColor = unitData.FontColor;
            MainSetting.Default.Unit_BlackColor = unitData.BlackColor; ;
            MainSetting.Default.Unit_CNum = unitData.CNum;
            MainSetting.Default.Unit_RNum = unitData.RNum;
            MainSetting.Default.Unit_Width = unitData.Width;
            MainSetting.Default.Unit_Height = unitData.Height;
            // Nothing reaches the stored settings until this call, which in this class runs only
            // from FrmTestTool_FormClosed.
            MainSetting.Default.Save();
        }
        #endregion

        /// <summary>
        /// 选项卡被点击后执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            //切换选项卡时若动态图片未停止则停止
            if (e.TabPageIndex != 4)
            {
                // Index 4 is tabFrmSet, the fifth page, so choosing it leaves a running pattern
                // drawing while the window is moved or resized; every other tab, index 0 included,
                // stops all three tests first.
                _cGrayTest.Stop();
                _cGridTest.Stop();
                _cUnitTest.Stop();
            }
            switch (e.TabPageIndex)
            {
                case 1://纯色
                    if (!_frmMain.Visible)
                        _frmMain.Show();
                    _iGrayTest = _cGrayTest;
                    // sg is filled before rbRed.Checked is set because turning red on fires
                    // rbRed_CheckedChanged, which writes into sg and calls SetGray, so _iGrayTest
                    // and sg must already be ready.
                    sg = new SGray();
                    sg.Color = EColor.Red;
                    sg.Value = (int)Gray_ColorValue.Value;
                    rbRed.Checked = true;
                    //将值更新到界面
                    //通过_iGrayTest调用SetGray()函数，以设置颜色
                    _iGrayTest.SetGray(sg);
                    break;
                case 2://动态图
                    if (!_frmMain.Visible)
                        _frmMain.Show();
                    // _iGridTest is assigned before the controls are filled because each control
                    // change below fires a handler that calls TestScan through it. A stored
                    // ScaleWidth outside 2..1000 or Speed outside 10..65535 makes the
                    // NumericUpDown throw ArgumentOutOfRangeException.
                    _iGridTest = _cGridTest;
                    var d = _iGridTest.Data;
                    btForeColor.BackColor = d.FontColor;
                    btBackColor.BackColor = d.BlackColor;
                    gridSpace.Value = d.ScaleWidth;
                    gradSpeed.Value = d.Speed;
                    // GridType is read as bit flags: 1 row, 2 column, 4 left diagonal, 8 right
                    // diagonal; for example a stored value of 5 checks the row and left boxes and
                    // clears the other two.
                    int i = (int)d.GridType;
                    cbgridRow.Checked = (i & 1) == 1;
                    cbgridCol.Checked = (i & 2) == 2;
                    cbgridleft.Checked = (i & 4) == 4;
                    cbgridRight.Checked = (i & 8) == 8;
                    //通过_iGridTest调用SetGrid()函数，以开始显示动态图
                    TestScan();
                    break;
                case 3://地址
                    if (!_frmMain.Visible)
                        _frmMain.Show();
                    // Both interface fields are set before the controls change, since every value
                    // change fires TestUnit, which uses _iUnitTest. Pixel sizes must lie in
                    // 10..512 and counts in 1..255 or the NumericUpDown throws.
                    _iUnitTest = _cUnitTest;
                    _iBorder = this;
                    var unitData = _iUnitTest.Data;
                    Address_ForeColor.BackColor = unitData.FontColor;
                    Address_BlackColor.BackColor = unitData.BlackColor;
                    Address_ColPixel.Value = unitData.Width;
                    Address_RowPixel.Value = unitData.Height;
                    Adress_ColNum.Value = unitData.CNum;
                    Adress_RowNum.Value = unitData.RNum;
                    //通过_iUnitTest调用SetUint()函数，以开始显示点阵图
                    TestUnit();
                    break;
                case 4://显示框
                    if (!_frmMain.Visible)
                        _frmMain.Show();
                    _iBorder = this;
                    // The four boxes are filled from the window's current bounds; each assignment
                    // fires its ValueChanged handler, which writes that same value back, so the
                    // window stays where it is. Form_x and Form_y accept -65535..65535 (the flags
                    // word sets the decimal's sign bit), width and height 10..65535.
                    var po = _iBorder.GetLocation();
                    var si = _iBorder.GetSize();
                    Form_x.Value = po.X;
                    Form_y.Value = po.Y;
                    Form_Width.Value = si.Width;
                    Form_Height.Value = si.Height;
                    break;
            }
        }

        #region 灰度
        /// <summary>
        /// 选择红色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbRed_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for the button being cleared as well as the one being set; the
            // guard drops the cleared one so SetGray runs once per switch. A sender that is not a
            // RadioButton passes the guard.
            if (sender is RadioButton && !((RadioButton)sender).Checked) return;
            //设置灰色
            sg.Color = EColor.Red;
            // The level is re-read from the gray box so the new colour is drawn at whatever level
            // is currently chosen.
            sg.Value = (int)Gray_ColorValue.Value;
            _iGrayTest.SetGray(sg);
        }

        /// <summary>
        /// 选择绿色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbGreen_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton && !((RadioButton)sender).Checked) return;
            sg.Color = EColor.Green;
            sg.Value = (int)Gray_ColorValue.Value;
            _iGrayTest.SetGray(sg);
        }

        /// <summary>
        /// 选择蓝色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbBlue_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton && !((RadioButton)sender).Checked) return;
            sg.Color = EColor.Blue;
            sg.Value = (int)Gray_ColorValue.Value;
            _iGrayTest.SetGray(sg);
        }

        /// <summary>
        /// 选择白色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbWhite_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton && !((RadioButton)sender).Checked) return;
            sg.Color = EColor.White;
            sg.Value = (int)Gray_ColorValue.Value;
            _iGrayTest.SetGray(sg);
        }

        /// <summary>
        /// 灰度值被改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Gray_ColorValue_ValueChanged(object sender, EventArgs e)
        {
            // Starts from the test's current Data rather than sg so the chosen colour is kept and
            // only the level changes; the box limits it to 0..255, so 128 with green selected
            // gives SetGray with Green and 128.
            sg = _iGrayTest.Data;
            sg.Value = (int)Gray_ColorValue.Value;
            _iGrayTest.SetGray(sg);
        } 
        #endregion
        #region 扫描动态图
        /// <summary>
        /// 显示扫描动态图
        /// </summary>
        private void TestScan()
        {
            // A fresh SGrid is built from the controls on each call; each checked box ORs in its
            // flag, so with row and right checked the type holds HorizontalBar | RightDiagonalBar.
            SGrid sg = new SGrid();
            sg.FontColor = btForeColor.BackColor;
            sg.BlackColor = btBackColor.BackColor;
            sg.ScaleWidth = (int)gridSpace.Value;
            sg.Speed = (int)gradSpeed.Value;
            if (cbgridRow.Checked)
                sg.GridType |= EGrid.HorizontalBar;
            if (cbgridCol.Checked)
                sg.GridType |= EGrid.VerticalBar;
            if (cbgridleft.Checked)
                sg.GridType |= EGrid.LeftDiagonalBar;
            if (cbgridRight.Checked)
                sg.GridType |= EGrid.RightDiagonalBar;
            // SetGrid passes the settings and Start runs the animation; every control on the scan
            // tab ends up here.
            _iGridTest.SetGrid(sg);
            _iGridTest.Start();
        }

        /// <summary>
        /// 设置亮灯颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btForeColor_Click(object sender, EventArgs e)
        {
            // The colour is applied only when the dialog returns OK; cancelling leaves the button
            // and the running pattern unchanged. The button's BackColor is the stored foreground
            // colour that TestScan reads.
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                btForeColor.BackColor = colorDialog1.Color;
                TestScan();
            }
        }

        /// <summary>
        /// 设置背景颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btBackColor_Click(object sender, EventArgs e)
        {
            // colorDialog1 is shared by all colour buttons, so it opens on the last colour picked
            // for any of them.
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                btBackColor.BackColor = colorDialog1.Color;
                TestScan();
            }
        }

        /// <summary>
        /// Speed ranges 10..65535; any change restarts the pattern through TestScan.
        /// </summary>
        private void gradSpeed_ValueChanged(object sender, EventArgs e)
        {
            TestScan();
        }

        /// <summary>
        /// Spacing ranges 2..1000.
        /// </summary>
        private void gridSpace_ValueChanged(object sender, EventArgs e)
        {
            TestScan();
        }

        /// <summary>
        /// Toggling any of the four boxes rebuilds the whole SGrid from all of them, so the boxes
        /// keep no state of their own.
        /// </summary>
        private void cbgridRow_CheckedChanged(object sender, EventArgs e)
        {
            TestScan();
        }

        private void cbgridCol_CheckedChanged(object sender, EventArgs e)
        {
            TestScan();
        }

        private void cbgridleft_CheckedChanged(object sender, EventArgs e)
        {
            TestScan();
        }

        private void cbgridRight_CheckedChanged(object sender, EventArgs e)
        {
            TestScan();
        } 
        #endregion
        #region 网格屏
        /// <summary>
        /// Unlike TestScan, the settings are handed over by assigning Data and then calling Start;
        /// the colours again come from the two buttons' BackColor. With the designer defaults this
        /// sends 8 columns, 8 rows and 32 by 32 pixels.
        /// </summary>
        private void TestUnit()
        {
            SUnit su = new SUnit();
            su.CNum = (int)Adress_ColNum.Value;
            su.RNum = (int)Adress_RowNum.Value;
            su.Width = (int)Address_ColPixel.Value;
            su.Height = (int)Address_RowPixel.Value;
            su.FontColor = Address_ForeColor.BackColor;
            su.BlackColor = Address_BlackColor.BackColor;
            _iUnitTest.Data = su;
            _iUnitTest.Start();
        }

        /// <summary>
        /// As with the scan colours, only an OK result changes the button colour and redraws.
        /// </summary>
        private void Address_ForeColor_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                Address_ForeColor.BackColor = colorDialog1.Color;
                TestUnit();
            }
        }

        private void Address_BlackColor_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                Address_BlackColor.BackColor = colorDialog1.Color;
                TestUnit();
            }
        }

        /// <summary>
        /// Column and row counts range 1..255.
        /// </summary>
        private void Adress_ColNum_ValueChanged(object sender, EventArgs e)
        {
            TestUnit();
        }

        private void Adress_RowNum_ValueChanged(object sender, EventArgs e)
        {
            TestUnit();
        }

        /// <summary>
        /// Pixel width and height range 10..512.
        /// </summary>
        private void Address_ColPixel_ValueChanged(object sender, EventArgs e)
        {
            TestUnit();
        }

        private void Address_RowPixel_ValueChanged(object sender, EventArgs e)
        {
            TestUnit();
        }

        #endregion
        #region 显示框
        /// <summary>
        /// 改变X坐标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_x_ValueChanged(object sender, EventArgs e)
        {
            // Point is a struct, so p is a copy; changing X does nothing until SetLocation writes
            // it back, and reading first keeps Y unchanged.
            var p = _iBorder.GetLocation();
            p.X = (int)Form_x.Value;
            _iBorder.SetLocation(p);
        }
        /// <summary>
        /// 改变Y坐标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_y_ValueChanged(object sender, EventArgs e)
        {
            var p = _iBorder.GetLocation();
            p.Y = (int)Form_y.Value;
            _iBorder.SetLocation(p);
        }
        /// <summary>
        /// 改变宽度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_Width_ValueChanged(object sender, EventArgs e)
        {
            // Size is also a struct; reading it first keeps the height while only the width
            // changes.
            var s = _iBorder.GetSize();
            s.Width = (int)Form_Width.Value;
            _iBorder.SetSize(s);
        }

        /// <summary>
        /// 改变高度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_Height_ValueChanged(object sender, EventArgs e)
        {
            var s = _iBorder.GetSize();
            s.Height = (int)Form_Height.Value;
            _iBorder.SetSize(s);
        }
        /// <summary>
        /// 默认窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDefault_Click(object sender, EventArgs e)
        {
            // Each assignment fires the matching ValueChanged handler, so the window is moved to
            // 0,0 and then resized one dimension at a time.
            Form_x.Value = 0;
            Form_y.Value = 0;
            //窗口改为默认大小256*256
            Form_Width.Value = 256;
            Form_Height.Value = 256;
        }

        /// <summary>
        /// These IBorder members forward straight to the display window, so _iBorder = this makes
        /// the frame handlers act on that window rather than on this form.
        /// </summary>
        public Point GetLocation()
        {
            return _frmMain.Location;
        }

        public void SetLocation(Point point)
        {
            _frmMain.Location = point;
        }

        public Size GetSize()
        {
            return _frmMain.Size;
        }

        public void SetSize(Size size)
        {
            _frmMain.Size = size;
        }  
        #endregion


        private void FrmTestTool_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing is the point where the current window bounds and pattern data are written to
            // MainSetting.
            Save();
        }

        private void btnAutoGray_Click(object sender, EventArgs e)
        {
            // The display window is made visible before AutoTest is started on the gray test.
            if (!_frmMain.Visible)
                _frmMain.Show();
            _cGrayTest.AutoTest();
        }

        private void btnGrayBar_Click(object sender, EventArgs e)
        {
            if (!_frmMain.Visible)
                _frmMain.Show();
            // Any running gray test is stopped first, then the shared drawer is switched to gray
            // bars.
            _cGrayTest.Stop();
            _cDraw.SetGrayBarType();
        }

        private void btnShowPos_Click(object sender, EventArgs e)
        {
            // The display window is hidden and the gray test stopped before a new LocationTest
            // window opens; each click opens another instance.
            if (_frmMain.Visible)
                _frmMain.Hide();
            _cGrayTest.Stop();
            new LocationTest().Show();
        }
    }
}
