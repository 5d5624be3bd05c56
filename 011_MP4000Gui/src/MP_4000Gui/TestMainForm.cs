/*
 * Runs a field-test session on the controller through asynchronous driver events. Load subscribes
 * the handlers and connects over the configured COM port; a successful connect sets field tester
 * mode, its completion requests the test items, and their arrival fills the list. Start begins the
 * selected item, and each result reply either re-arms the poll timer while in progress or marks
 * the item performed and ends the run. m_runningItem is the run state that UpdateButtons,
 * ShowResult and the timer read, and m_closing stops repeated failure handling once shutdown
 * starts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Common;
using CommonUI;
using CommRS232;
using Interfaces;
using Interfaces.Items;
using Util;
using static DDMP4000.Module;

namespace MP_4000Gui
{
    /// <summary>
    /// The field test screen: connects to the controller, lists its test items, runs the chosen one
    /// with the operator's Yes and No answers, and opens the report of the items performed.
    /// </summary>
    public class TestMainForm : BaseForm
    {
        /// <summary>
        /// DeviceSetUserResponse values.
        /// </summary>
        private const byte RESPONSE_NO = 0;
        private const byte RESPONSE_YES = 1;

        private readonly DeviceDriverModule m_module;
        /// <summary>
        /// Starts empty so UpdateButtons can read Count before items arrive; later replaced by the
        /// driver's list, kept in the same order as lstTestItems.
        /// </summary>
        private List<TestItem> m_testItems = new List<TestItem>();
        private TestItem m_runningItem;
        /// <summary>
        /// True after the first successful connect, so a later not-connected result closes the form
        /// instead of reporting a failed connection.
        /// </summary>
        private bool m_connected;
        /// <summary>
        /// Set once shutdown begins, so ConnectionFailed shows its dialogs only once and a queued
        /// connect result is ignored.
        /// </summary>
        private bool m_closing;
        private System.ComponentModel.IContainer components = null;

        public TestMainForm()
        {
            InitializeComponent();
            m_module = DeviceDriverModuleManager.GetInstance().Module;
        }

        private void TestMainForm_Load(object sender, EventArgs e)
        {
            // Handlers are attached before Connect, so a result raised during or after the call
            // reaches them.
            progressCtrl.Subscribe();
            m_module.ConnectResult += Module_ConnectResult;
            DeviceDriver.SetFieldTesterModeCompleted += DeviceDriver_SetFieldTesterModeCompleted;
            DeviceDriver.GetDeviceTestItemsCompleted += DeviceDriver_GetDeviceTestItemsCompleted;
            DeviceDriver.GetDeviceStartTestCompleted += DeviceDriver_GetDeviceStartTestCompleted;
            DeviceDriver.GetDeviceTestResultCompleted += DeviceDriver_GetDeviceTestResultCompleted;
            UpdateButtons();
            lblState.Text = "Connecting...";

            // A false return takes the failure path at once.
            if (!m_module.Connect(RS232CommChannel.GetInstance(SystemSettings.COMPort)))
            {
                ConnectionFailed();
            }
        }

        private void Module_ConnectResult(object sender, DeviceDriverModuleEventArgs e)
        {
            // Driver events can arrive on another thread; BeginInvoke re-raises the handler on the
            // UI thread without waiting, as the driver handlers below also do.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DeviceDriverModuleEventArgs>(Module_ConnectResult), sender, e);
                return;
            }
            // A result queued before closing began is dropped instead of acting on a closing form.
            if (m_closing)
            {
                return;
            }
            if (e.IsDeviceConnected)
            {
                m_connected = true;
                // First step of the setup chain; its completion handler then requests the test
                // items.
                DeviceDriver.SetFieldTesterMode(DealerSettings.TesterMode);
            }
            else if (!m_connected)
            {
                ConnectionFailed();
            }
            else
            {
                // The connection is gone (a failed report disconnects): nothing more to do here.
                Close();
            }
        }

        private void DeviceDriver_SetFieldTesterModeCompleted(object sender, DeviceSetFieldTesterModeEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DeviceSetFieldTesterModeEventArgs>(DeviceDriver_SetFieldTesterModeCompleted), sender, e);
                return;
            }
            // The || short-circuits, so items are requested only after the mode change succeeded;
            // either failure ends the session.
            if (!e.Success || !DeviceDriver.GetDeviceTestItems())
            {
                ConnectionFailed();
            }
        }

        private void DeviceDriver_GetDeviceTestItemsCompleted(object sender, DeviceTestItemsEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DeviceTestItemsEventArgs>(DeviceDriver_GetDeviceTestItemsCompleted), sender, e);
                return;
            }
            if (!e.Success)
            {
                ConnectionFailed();
                return;
            }
            // The list box gets one line per item in the same order, so SelectedIndex indexes
            // m_testItems directly and IndexOf maps back.
            m_testItems = e.TestItems;
            foreach (TestItem item in m_testItems)
            {
                lstTestItems.Items.Add(item.Description);
            }
            // Preselects the first item so Start works at once; an empty list leaves SelectedIndex
            // at -1, and UpdateButtons keeps Start disabled.
            if (lstTestItems.Items.Count > 0)
            {
                lstTestItems.SelectedIndex = 0;
            }
            lblState.Text = "Select a test and press Start.";
            UpdateButtons();
        }

        /// <summary>
        /// Without the controller nothing can be tested: disconnect, offer the connection failed report.
        /// </summary>
        private void ConnectionFailed()
        {
            if (m_closing)
            {
                return;
            }
            // Set before the modal dialogs, whose message loop can still run queued handlers, so
            // those return early.
            m_closing = true;
            m_module.Disconnect();
            if (MsgBox.YesNo("Connection to the controller failed.\r\n\r\nGenerate connection failed report?"))
            {
                using (ReportErrorForm report = new ReportErrorForm(ReportErrorForm.ReportTypeEnum.ConnectionFailed))
                {
                    report.ShowDialog();
                }
            }
            Close();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            if (lstTestItems.SelectedIndex < 0)
            {
                return;
            }
            m_runningItem = m_testItems[lstTestItems.SelectedIndex];
            progressTest.Percent = 0;
            lblState.Text = "Starting " + m_runningItem.Description + "...";
            // On success the buttons switch to run mode; the reply arrives through
            // GetDeviceStartTestCompleted.
            if (DeviceDriver.GetDeviceStartTest(m_runningItem.Id, DealerSettings.TesterMode))
            {
                UpdateButtons();
            }
            else
            {
                TestEnded("Not connected to the controller.");
            }
        }

        private void DeviceDriver_GetDeviceStartTestCompleted(object sender, DeviceStartTestEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DeviceStartTestEventArgs>(DeviceDriver_GetDeviceStartTestCompleted), sender, e);
                return;
            }
            if (e.Success)
            {
                // The start reply carries a first result and is handled like a poll reply, so a
                // quick test can end here.
                ShowResult(e.TestResultItem);
            }
            else
            {
                TestEnded("Failed to start the test.");
            }
        }

        private void DeviceDriver_GetDeviceTestResultCompleted(object sender, DeviceTestResultEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DeviceTestResultEventArgs>(DeviceDriver_GetDeviceTestResultCompleted), sender, e);
                return;
            }
            if (e.Success)
            {
                ShowResult(e.TestResultItem);
            }
            else
            {
                TestEnded("Failed to read the test result.");
            }
        }

        /// <summary>
        /// Shows the test's state; polls again while it is in progress, else it has ended.
        /// </summary>
        private void ShowResult(TestResultItem result)
        {
            // A reply arriving after TestEnded cleared the run is ignored, so it cannot re-arm the
            // timer or relabel an item.
            if (m_runningItem == null)
            {
                return;
            }
            lblState.Text = result.StateText;
            progressTest.Percent = result.Progress;
            if (result.State == TestResultState.InProgress)
            {
                // The timer acts as a one-shot: each tick disables it before polling, and only the
                // next in-progress result enables it again, so polls come about 500 ms after each
                // reply.
                timerPoll.Enabled = true;
            }
            else
            {
                m_runningItem.TestPerformed = true;
                // Rewrites the item's list line with its final state: description X with state S
                // shows as "X: S".
                lstTestItems.Items[m_testItems.IndexOf(m_runningItem)] = m_runningItem.Description + ": " + result.State;
                TestEnded(m_runningItem.Description + ": " + result.StateText);
            }
        }

        private void TestEnded(string text)
        {
            // Stops any pending poll and clears the run, so later replies are ignored and
            // UpdateButtons restores the idle buttons.
            timerPoll.Enabled = false;
            m_runningItem = null;
            lblState.Text = text;
            UpdateButtons();
        }

        private void timerPoll_Tick(object sender, EventArgs e)
        {
            timerPoll.Enabled = false;
            // A tick after the run ended does nothing; a false request return is treated as a lost
            // connection.
            if ((m_runningItem != null) && !DeviceDriver.GetDeviceTestResult(m_runningItem.Id, DealerSettings.TesterMode))
            {
                TestEnded("Not connected to the controller.");
            }
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            // Yes and No are enabled only while m_runningItem is set, so it is not null here; the
            // answer is sent for that item.
            DeviceDriver.DeviceSetUserResponse(m_runningItem.Id, RESPONSE_YES);
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            DeviceDriver.DeviceSetUserResponse(m_runningItem.Id, RESPONSE_NO);
        }

        private void btnReport_Click(object sender, EventArgs e)
        {
            // Passes only items that reached a final state in this session; the list is empty when
            // none has.
            using (RequestReportForm report = new RequestReportForm(m_testItems.FindAll(item => item.TestPerformed)))
            {
                report.ShowDialog();
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void UpdateButtons()
        {
            bool running = m_runningItem != null;
            // Start and Report need loaded items and no run; Back is locked during a run, and Yes
            // and No work only during one.
            btnStart.Enabled = !running && (m_testItems.Count > 0);
            btnReport.Enabled = !running && (m_testItems.Count > 0);
            btnYes.Enabled = running;
            btnNo.Enabled = running;
            btnBack.Enabled = !running;
        }

        private void TestMainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Set first, so a queued connect result or ConnectionFailed arriving after closing
            // returns early; stopping the timer keeps any further poll from firing.
            m_closing = true;
            timerPoll.Enabled = false;
            m_module.ConnectResult -= Module_ConnectResult;
            DeviceDriver.SetFieldTesterModeCompleted -= DeviceDriver_SetFieldTesterModeCompleted;
            DeviceDriver.GetDeviceTestItemsCompleted -= DeviceDriver_GetDeviceTestItemsCompleted;
            DeviceDriver.GetDeviceStartTestCompleted -= DeviceDriver_GetDeviceStartTestCompleted;
            DeviceDriver.GetDeviceTestResultCompleted -= DeviceDriver_GetDeviceTestResultCompleted;
            progressCtrl.Unsubscribe();
            m_module.Disconnect();
        }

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
        /// timerPoll is created inside components, so Dispose frees it; Back's F12 shortcut is
        /// pressed through BaseForm's key handling.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lstTestItems = new System.Windows.Forms.ListBox();
            this.lblState = new System.Windows.Forms.Label();
            this.progressTest = new JalsaVia.Util.UI.ProgressBarCtrl();
            this.progressCtrl = new JalsaVia.Util.UI.ProgressCtrl();
            this.btnYes = new CommonUI.CustomButtonCtrl();
            this.btnNo = new CommonUI.CustomButtonCtrl();
            this.btnBack = new CommonUI.CustomButtonCtrl();
            this.btnStart = new CommonUI.CustomButtonCtrl();
            this.btnReport = new CommonUI.CustomButtonCtrl();
            this.timerPoll = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            //
            // lstTestItems
            //
            this.lstTestItems.Location = new System.Drawing.Point(3, 3);
            this.lstTestItems.Name = "lstTestItems";
            this.lstTestItems.Size = new System.Drawing.Size(234, 108);
            this.lstTestItems.TabIndex = 0;
            //
            // lblState
            //
            this.lblState.Location = new System.Drawing.Point(3, 114);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(234, 36);
            this.lblState.Text = "";
            //
            // progressTest
            //
            this.progressTest.Location = new System.Drawing.Point(3, 153);
            this.progressTest.Name = "progressTest";
            this.progressTest.Percent = 0;
            this.progressTest.PercentMode = true;
            this.progressTest.Size = new System.Drawing.Size(234, 20);
            this.progressTest.TabIndex = 1;
            //
            // progressCtrl
            //
            this.progressCtrl.Location = new System.Drawing.Point(3, 178);
            this.progressCtrl.Name = "progressCtrl";
            this.progressCtrl.Size = new System.Drawing.Size(234, 44);
            this.progressCtrl.TabIndex = 2;
            //
            // btnYes
            //
            this.btnYes.Image = Resources.ButtonImages.IconA;
            this.btnYes.Location = new System.Drawing.Point(3, 229);
            this.btnYes.Name = "btnYes";
            this.btnYes.Shortcut = CommonUI.Shortcuts.None;
            this.btnYes.Size = new System.Drawing.Size(115, 40);
            this.btnYes.State = CommonUI.CustomButtonCtrl.ButtonState.Common;
            this.btnYes.TabIndex = 3;
            this.btnYes.Text = "Yes";
            this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
            //
            // btnNo
            //
            this.btnNo.Image = Resources.ButtonImages.IconNo;
            this.btnNo.Location = new System.Drawing.Point(122, 229);
            this.btnNo.Name = "btnNo";
            this.btnNo.Shortcut = CommonUI.Shortcuts.None;
            this.btnNo.Size = new System.Drawing.Size(115, 40);
            this.btnNo.State = CommonUI.CustomButtonCtrl.ButtonState.Common;
            this.btnNo.TabIndex = 4;
            this.btnNo.Text = "No";
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            //
            // btnBack
            //
            this.btnBack.Image = Resources.ButtonImages.BackArrow;
            this.btnBack.Location = new System.Drawing.Point(3, 277);
            this.btnBack.Name = "btnBack";
            this.btnBack.Shortcut = CommonUI.Shortcuts.F12;
            this.btnBack.Size = new System.Drawing.Size(76, 40);
            this.btnBack.State = CommonUI.CustomButtonCtrl.ButtonState.Normal;
            this.btnBack.TabIndex = 7;
            this.btnBack.Text = "Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            //
            // btnStart
            //
            this.btnStart.Image = Resources.ButtonImages.Start;
            this.btnStart.Location = new System.Drawing.Point(82, 277);
            this.btnStart.Name = "btnStart";
            this.btnStart.Shortcut = CommonUI.Shortcuts.None;
            this.btnStart.Size = new System.Drawing.Size(76, 40);
            this.btnStart.State = CommonUI.CustomButtonCtrl.ButtonState.Common;
            this.btnStart.TabIndex = 5;
            this.btnStart.Text = "Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            //
            // btnReport
            //
            this.btnReport.Image = Resources.ButtonImages.Metal;
            this.btnReport.Location = new System.Drawing.Point(161, 277);
            this.btnReport.Name = "btnReport";
            this.btnReport.Shortcut = CommonUI.Shortcuts.None;
            this.btnReport.Size = new System.Drawing.Size(76, 40);
            this.btnReport.State = CommonUI.CustomButtonCtrl.ButtonState.Normal;
            this.btnReport.TabIndex = 6;
            this.btnReport.Text = "Report";
            this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
            //
            // timerPoll
            //
            this.timerPoll.Interval = 500;
            this.timerPoll.Tick += new System.EventHandler(this.timerPoll_Tick);
            //
            // TestMainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.lstTestItems);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.progressTest);
            this.Controls.Add(this.progressCtrl);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnReport);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "TestMainForm";
            this.Text = "Field Test";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.TestMainForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TestMainForm_FormClosed);
            this.ResumeLayout(false);
        }

        #endregion

        private ListBox lstTestItems;
        private Label lblState;
        private JalsaVia.Util.UI.ProgressBarCtrl progressTest;
        private JalsaVia.Util.UI.ProgressCtrl progressCtrl;
        private CustomButtonCtrl btnYes;
        private CustomButtonCtrl btnNo;
        private CustomButtonCtrl btnBack;
        private CustomButtonCtrl btnStart;
        private CustomButtonCtrl btnReport;
        private Timer timerPoll;
    }
}
