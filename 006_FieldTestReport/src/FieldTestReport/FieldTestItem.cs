namespace FieldTestReport
{
	/// <summary>
	/// Holds the values that identify one field test. Its check value is computed from these
	/// values.
	/// </summary>
	public class FieldTestItem
	{
		#region member fields

		// The serial no. of powermodule or controller, that have been tested
		private string m_deviceSerialNo;

		//The container name and serial no. where the device is located
		private string m_containerId;

		// The run mode, normal or troubleshoot off-line
		private string m_runMode;

		// The overall test result, test PASS or FAIL
		private string m_testResult;

		private string m_testResultString;

		private string m_controllerSerialNo;

		private string m_deviceId;

		// The device type is assumed to be Controller CM-4000
		private string m_deviceType = "Controller - CM-4000";

		private string m_testType = "Field test";
		#endregion

		#region constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public FieldTestItem()
		{
			// The default item always counts as failed, with run mode "0". The serial numbers and
			// container id stay null, so CheckValue throws a NullReferenceException until they are
			// set.
			bool testResult = false;
			m_runMode = "0";
			m_testResult = (testResult) ? "P" : "F";
			m_testResultString = (testResult) ? "Passed" : "Failed";
			m_testResult = "F";
		}


		/// <summary>
		/// Constructor with the test data
		/// </summary>
		/// <param name="deviceSerialNo">The serial no. of the tested device</param>
		/// <param name="containerId">The container where the device is located</param>
		/// <param name="testResult">True if the test passed</param>
		/// <param name="controllerSerialNo">The controller serial no.</param>
		public FieldTestItem(string deviceSerialNo, string containerId, bool testResult, 
											string controllerSerialNo)
		{
			m_runMode = "0";
			m_deviceSerialNo = deviceSerialNo;
			m_containerId = containerId;
			m_testResult = (testResult) ? "P" : "F";
			m_testResultString = (testResult) ? "Passed" : "Failed";
			m_controllerSerialNo = controllerSerialNo;

		}
		#endregion

		#region member methodes

		#region accesor methods
		/// <summary>
		/// Overall test result of power module test
		/// </summary>
		public string TestResult
		{
			get { return m_testResult; }
			set { m_testResult = value; }
		}

		/// <summary>
		/// The serial no of the tested powermodule
		/// </summary>
		public string DeviceSerialNo
		{
			get { return m_deviceSerialNo; }
			set { m_deviceSerialNo = value; }
		}

		/// <summary>
		/// Id of the container where the chiller is installed
		/// </summary>
		public string ContainerId
		{
			get { return m_containerId; }
			set { m_containerId = value; }
		}

		/// <summary>
		/// The run mode, normal or troubleshooting off-line
		/// </summary>
		public string RunMode
		{
			get { return m_runMode; }
			set { m_runMode = value; }
		}


		/// <summary>
		/// TestResult presented as a string
		/// </summary>
		public string TestResultString
		{
			get { return m_testResultString; }
		}

		/// <summary>
		/// Controllers serial no
		/// </summary>
		public string ControllerSerialNo
		{
			get { return m_controllerSerialNo; }
			set { m_controllerSerialNo = value; }
		}

		/// <summary>
		/// The device type. For power modules it is called controller - "CM-4000"
		/// </summary>
		public string DeviceType
		{
			get { return m_deviceType; }
			set { m_deviceType = value; }
		}

		/// <summary>
		/// The device Id
		/// </summary>
		public string DeviceId
		{
			get { return m_deviceId; }
			set { m_deviceId = value; }
		}

		/// <summary>
		/// The test type. Field test for production ..
		/// </summary>
		public string TestType
		{
			get { return m_testType; }
			set { m_testType = value; }
		}

		#endregion

		/// <summary>
		/// Calculares the checkvalue 4xHex
		/// </summary>
		public string CheckValue()
		{
			string s = string.Empty;
			
			//NOTE: This algorithm MUST be equal in Controller
			//							reportparsing.cs
			//							reporttemplate.cs
			//							ControllerItem.cs
			//and MP-4000 Tester
			//							FieldTestReport::FieldTestItem

			// Build a buffer to test
			s += m_deviceSerialNo.Trim();
			// The fields are concatenated in a fixed order with no separator. Changing the order
			// or trimming changes the check value, so any code that verifies it must build the
			// same buffer.
			s += m_containerId.Trim();
			s += m_runMode.Trim();
			s += m_testResult.Trim();
			s += m_controllerSerialNo.Trim();

			// Each character is weighted by its position, so the first character counts zero.
			// Example: for the buffer "AB" the sum is 65*0 + 66*1 = 66 (0x0042). XOR with 0xFFFF
			// gives "FFBD".
			int sum = 0;
			for (int i = 0; i < s.Length; i++)
			{
				sum += s[i] * i;
				// Masking on every step keeps sum within 0..65535, so the int cannot overflow for
				// any input length.
				sum &= 65535; // Mask out allowed bits
			}
			sum ^= 65535;
			// The result is always exactly four uppercase hex digits, because the value never
			// exceeds 0xFFFF.
			return string.Format("{0:X4}", sum);
		}

		#endregion
	}
}
