/*
 * A panel that copies test report files from the PSION through the shared PSIONLink and reports
 * the outcome in a message box. Clicking the button starts the copy to TestFilesPath. The link
 * later raises CopyTestFilesResult, which this control subscribes to on Load and unsubscribes from
 * on Dispose. The result handler moves onto the UI thread before picking a dialog.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SELTEVIA.Util.Logging;
using JalsaVia.Util.UI;

namespace JalsaVia
{
    public class ReceiveReportsControl : UserControl
    {
        private readonly ILog m_log;
        /// <summary>
        /// Process-wide link from PSIONLink.Instance(), so any handler attached here must be
        /// detached in Dispose.
        /// </summary>
        private readonly PSIONLink m_link;
        private string m_testFilesPath;

        private System.ComponentModel.IContainer components;
        private Label label1;
        private Button btnReceiveTestReports;
        private ProgressCtrl progressCtrl;


        public event EventHandler ControlBusy;

        public event EventHandler ControlIdle;


        public ReceiveReportsControl()
        {
            InitializeComponent();

            m_log = LogManager.GetLogger(GetType());
            m_link = PSIONLink.Instance();
        }
        /// <summary>
        /// Passed unchanged to CopyTestFiles on every click, so it should be set before the button
        /// is used.
        /// </summary>
        public string TestFilesPath
        {
            set => m_testFilesPath = value;
            get => m_testFilesPath;
        }
        private void ReceiveReportsControl_Load(object sender, EventArgs e)
        {
            progressCtrl.Subscribe();

            m_link.CopyTestFilesResult += m_link_CopyTestFilesResult;
        }
        private void btnReceiveTestReports_Click(object sender, EventArgs e)
        {
            m_link.CopyTestFiles(m_testFilesPath);
        }
        private void m_link_CopyTestFilesResult(object sender, TestFilesEventArgs e)
        {
            // The result may arrive on a worker thread. BeginInvoke queues this same handler on
            // the UI thread with the same arguments, where InvokeRequired is false, without making
            // the link wait for the dialog.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<TestFilesEventArgs>(m_link_CopyTestFilesResult), sender, e);
                return;
            }

            // Success is checked first, then Cancelled, then Failed, and no dialog appears if none
            // is set. FileCount 3 shows "3 Log Files copied from PSION", while 0 counts as a
            // warning.
            if (e.Success)
            {
                if (e.FileCount > 0)
                {
                    ShowInformationMessageBox(string.Format("{0} Log Files copied from PSION.", e.FileCount));
                }
                else
                {
                    ShowWarningMessageBox("No Test Files found on PSION.");
                }
            }
            else if (e.Cancelled)
            {
                ShowWarningMessageBox("Test File copy cancelled.");
            }
            else if (e.Failed)
            {
                ShowErrorMessageBox("Failed to copy Test Files from PSION.", e);
            }
        }
        private void ShowInformationMessageBox(string text)
        {
            MessageBox.Show(this, text, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        private void ShowWarningMessageBox(string text)
        {
            MessageBox.Show(this, text, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        private void ShowErrorMessageBox(string text, CommandEventArgs e)
        {
            // Details are appended only when present, giving the text, a blank line, "Details:",
            // then ErrorMessage.
            if (e != null && e.HasErrorMessage)
            {
                text += "\r\n\r\nDetails:\r\n" + e.ErrorMessage;
            }

            MessageBox.Show(this, text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The shared link outlives this control.
            if (disposing)
            {
                // Without this the link's event keeps referencing this control and would later
                // raise dialogs from a disposed control.
                m_link.CopyTestFilesResult -= m_link_CopyTestFilesResult;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            btnReceiveTestReports = new Button();
            progressCtrl = new ProgressCtrl();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            label1.Location = new Point(31, 24);
            label1.Name = "label1";
            label1.Size = new Size(356, 23);
            label1.TabIndex = 13;
            label1.Text = "Receive Test Reports from PSION";
            label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnReceiveTestReports
            // 
            btnReceiveTestReports.Location = new Point(31, 82);
            btnReceiveTestReports.Name = "btnReceiveTestReports";
            btnReceiveTestReports.Size = new Size(136, 23);
            btnReceiveTestReports.TabIndex = 12;
            btnReceiveTestReports.Text = "Receive Test Reports";
            btnReceiveTestReports.UseVisualStyleBackColor = true;
            btnReceiveTestReports.Click += btnReceiveTestReports_Click;
            // 
            // progressCtrl
            // 
            progressCtrl.BackColor = SystemColors.Control;
            progressCtrl.Location = new Point(35, 139);
            progressCtrl.Name = "progressCtrl";
            progressCtrl.Size = new Size(360, 44);
            progressCtrl.TabIndex = 11;
            // 
            // ReceiveReportsControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(label1);
            Controls.Add(btnReceiveTestReports);
            Controls.Add(progressCtrl);
            Name = "ReceiveReportsControl";
            Size = new Size(479, 240);
            Load += ReceiveReportsControl_Load;
            ResumeLayout(false);
        }
    }
}
