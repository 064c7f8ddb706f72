namespace BelreDor.BLL.Test
{
    partial class FrmTestTool
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmTestTool));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabOthertest = new System.Windows.Forms.TabPage();
            this.btnShowPos = new System.Windows.Forms.Button();
            this.btnGrayBar = new System.Windows.Forms.Button();
            this.btnAutoGray = new System.Windows.Forms.Button();
            this.tabSingle = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.Gray_ColorValue = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.rbWhite = new System.Windows.Forms.RadioButton();
            this.rbBlue = new System.Windows.Forms.RadioButton();
            this.rbGreen = new System.Windows.Forms.RadioButton();
            this.rbRed = new System.Windows.Forms.RadioButton();
            this.tabScan = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbgridRight = new System.Windows.Forms.CheckBox();
            this.cbgridleft = new System.Windows.Forms.CheckBox();
            this.cbgridCol = new System.Windows.Forms.CheckBox();
            this.cbgridRow = new System.Windows.Forms.CheckBox();
            this.gridSpace = new System.Windows.Forms.NumericUpDown();
            this.gradSpeed = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btBackColor = new System.Windows.Forms.Button();
            this.btForeColor = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tabUnitShow = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.Address_RowPixel = new System.Windows.Forms.NumericUpDown();
            this.Address_ColPixel = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.Address_BlackColor = new System.Windows.Forms.Button();
            this.Address_ForeColor = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.Adress_RowNum = new System.Windows.Forms.NumericUpDown();
            this.Adress_ColNum = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tabFrmSet = new System.Windows.Forms.TabPage();
            this.button1 = new System.Windows.Forms.Button();
            this.btnDefault = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.Form_Height = new System.Windows.Forms.NumericUpDown();
            this.Form_Width = new System.Windows.Forms.NumericUpDown();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.Form_y = new System.Windows.Forms.NumericUpDown();
            this.Form_x = new System.Windows.Forms.NumericUpDown();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.tabControl1.SuspendLayout();
            this.tabOthertest.SuspendLayout();
            this.tabSingle.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Gray_ColorValue)).BeginInit();
            this.tabScan.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSpace)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gradSpeed)).BeginInit();
            this.tabUnitShow.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Address_RowPixel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Address_ColPixel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Adress_RowNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Adress_ColNum)).BeginInit();
            this.tabFrmSet.SuspendLayout();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Form_Height)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Form_Width)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Form_y)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Form_x)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabOthertest);
            this.tabControl1.Controls.Add(this.tabSingle);
            this.tabControl1.Controls.Add(this.tabScan);
            this.tabControl1.Controls.Add(this.tabUnitShow);
            this.tabControl1.Controls.Add(this.tabFrmSet);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            // 
            // tabOthertest
            // 
            this.tabOthertest.BackColor = System.Drawing.Color.FromArgb(0, 92, 157);
            this.tabOthertest.Controls.Add(this.btnShowPos);
            this.tabOthertest.Controls.Add(this.btnGrayBar);
            this.tabOthertest.Controls.Add(this.btnAutoGray);
            resources.ApplyResources(this.tabOthertest, "tabOthertest");
            this.tabOthertest.Name = "tabOthertest";
            // 
            // btnShowPos
            // 
            this.btnShowPos.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btnShowPos, "btnShowPos");
            this.btnShowPos.Name = "btnShowPos";
            this.btnShowPos.UseVisualStyleBackColor = false;
            this.btnShowPos.Click += new System.EventHandler(this.btnShowPos_Click);
            // 
            // btnGrayBar
            // 
            this.btnGrayBar.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btnGrayBar, "btnGrayBar");
            this.btnGrayBar.Name = "btnGrayBar";
            this.btnGrayBar.UseVisualStyleBackColor = false;
            this.btnGrayBar.Click += new System.EventHandler(this.btnGrayBar_Click);
            // 
            // btnAutoGray
            // 
            this.btnAutoGray.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.btnAutoGray, "btnAutoGray");
            this.btnAutoGray.Name = "btnAutoGray";
            this.btnAutoGray.UseVisualStyleBackColor = false;
            this.btnAutoGray.Click += new System.EventHandler(this.btnAutoGray_Click);
            // 
            // tabSingle
            // 
            this.tabSingle.BackColor = System.Drawing.Color.FromArgb(0, 92, 157);
            this.tabSingle.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.tabSingle, "tabSingle");
            this.tabSingle.Name = "tabSingle";
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.FromArgb(0, 92, 157);
            this.groupBox1.Controls.Add(this.Gray_ColorValue);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.rbWhite);
            this.groupBox1.Controls.Add(this.rbBlue);
            this.groupBox1.Controls.Add(this.rbGreen);
            this.groupBox1.Controls.Add(this.rbRed);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // Gray_ColorValue
            // 
            resources.ApplyResources(this.Gray_ColorValue, "Gray_ColorValue");
            this.Gray_ColorValue.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.Gray_ColorValue.Name = "Gray_ColorValue";
            this.Gray_ColorValue.Value = new decimal(new int[] { 255, 0, 0, 0 });
            this.Gray_ColorValue.ValueChanged += new System.EventHandler(this.Gray_ColorValue_ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // rbWhite
            // 
            resources.ApplyResources(this.rbWhite, "rbWhite");
            this.rbWhite.BackColor = System.Drawing.Color.White;
            this.rbWhite.ForeColor = System.Drawing.SystemColors.ControlText;
            this.rbWhite.Name = "rbWhite";
            this.rbWhite.TabStop = true;
            this.rbWhite.UseVisualStyleBackColor = false;
            this.rbWhite.CheckedChanged += new System.EventHandler(this.rbWhite_CheckedChanged);
            // 
            // rbBlue
            // 
            resources.ApplyResources(this.rbBlue, "rbBlue");
            this.rbBlue.BackColor = System.Drawing.Color.Blue;
            this.rbBlue.Name = "rbBlue";
            this.rbBlue.TabStop = true;
            this.rbBlue.UseVisualStyleBackColor = false;
            this.rbBlue.CheckedChanged += new System.EventHandler(this.rbBlue_CheckedChanged);
            // 
            // rbGreen
            // 
            resources.ApplyResources(this.rbGreen, "rbGreen");
            this.rbGreen.BackColor = System.Drawing.Color.Green;
            this.rbGreen.Name = "rbGreen";
            this.rbGreen.TabStop = true;
            this.rbGreen.UseVisualStyleBackColor = false;
            this.rbGreen.CheckedChanged += new System.EventHandler(this.rbGreen_CheckedChanged);
            // 
            // rbRed
            // 
            resources.ApplyResources(this.rbRed, "rbRed");
            this.rbRed.BackColor = System.Drawing.Color.Red;
            this.rbRed.Checked = true;
            this.rbRed.Name = "rbRed";
            this.rbRed.TabStop = true;
            this.rbRed.UseVisualStyleBackColor = false;
            this.rbRed.CheckedChanged += new System.EventHandler(this.rbRed_CheckedChanged);
            // 
            // tabScan
            // 
            this.tabScan.BackColor = System.Drawing.Color.FromArgb(0, 92, 157);
            this.tabScan.Controls.Add(this.groupBox2);
            this.tabScan.Controls.Add(this.btBackColor);
            this.tabScan.Controls.Add(this.btForeColor);
            this.tabScan.Controls.Add(this.label3);
            this.tabScan.Controls.Add(this.label2);
            this.tabScan.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.tabScan, "tabScan");
            this.tabScan.Name = "tabScan";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbgridRight);
            this.groupBox2.Controls.Add(this.cbgridleft);
            this.groupBox2.Controls.Add(this.cbgridCol);
            this.groupBox2.Controls.Add(this.cbgridRow);
            this.groupBox2.Controls.Add(this.gridSpace);
            this.groupBox2.Controls.Add(this.gradSpeed);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label4);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // cbgridRight
            // 
            resources.ApplyResources(this.cbgridRight, "cbgridRight");
            this.cbgridRight.Name = "cbgridRight";
            this.cbgridRight.UseVisualStyleBackColor = true;
            this.cbgridRight.CheckedChanged += new System.EventHandler(this.cbgridRight_CheckedChanged);
            // 
            // cbgridleft
            // 
            resources.ApplyResources(this.cbgridleft, "cbgridleft");
            this.cbgridleft.Name = "cbgridleft";
            this.cbgridleft.UseVisualStyleBackColor = true;
            this.cbgridleft.CheckedChanged += new System.EventHandler(this.cbgridleft_CheckedChanged);
            // 
            // cbgridCol
            // 
            resources.ApplyResources(this.cbgridCol, "cbgridCol");
            this.cbgridCol.Checked = true;
            this.cbgridCol.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbgridCol.Name = "cbgridCol";
            this.cbgridCol.UseVisualStyleBackColor = true;
            this.cbgridCol.CheckedChanged += new System.EventHandler(this.cbgridCol_CheckedChanged);
            // 
            // cbgridRow
            // 
            resources.ApplyResources(this.cbgridRow, "cbgridRow");
            this.cbgridRow.Name = "cbgridRow";
            this.cbgridRow.UseVisualStyleBackColor = true;
            this.cbgridRow.CheckedChanged += new System.EventHandler(this.cbgridRow_CheckedChanged);
            // 
            // gridSpace
            // 
            resources.ApplyResources(this.gridSpace, "gridSpace");
            this.gridSpace.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.gridSpace.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.gridSpace.Name = "gridSpace";
            this.gridSpace.Value = new decimal(new int[] { 16, 0, 0, 0 });
            this.gridSpace.ValueChanged += new System.EventHandler(this.gridSpace_ValueChanged);
            // 
            // gradSpeed
            // 
            resources.ApplyResources(this.gradSpeed, "gradSpeed");
            this.gradSpeed.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.gradSpeed.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.gradSpeed.Name = "gradSpeed";
            this.gradSpeed.Value = new decimal(new int[] { 500, 0, 0, 0 });
            this.gradSpeed.ValueChanged += new System.EventHandler(this.gradSpeed_ValueChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // btBackColor
            // 
            this.btBackColor.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.btBackColor, "btBackColor");
            this.btBackColor.Name = "btBackColor";
            this.btBackColor.UseVisualStyleBackColor = false;
            this.btBackColor.Click += new System.EventHandler(this.btBackColor_Click);
            // 
            // btForeColor
            // 
            this.btForeColor.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btForeColor, "btForeColor");
            this.btForeColor.Name = "btForeColor";
            this.btForeColor.UseVisualStyleBackColor = false;
            this.btForeColor.Click += new System.EventHandler(this.btForeColor_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tabUnitShow
            // 
            this.tabUnitShow.BackColor = System.Drawing.Color.FromArgb(0, 92, 157);
            this.tabUnitShow.Controls.Add(this.groupBox3);
            this.tabUnitShow.Controls.Add(this.Adress_RowNum);
            this.tabUnitShow.Controls.Add(this.Adress_ColNum);
            this.tabUnitShow.Controls.Add(this.label7);
            this.tabUnitShow.Controls.Add(this.label6);
            this.tabUnitShow.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.tabUnitShow, "tabUnitShow");
            this.tabUnitShow.Name = "tabUnitShow";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.Address_RowPixel);
            this.groupBox3.Controls.Add(this.Address_ColPixel);
            this.groupBox3.Controls.Add(this.label11);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.Address_BlackColor);
            this.groupBox3.Controls.Add(this.Address_ForeColor);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.label8);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // Address_RowPixel
            // 
            resources.ApplyResources(this.Address_RowPixel, "Address_RowPixel");
            this.Address_RowPixel.Maximum = new decimal(new int[] { 512, 0, 0, 0 });
            this.Address_RowPixel.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.Address_RowPixel.Name = "Address_RowPixel";
            this.Address_RowPixel.Value = new decimal(new int[] { 32, 0, 0, 0 });
            this.Address_RowPixel.ValueChanged += new System.EventHandler(this.Address_RowPixel_ValueChanged);
            // 
            // Address_ColPixel
            // 
            resources.ApplyResources(this.Address_ColPixel, "Address_ColPixel");
            this.Address_ColPixel.Maximum = new decimal(new int[] { 512, 0, 0, 0 });
            this.Address_ColPixel.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.Address_ColPixel.Name = "Address_ColPixel";
            this.Address_ColPixel.Value = new decimal(new int[] { 32, 0, 0, 0 });
            this.Address_ColPixel.ValueChanged += new System.EventHandler(this.Address_ColPixel_ValueChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // Address_BlackColor
            // 
            this.Address_BlackColor.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.Address_BlackColor, "Address_BlackColor");
            this.Address_BlackColor.Name = "Address_BlackColor";
            this.Address_BlackColor.UseVisualStyleBackColor = false;
            this.Address_BlackColor.Click += new System.EventHandler(this.Address_BlackColor_Click);
            // 
            // Address_ForeColor
            // 
            this.Address_ForeColor.BackColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.Address_ForeColor, "Address_ForeColor");
            this.Address_ForeColor.Name = "Address_ForeColor";
            this.Address_ForeColor.UseVisualStyleBackColor = false;
            this.Address_ForeColor.Click += new System.EventHandler(this.Address_ForeColor_Click);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // Adress_RowNum
            // 
            resources.ApplyResources(this.Adress_RowNum, "Adress_RowNum");
            this.Adress_RowNum.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.Adress_RowNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.Adress_RowNum.Name = "Adress_RowNum";
            this.Adress_RowNum.Value = new decimal(new int[] { 8, 0, 0, 0 });
            this.Adress_RowNum.ValueChanged += new System.EventHandler(this.Adress_RowNum_ValueChanged);
            // 
            // Adress_ColNum
            // 
            resources.ApplyResources(this.Adress_ColNum, "Adress_ColNum");
            this.Adress_ColNum.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.Adress_ColNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.Adress_ColNum.Name = "Adress_ColNum";
            this.Adress_ColNum.Value = new decimal(new int[] { 8, 0, 0, 0 });
            this.Adress_ColNum.ValueChanged += new System.EventHandler(this.Adress_ColNum_ValueChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tabFrmSet
            // 
            this.tabFrmSet.BackColor = System.Drawing.Color.FromArgb(0, 92, 157);
            this.tabFrmSet.Controls.Add(this.button1);
            this.tabFrmSet.Controls.Add(this.btnDefault);
            this.tabFrmSet.Controls.Add(this.groupBox5);
            this.tabFrmSet.Controls.Add(this.groupBox4);
            this.tabFrmSet.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.tabFrmSet, "tabFrmSet");
            this.tabFrmSet.Name = "tabFrmSet";
            // 
            // button1
            // 
            this.button1.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // btnDefault
            // 
            this.btnDefault.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.btnDefault, "btnDefault");
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.Form_Height);
            this.groupBox5.Controls.Add(this.Form_Width);
            this.groupBox5.Controls.Add(this.label15);
            this.groupBox5.Controls.Add(this.label14);
            this.groupBox5.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // Form_Height
            // 
            resources.ApplyResources(this.Form_Height, "Form_Height");
            this.Form_Height.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.Form_Height.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.Form_Height.Name = "Form_Height";
            this.Form_Height.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.Form_Height.ValueChanged += new System.EventHandler(this.Form_Height_ValueChanged);
            // 
            // Form_Width
            // 
            resources.ApplyResources(this.Form_Width, "Form_Width");
            this.Form_Width.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.Form_Width.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.Form_Width.Name = "Form_Width";
            this.Form_Width.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.Form_Width.ValueChanged += new System.EventHandler(this.Form_Width_ValueChanged);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // groupBox4
            // 
            this.groupBox4.BackColor = System.Drawing.Color.FromArgb(0, 92, 157);
            this.groupBox4.Controls.Add(this.Form_y);
            this.groupBox4.Controls.Add(this.Form_x);
            this.groupBox4.Controls.Add(this.label13);
            this.groupBox4.Controls.Add(this.label12);
            this.groupBox4.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // Form_y
            // 
            resources.ApplyResources(this.Form_y, "Form_y");
            this.Form_y.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.Form_y.Minimum = new decimal(new int[] { 65535, 0, 0, -2147483648 });
            this.Form_y.Name = "Form_y";
            this.Form_y.ValueChanged += new System.EventHandler(this.Form_y_ValueChanged);
            // 
            // Form_x
            // 
            resources.ApplyResources(this.Form_x, "Form_x");
            this.Form_x.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.Form_x.Minimum = new decimal(new int[] { 65535, 0, 0, -2147483648 });
            this.Form_x.Name = "Form_x";
            this.Form_x.ValueChanged += new System.EventHandler(this.Form_x_ValueChanged);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // FrmTestTool
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.tabControl1);
            this.MaximizeBox = false;
            this.Name = "FrmTestTool";
            this.ShowInTaskbar = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmTestTool_FormClosed);
            this.Controls.SetChildIndex(this.tabControl1, 0);
            this.tabControl1.ResumeLayout(false);
            this.tabOthertest.ResumeLayout(false);
            this.tabSingle.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Gray_ColorValue)).EndInit();
            this.tabScan.ResumeLayout(false);
            this.tabScan.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSpace)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gradSpeed)).EndInit();
            this.tabUnitShow.ResumeLayout(false);
            this.tabUnitShow.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Address_RowPixel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Address_ColPixel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Adress_RowNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Adress_ColNum)).EndInit();
            this.tabFrmSet.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Form_Height)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Form_Width)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Form_y)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Form_x)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabOthertest;
        private System.Windows.Forms.TabPage tabSingle;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown Gray_ColorValue;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton rbWhite;
        private System.Windows.Forms.RadioButton rbBlue;
        private System.Windows.Forms.RadioButton rbGreen;
        private System.Windows.Forms.RadioButton rbRed;
        private System.Windows.Forms.TabPage tabScan;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cbgridRight;
        private System.Windows.Forms.CheckBox cbgridleft;
        private System.Windows.Forms.CheckBox cbgridCol;
        private System.Windows.Forms.CheckBox cbgridRow;
        private System.Windows.Forms.NumericUpDown gridSpace;
        private System.Windows.Forms.NumericUpDown gradSpeed;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btBackColor;
        private System.Windows.Forms.Button btForeColor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabPage tabUnitShow;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.NumericUpDown Address_RowPixel;
        private System.Windows.Forms.NumericUpDown Address_ColPixel;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button Address_BlackColor;
        private System.Windows.Forms.Button Address_ForeColor;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown Adress_RowNum;
        private System.Windows.Forms.NumericUpDown Adress_ColNum;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TabPage tabFrmSet;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.NumericUpDown Form_Height;
        private System.Windows.Forms.NumericUpDown Form_Width;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.NumericUpDown Form_y;
        private System.Windows.Forms.NumericUpDown Form_x;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.Button btnShowPos;
        private System.Windows.Forms.Button btnGrayBar;
        private System.Windows.Forms.Button btnAutoGray;
    }
}
