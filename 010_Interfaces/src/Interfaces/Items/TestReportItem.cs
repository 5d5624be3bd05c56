/*
 * Carries a test report's text, a file name and a readiness flag, all settable after construction.
 */
using System;

namespace Interfaces.Items {
	public class TestReportItem {
		#region Members

		String m_report;
		String m_filename;
		Boolean m_reportReady;

		#endregion

		public TestReportItem() {
			// Report and Filename stay null until set, and ReportReady stays false until a
			// producer sets it.
			m_reportReady = false;
		}

		#region Properties

		public String Report {
			get { return m_report; }
			set { m_report = value; }
		}

		public String Filename {
			get { return m_filename; }
			set { m_filename = value; }
		}

		public Boolean ReportReady {
			get { return m_reportReady; }
			set { m_reportReady = value; }
		}

		#endregion

	}
}
