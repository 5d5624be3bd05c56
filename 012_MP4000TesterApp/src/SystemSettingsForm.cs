/*
 * Lets the user pick the date/time display format and temperature unit held in SystemSettings, and
 * opens the clock-setting form. Load renders the current UTC time in each of the four formats as
 * the radio captions, then checks the buttons that match the stored settings. Apply copies the
 * checked choices back into SystemSettings. Any radio change marks the form modified, which
 * enables Apply and disables the clock button until the changes are applied.
 */
#region

using System;
using CommonUI;
using Common;

#endregion

namespace MP_4000TesterApp
{
	public class SystemSettingsForm : BaseApplyCloseForm
	{
		/// <summary>
		/// Formats 1 and 2 use a 24-hour clock, while 3 and 4 use a 12-hour clock with AM/PM, so
		/// 14:05 appears as 02:05 PM in format 3. Formats 2 and 4 show the month as an abbreviated
		/// name.
		/// </summary>
		private const string DATE_TIME_FORMAT_1 = "yyyy-MM-dd HH:mm";
		private const string DATE_TIME_FORMAT_2 = "yyyy-MMM-dd HH:mm";
		private const string DATE_TIME_FORMAT_3 = "yyyy-MM-dd hh:mm tt";
		private const string DATE_TIME_FORMAT_4 = "yyyy-MMM-dd hh:mm tt";

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.RadioButton rbDateTimeFormat1;
		private System.Windows.Forms.RadioButton rbDateTimeFormat2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton rbDateTimeFormat3;
		private System.Windows.Forms.RadioButton rbDateTimeFormat4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton rbTempUnitCelsius;
		private System.Windows.Forms.RadioButton rbTempUnitFahrenheit;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private CommonUI.CustomButtonCtrl btnAdjustSystemClock;

		#region Constructors


		public SystemSettingsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion

		void SystemSettingsForm_Load(object sender, System.EventArgs e)
		{
			DateTime currentDateTime = DateTime.UtcNow;

			rbDateTimeFormat1.Text = currentDateTime.ToString(DATE_TIME_FORMAT_1);
			rbDateTimeFormat2.Text = currentDateTime.ToString(DATE_TIME_FORMAT_2);
			rbDateTimeFormat3.Text = currentDateTime.ToString(DATE_TIME_FORMAT_3);
			rbDateTimeFormat4.Text = currentDateTime.ToString(DATE_TIME_FORMAT_4);

			// If the stored format matches none of the four constants, no format button is
			// checked.
			if (SystemSettings.DateTimeFormat.Equals(DATE_TIME_FORMAT_1))
			{
				rbDateTimeFormat1.Checked = true;
			}
			else if (SystemSettings.DateTimeFormat.Equals(DATE_TIME_FORMAT_2))
			{
				rbDateTimeFormat2.Checked = true;
			}
			else if (SystemSettings.DateTimeFormat.Equals(DATE_TIME_FORMAT_3))
			{
				rbDateTimeFormat3.Checked = true;
			}
			else if (SystemSettings.DateTimeFormat.Equals(DATE_TIME_FORMAT_4))
			{
				rbDateTimeFormat4.Checked = true;
			}

			if (SystemSettings.TemperatureUnit == SystemSettings.TemperatureUnits.Celsius)
			{
				rbTempUnitCelsius.Checked = true;
			}
			else
			{
				rbTempUnitFahrenheit.Checked = true;
			}
			
			// Checking buttons above raises CheckedChanged, which calls UpdateUI(true); this call
			// resets the form to unmodified once loading is done.
			UpdateUI(false);
		}

		void btnApply_Click(object sender, System.EventArgs e)
		{
			// If no format button is checked, the stored format is left unchanged.
			if (rbDateTimeFormat1.Checked)
			{
				SystemSettings.DateTimeFormat = DATE_TIME_FORMAT_1;
			}
			else if (rbDateTimeFormat2.Checked)
			{
				SystemSettings.DateTimeFormat = DATE_TIME_FORMAT_2;
			}
			else if (rbDateTimeFormat3.Checked)
			{
				SystemSettings.DateTimeFormat = DATE_TIME_FORMAT_3;
			}
			else if (rbDateTimeFormat4.Checked)
			{
				SystemSettings.DateTimeFormat = DATE_TIME_FORMAT_4;
			}

			if (rbTempUnitCelsius.Checked)
			{
				SystemSettings.TemperatureUnit = SystemSettings.TemperatureUnits.Celsius;
			}
			else
			{
				SystemSettings.TemperatureUnit = SystemSettings.TemperatureUnits.Fahrenheit;
			}

			UpdateUI(false);
		}

		void btnAdjustSystemClock_Click(object sender, System.EventArgs e)
		{
			// Shown modally and disposed on return. The clock form reads
			// SystemSettings.DateTimeFormat when it loads, and this button is disabled while
			// changes are unapplied, so the clock form always opens with the applied format.
			using (SystemClockForm clock = new SystemClockForm())
			{
				clock.ShowDialog();
			}
		}

		void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Switching between buttons in a group fires this for both the unchecked and the newly
		/// checked button; both calls set the same state.
		/// </summary>
		void rbDateTimeFormat1_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateUI(true);
		}

		void rbDateTimeFormat2_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateUI(true);
		}

		void rbDateTimeFormat3_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateUI(true);
		}

		void rbDateTimeFormat4_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateUI(true);
		}

		void rbTempUnitCelsius_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateUI(true);
		}

		void rbTempUnitFahrenheit_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateUI(true);
		}

		/// <summary>
		/// Keeps Apply and the clock button mutually exclusive, so exactly one of the two is
		/// enabled at any time.
		/// </summary>
		void UpdateUI(bool modified)
		{
			btnApply.Enabled = modified;
			btnAdjustSystemClock.Enabled = !modified;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(components != null)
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
            this.rbDateTimeFormat1 = new System.Windows.Forms.RadioButton();
            this.rbDateTimeFormat2 = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.rbDateTimeFormat3 = new System.Windows.Forms.RadioButton();
            this.rbDateTimeFormat4 = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.rbTempUnitCelsius = new System.Windows.Forms.RadioButton();
            this.rbTempUnitFahrenheit = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnAdjustSystemClock = new CommonUI.CustomButtonCtrl();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnApply
            // 
            this.btnApply.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnApply.TabIndex = 100;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnClose
            // 
            this.btnClose.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnClose.TabIndex = 101;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // rbDateTimeFormat1
            // 
            this.rbDateTimeFormat1.Location = new System.Drawing.Point(3, 23);
            this.rbDateTimeFormat1.Name = "rbDateTimeFormat1";
            this.rbDateTimeFormat1.Size = new System.Drawing.Size(220, 20);
            this.rbDateTimeFormat1.TabIndex = 0;
            this.rbDateTimeFormat1.Text = "DateTimeFormat1";
            this.rbDateTimeFormat1.CheckedChanged += new System.EventHandler(this.rbDateTimeFormat1_CheckedChanged);
            // 
            // rbDateTimeFormat2
            // 
            this.rbDateTimeFormat2.Location = new System.Drawing.Point(3, 45);
            this.rbDateTimeFormat2.Name = "rbDateTimeFormat2";
            this.rbDateTimeFormat2.Size = new System.Drawing.Size(220, 20);
            this.rbDateTimeFormat2.TabIndex = 1;
            this.rbDateTimeFormat2.Text = "DateTimeFormat2";
            this.rbDateTimeFormat2.CheckedChanged += new System.EventHandler(this.rbDateTimeFormat2_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(200, 20);
            this.label1.Text = "Date / time format:";
            // 
            // rbDateTimeFormat3
            // 
            this.rbDateTimeFormat3.Location = new System.Drawing.Point(3, 67);
            this.rbDateTimeFormat3.Name = "rbDateTimeFormat3";
            this.rbDateTimeFormat3.Size = new System.Drawing.Size(220, 20);
            this.rbDateTimeFormat3.TabIndex = 2;
            this.rbDateTimeFormat3.Text = "DateTimeFormat3";
            this.rbDateTimeFormat3.CheckedChanged += new System.EventHandler(this.rbDateTimeFormat3_CheckedChanged);
            // 
            // rbDateTimeFormat4
            // 
            this.rbDateTimeFormat4.Location = new System.Drawing.Point(3, 89);
            this.rbDateTimeFormat4.Name = "rbDateTimeFormat4";
            this.rbDateTimeFormat4.Size = new System.Drawing.Size(220, 20);
            this.rbDateTimeFormat4.TabIndex = 3;
            this.rbDateTimeFormat4.Text = "DateTimeFormat4";
            this.rbDateTimeFormat4.CheckedChanged += new System.EventHandler(this.rbDateTimeFormat4_CheckedChanged);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(0, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 20);
            this.label2.Text = "Temperature unit:";
            // 
            // rbTempUnitCelsius
            // 
            this.rbTempUnitCelsius.Location = new System.Drawing.Point(3, 27);
            this.rbTempUnitCelsius.Name = "rbTempUnitCelsius";
            this.rbTempUnitCelsius.Size = new System.Drawing.Size(150, 20);
            this.rbTempUnitCelsius.TabIndex = 4;
            this.rbTempUnitCelsius.Text = "Celsius";
            this.rbTempUnitCelsius.CheckedChanged += new System.EventHandler(this.rbTempUnitCelsius_CheckedChanged);
            // 
            // rbTempUnitFahrenheit
            // 
            this.rbTempUnitFahrenheit.Location = new System.Drawing.Point(3, 49);
            this.rbTempUnitFahrenheit.Name = "rbTempUnitFahrenheit";
            this.rbTempUnitFahrenheit.Size = new System.Drawing.Size(150, 20);
            this.rbTempUnitFahrenheit.TabIndex = 5;
            this.rbTempUnitFahrenheit.Text = "Fahrenheit";
            this.rbTempUnitFahrenheit.CheckedChanged += new System.EventHandler(this.rbTempUnitFahrenheit_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rbTempUnitCelsius);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.rbTempUnitFahrenheit);
            this.panel1.Location = new System.Drawing.Point(5, 145);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(230, 70);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.rbDateTimeFormat1);
            this.panel2.Controls.Add(this.rbDateTimeFormat4);
            this.panel2.Controls.Add(this.rbDateTimeFormat2);
            this.panel2.Controls.Add(this.rbDateTimeFormat3);
            this.panel2.Location = new System.Drawing.Point(5, 35);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(230, 115);
            // 
            // btnAdjustSystemClock
            // 
            this.btnAdjustSystemClock.Image = Resources.ButtonImages.Wide;
            this.btnAdjustSystemClock.Location = new System.Drawing.Point(5, 225);
            this.btnAdjustSystemClock.Name = "btnAdjustSystemClock";
            this.btnAdjustSystemClock.Shortcut = CommonUI.Shortcuts.a;
            this.btnAdjustSystemClock.Size = new System.Drawing.Size(230, 40);
            this.btnAdjustSystemClock.TabIndex = 104;
            this.btnAdjustSystemClock.Text = "Adjust System Clock";
            this.btnAdjustSystemClock.Click += new System.EventHandler(this.btnAdjustSystemClock_Click);
            // 
            // SystemSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnAdjustSystemClock);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "SystemSettingsForm";
            this.Text = "System Settings";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.SystemSettingsForm_Load);
            this.Controls.SetChildIndex(this.btnAdjustSystemClock, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.Controls.SetChildIndex(this.btnApply, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

		}
	}
}
