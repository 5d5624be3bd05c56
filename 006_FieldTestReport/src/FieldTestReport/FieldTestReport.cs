/*
 * Renders plain-text test reports for the single FieldTestItem held in TestItem. GenerateReport
 * prints the item's fields, then a Details section that depends on TestResult, then the item's
 * CheckValue. GenerateOfflineReport first asks six yes/no questions through MsgBox.YesNo. It then
 * writes a FAILED report listing each question with its answer, the dealer and operator, and the
 * check value. When the item's ControllerSerialNo is empty, the offline path copies DeviceSerialNo
 * into it before the check value is computed, so that call changes the item.
 */
using System;
using System.Text;
using Util;


namespace FieldTestReport
{
	/// <summary>
	/// Class containing all information about a power module test report
	/// </summary>
	public class FieldTestReport
	{
		#region member declaration

		// The test item used in a test run for the power module
		private FieldTestItem m_testItem = null;

		#endregion

		#region constructors

		#endregion

		#region member methodes

		#region accesors methodes

		/// <summary>
		/// Accessor for field report test parameters
		/// </summary>
		public FieldTestItem TestItem
		{
			// Both report methods read and dereference the item only when they are called, so it
			// must be set first or they throw NullReferenceException.
			get { return m_testItem; }
			// Stores the reference itself, so later changes to the item show up in later reports.
			set { m_testItem = value; }
		}


		#endregion

		/// <summary>
		/// Generates a test report as a string
		/// </summary>
		/// <returns>A string representing the report</returns>
		public string GenerateReport()
		{
			StringBuilder report = new StringBuilder();

			report.Append("========================================================================\r\n");
			report.Append(" MP-4000 Tester              Test Report               ");
			report.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
			report.Append("\r\n========================================================================\r\n");
			// The blank line after the header is a single LF, unlike the CRLF used everywhere
			// else.
			report.Append("\n");
			report.Append("--General---------------------------------------------------------------\r\n" +
										"\r\n");

			// {0, -28} left-aligns the value in 28 characters so the right column lines up. The
			// default 'Controller - CM-4000' is 20 characters, so it gets 8 padding spaces and
			// then two literal spaces. Longer values are not cut and push the column to the right.
			report.Append(String.Format("DeviceType: {0, -28}  DeviceID:    {1}\r\n", m_testItem.DeviceType.ToString(), m_testItem.DeviceSerialNo));
			report.Append(String.Format("TestType:   {0, -28}  ContainerID: {1}\r\n", m_testItem.TestType, m_testItem.ContainerId));
			// The run mode and the result are printed, as the check value depends on them.
			report.Append(String.Format("RunMode:    {0, -28}  TestResult:  {1}\r\n", m_testItem.RunMode, m_testItem.TestResultString.ToUpperInvariant()));
			
			report.Append("\r\n");
			report.Append("--Details---------------------------------------------------------------\r\n" +
										"\r\n");

			// Only the exact string "P" counts as passed. This branch reads TestResult, while the
			// header's result word comes from TestResultString, which only the constructor sets.
			if (m_testItem.TestResult == "P")
			{
				report.Append("<none>\r\n");
			}
			else
			{
				// A failure lists every detail label with an empty value, which keeps the
				// section's layout.
				report.Append(String.Format("TestId:       {0}\r\n", ""));
				report.Append(String.Format("TestCaption:  {0}\r\n", ""));
				report.Append(String.Format("TestDescrip:  {0}\r\n", ""));
				report.Append(String.Format("TestValues:   {0}\r\n", ""));
				report.Append(String.Format("ErrorDescrip: {0}\r\n", ""));
				report.Append(String.Format("ErrorAdvice:  {0}\r\n", ""));
			}


			report.Append("\r\n");
			// The system section ends with FieldTestItem.CheckValue. It trims and joins
			// DeviceSerialNo, ContainerId, RunMode, TestResult and ControllerSerialNo, sums each
			// character times its index masked to 16 bits, then XORs the sum with 0xFFFF. For the
			// joined text "AB": 65*0 + 66*1 = 66, and 66 ^ 65535 = 65469, printed as FFBD.
			report.Append("--SystemInformation-----------------------------------------------------\r\n" +
														"\r\n");

			// Model of the controller
			report.Append(String.Format("ControllerModel:     {0}\r\n", "CM-4000"));

			// Controller ID - fetched from the current device item
			report.Append(String.Format("ControllerID:        {0}\r\n", m_testItem.ControllerSerialNo));

			// Controller release
			report.Append(String.Format("ControllerRelease:   {0}\r\n", ""));

			// Check value, 4xHex 16 bit error detection for controller
			report.Append(String.Format("CheckValue:          {0}\r\n", m_testItem.CheckValue()));

			report.Append("========================================================================\r\n");
			report.Append("                             End of Report\r\n");
			report.Append("========================================================================\r\n");

			return report.ToString();
		}


		/// <summary>
		/// Generates an offline report as a string
		/// </summary>
		/// <returns>A string representing the report</returns>
		public string GenerateOfflineReport(string dealerName, string operatorName)
		{
			// The first question is a standard question for all offline situations
			Question resetLedBlinks = new Question("Does the red reset-indicator LED blinks?");
			// The six questions are asked one after another in this order, before any report text
			// is built. Each answer is stored on its Question and only printed later.
			resetLedBlinks.AnswerYes = MsgBox.YesNo(String.Format("Offline report\r\n\r\nCheck controller:\r\n{0}", resetLedBlinks.QuestionText));

			// The second question is standard for all offline situations
			Question textInDisplay = new Question("Is there any text or backlight light in display?");
			textInDisplay.AnswerYes = MsgBox.YesNo(String.Format("Offline report\r\n\r\nCheck controller:\r\n{0}", textInDisplay.QuestionText));

			// Question 3
			Question checkPowerSwitch = new Question("Power switch is OK and set to ON?");
			checkPowerSwitch.AnswerYes = MsgBox.YesNo(String.Format("Offline report\r\n\r\nCheck controller:\r\n{0}", checkPowerSwitch.QuestionText));

			// Question 4
			Question checkAcSupply = new Question("Low voltage AC supply (transformer) is verified OK?");
			checkAcSupply.AnswerYes = MsgBox.YesNo(String.Format("Offline report\r\n\r\nCheck controller:\r\n{0}", checkAcSupply.QuestionText));

			// Question 5
			Question cableOk = new Question("Communication cable verified OK?");
			// The two cable questions use a shorter prompt that leaves out the 'Check controller:'
			// line.
			cableOk.AnswerYes = MsgBox.YesNo(String.Format("Offline report\r\n\r\n{0}", cableOk.QuestionText));

			// Question 6
			Question cableConnected = new Question("Communication cable is properly connected in both ends?");
			cableConnected.AnswerYes = MsgBox.YesNo(String.Format("Offline report\r\n\r\n{0}", cableConnected.QuestionText));

			StringBuilder report = new StringBuilder();
			// The header matches GenerateReport's, including the local timestamp and the bare LF
			// blank line.
			report.Append("========================================================================\r\n");
			report.Append(" MP-4000 Tester              Test Report               ");
			report.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
			report.Append("\r\n========================================================================\r\n");
			report.Append("\n");
			report.Append("--General---------------------------------------------------------------\r\n" +
										"\r\n");

			report.Append(String.Format("DeviceType: {0, -28}  DeviceID:    {1}\r\n", m_testItem.DeviceType.ToString(), m_testItem.DeviceSerialNo));
			report.Append(String.Format("TestType:   {0, -28}  ContainerID: {1}\r\n", m_testItem.TestType, m_testItem.ContainerId));
			// Run mode 0 and FAILED are literals here, but the check value at the end still reads
			// the item's own RunMode and TestResult.
			report.Append(String.Format("RunMode:    {0, -28}  TestResult:  {1}\r\n", 0, "FAILED"));
			
			report.Append("\r\n");
			report.Append("--Details---------------------------------------------------------------\r\n" +
										"\r\n");

			// The test number, caption, description and values are fixed text, the same for every
			// offline report.
			report.Append(String.Format("Failed in test no. 001\r\n"));
			report.Append(String.Format("----------------------\r\n"));
			report.Append(String.Format("TestID:\r\n"));
			report.Append(String.Format("TestCaption:   Controller offline\r\n"));
			report.Append(String.Format("TestDescrip:   Troubleshooting by operator\r\n") );
			report.Append(String.Format("TestDetails:   <none>\r\n"));
			report.Append(String.Format("TestValues:    - - -\r\n"));
			// Each Question prints as its text followed by (Yes) or (No). A question not answered
			// yes prints No, which is its constructor default.
			report.Append(String.Format(resetLedBlinks.ToString() + "\r\n"));
			report.Append(String.Format(textInDisplay.ToString() + "\r\n"));
			report.Append(String.Format(checkPowerSwitch.ToString() + "\r\n"));
			report.Append(String.Format(checkAcSupply.ToString() + "\r\n"));
			report.Append(String.Format(cableOk.ToString() + "\r\n"));
			report.Append(String.Format(cableConnected.ToString() + "\r\n"));
			report.Append(String.Format("\r\n"));
			report.Append(String.Format("Conclusion:\r\n"));
			// The conclusion is fixed, and none of the six answers changes it.
			report.Append(String.Format("Controller faulty - Internal power supply probably\r\n"));
			report.Append(String.Format("defective.\r\n"));
			report.Append(String.Format("\r\n"));
			report.Append(String.Format("ErrorAdvice:   - - -\r\n"));
			report.Append(String.Format("\r\n"));

			report.Append(String.Format("\r\n"));
			report.Append(String.Format("--Remarks---------------------------------------------------------------\r\n"));
			report.Append(String.Format("\r\n"));
			report.Append(String.Format("Unit failed MP-4000 test. No function from units controller.\r\n"));
			report.Append(String.Format("\r\n"));
			report.Append(String.Format("\r\n"));

			report.Append(String.Format("--DealerInformation-----------------------------------------------------\r\n"));
			report.Append(String.Format("\r\n"));
			// Dealer and operator are format arguments, so a null value prints as empty.
			report.Append(String.Format("DealerName:    {0}\r\n", dealerName));
			report.Append(String.Format("OperatorName:  {0}\r\n", operatorName));
			report.Append(String.Format("\r\n"));

			report.Append("\r\n");
			report.Append("--SystemInformation-----------------------------------------------------\r\n" +
														"\r\n");

			// Model of the controller
			report.Append(String.Format("ControllerModel:     {0}\r\n", "CM-4000"));

			// Controller ID - fetched from the current device item
			// If no controller id is given then use the device serial no., in the check value too.
			if (m_testItem.ControllerSerialNo != "")
			{
				// Only an empty string selects the fallback below, so a null ControllerSerialNo
				// takes this branch.
				report.Append(String.Format("ControllerID:        {0}\r\n", m_testItem.ControllerSerialNo));
			}
			else
			{
				// Writes the device serial into the item so the check value below hashes the same
				// ID printed on this line. The item keeps this value after the call, so later
				// reports show it too.
				m_testItem.ControllerSerialNo = m_testItem.DeviceSerialNo;
				report.Append(String.Format("ControllerID:        {0}\r\n", m_testItem.DeviceSerialNo));
				}


			// Controller release
			report.Append(String.Format("ControllerRelease:   {0}\r\n", ""));

			// Check value, 4xHex 16 bit error detection for controller
			report.Append(String.Format("CheckValue:          {0}\r\n", m_testItem.CheckValue()));

			// As in GenerateReport, no blank line separates the check value from the closing rule.
			report.Append("========================================================================\r\n");
			report.Append("                             End of Report\r\n");
			report.Append("========================================================================\r\n");

			// Returns the finished report once all six dialogs have been answered.
			return report.ToString();
		}
	}

	#endregion

}
