/*
 * Lets the operator send dealer name, operator name and comment to the connected tester, then
 * fetches one stored test report per given test item and saves each as a text file in the test log
 * folder. Start sends the first text; each driver completion event, marshalled to the UI thread,
 * triggers the next text or report request, so the flow runs as a chain of callbacks. The text
 * step and the report countdown are kept in fields shared by the handlers. A two-minute timer ends
 * the chain on silence, and every end path unsubscribes the driver events that Start subscribed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Interfaces;
using Interfaces.Items;
using Util;
using static DDMP4000.Module;
using CommonUI;

namespace MP_4000Gui
{
    public class RequestReportForm : BaseForm
    {
        /// <summary>
        /// Which of the three operator texts was sent last; the set-text handler uses it to pick
        /// the next step.
        /// </summary>
        private OperatorSetTextType m_textType;
        private List<TestItem> m_testItems;
        /// <summary>
        /// Reports still to fetch. It also serves as the index plus one of the next item, so items
        /// are requested from last to first.
        /// </summary>
        private int m_reportCountDown;
        private int m_noOfReport;
        /// <summary>
        /// Counts only failures where the device still flagged a report as ready; other failures
        /// are not counted anywhere.
        /// </summary>
        private int m_noOfErrors;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Keeps the caller's list, not a copy, and prefills the operator name saved by an earlier
        /// session.
        /// </summary>
        public RequestReportForm(List<TestItem> testItems)
        {
            m_testItems = testItems;
            m_textType = OperatorSetTextType.DealerName;
            InitializeComponent();
            operatorInputControl1.OperatorName = Common.DealerSettings.OperatorName;
        }

        private void RequestReportForm_Load(object sender, EventArgs e)
        {
            operatorInputControl1.BackColor = Color.White;
            Text = "Generate report";
            lblGenerating.Visible = false;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Saving the name here lets the next opening of the form prefill it.
            Common.DealerSettings.OperatorName = operatorInputControl1.OperatorName;
            Close();
        }

        /// <summary>
        /// Resets all counters so the form can be started again after a failed run; the rest of the
        /// flow continues in the completion handlers.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            m_noOfReport = 0;
            m_reportCountDown = m_testItems.Count;
            m_noOfErrors = 0;
            m_textType = OperatorSetTextType.DealerName;

            Common.DealerSettings.OperatorName = operatorInputControl1.OperatorName;
            // Subscribed on every Start, so each end path below must unsubscribe to avoid
            // duplicate handling on a later run.
            DeviceDriver.GetDeviceSetTextCompleted += DeviceDriver_GetDeviceSetTextCompleted;
            DeviceDriver.GetDeviceTestReportCompleted += DeviceDriver_GetDeviceTestReportCompleted;
            operatorInputControl1.Visible = false;
            progress.PercentMode = false;
            progress.Visible = true;
            lblGenerating.Visible = true;
            btnBack.Enabled = false;
            btnStart.Enabled = false;

            // 120000 ms is two minutes. The set-text steps do not restart it, so all three texts
            // and the first report share one window.
            timerTimeout.Interval = 120000;
            timerTimeout.Enabled = true;
            timerBusy.Enabled = true;
            DeviceDriver.DeviceSetText(m_textType, Common.DealerSettings.DealerName, Common.DealerSettings.TesterMode);
        }

        private void DeviceDriver_GetDeviceTestReportCompleted(object sender, DeviceTestReportEventArgs e)
        {
            // Driver events may arrive off the UI thread; re-posting with BeginInvoke keeps all
            // control access on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DeviceTestReportEventArgs>(DeviceDriver_GetDeviceTestReportCompleted), sender, e);
                return;
            }
            timerTimeout.Enabled = false;
            progress.Visible = false;
            lblGenerating.Visible = false;
            if (e.Success)
            {
                Console.Out.WriteLine(e.TestReport.Report ?? "");
                if (UserFileAccessRights(Directories.TestLogFilesPath))
                {
                    // Save the test report
                    string defaultFilename = DateTime.Now.ToString("yyyy-MM-dd HHmmss") + ".txt";
                    // The device-supplied name is preferred; the timestamp name is kept as a
                    // fallback.
                    string filename = defaultFilename;
                    if (e.TestReport.Filename != "")
                    {
                        filename = e.TestReport.Filename;
                    }
                    // Embedded NUL characters are removed so the name can be used as a path.
                    filename = filename.Replace("\0", "");
                    filename = System.IO.Path.Combine(Directories.TestLogFilesPath, filename);
                    // A name such as "..\x.txt" resolves outside the log folder, so the timestamp
                    // name is used instead.
                    if (!IsInsideFolder(Directories.TestLogFilesPath, filename))
                    {
                        filename = System.IO.Path.Combine(Directories.TestLogFilesPath, defaultFilename);
                    }
                    // Splitting on '\n' and writing with WriteLine uses the platform line ending;
                    // a "\r\n" source keeps its '\r' before it.
                    string[] lines = e.TestReport.Report.Split('\n');
                    using (System.IO.TextWriter writer = new System.IO.StreamWriter(filename))
                    {
                        foreach (string line in lines)
                        {
                            writer.WriteLine(line);
                        }
                        writer.Flush();
                    }
                }
                m_noOfReport++;
                m_reportCountDown--;
            }
            else
            {
                if (e.TestReport.ReportReady)
                {
                    m_reportCountDown--;
                    m_noOfErrors++;
                }
                else
                {
                    m_reportCountDown--;
                }
            }
            // With three items, the countdown goes 3 to 2, 1 and 0 over three completions, ending
            // here. With an empty list, the single id 0 request drops it to -1, which also ends
            // here.
            if (m_reportCountDown <= 0)
            {
                timerBusy.Enabled = false;
                DeviceDriver.GetDeviceSetTextCompleted -= DeviceDriver_GetDeviceSetTextCompleted;
                DeviceDriver.GetDeviceTestReportCompleted -= DeviceDriver_GetDeviceTestReportCompleted;
                Close();
                MsgBox.Info(string.Format("Test reports generated and stored\r\n\r\nReports stored: {0}\r\nReport error: {1}\r\nTotal tests: {2}", m_noOfReport, m_noOfErrors, m_testItems.Count));
            }
            else
            {
                // Restarts the two-minute timeout for each further report.
                Console.Out.WriteLine("Request report id: " + m_testItems[m_reportCountDown - 1].Id);
                timerTimeout.Enabled = true;
                progress.Visible = true;
                lblGenerating.Visible = true;
                DeviceDriver.GetDeviceTestReport((byte)(m_testItems[m_reportCountDown - 1].Id), Common.DealerSettings.TesterMode);
            }
        }

        public bool UserFileAccessRights(string path)
        {
            return true;
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // An empty folder means the current directory. The appended separator stops a sibling
            // such as "logs2" from matching "logs".
            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                root += System.IO.Path.DirectorySeparatorChar;
            }
            string fullPath = System.IO.Path.GetFullPath(path);
            // The comparison ignores case, as Windows paths do.
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void DeviceDriver_GetDeviceSetTextCompleted(object sender, DeviceSetTextEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DeviceSetTextEventArgs>(DeviceDriver_GetDeviceSetTextCompleted), sender, e);
                return;
            }
            // A completion that arrives after the timeout has stopped is handled as a failure.
            if (e.Success == true && timerTimeout.Enabled)
            {
                // Request next parameter
                if (m_textType == OperatorSetTextType.DealerName)
                {
                    m_textType = OperatorSetTextType.OperatorName;
                    DeviceDriver.DeviceSetText(m_textType, operatorInputControl1.OperatorName, Common.DealerSettings.TesterMode);
                }
                else if (m_textType == OperatorSetTextType.OperatorName)
                {
                    m_textType = OperatorSetTextType.OperatorComment;
                    DeviceDriver.DeviceSetText(m_textType, operatorInputControl1.OperatorComment, Common.DealerSettings.TesterMode);
                }
                else if (m_textType == OperatorSetTextType.OperatorComment)
                {
                    // Get report
                    if (m_reportCountDown > 0)
                    {
                        // The first report fetched is the last item in the list.
                        Console.Out.WriteLine("Request report id: " + m_testItems[m_reportCountDown - 1].Id);
                        DeviceDriver.GetDeviceTestReport((byte)m_testItems[m_reportCountDown - 1].Id, Common.DealerSettings.TesterMode);
                    }
                    else
                    {
                        // With no test items, a single request with id 0 is still made.
                        Console.Out.WriteLine("Request report id: 0x00");
                        DeviceDriver.GetDeviceTestReport((byte)(0), Common.DealerSettings.TesterMode);
                    }
                }
            }
            else
            {
                // Failure path: it unsubscribes, disconnects the module and restores the idle
                // controls before asking about a manual report.
                DeviceDriver.GetDeviceSetTextCompleted -= DeviceDriver_GetDeviceSetTextCompleted;
                DeviceDriver.GetDeviceTestReportCompleted -= DeviceDriver_GetDeviceTestReportCompleted;

                DeviceDriverModuleManager.GetInstance().Module.Disconnect();
                timerTimeout.Enabled = false;
                lblGenerating.Visible = false;
                progress.Visible = false;
                timerBusy.Enabled = false;
                btnBack.Enabled = true;
                btnStart.Enabled = true;

                // The manual report dialog is modal, and this form closes only after it is
                // dismissed.
                if (MsgBox.YesNo("Failed to generate report\n\nGenerate manual report?"))
                {
                    using (ReportErrorForm manualReport = new ReportErrorForm(ReportErrorForm.ReportTypeEnum.FieldTest))
                    {
                        manualReport.ShowDialog();
                    }
                }

                Close();
            }
        }

        private void timerBusy_Tick(object sender, EventArgs e)
        {
            // Fires every 600 ms. It animates the non-percent progress bar and marks a run in
            // progress for the Activated handler.
            progress.IndicateProgress();
        }

        private void timerTimeout_Tick(object sender, EventArgs e)
        {
            // The same teardown as the set-text failure path, reached when no completion arrived
            // within the interval.
            DeviceDriverModuleManager.GetInstance().Module.Disconnect();
            timerTimeout.Enabled = false;
            lblGenerating.Visible = false;
            progress.Visible = false;
            timerBusy.Enabled = false;
            btnBack.Enabled = true;
            btnStart.Enabled = true;

            DeviceDriver.GetDeviceSetTextCompleted -= DeviceDriver_GetDeviceSetTextCompleted;
            DeviceDriver.GetDeviceTestReportCompleted -= DeviceDriver_GetDeviceTestReportCompleted;

            if (MsgBox.YesNo("Failed to generate report\n\nGenerate manual report?"))
            {
                using (ReportErrorForm manualReport = new ReportErrorForm(ReportErrorForm.ReportTypeEnum.FieldTest))
                {
                    manualReport.ShowDialog();
                }
            }

            Close();
        }

        /// <summary>
        /// Activation restores the input view, so returning from a dialog shows the form in its
        /// idle state; while reports are being generated it leaves the form as it is.
        /// </summary>
        private void RequestReportForm_Activated(object sender, EventArgs e)
        {
            if (timerBusy.Enabled)
            {
                return;
            }
            operatorInputControl1.Visible = true;
            progress.Visible = false;
            lblGenerating.Visible = false;
            btnBack.Enabled = true;
            btnStart.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The timers are created on this container, so disposing it stops and releases
                // them.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. The timeout interval here is set again by Start before each run.
        /// </summary>
        private void InitializeComponent()
        {
            this.operatorInputControl1 = new CommonUI.OperatorInputControl();
            this.btnStart = new CommonUI.CustomButtonCtrl();
            this.btnBack = new CommonUI.CustomButtonCtrl();
            this.progress = new JalsaVia.Util.UI.ProgressBarCtrl();
            this.components = new System.ComponentModel.Container();
            this.timerTimeout = new System.Windows.Forms.Timer(this.components);
            this.timerBusy = new System.Windows.Forms.Timer(this.components);
            this.lblGenerating = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // operatorInputControl1
            //
            this.operatorInputControl1.BackColor = System.Drawing.Color.White;
            this.operatorInputControl1.Location = new System.Drawing.Point(0, 25);
            this.operatorInputControl1.Name = "operatorInputControl1";
            this.operatorInputControl1.OperatorComment = "";
            this.operatorInputControl1.OperatorName = "";
            this.operatorInputControl1.Size = new System.Drawing.Size(240, 200);
            this.operatorInputControl1.TabIndex = 6;
            //
            // btnStart
            //
            this.btnStart.Image = Resources.ButtonImages.IconA;
            this.btnStart.Location = new System.Drawing.Point(138, 277);
            this.btnStart.Name = "btnStart";
            this.btnStart.Shortcut = CommonUI.Shortcuts.None;
            this.btnStart.Size = new System.Drawing.Size(98, 40);
            this.btnStart.State = CommonUI.CustomButtonCtrl.ButtonState.Common;
            this.btnStart.TabIndex = 11;
            this.btnStart.Text = "Save";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            //
            // btnBack
            //
            this.btnBack.Image = Resources.ButtonImages.IconNo;
            this.btnBack.Location = new System.Drawing.Point(4, 277);
            this.btnBack.Name = "btnBack";
            this.btnBack.Shortcut = CommonUI.Shortcuts.Escape;
            this.btnBack.Size = new System.Drawing.Size(128, 40);
            this.btnBack.State = CommonUI.CustomButtonCtrl.ButtonState.Common;
            this.btnBack.TabIndex = 10;
            this.btnBack.Text = "Back";
            this.btnBack.Visible = false;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            //
            // progress
            //
            this.progress.Location = new System.Drawing.Point(4, 99);
            this.progress.Name = "progress";
            this.progress.Percent = 0;
            this.progress.PercentMode = false;
            this.progress.Size = new System.Drawing.Size(229, 22);
            this.progress.TabIndex = 12;
            this.progress.Text = "customProgressBarCtrl1";
            this.progress.Visible = false;
            //
            // timerTimeout
            //
            this.timerTimeout.Interval = 120000;
            this.timerTimeout.Tick += new System.EventHandler(this.timerTimeout_Tick);
            //
            // timerBusy
            //
            this.timerBusy.Interval = 600;
            this.timerBusy.Tick += new System.EventHandler(this.timerBusy_Tick);
            //
            // lblGenerating
            //
            this.lblGenerating.Location = new System.Drawing.Point(4, 73);
            this.lblGenerating.Name = "lblGenerating";
            this.lblGenerating.Size = new System.Drawing.Size(229, 23);
            this.lblGenerating.Text = "Generating report...";
            this.lblGenerating.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // RequestReportForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.operatorInputControl1);
            this.Controls.Add(this.lblGenerating);
            this.Controls.Add(this.progress);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnBack);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "RequestReportForm";
            this.Text = "RequestReportForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.RequestReportForm_Load);
            this.Activated += new System.EventHandler(this.RequestReportForm_Activated);
            this.Controls.SetChildIndex(this.btnBack, 0);
            this.Controls.SetChildIndex(this.btnStart, 0);
            this.Controls.SetChildIndex(this.progress, 0);
            this.Controls.SetChildIndex(this.lblGenerating, 0);
            this.Controls.SetChildIndex(this.operatorInputControl1, 0);
            this.ResumeLayout(false);
        }

        #endregion

        private OperatorInputControl operatorInputControl1;
        private CustomButtonCtrl btnStart;
        private CustomButtonCtrl btnBack;
        private JalsaVia.Util.UI.ProgressBarCtrl progress;
        private Timer timerTimeout;
        private Timer timerBusy;
        private Label lblGenerating;
    }
}
