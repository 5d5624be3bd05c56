namespace MP_4000TesterAppPC
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private CommonUI.CustomButtonCtrl btnStartTester;
        private CommonUI.CustomButtonCtrl btnTesterSettings;
        private CommonUI.CustomButtonCtrl btnSystenSettings;
        private CommonUI.CustomButtonCtrl btnExitTester;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.btnExitTester = new CommonUI.CustomButtonCtrl();
            this.btnSystenSettings = new CommonUI.CustomButtonCtrl();
            this.btnTesterSettings = new CommonUI.CustomButtonCtrl();
            this.btnStartTester = new CommonUI.CustomButtonCtrl();
            this.SuspendLayout();
            // 
            // btnExitTester
            // 
            this.btnExitTester.Image = Resources.ButtonImages.Exit;
            this.btnExitTester.Location = new System.Drawing.Point(2, 267);
            this.btnExitTester.Name = "btnExitTester";
            this.btnExitTester.Shortcut = CommonUI.Shortcuts.Key0;
            this.btnExitTester.Size = new System.Drawing.Size(233, 40);
            this.btnExitTester.TabIndex = 6;
            this.btnExitTester.Text = "Exit Tester";
            this.btnExitTester.Click += new System.EventHandler(this.btnExitTester_Click);
            // 
            // btnSystenSettings
            // 
            this.btnSystenSettings.Image = Resources.ButtonImages.SystemSettings;
            this.btnSystenSettings.Location = new System.Drawing.Point(2, 135);
            this.btnSystenSettings.Name = "btnSystenSettings";
            this.btnSystenSettings.Shortcut = CommonUI.Shortcuts.Key3;
            this.btnSystenSettings.Size = new System.Drawing.Size(234, 40);
            this.btnSystenSettings.TabIndex = 5;
            this.btnSystenSettings.Text = "System Settings";
            this.btnSystenSettings.Click += new System.EventHandler(this.btnSystenSettings_Click);
            // 
            // btnTesterSettings
            // 
            this.btnTesterSettings.Image = Resources.ButtonImages.Settings;
            this.btnTesterSettings.Location = new System.Drawing.Point(2, 89);
            this.btnTesterSettings.Name = "btnTesterSettings";
            this.btnTesterSettings.Shortcut = CommonUI.Shortcuts.Key2;
            this.btnTesterSettings.Size = new System.Drawing.Size(233, 40);
            this.btnTesterSettings.TabIndex = 4;
            this.btnTesterSettings.Text = "Tester Settings";
            this.btnTesterSettings.Click += new System.EventHandler(this.btnTesterSettings_Click);
            // 
            // btnStartTester
            // 
            this.btnStartTester.Image = Resources.ButtonImages.Start;
            this.btnStartTester.Location = new System.Drawing.Point(2, 43);
            this.btnStartTester.Name = "btnStartTester";
            this.btnStartTester.Shortcut = CommonUI.Shortcuts.Key1;
            this.btnStartTester.Size = new System.Drawing.Size(234, 40);
            this.btnStartTester.TabIndex = 3;
            this.btnStartTester.Text = "Start Tester";
            this.btnStartTester.Click += new System.EventHandler(this.btnStartTester_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.btnExitTester);
            this.Controls.Add(this.btnSystenSettings);
            this.Controls.Add(this.btnTesterSettings);
            this.Controls.Add(this.btnStartTester);
            this.Name = "MainForm";
            this.Text = "MP-4000 Tester";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Controls.SetChildIndex(this.btnStartTester, 0);
            this.Controls.SetChildIndex(this.btnTesterSettings, 0);
            this.Controls.SetChildIndex(this.btnSystenSettings, 0);
            this.Controls.SetChildIndex(this.btnExitTester, 0);
            this.ResumeLayout(false);
        }
    }
}
