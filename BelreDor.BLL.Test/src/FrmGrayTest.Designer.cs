using System.Windows.Forms;

namespace BelreDor.BLL.Test
{
    partial class FrmGrayTest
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmGrayTest));
            this.gboxGray_SingleTest = new System.Windows.Forms.GroupBox();
            this.txtGray_ColorValue = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.rbtnGray_White = new System.Windows.Forms.RadioButton();
            this.rbtnGray_Blue = new System.Windows.Forms.RadioButton();
            this.rbtnGray_Green = new System.Windows.Forms.RadioButton();
            this.rbtnGray_Red = new System.Windows.Forms.RadioButton();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnEnter = new System.Windows.Forms.Button();
            this.gboxGray_SingleTest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtGray_ColorValue)).BeginInit();
            this.SuspendLayout();
            // 
            // gboxGray_SingleTest
            // 
            resources.ApplyResources(this.gboxGray_SingleTest, "gboxGray_SingleTest");
            this.gboxGray_SingleTest.Controls.Add(this.txtGray_ColorValue);
            this.gboxGray_SingleTest.Controls.Add(this.label5);
            this.gboxGray_SingleTest.Controls.Add(this.rbtnGray_White);
            this.gboxGray_SingleTest.Controls.Add(this.rbtnGray_Blue);
            this.gboxGray_SingleTest.Controls.Add(this.rbtnGray_Green);
            this.gboxGray_SingleTest.Controls.Add(this.rbtnGray_Red);
            this.gboxGray_SingleTest.Name = "gboxGray_SingleTest";
            this.gboxGray_SingleTest.TabStop = false;
            // 
            // txtGray_ColorValue
            // 
            resources.ApplyResources(this.txtGray_ColorValue, "txtGray_ColorValue");
            this.txtGray_ColorValue.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.txtGray_ColorValue.Name = "txtGray_ColorValue";
            this.txtGray_ColorValue.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.txtGray_ColorValue.ValueChanged += new System.EventHandler(this.txtGray_ColorValue_ValueChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // rbtnGray_White
            // 
            resources.ApplyResources(this.rbtnGray_White, "rbtnGray_White");
            this.rbtnGray_White.Name = "rbtnGray_White";
            this.rbtnGray_White.TabStop = true;
            this.rbtnGray_White.UseVisualStyleBackColor = true;
            this.rbtnGray_White.CheckedChanged += new System.EventHandler(this.rbtnGray_White_CheckedChanged);
            // 
            // rbtnGray_Blue
            // 
            resources.ApplyResources(this.rbtnGray_Blue, "rbtnGray_Blue");
            this.rbtnGray_Blue.Name = "rbtnGray_Blue";
            this.rbtnGray_Blue.TabStop = true;
            this.rbtnGray_Blue.UseVisualStyleBackColor = true;
            this.rbtnGray_Blue.CheckedChanged += new System.EventHandler(this.rbtnGray_Blue_CheckedChanged);
            // 
            // rbtnGray_Green
            // 
            resources.ApplyResources(this.rbtnGray_Green, "rbtnGray_Green");
            this.rbtnGray_Green.Name = "rbtnGray_Green";
            this.rbtnGray_Green.TabStop = true;
            this.rbtnGray_Green.UseVisualStyleBackColor = true;
            this.rbtnGray_Green.CheckedChanged += new System.EventHandler(this.rbtnGray_Green_CheckedChanged);
            // 
            // rbtnGray_Red
            // 
            resources.ApplyResources(this.rbtnGray_Red, "rbtnGray_Red");
            this.rbtnGray_Red.Name = "rbtnGray_Red";
            this.rbtnGray_Red.TabStop = true;
            this.rbtnGray_Red.UseVisualStyleBackColor = true;
            this.rbtnGray_Red.CheckedChanged += new System.EventHandler(this.rbtnGray_Red_CheckedChanged);
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnEnter
            // 
            resources.ApplyResources(this.btnEnter, "btnEnter");
            this.btnEnter.Name = "btnEnter";
            this.btnEnter.UseVisualStyleBackColor = true;
            this.btnEnter.Click += new System.EventHandler(this.btnEnter_Click);
            // 
            // FrmGrayTest
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnEnter);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.gboxGray_SingleTest);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmGrayTest";
            this.Load += new System.EventHandler(this.FrmGrayTest_Load);
            this.gboxGray_SingleTest.ResumeLayout(false);
            this.gboxGray_SingleTest.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtGray_ColorValue)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private GroupBox gboxGray_SingleTest;
        private NumericUpDown txtGray_ColorValue;
        private Label label5;
        private RadioButton rbtnGray_White;
        private RadioButton rbtnGray_Blue;
        private RadioButton rbtnGray_Green;
        private RadioButton rbtnGray_Red;
        private Button btnExit;
        private Button btnEnter;

    }
}
