/*
 * Builds and parses the field-tester command messages that MP4000DeviceDriver needs, over a CP2P
 * link wrapped in one CPDataFormatFunctionalityCmdProtocol. Each public method clears the shared
 * m_txData buffer and writes its payload. It then either sends without reading a reply, or waits
 * for a named response command into m_rxData and reads fields at fixed byte offsets. SetText,
 * StartTest, TestResult and TestReport first call SetFieldTesterMode with the caller's mode and
 * stop if that fails; TestReport also calls ReportFileReady before reading the report section by
 * section. Both buffers are shared fields, so calls must not overlap, and a reply stays valid only
 * until the next call.
 */
using System.Collections.Generic;
using CommCore;
using CPComm;
using DDCore;
using Interfaces.Items;
using SELTEVIA.Util.Logging;
using Interfaces;
namespace DDMP4000
{
    /// <summary>
    /// MP4000 Protocol
    /// </summary>
    internal sealed class MP4000Protocol
    {
        /// <summary>
        /// Timeouts handed to SendAndReceiveMsg: starting a test and generating a report get the
        /// longest waits, plain queries and the file-ready check the shortest.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 1000;
        private const int SET_FIELD_TESTER_MODE_TIMEOUT = 30000;
        private const int START_TEST_TIMEOUT = 60000;
        private const int REPORT_GENERATION_TIMEOUT = 60000;
        private const int READ_REPORT_FILE_SECTION_TIMEOUT = 30000;
        private const int FILE_READY_TIMEOUT = 1000;

        private readonly ILog m_log;
        /// <summary>
        /// Single command channel for the field-tester function type; every send and receive in
        /// this class goes through it.
        /// </summary>
        private readonly CPDataFormatFunctionalityCmdProtocol m_funcFieldTester;

        /// <summary>
        /// Reused by every method, which is why each one starts with Clear so that no bytes from an
        /// earlier payload are left behind.
        /// </summary>
        private readonly CommChannelBuffer m_txData;
        private readonly CommChannelBuffer m_rxData;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cp2p">CPComm.CP2P</param>
        public MP4000Protocol(CP2P cp2p)
        {
            m_log = LogManager.GetLogger(GetType());
            m_funcFieldTester = new CPDataFormatFunctionalityCmdProtocol(cp2p, (byte)JALBERIOGenericDataFuncType.FieldTester, 168);

            // Both buffers are sized to the protocol's MaxDataLength, so any payload or reply the
            // protocol allows fits.
            m_txData = new CommChannelBuffer(m_funcFieldTester.MaxDataLength, true);
            m_rxData = new CommChannelBuffer(m_funcFieldTester.MaxDataLength, true);
        }

        public bool SetFieldTesterMode(byte mode)
        {
            m_txData.Clear();
            m_txData.AddByte(mode); //Enter field tester mode
            // The reply's contents are never read; receiving the expected response command within
            // the timeout is what counts as success.
            if (!m_funcFieldTester.SendAndReceiveMsg((byte)GenericDataFormatFieldTesterCmd.SetFieldTesterMode, (byte)GenericDataFormatFieldTesterCmd.FieldTesterModeResponse, m_txData, m_rxData, SET_FIELD_TESTER_MODE_TIMEOUT))
            {
                m_log.LocWarning("SetFieldTesterMode", "Failed to set field tester mode");
                return false;
            }
            return true;
        }

        public bool TestItems(out List<TestItem> testItems)
        {
            // Assigned before any send, so the caller never gets null; on a failed name query it
            // holds the items read so far.
            testItems = new List<TestItem>();
            m_txData.Clear();
            if (m_funcFieldTester.SendAndReceiveMsg((byte)GenericDataFormatFieldTesterCmd.GetTestItems, (byte)GenericDataFormatFieldTesterCmd.GetTestItemsResponse, m_txData, m_rxData, DEFAULT_TIMEOUT))
            {
                // Reply layout is a short count at offset 0 followed by one short id per item;
                // with a count of 3, the ids are at offsets 2, 4 and 6.
                short itemCount = m_rxData.GetShort(0);
                // Both the uint i and the short count are widened to long for the comparison, so a
                // negative count runs no iterations and returns true with an empty list.
                for (uint i = 0; i < itemCount; i++)
                {
                    short itemId = m_rxData.GetShort((int)(2 + i * 2));
                    m_txData.Clear();
                    m_txData.AddUShort((ushort)itemId);
                    // Uses a separate reply buffer because m_rxData still holds the id list that
                    // the remaining iterations read.
                    CommChannelBuffer rxData = new CommChannelBuffer(m_funcFieldTester.MaxDataLength, true);
                    // A failed name query fails the whole list, as a failed id query does.
                    if (!m_funcFieldTester.SendAndReceiveMsg((byte)GenericDataFormatFieldTesterCmd.GetTextItemName, (byte)GenericDataFormatFieldTesterCmd.GetTextItemNameResponse, m_txData, rxData, DEFAULT_TIMEOUT))
                    {
                        m_log.LocWarning("TestItems", "Failed to get test item name");
                        return false;
                    }
                    // The name is taken from offset 2 to the end of the reply.
                    testItems.Add(new TestItem(itemId, rxData.GetString(2, rxData.Count - 2)));
                }

                return true;
            }
            else
            {
                m_log.LocWarning("TestItems", "Failed to TestItems");
                return false;
            }
        }

        public bool SetText(OperatorSetTextType type, string text, byte testerMode)
        {
            // Re-enters tester mode on every call, so a failed mode change stops the text from
            // being sent.
            if (!SetFieldTesterMode(testerMode))
            {
                return false;
            }
            m_txData.Clear();
            // Maps the operator text type to the device's text slot: DealerName goes to
            // ProgramTitle and OperatorComment to TestTitle; any other type adds no slot byte.
            switch (type)
            {
                case OperatorSetTextType.DealerName:
                    m_txData.AddByte((byte)SetTextType.ProgramTitle);
                    break;

                case OperatorSetTextType.OperatorName:
                    m_txData.AddByte((byte)SetTextType.OperatorName);
                    break;

                case OperatorSetTextType.OperatorComment:
                    m_txData.AddByte((byte)SetTextType.TestTitle);
                    break;
            }
            m_txData.AddString(text);
            // Terminates the text with a zero byte after the string bytes.
            m_txData.AddByte(0);//null
            
            // No response command or reply buffer is given, so true reflects only the send, not
            // any answer from the device.
            if (m_funcFieldTester.SendNoAck((byte)GenericDataFormatFieldTesterCmd.SetTextCmd, m_txData))
            {
                m_log.LocInfo("SetText", "Set text: " + text);
                return true;
            }
            m_log.LocWarning("SetText", "Failed to SetText");
            return false;
        }

        public bool StartTest(int testId, out TestResultItem testResultItem, byte testerMode)
        {
            if (!SetFieldTesterMode(testerMode))
            {
                testResultItem = null;
                return false;
            }
            // Starts as Error with progress 0 and empty text, so a result byte that matches no
            // case below leaves the state as Error.
            testResultItem = new TestResultItem(testId, TestResultState.Error, 0, "");
            m_txData.Clear();
            // The id is sent as a ushort, so values outside 0 to 65535 wrap; for example 70000 is
            // sent as 4464.
            m_txData.AddUShort((ushort)testId);            
            if (m_funcFieldTester.SendAndReceiveMsg((byte)GenericDataFormatFieldTesterCmd.StartTestCmd, (byte)GenericDataFormatFieldTesterCmd.TestProgressMsg, m_txData, m_rxData, START_TEST_TIMEOUT))
            {
                // Reply layout is a result code at offset 2, progress at offset 3 and state text
                // from offset 4 to the end; bytes 0 and 1 are not read.
                byte result = m_rxData.GetByte(2);
                switch (result)
                {
                    case (byte)CompleteResult.Success:
                        testResultItem.State = TestResultState.Success;
                        break;
                    case (byte)CompleteResult.Failed:
                        testResultItem.State = TestResultState.Failed;
                        break;
                    case (byte)CompleteResult.Cancelled:
                        testResultItem.State = TestResultState.Cancelled;
                        break;
                    case (byte)CompleteResult.Stopped:
                        testResultItem.State = TestResultState.Stopped;
                        break;
                    case (byte)CompleteResult.InProgress:
                        testResultItem.State = TestResultState.InProgress;
                        break;
                    case (byte)CompleteResult.DeviceError:
                        testResultItem.State = TestResultState.Error;
                        break;
                }
                testResultItem.Progress = m_rxData.GetByte(3);
                testResultItem.StateText = m_rxData.GetString(4, m_rxData.Count - 4);
                return true;
            }
            else
            {
                m_log.LocWarning("TestItems", "Failed to start test");
                return false;
            }
        }

        public bool TestResult(int testId, out TestResultItem resultItem, byte testerMode)
        {
            if (!SetFieldTesterMode(testerMode))
            {
                resultItem = null;
                return false;
            }
            resultItem = new TestResultItem(testId, TestResultState.Error, 0, "");
            m_txData.Clear();
            m_txData.AddUShort((ushort)testId);            
            // Same request payload and reply layout as StartTest, but it asks for progress with
            // the short default timeout, so repeated calls can poll a running test.
            if (m_funcFieldTester.SendAndReceiveMsg((byte)GenericDataFormatFieldTesterCmd.GetTestProgress, (byte)GenericDataFormatFieldTesterCmd.TestProgressMsg, m_txData, m_rxData, DEFAULT_TIMEOUT))
            {
                byte result = m_rxData.GetByte(2);
                switch (result)
                {
                    case (byte)CompleteResult.Success:
                        resultItem.State = TestResultState.Success;
                        break;
                    case (byte)CompleteResult.Failed:
                        resultItem.State = TestResultState.Failed;
                        break;
                    case (byte)CompleteResult.Cancelled:
                        resultItem.State = TestResultState.Cancelled;
                        break;
                    case (byte)CompleteResult.Stopped:
                        resultItem.State = TestResultState.Stopped;
                        break;
                    case (byte)CompleteResult.InProgress:
                        resultItem.State = TestResultState.InProgress;
                        break;
                    case (byte)CompleteResult.DeviceError:
                        resultItem.State = TestResultState.Error;
                        break;
                }
                resultItem.Progress = m_rxData.GetByte(3);
                resultItem.StateText = m_rxData.GetString(4, m_rxData.Count - 4);
                // Returns true whenever a reply arrives, even when the reported state is Failed or
                // Error; callers must check resultItem.State.
                return true;
            }
            m_log.LocWarning("TestResult", "Failed TestResult");
            return false;
        }

        public bool TestReport(out TestReportItem testReportItem, byte testerMode, byte reportType)
        {
            // Placeholder values survive any later failure except a failed mode change, so a false
            // return can still carry this text, plus ReportReady and Filename if the ready check
            // passed.
            testReportItem = new TestReportItem();
            testReportItem.Report = "Generation failed";
            testReportItem.Filename = "";
            if (!SetFieldTesterMode(testerMode))
            {
                // Only a failed mode change returns null instead of the placeholder item.
                testReportItem = null;
                return false;
            }
            uint reportLength;
            string reportFilename;
            if (ReportFileReady(out reportLength, out reportFilename, reportType))
            {
                testReportItem.ReportReady = true;
                testReportItem.Filename = reportFilename;
                string tstReport = string.Empty;
                m_txData.Clear();                
                // The first section request sends the report type and a zero; the later
                // continuation requests send 0 then 1.
                m_txData.AddByte(reportType);                
                m_txData.AddByte(0);//file read table
                if (m_funcFieldTester.SendAndReceiveMsg((byte)GenericDataFormatFieldTesterCmd.GetReportFileSection, (byte)GenericDataFormatFieldTesterCmd.GetReportFileSectionResponse, m_txData, m_rxData, REPORT_GENERATION_TIMEOUT))
                {
                    // Replies shorter than 10 bytes cannot hold the length at offset 5 and the
                    // data starting at offset 10, so they are treated as failure.
                    if (m_rxData.Count < 10)
                    {
                        return false;
                    }
                    uint readLength = m_rxData.GetUInt(5);
                    if (readLength > 0)
                    {
                        //Keep reading all the data
                        tstReport = m_rxData.GetString(10, (short)readLength);
                        // Keeps requesting sections until one reports length 0; with sections of
                        // 100, 80 and 0 bytes, it makes three section requests and builds a
                        // 180-character report.
                        while (readLength > 0)
                        {
                            m_txData.Clear();
                            m_txData.AddByte(0);//file read continue
                            m_txData.AddByte(1);//file read type
                            if (m_funcFieldTester.SendAndReceiveMsg((byte)GenericDataFormatFieldTesterCmd.GetReportFileSection, (byte)GenericDataFormatFieldTesterCmd.GetReportFileSectionResponse, m_txData, m_rxData, READ_REPORT_FILE_SECTION_TIMEOUT))
                            {
                                readLength = m_rxData.GetUInt(5);
                                if (readLength > 0)
                                {
                                    tstReport += m_rxData.GetString(10, (short)readLength);
                                }
                            }
                            else
                            {
                                // Any failed continuation discards the text gathered so far,
                                // because Report keeps its placeholder.
                                readLength = 0; //To exit the while loop
                                m_log.LocWarning("TestReport", "Failed TestReport");
                                return false;
                            }
                        }
                        testReportItem.Report = tstReport;
                    }
                    else
                    {
                        m_log.LocInfo("TestReport", "No report found");
                        return false;
                    }
                }
                else
                {
                    m_log.LocWarning("TestReport", "Failed TestReport");
                    return false;
                }
            }
            else
            {
                m_log.LocWarning("TestReport", "Failed TestReport, no report ready");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determine report file availability
        /// </summary>
        /// <param name="fileLength">Report file length</param>
        /// <param name="filename">filename</param>
        /// <param name="testItemId">Report Type</param>
        public bool ReportFileReady(out uint fileLength, out string filename, byte testItemId)
        {
            // Out values stay 0 and empty on every failure path.
            fileLength = 0;
            filename = "";
            m_txData.Clear();
            // Payload is nine bytes: seven zeros, the report type at index 7, then a final zero.
            m_txData.AddByte(0);
            m_txData.AddByte(0);
            m_txData.AddByte(0);
            m_txData.AddByte(0);
            m_txData.AddByte(0);
            m_txData.AddByte(0);
            m_txData.AddByte(0);
            m_txData.AddByte(testItemId);
            m_txData.AddByte(0);
            if (m_funcFieldTester.SendAndReceiveMsg((byte)GenericDataFormatFieldTesterCmd.ReportTableReady, (byte)GenericDataFormatFieldTesterCmd.ReportTableReadyResp, m_txData, m_rxData, FILE_READY_TIMEOUT))
            {
                // At least 4 bytes are needed for the uint length at offset 0; the filename runs
                // from offset 4 to the end of the reply.
                if (m_rxData.Count >= 4)
                {
                    fileLength = m_rxData.GetUInt(0);
                    filename = m_rxData.GetString(4, m_rxData.Count - 4);
                    // Writes to the console in addition to the log, so every successful check
                    // produces console output.
                    System.Console.WriteLine("Filename: " + filename + "   Length:" + fileLength);
                }                
                else
                {
                    m_log.LocWarning("ReportFileReady", "Failed to receive report file ready");
                    return false;
                }
            }
            else
            {
                m_log.LocWarning("ReportFileReady", "Failed to receive report file ready");
                return false;
            }
            return true;
        }

        public bool SetUserResponse(byte userResponse, int testItemId)
        {
            m_txData.Clear();
            // Payload is the item id as a ushort followed by the response byte; no reply is read,
            // so true means only that the message was sent.
            m_txData.AddUShort((ushort)testItemId);
            m_txData.AddByte(userResponse);
            if (!m_funcFieldTester.SendNoAck((byte)GenericDataFormatFieldTesterCmd.SendUserResponse, m_txData))
            {
                m_log.LocWarning("ReportFileReady", "Failed to send user response");
                return false;
            }
            return true;
        }
    }
}
