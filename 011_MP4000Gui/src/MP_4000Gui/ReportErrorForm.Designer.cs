using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonUI;
using FieldTestReport;
using Resources;
using Util;

namespace MP_4000Gui
{
    partial class ReportErrorForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private ErrorInformationControl errorInformationControl1;
        private CustomButtonCtrl btnGenerate;
        private CustomButtonCtrl btnBack;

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
            this.errorInformationControl1 = new CommonUI.ErrorInformationControl();
            this.btnGenerate = new CommonUI.CustomButtonCtrl();
            this.btnBack = new CommonUI.CustomButtonCtrl();
            this.SuspendLayout();
            // 
            // errorInformationControl1
            // 
            this.errorInformationControl1.BackColor = System.Drawing.Color.White;
            this.errorInformationControl1.ContainerId = "";
            this.errorInformationControl1.ControllerSerialNumber = "";
            this.errorInformationControl1.DeviceSerialNumber = "";
            this.errorInformationControl1.Location = new System.Drawing.Point(0, 25);
            this.errorInformationControl1.Name = "errorInformationControl1";
            this.errorInformationControl1.Size = new System.Drawing.Size(240, 179);
            this.errorInformationControl1.TabIndex = 5;
            // 
            // btnGenerate
            // 
            this.btnGenerate.Image = ButtonImages.Metal;
            this.btnGenerate.Location = new System.Drawing.Point(139, 277);
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.Shortcut = Shortcuts.None;
            this.btnGenerate.Size = new System.Drawing.Size(98, 40);
            this.btnGenerate.State = CommonUI.CustomButtonCtrl.ButtonState.Normal;
            this.btnGenerate.TabIndex = 13;
            this.btnGenerate.Text = "Generate";
            this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
            // 
            // btnBack
            // 
            this.btnBack.Image = ButtonImages.BackArrow;
            this.btnBack.Location = new System.Drawing.Point(5, 277);
            this.btnBack.Name = "btnBack";
            this.btnBack.Shortcut = Shortcuts.F12;
            this.btnBack.Size = new System.Drawing.Size(128, 40);
            this.btnBack.State = CommonUI.CustomButtonCtrl.ButtonState.Normal;
            this.btnBack.TabIndex = 12;
            this.btnBack.Text = "Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // ReportErrorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.btnGenerate);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.errorInformationControl1);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "ReportErrorForm";
            this.Text = "Error report";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.ReportErrorForm_Load);
            this.Controls.SetChildIndex(this.errorInformationControl1, 0);
            this.Controls.SetChildIndex(this.btnBack, 0);
            this.Controls.SetChildIndex(this.btnGenerate, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
