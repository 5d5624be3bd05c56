/*
 * Collects a device serial number, a container id and a controller serial number, and writes a
 * report as a timestamped text file in the test log folder. The report type passed to the
 * constructor chooses between a field test report and an offline connection-failed report, which
 * also carries the dealer and operator names. Both paths print the text to the console, close the
 * form, then write the file and show a success or failure message.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Common;
using CommonUI;
using FieldTestReport;
using Util;
using TextWriter = System.IO.TextWriter;

namespace MP_4000Gui
{
    public partial class ReportErrorForm : BaseForm
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ReportErrorForm(ReportTypeEnum reportType)
        {
            // Designer initialise
            InitializeComponent();
            // Set after InitializeComponent. If it were never set, the field initializer would
            // leave FieldTest.
            ReportType = reportType;
        }
        #endregion

        #region Methods

        private void ReportErrorForm_Load(object sender, EventArgs e)
        {
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnGenerate_Click(object sender, EventArgs e)
        {
            // Nothing is generated until the information control reports that its data is entered.
            if (!errorInformationControl1.DataEntered)
            {
                MsgBox.Info("Please enter information for device serial number and container id.");
                return;
            }
            // Both enum values have a case, so every valid type produces a report.
            switch (ReportType)
            {
                case ReportTypeEnum.FieldTest:
                    FieldReport();
                    break;
                case ReportTypeEnum.ConnectionFailed:
                    ConnectionFailedReport();
                    break;
            }
        }


        private void FieldReport()
        {
            FieldTestReport.FieldTestReport report = new FieldTestReport.FieldTestReport();
            report.TestItem = new FieldTestItem() { DeviceSerialNo = errorInformationControl1.DeviceSerialNumber, ContainerId = errorInformationControl1.ContainerId, ControllerSerialNo = errorInformationControl1.ControllerSerialNumber };
            // GenerateReport is called again when the file is written, so the console text and the
            // file text come from separate calls.
            Console.Out.WriteLine(report.GenerateReport());

            // The form is closed before the file is written, so the message boxes below appear
            // after it is gone.
            Close();
            try
            {

                // The name is a four-digit year, month and day joined by dashes, a space, and
                // 24-hour time with no separators. Two reports made in the same second get the
                // same name, and StreamWriter replaces the earlier file.
                String file = DateTime.Now.ToString("yyyy-MM-dd HHmmss") + ".txt";
                file = Path.Combine(Directories.TestLogFilesPath, file);
                // CreateDirectory also creates any missing parent folders.
                if (!(Directory.Exists(Directories.TestLogFilesPath))) Directory.CreateDirectory(Directories.TestLogFilesPath);
                using (TextWriter tw = new StreamWriter(file))
                {
                    tw.WriteLine(report.GenerateReport());
                    tw.Flush();
                }
                MsgBox.Info("Error report generated and stored");
            }
            catch (Exception )
            {
                // Any exception from building the path, creating the folder or writing the file
                // ends here, and only a generic message is shown.
                MsgBox.Error("Failed to generate report");
            }
        }

        private void ConnectionFailedReport()
        {
            FieldTestReport.FieldTestReport report = new FieldTestReport.FieldTestReport();
            report.TestItem = new FieldTestItem() { DeviceSerialNo = errorInformationControl1.DeviceSerialNumber, ContainerId = errorInformationControl1.ContainerId, ControllerSerialNo = errorInformationControl1.ControllerSerialNumber };
            // The dealer and operator names come from Common.DealerSettings. The text is generated
            // once and reused for both the console and the file.
            String reportText = report.GenerateOfflineReport(Common.DealerSettings.DealerName, Common.DealerSettings.OperatorName);
            Console.Out.WriteLine(reportText);

            Close();

            try
            {

                String file = DateTime.Now.ToString("yyyy-MM-dd HHmmss") + ".txt";
                file = Path.Combine(Directories.TestLogFilesPath, file);
                if (!(Directory.Exists(Directories.TestLogFilesPath))) Directory.CreateDirectory(Directories.TestLogFilesPath);
                using (TextWriter tw = new StreamWriter(file))
                {
                    tw.WriteLine(reportText);
                    tw.Flush();
                }
                MsgBox.Info("Error report generated and stored");
            }
            catch (Exception)
            {
                MsgBox.Error("Failed to generate report");
            }
        }

        #endregion


        #region Properties

        private ReportTypeEnum _reportType = ReportTypeEnum.FieldTest;
        public ReportTypeEnum ReportType
        {
            get { return _reportType; }
            set { _reportType = value; }
        }

        #endregion

        #region ReportTypeenum

        public enum ReportTypeEnum
        {
            FieldTest,
            ConnectionFailed
        }
        #endregion

    }
}
