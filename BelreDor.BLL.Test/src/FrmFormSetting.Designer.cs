namespace BelreDor.BLL.Test
{
    partial class FrmFormSetting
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmFormSetting));
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.txtForm_Height = new System.Windows.Forms.NumericUpDown();
            this.txtForm_Width = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtForm_x = new System.Windows.Forms.NumericUpDown();
            this.txtForm_y = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnDefault = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtForm_Height)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtForm_Width)).BeginInit();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtForm_x)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtForm_y)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox6
            // 
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Controls.Add(this.txtForm_Height);
            this.groupBox6.Controls.Add(this.txtForm_Width);
            this.groupBox6.Controls.Add(this.label2);
            this.groupBox6.Controls.Add(this.label1);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // txtForm_Height
            // 
            resources.ApplyResources(this.txtForm_Height, "txtForm_Height");
            this.txtForm_Height.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.txtForm_Height.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.txtForm_Height.Name = "txtForm_Height";
            this.txtForm_Height.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.txtForm_Height.ValueChanged += new System.EventHandler(this.txtForm_Height_ValueChanged);
            this.txtForm_Height.Enter += new System.EventHandler(this.txtForm_Height_ValueChanged);
            // 
            // txtForm_Width
            // 
            resources.ApplyResources(this.txtForm_Width, "txtForm_Width");
            this.txtForm_Width.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.txtForm_Width.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.txtForm_Width.Name = "txtForm_Width";
            this.txtForm_Width.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.txtForm_Width.ValueChanged += new System.EventHandler(this.txtForm_Width_ValueChanged);
            this.txtForm_Width.Enter += new System.EventHandler(this.txtForm_Width_ValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox5
            // 
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Controls.Add(this.label3);
            this.groupBox5.Controls.Add(this.label4);
            this.groupBox5.Controls.Add(this.txtForm_x);
            this.groupBox5.Controls.Add(this.txtForm_y);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // txtForm_x
            // 
            resources.ApplyResources(this.txtForm_x, "txtForm_x");
            this.txtForm_x.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.txtForm_x.Name = "txtForm_x";
            this.txtForm_x.ValueChanged += new System.EventHandler(this.txtForm_x_ValueChanged);
            // 
            // txtForm_y
            // 
            resources.ApplyResources(this.txtForm_y, "txtForm_y");
            this.txtForm_y.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.txtForm_y.Name = "txtForm_y";
            this.txtForm_y.ValueChanged += new System.EventHandler(this.txtForm_y_ValueChanged);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnDefault
            // 
            resources.ApplyResources(this.btnDefault, "btnDefault");
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // FrmFormSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.groupBox5);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmFormSetting";
            this.Load += new System.EventHandler(this.FrmFormSetting_Load);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtForm_Height)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtForm_Width)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtForm_x)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtForm_y)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.NumericUpDown txtForm_Height;
        private System.Windows.Forms.NumericUpDown txtForm_Width;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown txtForm_x;
        private System.Windows.Forms.NumericUpDown txtForm_y;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.Button btnExit;
    }
}
