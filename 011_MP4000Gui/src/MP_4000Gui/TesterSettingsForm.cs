/*
 * Copies the dealer name, operator name and tester mode from DealerSettings into the form on load,
 * then wires the change handlers so that any later edit enables Apply. Apply writes all three
 * values back to DealerSettings and disables itself again. Choosing bench test opens a
 * PasswordForm, and a failed password switches the form back to field test.
 */
using System;
using Common;
using CommonUI;

namespace MP_4000Gui
{
    /// <summary>
    /// Edits the dealer settings: dealer name, operator name and tester mode, stored on Apply.
    /// Bench test needs the password.
    /// </summary>
    public class TesterSettingsForm : BaseApplyCloseForm
    {
        /// <summary>
        /// DealerSettings.TesterMode values.
        /// </summary>
        private const byte FIELD_TEST_MODE = 0;
        private const byte BENCH_TEST_MODE = 1;

        private System.Windows.Forms.Label lblDealerName;
        private System.Windows.Forms.TextBox txtDealerName;
        private System.Windows.Forms.Label lblOperatorName;
        private System.Windows.Forms.TextBox txtOperatorName;
        private System.Windows.Forms.Label lblTesterMode;
        private System.Windows.Forms.RadioButton rbFieldTest;
        private System.Windows.Forms.RadioButton rbBenchTest;

        public TesterSettingsForm()
        {
            InitializeComponent();
        }

        private void TesterSettingsForm_Load(object sender, EventArgs e)
        {
            txtDealerName.Text = DealerSettings.DealerName;
            txtOperatorName.Text = DealerSettings.OperatorName;
            // Checked before the handlers are wired, so loading asks for no password.
            rbBenchTest.Checked = DealerSettings.TesterMode == BENCH_TEST_MODE;
            // Any stored mode other than 1 (0, 2 and so on) shows as field test, because the field
            // button is set as the opposite of the bench button.
            rbFieldTest.Checked = !rbBenchTest.Checked;
            rbBenchTest.CheckedChanged += new System.EventHandler(this.rbBenchTest_CheckedChanged);
            txtDealerName.TextChanged += new System.EventHandler(this.Setting_Changed);
            txtOperatorName.TextChanged += new System.EventHandler(this.Setting_Changed);
            // Apply stays off until the user edits something.
            btnApply.Enabled = false;
        }

        private void rbBenchTest_CheckedChanged(object sender, EventArgs e)
        {
            if (rbBenchTest.Checked)
            {
                using (PasswordForm password = new PasswordForm())
                {
                    password.ShowDialog();
                    if (!password.PasswordOK)
                    {
                        // Checking field test unchecks bench test in the same radio group. That
                        // raises this handler again with Checked false, which skips the password.
                        rbFieldTest.Checked = true;
                    }
                }
            }
            // This handler runs whenever the bench button changes in either direction. The field
            // button needs no handler of its own, because switching to it also unchecks bench.
            btnApply.Enabled = true;
        }

        private void Setting_Changed(object sender, EventArgs e)
        {
            btnApply.Enabled = true;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            DealerSettings.DealerName = txtDealerName.Text;
            DealerSettings.OperatorName = txtOperatorName.Text;
            DealerSettings.TesterMode = rbBenchTest.Checked ? BENCH_TEST_MODE : FIELD_TEST_MODE;
            // Apply stays off until the next edit.
            btnApply.Enabled = false;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.lblDealerName = new System.Windows.Forms.Label();
            this.txtDealerName = new System.Windows.Forms.TextBox();
            this.lblOperatorName = new System.Windows.Forms.Label();
            this.txtOperatorName = new System.Windows.Forms.TextBox();
            this.lblTesterMode = new System.Windows.Forms.Label();
            this.rbFieldTest = new System.Windows.Forms.RadioButton();
            this.rbBenchTest = new System.Windows.Forms.RadioButton();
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
            // lblDealerName
            // 
            this.lblDealerName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblDealerName.Location = new System.Drawing.Point(5, 40);
            this.lblDealerName.Name = "lblDealerName";
            this.lblDealerName.Size = new System.Drawing.Size(230, 20);
            this.lblDealerName.Text = "Dealer name:";
            // 
            // txtDealerName
            // 
            this.txtDealerName.Location = new System.Drawing.Point(5, 60);
            this.txtDealerName.Name = "txtDealerName";
            this.txtDealerName.Size = new System.Drawing.Size(230, 21);
            this.txtDealerName.TabIndex = 0;
            // 
            // lblOperatorName
            // 
            this.lblOperatorName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblOperatorName.Location = new System.Drawing.Point(5, 95);
            this.lblOperatorName.Name = "lblOperatorName";
            this.lblOperatorName.Size = new System.Drawing.Size(230, 20);
            this.lblOperatorName.Text = "Operator name:";
            // 
            // txtOperatorName
            // 
            this.txtOperatorName.Location = new System.Drawing.Point(5, 115);
            this.txtOperatorName.Name = "txtOperatorName";
            this.txtOperatorName.Size = new System.Drawing.Size(230, 21);
            this.txtOperatorName.TabIndex = 1;
            // 
            // lblTesterMode
            // 
            this.lblTesterMode.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblTesterMode.Location = new System.Drawing.Point(5, 150);
            this.lblTesterMode.Name = "lblTesterMode";
            this.lblTesterMode.Size = new System.Drawing.Size(230, 20);
            this.lblTesterMode.Text = "Tester mode:";
            // 
            // rbFieldTest
            // 
            this.rbFieldTest.Location = new System.Drawing.Point(8, 172);
            this.rbFieldTest.Name = "rbFieldTest";
            this.rbFieldTest.Size = new System.Drawing.Size(220, 20);
            this.rbFieldTest.TabIndex = 2;
            this.rbFieldTest.Text = "Field test";
            // 
            // rbBenchTest
            // 
            this.rbBenchTest.Location = new System.Drawing.Point(8, 194);
            this.rbBenchTest.Name = "rbBenchTest";
            this.rbBenchTest.Size = new System.Drawing.Size(220, 20);
            this.rbBenchTest.TabIndex = 3;
            this.rbBenchTest.Text = "Bench test";
            // 
            // TesterSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.lblDealerName);
            this.Controls.Add(this.txtDealerName);
            this.Controls.Add(this.lblOperatorName);
            this.Controls.Add(this.txtOperatorName);
            this.Controls.Add(this.lblTesterMode);
            this.Controls.Add(this.rbFieldTest);
            this.Controls.Add(this.rbBenchTest);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "TesterSettingsForm";
            this.Text = "Tester Settings";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.TesterSettingsForm_Load);
            this.ResumeLayout(false);
        }
    }
}
