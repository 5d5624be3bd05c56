/*
 * Defines the enums and event-argument classes that carry device request outcomes, plus a model of
 * probe correction factors. Each args class derives from DeviceEventArgs, which fixes the request
 * type at construction and starts Result at Failed. Whoever raises the event therefore sets Result
 * to Success only once the operation worked. Subclasses add payload fields that begin at their
 * defaults or, for the test result, test report and test item list, as fresh empty objects.
 * CorrectionFactorInfo owns one ProbeCorrectionFactor per probe name and compares probe sets by
 * name and by value rounded to one decimal.
 */
using System;
using System.Collections.Generic;


namespace Interfaces {
	#region Enums

	/// <summary>
	/// IsRead and IsWrite test only Read and Write, so Synchronous and Asynchronous args report
	/// false for both.
	/// </summary>
	public enum DeviceRequestType {
		Read, Write, Synchronous, Asynchronous
	}

	public enum DeviceResult {
		Success, Failed, Cancelled
	}

	public enum OperatorSetTextType {
		DealerName,
		OperatorName,
		OperatorComment
	}

	/// <summary>
	/// Used as the dictionary key in CorrectionFactorInfo, so each probe appears there at most
	/// once.
	/// </summary>
	public enum DeviceProbeNames {
		USDA1,
		USDA2,
		USDA3,
		USDA4
	}

	#endregion

	#region Args

	public abstract class DeviceEventArgs : EventArgs {
		#region Members

		readonly DeviceRequestType m_requestType = DeviceRequestType.Read;
		/// <summary>
		/// Starts as Failed, so an event raised without setting Result reads as a failure and
		/// Success returns false.
		/// </summary>
		DeviceResult m_result = DeviceResult.Failed;

		#endregion

		/// <summary>
		/// The request type is fixed here; Result is the only part of the base that can change
		/// afterwards.
		/// </summary>
		protected DeviceEventArgs(DeviceRequestType requestType) {
			m_requestType = requestType;
		}

		#region Public Properties

		public bool IsRead {
			get { return m_requestType == DeviceRequestType.Read; }
		}

		public bool IsWrite {
			get { return m_requestType == DeviceRequestType.Write; }
		}

		public bool Success {
			get { return m_result == DeviceResult.Success; }
		}

		public DeviceResult Result {
			get { return m_result; }
			set { m_result = value; }
		}

		#endregion

		/// <summary>
		/// Joins the two enum names; for example, a Write whose Result was set to Success gives
		/// "Write: Success".
		/// </summary>
		public override string ToString() {
			return string.Format("{0}: {1}", m_requestType.ToString(), m_result.ToString());
		}
	}

	public class DeviceTestResultEventArgs : DeviceEventArgs {
		#region Members

		Interfaces.Items.TestResultItem m_testResultItem;
		Int32 m_testId;
		Byte m_testerMode;

		#endregion

		public DeviceTestResultEventArgs(DeviceRequestType requestType)
			: base(requestType)
		{
			// Created here so TestResultItem is non-null unless a caller assigns null; TestId and
			// TesterMode stay 0 until set.
			m_testResultItem = new Interfaces.Items.TestResultItem();
		}

		#region Properties

		public Interfaces.Items.TestResultItem TestResultItem {
			get { return m_testResultItem; }
			set { m_testResultItem = value; }
		}

		public Int32 TestId {
			get { return m_testId; }
			set { m_testId = value; }
		}

		public Byte TesterMode {
			get { return m_testerMode; }
			set { m_testerMode = value; }
		}

		#endregion
	}

	public class DeviceStartTestEventArgs : DeviceEventArgs {
		#region Members

		Interfaces.Items.TestResultItem m_testResultItem;
		Int32 m_testId;
		Byte m_testerMode;

		#endregion

		public DeviceStartTestEventArgs(DeviceRequestType requestType)
			: base(requestType) {
			// Same pre-created payload as the test-result args, so handlers can fill its fields
			// without allocating one.
			m_testResultItem = new Interfaces.Items.TestResultItem();
		}

		#region Properties

		public Interfaces.Items.TestResultItem TestResultItem {
			get { return m_testResultItem; }
			set { m_testResultItem = value; }
		}

		public Int32 TestId {
			get { return m_testId; }
			set { m_testId = value; }
		}

		public Byte TesterMode {
			get { return m_testerMode; }
			set { m_testerMode = value; }
		}

		#endregion
	}

	public class DeviceSetTextEventArgs : DeviceEventArgs {
		#region Members

		OperatorSetTextType m_type;
		String m_text;
		Byte m_testerMode;

		#endregion

		/// <summary>
		/// Type defaults to DealerName, the first enum value, and Text stays null until set.
		/// </summary>
		public DeviceSetTextEventArgs(DeviceRequestType requestType)
			: base(requestType) {
		}

		#region Properties

		public OperatorSetTextType Type {
			get { return m_type; }
			set { m_type = value; }
		}

		public String Text {
			get { return m_text; }
			set { m_text = value; }
		}

		public Byte TesterMode {
			get { return m_testerMode; }
			set { m_testerMode = value; }
		}

		#endregion
	}

	public class DeviceTestItemsEventArgs : DeviceEventArgs {
		#region Members

		List<Interfaces.Items.TestItem> m_testItems;

		#endregion

		public DeviceTestItemsEventArgs(DeviceRequestType requestType)
			: base(requestType) {
			// An empty list rather than null, so handlers can add items straight away; the setter
			// can still replace it, null included.
			m_testItems = new List<Interfaces.Items.TestItem>();
		}

		#region Properties

		public List<Interfaces.Items.TestItem> TestItems {
			get { return m_testItems; }
			set { m_testItems = value; }
		}

		#endregion
	}

	public class DeviceTestReportEventArgs : DeviceEventArgs {
		#region Members

		Interfaces.Items.TestReportItem m_testReport;
		Byte m_testerMode;
		Byte m_reportType;

		#endregion

		public DeviceTestReportEventArgs(DeviceRequestType requestType)
			: base(requestType) {
			// TestReport starts with ReportReady false; ReportType and TesterMode stay 0 until
			// set.
			m_testReport = new Interfaces.Items.TestReportItem();
		}

		#region Properties

		public Interfaces.Items.TestReportItem TestReport {
			get { return m_testReport; }
			set { m_testReport = value; }
		}

		public Byte TesterMode {
			get { return m_testerMode; }
			set { m_testerMode = value; }
		}

		public Byte ReportType {
			get { return m_reportType; }
			set { m_reportType = value; }
		}

		#endregion
	}

	/// <summary>
	/// Name is fixed at construction while Value can change; Equals and GetHashCode both read
	/// Value, so changing it alters equality and the hash.
	/// </summary>
	public sealed class ProbeCorrectionFactor {
		#region Members

		private readonly DeviceProbeNames m_probeName;
		private float m_value;

		#endregion

		public ProbeCorrectionFactor(DeviceProbeNames probeName, float value) {
			m_probeName = probeName;
			m_value = value;
		}

		#region Properties

		public DeviceProbeNames Name {
			get { return m_probeName; }
		}

		public float Value {
			get { return m_value; }
			set { m_value = value; }
		}

		#endregion

		public override bool Equals(object obj) {
			// The class is sealed, so the type check only rejects null and objects of other types.
			if ((obj == null) || (GetType() != obj.GetType())) {
				return false;
			}

			ProbeCorrectionFactor temp = this;
			ProbeCorrectionFactor temp2 = (ProbeCorrectionFactor) obj;

			// Values are compared as one-decimal strings in the current culture: 1.04 and 0.96
			// both format as "1.0" and are equal, while 1.04 and 1.06 give "1.0" and "1.1" and are
			// not.
			return temp.m_probeName.Equals(temp2.m_probeName) && temp.m_value.ToString("0.0").Equals(temp2.m_value.ToString("0.0"));
		}

		public override int GetHashCode() {
			// This hashes the value rounded as Equals compares it, so two factors that Equals
			// treats as equal (0.24 and 0.16) get the same hash.
			return m_probeName.GetHashCode() ^ m_value.ToString("0.0").GetHashCode();
		}
	}

	/// <summary>
	/// Step, minimum and maximum are only stored; AddProbe does not check a value against them, and
	/// neither Equals nor GetHashCode reads them, so two infos with the same probes but different
	/// limits are equal.
	/// </summary>
	public sealed class CorrectionFactorInfo {
		#region Members

		private readonly Dictionary<DeviceProbeNames, ProbeCorrectionFactor> m_probes;
		private float m_probeCorrectionFactorValueStep;
		private float m_minProbeCorrectionFactorValue;
		private float m_maxProbeCorrectionFactorValue;

		#endregion

		public CorrectionFactorInfo() {
			m_probes = new Dictionary<DeviceProbeNames, ProbeCorrectionFactor>();
		}

		#region Properties

		public float ProbeCorrectionFactorValueStep {
			get { return m_probeCorrectionFactorValueStep; }
			set { m_probeCorrectionFactorValueStep = value; }
		}

		public float MinProbeCorrectionFactorValue {
			get { return m_minProbeCorrectionFactorValue; }
			set { m_minProbeCorrectionFactorValue = value; }
		}

		public float MaxProbeCorrectionFactorValue {
			get { return m_maxProbeCorrectionFactorValue; }
			set { m_maxProbeCorrectionFactorValue = value; }
		}

		public IList<DeviceProbeNames> ProbeNames {
			get {
				// Builds a new list on each call, so adding or removing names in it leaves the
				// stored probes unchanged.
				List<DeviceProbeNames> list = new List<DeviceProbeNames>(m_probes.Keys);
				return list;
			}
		}

		#endregion

		public void AddProbe(DeviceProbeNames probeName, float value) {
			// A duplicate name throws ArgumentOutOfRangeException before the dictionary is
			// touched, so the first factor for that name is kept.
			if (HasProbe(probeName)) {
				throw new ArgumentOutOfRangeException("probeName", "probe alredy added");
			}

			m_probes.Add(probeName, new ProbeCorrectionFactor(probeName, value));
		}

		public bool HasProbe(DeviceProbeNames probeName) {
			return m_probes.ContainsKey(probeName);
		}

		public ProbeCorrectionFactor GetProbe(DeviceProbeNames probeName) {
			// An unknown name throws instead of returning null, so callers check HasProbe first
			// when a probe may be absent. The returned factor is the stored object, so setting its
			// Value changes this info.
			if (!HasProbe(probeName)) {
				throw new ArgumentOutOfRangeException("probeName", "Unknown probe: " + probeName);
			}

			return m_probes[probeName];
		}

		public override bool Equals(object obj) {
			if ((obj == null) || (GetType() != obj.GetType())) {
				return false;
			}

			CorrectionFactorInfo temp = this;
			CorrectionFactorInfo temp2 = (CorrectionFactorInfo) obj;

			// Equal counts, plus every key of this info being found with an equal factor in the
			// other, mean both hold the same probe names, so no reverse pass is needed.
			if (temp.m_probes.Count != temp2.m_probes.Count) {
				return false;
			}

			foreach (KeyValuePair<DeviceProbeNames, ProbeCorrectionFactor> pair in temp.m_probes) {
				if (!temp2.HasProbe(pair.Key)) {
					return false;
				}
				if (!temp2.m_probes[pair.Key].Equals(pair.Value)) {
					return false;
				}
			}

			return true;
		}

		public override int GetHashCode() {
			int result = 0;
			foreach (KeyValuePair<DeviceProbeNames, ProbeCorrectionFactor> pair in m_probes) {
				// XOR makes the result independent of dictionary order, as Equals is; an info with
				// no probes hashes to 0.
				result ^= pair.Key.GetHashCode() ^ pair.Value.GetHashCode();
			}

			return result;
		}
	}

	public class DeviceCorrectionFactorEventArgs : DeviceEventArgs {
		#region Members

		private CorrectionFactorInfo m_correctionFactorInfo;

		#endregion

		public DeviceCorrectionFactorEventArgs(DeviceRequestType requestType) : base(requestType) {
			// Unlike the other args payloads this starts null, so a handler answering a read must
			// assign an info, and consumers need to check for null.
			m_correctionFactorInfo = null;
		}

		#region Properties

		public CorrectionFactorInfo CorrectionFactorInfo {
			get { return m_correctionFactorInfo; }
			set { m_correctionFactorInfo = value; }
		}

		#endregion
	}

	public class DeviceUserResponseEventArgs : DeviceEventArgs {
		#region Members

		Byte m_response;
		Int32 m_testItemId;

		#endregion

		public DeviceUserResponseEventArgs(DeviceRequestType requestType)
			: base(requestType) {
		}

		#region Properties

		public Byte Response {
			get { return m_response; }
			set { m_response = value; }
		}

		public Int32 TestItemId {
			get { return m_testItemId; }
			set { m_testItemId = value; }
		}

		#endregion
	}

	public class DeviceSetFieldTesterModeEventArgs : DeviceEventArgs {
		#region Members

		byte m_testerMode;

		#endregion

		public DeviceSetFieldTesterModeEventArgs(DeviceRequestType requestType)
			: base(requestType) {
		}

		#region Properties

		public Byte TesterMode {
			get { return m_testerMode; }
			set { m_testerMode = value; }
		}

		#endregion

	}

	#endregion
}
