namespace BelreDor.BLL.Test {
    partial class FrmUnitTest {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmUnitTest));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnAddress_ForeColor = new System.Windows.Forms.Button();
            this.btnAddress_BlackColor = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.txtAddress_RowPixel = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.txtAddress_ColPixel = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.txtAdress_RowNum = new System.Windows.Forms.NumericUpDown();
            this.txtAdress_ColNum = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.btnApply = new System.Windows.Forms.Button();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.btnCanle = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtAddress_RowPixel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAddress_ColPixel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAdress_RowNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAdress_ColNum)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.btnAddress_ForeColor);
            this.groupBox1.Controls.Add(this.btnAddress_BlackColor);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.txtAddress_RowPixel);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.txtAddress_ColPixel);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnAddress_ForeColor
            // 
            resources.ApplyResources(this.btnAddress_ForeColor, "btnAddress_ForeColor");
            this.btnAddress_ForeColor.BackColor = System.Drawing.Color.Red;
            this.btnAddress_ForeColor.ForeColor = System.Drawing.Color.Black;
            this.btnAddress_ForeColor.Name = "btnAddress_ForeColor";
            this.btnAddress_ForeColor.UseVisualStyleBackColor = false;
            this.btnAddress_ForeColor.Click += new System.EventHandler(this.btnAddress_ForeColor_Click);
            // 
            // btnAddress_BlackColor
            // 
            resources.ApplyResources(this.btnAddress_BlackColor, "btnAddress_BlackColor");
            this.btnAddress_BlackColor.BackColor = System.Drawing.Color.Black;
            this.btnAddress_BlackColor.ForeColor = System.Drawing.Color.Black;
            this.btnAddress_BlackColor.Name = "btnAddress_BlackColor";
            this.btnAddress_BlackColor.UseVisualStyleBackColor = false;
            this.btnAddress_BlackColor.Click += new System.EventHandler(this.btnAddress_BlackColor_Click);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // txtAddress_RowPixel
            // 
            resources.ApplyResources(this.txtAddress_RowPixel, "txtAddress_RowPixel");
            this.txtAddress_RowPixel.Maximum = new decimal(new int[] {
            512,
            0,
            0,
            0});
            this.txtAddress_RowPixel.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.txtAddress_RowPixel.Name = "txtAddress_RowPixel";
            this.txtAddress_RowPixel.Value = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.txtAddress_RowPixel.ValueChanged += new System.EventHandler(this.txt_ValueChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // txtAddress_ColPixel
            // 
            resources.ApplyResources(this.txtAddress_ColPixel, "txtAddress_ColPixel");
            this.txtAddress_ColPixel.Maximum = new decimal(new int[] {
            512,
            0,
            0,
            0});
            this.txtAddress_ColPixel.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.txtAddress_ColPixel.Name = "txtAddress_ColPixel";
            this.txtAddress_ColPixel.Value = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.txtAddress_ColPixel.ValueChanged += new System.EventHandler(this.txt_ValueChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // txtAdress_RowNum
            // 
            resources.ApplyResources(this.txtAdress_RowNum, "txtAdress_RowNum");
            this.txtAdress_RowNum.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.txtAdress_RowNum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtAdress_RowNum.Name = "txtAdress_RowNum";
            this.txtAdress_RowNum.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtAdress_RowNum.ValueChanged += new System.EventHandler(this.txt_ValueChanged);
            // 
            // txtAdress_ColNum
            // 
            resources.ApplyResources(this.txtAdress_ColNum, "txtAdress_ColNum");
            this.txtAdress_ColNum.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.txtAdress_ColNum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtAdress_ColNum.Name = "txtAdress_ColNum";
            this.txtAdress_ColNum.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtAdress_ColNum.ValueChanged += new System.EventHandler(this.txt_ValueChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnCanle
            // 
            resources.ApplyResources(this.btnCanle, "btnCanle");
            this.btnCanle.Name = "btnCanle";
            this.btnCanle.UseVisualStyleBackColor = true;
            this.btnCanle.Click += new System.EventHandler(this.btnCanle_Click);
            // 
            // FrmUnitTest
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnCanle);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txtAdress_RowNum);
            this.Controls.Add(this.txtAdress_ColNum);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label9);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmUnitTest";
            this.Load += new System.EventHandler(this.FrmUnitTest_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtAddress_RowPixel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAddress_ColPixel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAdress_RowNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAdress_ColNum)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnAddress_ForeColor;
        private System.Windows.Forms.Button btnAddress_BlackColor;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown txtAddress_RowPixel;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown txtAddress_ColPixel;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown txtAdress_RowNum;
        private System.Windows.Forms.NumericUpDown txtAdress_ColNum;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.Button btnCanle;
    }
}
