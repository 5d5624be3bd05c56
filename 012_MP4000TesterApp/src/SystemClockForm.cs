/*
 * Lets the user view the current UTC system time and set a new one. A one-second timer keeps
 * refreshing the read-only label, while the picker holds the candidate value. Apply stays disabled
 * until the picker changes, and it is disabled again once the clock has been set. At load, the
 * picker's display format is taken from SystemSettings.DateTimeFormat, replacing the format set in
 * InitializeComponent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CommonUI;
using Util;
using Common;

namespace MP_4000TesterApp
{
    public class SystemClockForm : BaseApplyCloseForm
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.DateTimePicker newDateTime;
        private System.Windows.Forms.Label lblCurrentDateTime;
        private System.Windows.Forms.Label lblNewDateTimeTxt;
        private System.Windows.Forms.Label lblCurrentDateTimeTxt;
        private System.Windows.Forms.Label lblHelp;
        private System.Windows.Forms.Timer timer;
        #region Constructors


        public SystemClockForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        #endregion

        #region Events

        private void SystemClockForm_Load(object sender, System.EventArgs e)
        {
            // Fills the current-time label at once instead of leaving its placeholder text until
            // the first timer tick, up to a second later.
            timer_Tick(sender, e);
            newDateTime.Format = DateTimePickerFormat.Custom;
            newDateTime.CustomFormat = SystemSettings.DateTimeFormat;
            newDateTime.Value = DateTime.UtcNow;
            newDateTime.Focus();
            // Must follow the Value assignment above, because that assignment can raise
            // ValueChanged and enable Apply before the user has changed anything.
            btnApply.Enabled = false;
            // Placeholder {1} takes the Apply button's caption and {0} the form's own caption.
            lblHelp.Text = string.Format("Use the arrow keys to enter a new System date / time and press {1} to adjust the {0}.", Text, btnApply.Text);
        }

        private void btnApply_Click(object sender, System.EventArgs e)
        {
            // adjust the System clock
            if (CoreDLL.SetSystemDateTime(newDateTime.Value))
            {
                // On success the label is refreshed immediately to show the newly set time; on
                // failure Apply stays enabled so the user can try again.
                btnApply.Enabled = false;
                timer_Tick(sender, e);
            }
            else
            {
                MsgBox.Error("Failed to adjust the System Clock");
            }
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void timer_Tick(object sender, System.EventArgs e)
        {
            lblCurrentDateTime.Text = Formatter.DateTime(DateTime.UtcNow);
        }
        private void newDateTime_ValueChanged(object sender, System.EventArgs e)
        {
            btnApply.Enabled = true;
        }


        #endregion

        #region standard methods supplemented by Visual Studio
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.newDateTime = new System.Windows.Forms.DateTimePicker();
            this.lblCurrentDateTime = new System.Windows.Forms.Label();
            this.lblNewDateTimeTxt = new System.Windows.Forms.Label();
            this.lblCurrentDateTimeTxt = new System.Windows.Forms.Label();
            this.lblHelp = new System.Windows.Forms.Label();
            this.components = new System.ComponentModel.Container();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // btnApply
            // 
            this.btnApply.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnClose
            // 
            this.btnClose.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // newDateTime
            // 
            this.newDateTime.CustomFormat = "yyyy-MM-dd hh:mm";
            this.newDateTime.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.newDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.newDateTime.Location = new System.Drawing.Point(5, 120);
            this.newDateTime.Name = "newDateTime";
            this.newDateTime.Size = new System.Drawing.Size(230, 24);
            this.newDateTime.TabIndex = 7;
            this.newDateTime.ValueChanged += new System.EventHandler(this.newDateTime_ValueChanged);
            // 
            // lblCurrentDateTime
            // 
            this.lblCurrentDateTime.BackColor = System.Drawing.SystemColors.Info;
            this.lblCurrentDateTime.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblCurrentDateTime.Location = new System.Drawing.Point(5, 60);
            this.lblCurrentDateTime.Name = "lblCurrentDateTime";
            this.lblCurrentDateTime.Size = new System.Drawing.Size(230, 18);
            this.lblCurrentDateTime.Text = "lblCurrentDateTime";
            // 
            // lblNewDateTimeTxt
            // 
            this.lblNewDateTimeTxt.Location = new System.Drawing.Point(5, 100);
            this.lblNewDateTimeTxt.Name = "lblNewDateTimeTxt";
            this.lblNewDateTimeTxt.Size = new System.Drawing.Size(230, 20);
            this.lblNewDateTimeTxt.Text = "New system date / time (UTC):";
            // 
            // lblCurrentDateTimeTxt
            // 
            this.lblCurrentDateTimeTxt.Location = new System.Drawing.Point(5, 40);
            this.lblCurrentDateTimeTxt.Name = "lblCurrentDateTimeTxt";
            this.lblCurrentDateTimeTxt.Size = new System.Drawing.Size(200, 20);
            this.lblCurrentDateTimeTxt.Text = "Current system date / time (UTC):";
            // 
            // lblHelp
            // 
            this.lblHelp.Location = new System.Drawing.Point(5, 156);
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.Size = new System.Drawing.Size(230, 90);
            this.lblHelp.Text = "lblHelp";
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // SystemClockForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.newDateTime);
            this.Controls.Add(this.lblCurrentDateTime);
            this.Controls.Add(this.lblNewDateTimeTxt);
            this.Controls.Add(this.lblCurrentDateTimeTxt);
            this.Controls.Add(this.lblHelp);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "SystemClockForm";
            this.Text = "System Clock";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.SystemClockForm_Load);
            this.Controls.SetChildIndex(this.btnApply, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            this.Controls.SetChildIndex(this.lblHelp, 0);
            this.Controls.SetChildIndex(this.lblCurrentDateTimeTxt, 0);
            this.Controls.SetChildIndex(this.lblNewDateTimeTxt, 0);
            this.Controls.SetChildIndex(this.lblCurrentDateTime, 0);
            this.Controls.SetChildIndex(this.newDateTime, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
