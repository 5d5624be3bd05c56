namespace JalsaVia
{
	partial class DeleteReportsControl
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
				m_link.DeleteTestFilesResult -= m_link_DeleteTestFilesResult;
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
			this.label1 = new System.Windows.Forms.Label();
			this.btnDeleteTestReports = new System.Windows.Forms.Button();
			this.progressCtrl = new JalsaVia.Util.UI.ProgressCtrl();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(31, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(356, 23);
			this.label1.TabIndex = 13;
			this.label1.Text = "Delete Test Reports from PSION";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnDeleteTestReports
			// 
			this.btnDeleteTestReports.Location = new System.Drawing.Point(31, 82);
			this.btnDeleteTestReports.Name = "btnDeleteTestReports";
			this.btnDeleteTestReports.Size = new System.Drawing.Size(136, 23);
			this.btnDeleteTestReports.TabIndex = 12;
			this.btnDeleteTestReports.Text = "Delete Test Reports";
			this.btnDeleteTestReports.UseVisualStyleBackColor = true;
			this.btnDeleteTestReports.Click += new System.EventHandler(this.btnDeleteTestReports_Click);
			// 
			// progressCtrl
			// 
			this.progressCtrl.BackColor = System.Drawing.SystemColors.Control;
			this.progressCtrl.Location = new System.Drawing.Point(35, 139);
			this.progressCtrl.Name = "progressCtrl";
			this.progressCtrl.Size = new System.Drawing.Size(360, 44);
			this.progressCtrl.TabIndex = 11;
			// 
			// DeleteReportsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnDeleteTestReports);
			this.Controls.Add(this.progressCtrl);
			this.Name = "ReceiveReportsControl";
			this.Size = new System.Drawing.Size(479, 240);
			this.Load += new System.EventHandler(this.DeleteReportsControl_Load);
			this.ResumeLayout(false);

		}

		#endregion

		private JalsaVia.Util.UI.ProgressCtrl progressCtrl;
		private System.Windows.Forms.Button btnDeleteTestReports;
		private System.Windows.Forms.Label label1;

	}
}
