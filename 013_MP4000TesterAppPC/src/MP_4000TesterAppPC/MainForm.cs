/*
 * Serves as the main menu: it starts the tester or opens the tester or system settings as modal
 * dialogs, and on exit disconnects the device driver module before closing. On load it adds the
 * version to the title and subscribes to the shared message box service, so requests raised
 * elsewhere are shown by this form's own message box, marshalled onto its thread when needed.
 */
using System;
using System.Windows.Forms;
using CommonUI;
using Util;
using MP_4000TesterApp;

namespace MP_4000TesterAppPC
{
    public partial class MainForm : BaseForm
    {
        #region private members

        /// <summary>
        /// Created once in the constructor and reused for every message box request the shared
        /// service raises.
        /// </summary>
        private readonly MsgBoxForm m_msgBoxForm;
        #endregion

        #region constructor

        public MainForm()
        {
            InitializeComponent();
            m_msgBoxForm = new MsgBoxForm();
        }
        #endregion

        #region event handlers

        private void MainForm_Load(object sender, EventArgs e)
        {
            m_log.LocInfo("MainForm_Load", string.Format("Application version {0} loading.", "1.3"));
            this.Text = string.Format("{0} v. {1}", this.Text, "1.3");
            MsgBox.GetInstance().ShowMsgBox += new MsgBox.ShowMsgBoxEventHandler(MainForm_ShowMsgBox);
        }

        private void btnExitTester_Click(object sender, EventArgs e)
        {
            // The device module is disconnected before the form closes.
            MP_4000Gui.DeviceDriverModuleManager.GetInstance().Module.Disconnect();
            this.Close();
        }

        private void btnSystenSettings_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog once ShowDialog returns, because closing a modal
            // form does not dispose it.
            using (SystemSettingsForm form = new SystemSettingsForm())
            {
                form.ShowDialog();
            }
        }

        private void btnTesterSettings_Click(object sender, EventArgs e)
        {
            using (MP_4000Gui.TesterSettingsForm form = new MP_4000Gui.TesterSettingsForm())
            {
                form.ShowDialog();
            }
        }

        private void btnStartTester_Click(object sender, EventArgs e)
        {
            using (MP_4000Gui.TestMainForm form = new MP_4000Gui.TestMainForm())
            {
                form.ShowDialog();
            }
        }

        private MsgBoxResult MainForm_ShowMsgBox(MsgBoxEventArgs e)
        {
            if (this.InvokeRequired)
            {
                MsgBox.ShowMsgBoxEventHandler handler = new MsgBox.ShowMsgBoxEventHandler(MainForm_ShowMsgBox);
                // Invoke waits for the box on the form's thread, so an off-thread caller gets the
                // user's answer.
                return (MsgBoxResult)this.Invoke(handler, new object[] { e });
            }
            // On the form's own thread the box is shown directly and the user's answer returned.
            return m_msgBoxForm.Show(e);
        }
        #endregion
    }
}
