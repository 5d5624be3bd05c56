/*
 * Registers a field-tester device driver with the host and carries each tester operation from a
 * public call to the device. Module hands one static MP4000DeviceDriver to its base class. Each
 * public request method packs its arguments into an event-args object and passes it to AddRequest,
 * together with a RequestType tag and the matching completion event. Request switches on that tag
 * to run a RegImpl method, which makes up to two attempts at the MP4000Protocol call and writes
 * the outcome back into the same args object. Initialize opens the CP2P link that both protocol
 * objects share, and CleanUp closes it.
 */
using System;
using System.Collections.Generic;
using Common;
using CPComm;
using CommCore;
using CommRS232;
using DDCore;
using Interfaces;
using Interfaces.Items;
using JalsaVia.Util;
using SELTEVIA.Util.Logging;
using JALBERIO;

using System.Runtime.CompilerServices;
    namespace DDMP4000
    {
        /// <summary>
        /// Host-facing entry point whose constructor passes the shared driver instance to
        /// DeviceDriverModule.
        /// </summary>
        public sealed class Module : DeviceDriverModule
        {
            /// <summary>
            /// Static and readonly, so every Module created in the process hands the same driver,
            /// and with it the same CP2P link, to its base class.
            /// </summary>
            private static readonly MP4000DeviceDriver m_deviceDriver = new MP4000DeviceDriver();

            public Module()
                : base(m_deviceDriver)
            {
            }

            /// <summary>
            /// Gives code without a Module instance access to the same driver object that the base
            /// class received.
            /// </summary>
            public static MP4000DeviceDriver DeviceDriver { get { return m_deviceDriver; } }

            /// <summary>
            /// Set of controller types which are supported by this module (e.g. MP4000).
            /// </summary>
            public override string ControllerNames
            {
                // Returns a single fixed controller name rather than a list.
                get { return "Frostline MP-4000"; }
            }
        }
    }

    namespace DDMP4000
    {
        /// <summary>
        /// Implements each tester interface with the same pattern: a public method queues a tagged
        /// request, and the matching RegImpl method runs the protocol call and fills in the args.
        /// </summary>
        public sealed class MP4000DeviceDriver : DeviceDriver, IDeviceSetFieldTesterMode, IDeviceTestItems, IDeviceTestResult, IDeviceTestReport, IDeviceStartTest, IDeviceSetText, IDeviceUserResponse
        {
            /// <summary>
            /// Number of attempts per request, not extra retries: with retry starting at 0, the
            /// test retry++ &lt; 2 passes for retry 0 and 1, so the protocol call runs at most
            /// twice.
            /// </summary>
            private const int RETRY_COUNT = 2;

            private readonly ILog m_log;
            private readonly CP2P m_cp2p;
            private readonly CPSystemProtocol m_cp2pSystem;
            private readonly MP4000Protocol m_mp4000Protocol;
            private bool m_supportFlashLoad = false;
            private bool m_useAllInOneSequenceDownload = false;

            /// <summary>
            /// Both protocol objects wrap the same CP2P instance, so they talk over the one link
            /// that Initialize opens.
            /// </summary>
            public MP4000DeviceDriver()
            {
                m_log = LogManager.GetLogger(GetType());
                m_cp2p = new CP2P();
                m_cp2pSystem = new CPSystemProtocol(m_cp2p);
                m_mp4000Protocol = new MP4000Protocol(m_cp2p);
            }

            public bool SupportFlashLoad
            {
                get { return m_supportFlashLoad; }
            }

            /// <summary>
            /// False when is not a controller that controls a genset.
            /// </summary>
            /// <remarks>
            /// Used to determine which device types are allowed to download to. 
            /// A device which controls a genset is not reconfigurable to another device type.
            /// </remarks>
            public override bool IsGensetController
            {
                get { return false; }
            }

            protected override bool Initialize()
            {
                // Opens the link on the channel supplied by the base class and reports success
                // without looking at any result from Open.
                m_cp2p.Open(0, 0, Channel);
                return true;
            }

            protected override void Connect(ProgressReporter pr, ref ConnectionStatus status, ref string message)
            {
                RS232CommChannel rs232CommChannel = null;
                // Only RS232 channels are configured here; any other channel type is used with its
                // existing settings.
                if (Channel is RS232CommChannel)
                {
                    rs232CommChannel = Channel as RS232CommChannel;
                    // Sets 38400 baud, no parity and one stop bit; data bits and flow control keep
                    // whatever the channel already had.
                    rs232CommChannel.BaudRate = 38400;
                    rs232CommChannel.Parity = Parity.None;
                    rs232CommChannel.StopBits = StopBits.One;
                }

                // Set without exchanging any message with the device, so this status does not show
                // that the device answered.
                status = ConnectionStatus.DeviceConnected;
            }

            /// <summary>
            /// Tag passed to AddRequest by each public method and switched on in Request; each
            /// value is paired with exactly one event-args type.
            /// </summary>
            private enum RequestType
            {
                SetFieldTesterMode,
                TestItems,
                TestResult,
                TestReport,
                StartTest,
                SetText,
                UserResponse
            }

            protected override void Request(object request, DeviceEventArgs args)
            {
                // The casts assume the args type matches the tag, so a mismatch throws
                // InvalidCastException; a tag value not listed falls through and nothing runs.
                switch ((RequestType)request)
                {
                    case RequestType.SetFieldTesterMode:
                        RegImplSetFieldTesterMode((DeviceSetFieldTesterModeEventArgs)args);
                        break;

                    case RequestType.TestItems:
                        RegImplTestItems((DeviceTestItemsEventArgs)args);
                        break;

                    case RequestType.TestResult:
                        RegImplTestResult((DeviceTestResultEventArgs)args);
                        break;

                    case RequestType.TestReport:
                        RegImplTestReport((DeviceTestReportEventArgs)args);
                        break;

                    case RequestType.StartTest:
                        RegImplStartTest((DeviceStartTestEventArgs)args);
                        break;
                    case RequestType.SetText:
                        RegImplSetText((DeviceSetTextEventArgs)args);
                        break;

                    case RequestType.UserResponse:
                        RegImplUserResponse((DeviceUserResponseEventArgs)args);
                        break;
                }
            }

            protected override void CleanUp()
            {
                // Closes the CP2P link opened in Initialize, which also ends the link used by both
                // protocol objects.
                m_cp2p.Close();
            }

            private void RegImplSetFieldTesterMode(DeviceSetFieldTesterModeEventArgs args)
            {
                int retry = 0;
                using (ProgressReporter pr = new ProgressReporter(RETRY_COUNT))
                {
                    // args.Result is assigned only when an attempt succeeds; if both attempts
                    // fail, it keeps whatever value the args object was constructed with.
                    while (retry++ < RETRY_COUNT)
                    {
                        pr.SetMessage(retry, RETRY_COUNT, "Set field tester mode...");
                        pr.IncrementStep();
                        // The protocol sends the mode byte and counts any reply within its timeout
                        // as success.
                        if (m_mp4000Protocol.SetFieldTesterMode(args.TesterMode))
                        {
                            args.Result = DeviceResult.Success;
                            pr.SetFinalMessage("Set field tester mode");
                            break;
                        }
                    }
                }
            }

            private void RegImplTestItems(DeviceTestItemsEventArgs args)
            {
                int retry = 0;
                List<TestItem> testItems;

                using (ProgressReporter pr = new ProgressReporter(RETRY_COUNT))
                {
                    while (retry++ < RETRY_COUNT)
                    {
                        pr.SetMessage(retry, RETRY_COUNT, "Test items");
                        pr.IncrementStep();
                        // args.TestItems is set only on success, so a partial list left by a
                        // failed attempt never reaches the caller.
                        if (m_mp4000Protocol.TestItems(out testItems))
                        {
                            args.Result = DeviceResult.Success;
                            args.TestItems = testItems;
                            pr.SetFinalMessage("Set field tester mode");
                            break;
                        }
                    }
                }
            }

            private void RegImplTestResult(DeviceTestResultEventArgs args)
            {
                int retry = 0;
                TestResultItem testResultItem;

                using (ProgressReporter pr = new ProgressReporter(RETRY_COUNT))
                {
                    while (retry++ < RETRY_COUNT)
                    {
                        pr.SetMessage(retry, RETRY_COUNT, "Test result");
                        pr.IncrementStep();
                        // TesterMode is passed through because the protocol re-enters tester mode
                        // before every progress query, so each attempt repeats that step too.
                        if (m_mp4000Protocol.TestResult(args.TestId, out testResultItem, args.TesterMode))
                        {
                            args.Result = DeviceResult.Success;
                            args.TestResultItem = testResultItem;
                            pr.SetFinalMessage("Test result");
                            break;
                        }
                    }
                }
            }

            private void RegImplTestReport(DeviceTestReportEventArgs args)
            {
                int retry = 0;
                TestReportItem testReportItem;

                using (ProgressReporter pr = new ProgressReporter(RETRY_COUNT))
                {
                    while (retry++ < RETRY_COUNT)
                    {
                        pr.SetMessage(retry, RETRY_COUNT, "Test result");
                        pr.IncrementStep();
                        // On failure the protocol may return null or a placeholder item, but
                        // neither is copied into args, because args.TestReport is assigned only on
                        // success.
                        if (m_mp4000Protocol.TestReport(out testReportItem, args.TesterMode, args.ReportType))
                        {
                            args.Result = DeviceResult.Success;
                            args.TestReport = testReportItem;
                            pr.SetFinalMessage("Test report");
                            break;
                        }
                    }
                }
            }

            private void RegImplStartTest(DeviceStartTestEventArgs args)
            {
                int retry = 0;
                TestResultItem testResultItem;

                using (ProgressReporter pr = new ProgressReporter(RETRY_COUNT))
                {
                    while (retry++ < RETRY_COUNT)
                    {
                        pr.SetMessage(retry, RETRY_COUNT, "Start test");
                        pr.IncrementStep();
                        if (m_mp4000Protocol.StartTest(args.TestId, out testResultItem, args.TesterMode))
                        {
                            args.Result = DeviceResult.Success;
                            args.TestResultItem = testResultItem;
                            pr.SetFinalMessage("Start test");
                            break;
                        }
                    }
                }
            }

            private void RegImplSetText(DeviceSetTextEventArgs args)
            {
                int retry = 0;

                using (ProgressReporter pr = new ProgressReporter(RETRY_COUNT))
                {
                    while (retry++ < RETRY_COUNT)
                    {
                        pr.SetMessage(retry, RETRY_COUNT, "Set text");
                        pr.IncrementStep();
                        // A true result means only that the text message was sent, since the
                        // protocol waits for no reply to it.
                        if (m_mp4000Protocol.SetText(args.Type, args.Text, args.TesterMode))
                        {
                            args.Result = DeviceResult.Success;
                            pr.SetFinalMessage("Set text");
                            break;
                        }
                    }
                }
            }

            private void RegImplUserResponse(DeviceUserResponseEventArgs args)
            {
                int retry = 0;

                using (ProgressReporter pr = new ProgressReporter(RETRY_COUNT))
                {
                    while (retry++ < RETRY_COUNT)
                    {
                        pr.SetMessage(retry, RETRY_COUNT, "User response");
                        pr.IncrementStep();
                        // Unlike the other test requests, this path does not take a tester mode
                        // and does not re-enter tester mode before sending.
                        if (m_mp4000Protocol.SetUserResponse(args.Response, args.TestItemId))
                        {
                            args.Result = DeviceResult.Success;
                            pr.SetFinalMessage("User Response");
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Provide the set field tester mode event and method.
            /// </summary>
            public event EventHandler<DeviceSetFieldTesterModeEventArgs> SetFieldTesterModeCompleted;
            /// <summary>
            /// Explicit interface event that forwards to the public event, so subscribers added
            /// through the interface or the class share one delegate list; the other request
            /// interfaces use the same pattern.
            /// </summary>
            event EventHandler<DeviceSetFieldTesterModeEventArgs> IDeviceSetFieldTesterMode.SetFieldTesterModeCompleted
            {
                add { SetFieldTesterModeCompleted += value; }
                remove { SetFieldTesterModeCompleted -= value; }
            }
            /// <summary>
            /// Returns whatever AddRequest returns; the device outcome is carried in args.Result
            /// when the completion event is raised with these args.
            /// </summary>
            public bool SetFieldTesterMode(byte testerMode)
            {
                DeviceSetFieldTesterModeEventArgs args = new DeviceSetFieldTesterModeEventArgs(DeviceRequestType.Synchronous);
                args.TesterMode = testerMode;
                return AddRequest(RequestType.SetFieldTesterMode, SetFieldTesterModeCompleted, args);
            }

            /// <summary>
            /// Provide the get test items event and method.
            /// </summary>
            public event EventHandler<DeviceTestItemsEventArgs> GetDeviceTestItemsCompleted;
            event EventHandler<DeviceTestItemsEventArgs> IDeviceTestItems.GetDeviceTestItemsCompleted
            {
                add { GetDeviceTestItemsCompleted += value; }
                remove { GetDeviceTestItemsCompleted -= value; }
            }
            public bool GetDeviceTestItems()
            {
                DeviceTestItemsEventArgs args = new DeviceTestItemsEventArgs(DeviceRequestType.Synchronous);
                return AddRequest(RequestType.TestItems, GetDeviceTestItemsCompleted, args);
            }
            /// <summary>
            /// Provide the get test result event and method.
            /// </summary>
            public event EventHandler<DeviceTestResultEventArgs> GetDeviceTestResultCompleted;
            event EventHandler<DeviceTestResultEventArgs> IDeviceTestResult.GetDeviceTestResultCompleted
            {
                add { GetDeviceTestResultCompleted += value; }
                remove { GetDeviceTestResultCompleted -= value; }
            }
            public bool GetDeviceTestResult(int testId, byte testerMode)
            {
                DeviceTestResultEventArgs args = new DeviceTestResultEventArgs(DeviceRequestType.Synchronous);
                args.TestId = testId;
                args.TesterMode = testerMode;
                return AddRequest(RequestType.TestResult, GetDeviceTestResultCompleted, args);
            }
            /// <summary>
            /// Provide the get test report event and method.
            /// </summary>
            public event EventHandler<DeviceTestReportEventArgs> GetDeviceTestReportCompleted;
            event EventHandler<DeviceTestReportEventArgs> IDeviceTestReport.GetDeviceTestReportCompleted
            {
                add { GetDeviceTestReportCompleted += value; }
                remove { GetDeviceTestReportCompleted -= value; }
            }
            public bool GetDeviceTestReport(byte reportType, byte testerMode)
            {
                DeviceTestReportEventArgs args = new DeviceTestReportEventArgs(DeviceRequestType.Synchronous);
                args.TesterMode = testerMode;
                args.ReportType = reportType;
                return AddRequest(RequestType.TestReport, GetDeviceTestReportCompleted, args);
            }
            /// <summary>
            /// Provide the get start test event and method.
            /// </summary>
            public event EventHandler<DeviceStartTestEventArgs> GetDeviceStartTestCompleted;
            event EventHandler<DeviceStartTestEventArgs> IDeviceStartTest.GetDeviceStartTestCompleted
            {
                add { GetDeviceStartTestCompleted += value; }
                remove { GetDeviceStartTestCompleted -= value; }
            }
            public bool GetDeviceStartTest(int testId, byte testerMode)
            {
                DeviceStartTestEventArgs args = new DeviceStartTestEventArgs(DeviceRequestType.Synchronous);
                args.TestId = testId;
                args.TesterMode = testerMode;
                return AddRequest(RequestType.StartTest, GetDeviceStartTestCompleted, args);
            }
            /// <summary>
            /// Provide the get set text event and method.
            /// </summary>
            public event EventHandler<DeviceSetTextEventArgs> GetDeviceSetTextCompleted;
            event EventHandler<DeviceSetTextEventArgs> IDeviceSetText.GetDeviceSetTextCompleted
            {
                add { GetDeviceSetTextCompleted += value; }
                remove { GetDeviceSetTextCompleted -= value; }
            }
            public bool DeviceSetText(OperatorSetTextType type, string text, byte testerMode)
            {
                // Queued as Asynchronous, as DeviceSetUserResponse is; the other request methods
                // use Synchronous.
                DeviceSetTextEventArgs args = new DeviceSetTextEventArgs(DeviceRequestType.Asynchronous);
                args.Text = text;
                args.Type = type;
                args.TesterMode = testerMode;
                return AddRequest(RequestType.SetText, GetDeviceSetTextCompleted, args);
            }

            /// <summary>
            /// Provide the get user response event and method
            /// </summary>
            public event EventHandler<DeviceUserResponseEventArgs> GetDeviceUserResponseCompleted;
            public bool DeviceSetUserResponse(int testItemId, byte response)
            {
                // Queued as Asynchronous and passes the public GetDeviceUserResponseCompleted
                // event directly to AddRequest.
                DeviceUserResponseEventArgs args = new DeviceUserResponseEventArgs(DeviceRequestType.Asynchronous);
                args.Response = response;
                args.TestItemId = testItemId;
                return AddRequest(RequestType.UserResponse, GetDeviceUserResponseCompleted, args);
            }
        }
    }
