using System.Windows.Forms;

namespace BelreDor.BLL.Test
{
    partial class FrmGirdTest
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmGirdTest));
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.cboxGrid_H = new System.Windows.Forms.CheckBox();
            this.cboxGrid_V = new System.Windows.Forms.CheckBox();
            this.cboxGrid_L = new System.Windows.Forms.CheckBox();
            this.cboxGrid_R = new System.Windows.Forms.CheckBox();
            this.txtGrid_Scale = new System.Windows.Forms.NumericUpDown();
            this.label15 = new System.Windows.Forms.Label();
            this.txtGrid_Speed = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.btnGrid_ForeColor = new System.Windows.Forms.Button();
            this.btnGrid_BlackColor = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtGrid_Scale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtGrid_Speed)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox7
            // 
            resources.ApplyResources(this.groupBox7, "groupBox7");
            this.groupBox7.Controls.Add(this.cboxGrid_H);
            this.groupBox7.Controls.Add(this.cboxGrid_V);
            this.groupBox7.Controls.Add(this.cboxGrid_L);
            this.groupBox7.Controls.Add(this.cboxGrid_R);
            this.groupBox7.Controls.Add(this.txtGrid_Scale);
            this.groupBox7.Controls.Add(this.label15);
            this.groupBox7.Controls.Add(this.txtGrid_Speed);
            this.groupBox7.Controls.Add(this.label14);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabStop = false;
            // 
            // cboxGrid_H
            // 
            resources.ApplyResources(this.cboxGrid_H, "cboxGrid_H");
            this.cboxGrid_H.Name = "cboxGrid_H";
            this.cboxGrid_H.UseVisualStyleBackColor = true;
            this.cboxGrid_H.CheckedChanged += new System.EventHandler(this.cboxGrid_H_CheckedChanged);
            // 
            // cboxGrid_V
            // 
            resources.ApplyResources(this.cboxGrid_V, "cboxGrid_V");
            this.cboxGrid_V.Checked = true;
            this.cboxGrid_V.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cboxGrid_V.Name = "cboxGrid_V";
            this.cboxGrid_V.UseVisualStyleBackColor = true;
            this.cboxGrid_V.CheckedChanged += new System.EventHandler(this.cboxGrid_H_CheckedChanged);
            // 
            // cboxGrid_L
            // 
            resources.ApplyResources(this.cboxGrid_L, "cboxGrid_L");
            this.cboxGrid_L.Name = "cboxGrid_L";
            this.cboxGrid_L.UseVisualStyleBackColor = true;
            this.cboxGrid_L.CheckedChanged += new System.EventHandler(this.cboxGrid_H_CheckedChanged);
            // 
            // cboxGrid_R
            // 
            resources.ApplyResources(this.cboxGrid_R, "cboxGrid_R");
            this.cboxGrid_R.Name = "cboxGrid_R";
            this.cboxGrid_R.UseVisualStyleBackColor = true;
            this.cboxGrid_R.CheckedChanged += new System.EventHandler(this.cboxGrid_H_CheckedChanged);
            // 
            // txtGrid_Scale
            // 
            resources.ApplyResources(this.txtGrid_Scale, "txtGrid_Scale");
            this.txtGrid_Scale.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.txtGrid_Scale.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.txtGrid_Scale.Name = "txtGrid_Scale";
            this.txtGrid_Scale.Value = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.txtGrid_Scale.ValueChanged += new System.EventHandler(this.txtGrid_Scale_ValueChanged);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // txtGrid_Speed
            // 
            resources.ApplyResources(this.txtGrid_Speed, "txtGrid_Speed");
            this.txtGrid_Speed.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.txtGrid_Speed.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.txtGrid_Speed.Name = "txtGrid_Speed";
            this.txtGrid_Speed.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.txtGrid_Speed.ValueChanged += new System.EventHandler(this.txtGrid_Speed_ValueChanged);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // btnGrid_ForeColor
            // 
            resources.ApplyResources(this.btnGrid_ForeColor, "btnGrid_ForeColor");
            this.btnGrid_ForeColor.BackColor = System.Drawing.Color.White;
            this.btnGrid_ForeColor.ForeColor = System.Drawing.Color.Black;
            this.btnGrid_ForeColor.Name = "btnGrid_ForeColor";
            this.btnGrid_ForeColor.UseVisualStyleBackColor = false;
            this.btnGrid_ForeColor.Click += new System.EventHandler(this.btnGrid_ForeColor_Click);
            // 
            // btnGrid_BlackColor
            // 
            resources.ApplyResources(this.btnGrid_BlackColor, "btnGrid_BlackColor");
            this.btnGrid_BlackColor.BackColor = System.Drawing.Color.Black;
            this.btnGrid_BlackColor.ForeColor = System.Drawing.Color.Black;
            this.btnGrid_BlackColor.Name = "btnGrid_BlackColor";
            this.btnGrid_BlackColor.UseVisualStyleBackColor = false;
            this.btnGrid_BlackColor.Click += new System.EventHandler(this.btnGrid_BlackColor_Click);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // FrmGirdTest
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.btnGrid_ForeColor);
            this.Controls.Add(this.btnGrid_BlackColor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmGirdTest";
            this.Load += new System.EventHandler(this.FrmGirdTest_Load);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtGrid_Scale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtGrid_Speed)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GroupBox groupBox7;
        private CheckBox cboxGrid_H;
        private CheckBox cboxGrid_V;
        private CheckBox cboxGrid_L;
        private CheckBox cboxGrid_R;
        private NumericUpDown txtGrid_Scale;
        private Label label15;
        private NumericUpDown txtGrid_Speed;
        private Label label14;
        private Label label12;
        private Label label13;
        private Button btnGrid_ForeColor;
        private Button btnGrid_BlackColor;
        private Button btnApply;
        private Button btnExit;
        private ColorDialog colorDialog1;
    }
}
