using Interfaces.Items;
using System;


namespace Interfaces {
	/// <summary>
	/// Every call returns a Boolean straight away and sends its outcome later through the matching
	/// event.
	/// </summary>
	public interface IDeviceTestResult {
		event EventHandler<DeviceTestResultEventArgs> GetDeviceTestResultCompleted;
		///<summary>
		/// Method for reading TestResultItem
		///</summary>
		///<param name="testId">Test Id</param>
		Boolean GetDeviceTestResult(Int32 testId, Byte testerMode);
	}

	public interface IDeviceStartTest {
		event EventHandler<DeviceStartTestEventArgs> GetDeviceStartTestCompleted;
		///<summary>
		/// Method for writing start test to device
		///</summary>
		///<param name="testId">Test Id</param>
		Boolean GetDeviceStartTest(Int32 testId, Byte testerMode);
	}

	public interface IDeviceSetText {
		event EventHandler<DeviceSetTextEventArgs> GetDeviceSetTextCompleted;
		///<summary>
		/// Method for writing Send Text
		///</summary>
		///<param name="type">Type</param>
		///<param name="text">Text</param>
		Boolean DeviceSetText(OperatorSetTextType type, String text, Byte testerMode);
	}

	public interface IDeviceTestItems {
		event EventHandler<DeviceTestItemsEventArgs> GetDeviceTestItemsCompleted;
		///<summary>
		/// Method for reading test items
		///</summary>
		Boolean GetDeviceTestItems();
	}

	/// <summary>
	/// Reads and writes share a single response event; use IsRead or IsWrite on the args to tell
	/// which call it answers.
	/// </summary>
	public interface IDeviceCorrectionFactor
	{
		event EventHandler<DeviceCorrectionFactorEventArgs> CorrectionFactorResponse;

		///<summary>
		/// Method for reading CorrectionFactor from device
		///</summary>
		Boolean ReadCorrectionFactor();

		///<summary>
		/// Method for writing CorrectionFactor to device
		///</summary>
		///<param name="correctionFactorInfo">CorrectionFactor</param>
		Boolean WriteCorrectionFactor(CorrectionFactorInfo correctionFactorInfo);
	}

	public interface IDeviceTestReport {
		event EventHandler<DeviceTestReportEventArgs> GetDeviceTestReportCompleted;
		///<summary>
		/// Method for reading TestReportItem
		///</summary>
		Boolean GetDeviceTestReport(Byte reportType, Byte testerMode);
	}

	public interface IDeviceUserResponse {
		event EventHandler<DeviceUserResponseEventArgs> GetDeviceUserResponseCompleted;
		/// <summary>
		/// Method for sending user response
		/// </summary>
		Boolean DeviceSetUserResponse(Int32 testItemId, Byte response);
	}

	public interface IDeviceSetFieldTesterMode
	{
		event EventHandler<DeviceSetFieldTesterModeEventArgs> SetFieldTesterModeCompleted;
		/// <summary>
		/// Method for setting tester mode
		/// </summary>
		Boolean SetFieldTesterMode(Byte testerMode);
	}
}
