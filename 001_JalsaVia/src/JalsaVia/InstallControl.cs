/*
 * Copies the installer folder under the machine-wide application data directory to the PSION
 * device through the shared link, then reports the result. A click raises ControlBusy, disables
 * the button and starts the copy. The copy-result handler attached on Load moves to the UI thread,
 * shows a box for the outcome, re-enables the button and raises ControlIdle, so each started
 * install that gets a result ends with an idle notice. The progress control is invalidated when
 * this control becomes visible or the progress control resizes, so it repaints.
 */
using System;
using System.Windows.Forms;
using SELTEVIA.Util.Logging;

namespace JalsaVia
{
	public partial class InstallControl : UserControl
	{
		/******************
		 * Public Members *
		 ******************/
		#region Events

		public event EventHandler ControlBusy;
		public event EventHandler ControlIdle;	

		#endregion

		#region Constructors

		public InstallControl()
		{
			InitializeComponent();

			m_log = LogManager.GetLogger(GetType());
			// This is the same link object other controls use, so Dispose must detach the handler
			// added on Load.
			m_link = PSIONLink.Instance();
		}

		#endregion

		#region Event handlers

		private void InstallControl_Load(object sender, EventArgs e)
		{
			// Ensure progress control is subscribed
			progressCtrl.Subscribe();

			// Subscribe to link events
			m_link.CopyApplicationResult += new EventHandler<CopyApplicationEventArgs>(m_link_CopyApplicationResult);
		}

		private void m_link_CopyApplicationResult(object sender, CopyApplicationEventArgs e)
		{
			// Queues this method on the UI thread when called from another thread, because the
			// message boxes and the button must be touched there.
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler<CopyApplicationEventArgs>(m_link_CopyApplicationResult), new object[] { sender, e });
			}
			else
			{
				// Copy operation ended, analyze result
				if (e.Success)
				{
					ShowInformationMessageBox("Application installed");
				}
				else if (e.Cancelled)
				{
					ShowWarningMessageBox("Installation cancelled");
				}
				else if (e.Failed)
				{
					ShowErrorMessageBox("Failed Copy Application ti PSION", e);
				}

				// Runs for every outcome, including one where no flag is set, so the button never
				// stays disabled once a result arrives.
				btnInstall.Enabled = true;

				// An event with no subscribers is null, hence the check before raising.
				if (ControlIdle != null)
					ControlIdle(this, EventArgs.Empty);
			}
		}

		private void btnInstall_Click(object sender, EventArgs e)
		{
			string applicationPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
				@"Velledex\MP-4000 Tester Install");
			if (ControlBusy != null)
				ControlBusy(this, EventArgs.Empty);

			// Disabled before the copy starts so a second click cannot launch another copy. Only
			// the result handler enables it again.
			btnInstall.Enabled = false;
			m_link.CopyApplication(applicationPath);
		}

		#region Private methods

		private void InstallControl_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
			{
				progressCtrl.Invalidate();
			}
		}

		private void progressCtrl_Resize(object sender, EventArgs e)
		{
			progressCtrl.Invalidate();
		}
		
		private void ShowInformationMessageBox(string text)
		{
			MessageBox.Show(this, text, "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void ShowWarningMessageBox(string text)
		{
			MessageBox.Show(this, text, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void ShowErrorMessageBox(string text, CommandEventArgs e)
		{
			// The error text gains the link's detail message only when the args report one.
			if (e != null && e.HasErrorMessage)
			{
				text += "\r\n\r\nDetails:\r\n" + e.ErrorMessage;
			}

			MessageBox.Show(this, text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}


		#endregion

		#endregion

		private readonly ILog m_log;
		private readonly PSIONLink m_link;		
	}
}
