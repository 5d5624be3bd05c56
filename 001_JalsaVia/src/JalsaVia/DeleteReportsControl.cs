/*
 * Asks the shared PSION link to delete the test files at a configured path and reports the outcome
 * in a message box. On Load, the progress control is subscribed and a handler is attached to the
 * link's delete-result event. A button click starts the deletion with the current TestFilesPath.
 * The result handler brings the call onto the UI thread before choosing an information, warning or
 * error box.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SELTEVIA.Util.Logging;

namespace JalsaVia
{
	public partial class DeleteReportsControl : UserControl
	{
		/******************
		 * Public Members *
		 ******************/
 		#region Events

		public event EventHandler ControlBusy;
		public event EventHandler ControlIdle;	

		#endregion

		#region Constructors

		public DeleteReportsControl()
		{
			InitializeComponent();

			m_log = LogManager.GetLogger(GetType());
			// Instance() returns the link object that other controls also use, which is why
			// Dispose removes this control's handler from it.
			m_link = PSIONLink.Instance();
		}

		#endregion

		#region Public properties

		public string TestFilesPath
		{
			get { return m_testFilesPath; }
			set { m_testFilesPath = value; }
		}

		#endregion

		/*******************
		 * Private Members *
		 *******************/

		#region Event handlers

		private void DeleteReportsControl_Load(object sender, EventArgs e)
		{
			progressCtrl.Subscribe();

			// Subscribe to link events
			m_link.DeleteTestFilesResult += new EventHandler<TestFilesEventArgs>(m_link_DeleteTestFilesResult);
		}

		private void btnDeleteTestReports_Click(object sender, EventArgs e)
		{
			// The path is passed unchanged, so TestFilesPath must be set before the first click.
			// Until then m_testFilesPath is null, and null is what gets sent.
			m_link.DeleteTestFiles(m_testFilesPath);
		}

		private void m_link_DeleteTestFilesResult(object sender, TestFilesEventArgs e)
		{
			// When the event is raised off the UI thread, BeginInvoke queues this same method on
			// the UI thread without blocking the raiser. There InvokeRequired is false and the
			// else branch runs.
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler<TestFilesEventArgs>(m_link_DeleteTestFilesResult), new object[] { sender, e });
			}
			else
			{
				// Delete operation ended, analyze result
				if (e.Success)
				{
					// A successful run that found nothing, FileCount 0, gives a warning instead of
					// "0 Log Files deleted".
					if (e.FileCount > 0)
					{
						ShowInformationMessageBox(string.Format("{0} Log Files deleted from PSION.", e.FileCount));
					}
					else
					{
						ShowWarningMessageBox("No Test Files found on PSION.");
					}
				}
				else if (e.Cancelled)
				{
					ShowWarningMessageBox("Test File delete cancelled.");
				}
				else if (e.Failed)
				{
					ShowErrorMessageBox("Failed to delete Test Files from PSION.", e);
				}
			}
		}

		#endregion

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
			// Details are appended only when the args carry a message, producing "text, a blank
			// line, Details:, message".
			if (e != null && e.HasErrorMessage)
			{
				text += "\r\n\r\nDetails:\r\n" + e.ErrorMessage;
			}

			MessageBox.Show(this, text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		#region Private members


		private readonly ILog m_log;
		private readonly PSIONLink m_link;
		private string m_testFilesPath;

		#endregion
	}
}
