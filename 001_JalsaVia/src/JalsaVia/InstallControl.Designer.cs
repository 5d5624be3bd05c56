namespace JalsaVia
{
	partial class InstallControl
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
			// The shared link outlives this control.
			if (disposing)
			{
				m_link.CopyApplicationResult -= m_link_CopyApplicationResult;
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnInstall = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.progressCtrl = new JalsaVia.Util.UI.ProgressCtrl();
			this.SuspendLayout();
			// 
			// btnInstall
			// 
			this.btnInstall.Location = new System.Drawing.Point(24, 84);
			this.btnInstall.Name = "btnInstall";
			this.btnInstall.Size = new System.Drawing.Size(75, 23);
			this.btnInstall.TabIndex = 9;
			this.btnInstall.Text = "Install";
			this.btnInstall.UseVisualStyleBackColor = true;
			this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(24, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(452, 23);
			this.label1.TabIndex = 10;
			this.label1.Text = "Install MP-4000 Tester software on PSION device";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// progressCtrl
			// 
			this.progressCtrl.BackColor = System.Drawing.SystemColors.Control;
			this.progressCtrl.Location = new System.Drawing.Point(28, 141);
			this.progressCtrl.Name = "progressCtrl";
			this.progressCtrl.Size = new System.Drawing.Size(360, 44);
			this.progressCtrl.TabIndex = 8;
			this.progressCtrl.Resize += new System.EventHandler(this.progressCtrl_Resize);
			// 
			// InstallControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnInstall);
			this.Controls.Add(this.progressCtrl);
			this.Name = "InstallControl";
			this.Size = new System.Drawing.Size(500, 226);
			this.Load += new System.EventHandler(this.InstallControl_Load);
			this.VisibleChanged += new System.EventHandler(this.InstallControl_VisibleChanged);
			this.ResumeLayout(false);

		}

		#endregion

		private JalsaVia.Util.UI.ProgressCtrl progressCtrl;
		private System.Windows.Forms.Button btnInstall;
		private System.Windows.Forms.Label label1;

	}
}
