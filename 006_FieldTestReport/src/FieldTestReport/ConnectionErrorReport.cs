/*
 * Builds a fixed-layout, CRLF-terminated text report for a controller that could not be reached,
 * always marked FAILED with the error 'Communication error'. The caller's IDs, dealer, operator
 * and comment go into their lines unchanged, and every other value, including the check value, is
 * literal text.
 */
using System;
using System.Text;

namespace FieldTestReport
{
    /// <summary>
    /// Class to generate a connection error report
    /// </summary>
    public static class ConnectionErrorReport
    {
        /// <summary>
        /// No argument is checked, and a null argument prints as an empty value because string
        /// concatenation treats null as empty.
        /// </summary>
        public static string GenerateReport(string deviceId, string ContainerId,string controllerId, string dealerName, string operatorName, string operatorComment)
        {
            StringBuilder report = new StringBuilder();

            report.Append("========================================================================\r\n");
            report.Append(" MP-4000 Tester              Test Report               ");
            // Stamps the local time when the report is built, as year-month-day and hours:minutes,
            // after the fixed title padding.
            report.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            report.Append("\r\n");
            report.Append("========================================================================\r\n");
            report.Append("\r\n");
            report.Append("--General---------------------------------------------------------------\r\n" +
                                "\r\n");
            report.Append("DeviceType: Controller :: CM-4000         DeviceID:    " + deviceId + "\r\n");
            report.Append("TestType:   Manual test                   ContainerID: " + ContainerId + "\r\n");
            // Run mode and result are fixed literals here and are not taken from any parameter.
            report.Append("RunMode:    2                             TestResult:  FAILED\r\n");
            report.Append("\r\n");
            report.Append("--Details---------------------------------------------------------------\r\n" +
                        "\r\n");            
            report.Append("ErrorDescrip: Communication error\r\n");
            report.Append("\r\n");          
            report.Append("--DealerInformation-----------------------------------------------------\r\n" +
                          "\r\n");
            report.Append("DealerName:        " + dealerName + "\r\n");
            report.Append("OperatorName:      " + operatorName + "\r\n");
            // The comment is inserted verbatim, so any line breaks in it carry on into the report
            // body without indentation.
            report.Append("OperatorComment:   " + operatorComment + "\r\n");
            report.Append("\r\n");
            report.Append("--SystemInformation-----------------------------------------------------\r\n" +
                        "\r\n");
            report.Append("ControllerModel:     CM-4000\r\n");
            report.Append("ControllerID:        " + controllerId + "\r\n");
            report.Append("ControllerRelease:   <none>\r\n");
            report.Append("PowerModuleModel:    <none>\r\n");
            report.Append("PowerModuleID:       <none>\r\n");
            report.Append("PowerModuleRelease:  <none>\r\n");
            // The check value is the fixed text 1234 and is not computed from the inputs.
            report.Append("CheckValue:          1234\r\n");
            report.Append("\r\n");
            report.Append("========================================================================\r\n");
            report.Append("                             End of Report\r\n");
            report.Append("========================================================================\r\n");
            
            // Returns the whole report as one string and writes nothing anywhere else.
            return report.ToString();
        }
    }
}
