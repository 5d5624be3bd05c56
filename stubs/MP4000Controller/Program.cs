// Stand-in for the MP-4000 controller at the other end of the serial line: a console program that
// answers the field-tester commands the tester's MP4000Protocol sends over CP2P, computing every
// answer from what it was sent. It runs the tests of its own small item list (a test with a
// question waits for the operator's answer and passes on yes), keeps the texts set by SetText and
// builds each item's report from them.
// Usage: MP4000Controller <COM port number>   (opens ./COM<n>, e.g. one end of a socat pty pair)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using CommCore;
using CommRS232;
using CPComm;

namespace MP4000Controller
{
    internal sealed class TestItem
    {
        public ushort Id;
        public string Name;
        public string Question;
        public CompleteResult Result = CompleteResult.InProgress;
        public byte Percent;
        public string Text = "Not started";
        public bool? Answer;
        public bool Performed;
    }

    internal sealed class Controller
    {
        // The data of one reply: MaxDataLength of MP4000Protocol's functionality.
        private const int MAX_DATA_LENGTH = 168;
        private const int SECTION_HEADER_LENGTH = 10;

        private readonly CP2P m_cp2p = new CP2P();
        private readonly object m_syncObject = new object();
        private readonly Dictionary<byte, string> m_texts = new Dictionary<byte, string>();
        private readonly List<TestItem> m_items = new List<TestItem>
        {
            new TestItem { Id = 1, Name = "Display and keypad" },
            new TestItem { Id = 2, Name = "Evaporator fan", Question = "Is the evaporator fan running?" },
            new TestItem { Id = 3, Name = "Heater", Question = "Is the heater getting warm?" },
        };
        private byte m_mode;
        private string m_report = "";
        private int m_reportPosition;

        public bool Start(CommChannel channel)
        {
            if (!channel.Open())
            {
                return false;
            }
            m_cp2p.MessageReceived += OnMessage;
            return m_cp2p.Open(0, 0, channel);
        }

        private void OnMessage(byte[] payload)
        {
            if ((payload.Length < 2) || (payload[0] != (byte)JALBERIOGenericDataFuncType.FieldTester))
            {
                return;
            }
            CommChannelBuffer rx = new CommChannelBuffer(payload.Length, true);
            rx.AddBytes(payload, 2, payload.Length - 2);
            CommChannelBuffer tx = new CommChannelBuffer(MAX_DATA_LENGTH, true);

            GenericDataFormatFieldTesterCmd cmd = (GenericDataFormatFieldTesterCmd)payload[1];
            GenericDataFormatFieldTesterCmd? reply;
            lock (m_syncObject)
            {
                reply = Answer(cmd, rx, tx);
            }
            Console.WriteLine("{0} -> {1}", cmd, reply.HasValue ? reply.ToString() : "no reply");
            if (reply.HasValue)
            {
                byte[] data = tx.ToArray();
                byte[] message = new byte[2 + data.Length];
                message[0] = (byte)JALBERIOGenericDataFuncType.FieldTester;
                message[1] = (byte)reply.Value;
                Array.Copy(data, 0, message, 2, data.Length);
                m_cp2p.Send(message);
            }
        }

        private GenericDataFormatFieldTesterCmd? Answer(GenericDataFormatFieldTesterCmd cmd, CommChannelBuffer rx, CommChannelBuffer tx)
        {
            switch (cmd)
            {
                case GenericDataFormatFieldTesterCmd.SetFieldTesterMode:
                    m_mode = rx.GetByte(0);
                    tx.AddByte(m_mode);
                    return GenericDataFormatFieldTesterCmd.FieldTesterModeResponse;

                case GenericDataFormatFieldTesterCmd.GetTestItems:
                    tx.AddUShort((ushort)m_items.Count);
                    foreach (TestItem item in m_items) tx.AddUShort(item.Id);
                    return GenericDataFormatFieldTesterCmd.GetTestItemsResponse;

                case GenericDataFormatFieldTesterCmd.GetTextItemName:
                    TestItem named = Find(rx);
                    tx.AddUShort((ushort)rx.GetShort(0));
                    tx.AddString(named != null ? named.Name : "");
                    return GenericDataFormatFieldTesterCmd.GetTextItemNameResponse;

                case GenericDataFormatFieldTesterCmd.StartTestCmd:
                    TestItem started = Find(rx);
                    StartTest(started);
                    AddProgress(started, rx, tx);
                    return GenericDataFormatFieldTesterCmd.TestProgressMsg;

                case GenericDataFormatFieldTesterCmd.GetTestProgress:
                    TestItem polled = Find(rx);
                    Advance(polled);
                    AddProgress(polled, rx, tx);
                    return GenericDataFormatFieldTesterCmd.TestProgressMsg;

                case GenericDataFormatFieldTesterCmd.SendUserResponse:
                    TestItem answered = Find(rx);
                    if ((answered != null) && (answered.Question != null) && (answered.Result == CompleteResult.InProgress))
                    {
                        answered.Answer = rx.GetByte(2) != 0;
                        answered.Text = "Answer received";
                    }
                    return null;

                case GenericDataFormatFieldTesterCmd.SetTextCmd:
                    // The selector byte, then the text up to its terminating zero.
                    m_texts[rx.GetByte(0)] = rx.GetString(1, rx.Count - 1).TrimEnd('\0');
                    return null;

                case GenericDataFormatFieldTesterCmd.ReportTableReady:
                    // Seven zero bytes, the report type (a test item id, 0 for all), a zero byte.
                    byte reportType = rx.GetByte(7);
                    m_report = BuildReport(reportType);
                    m_reportPosition = 0;
                    AddUInt(tx, (uint)m_report.Length);
                    tx.AddString(string.Format("MP4000_Item{0:D2}_{1:yyyyMMdd_HHmmss}.txt", reportType, DateTime.Now));
                    return GenericDataFormatFieldTesterCmd.ReportTableReadyResp;

                case GenericDataFormatFieldTesterCmd.GetReportFileSection:
                    // The first request names the report type, the next ones ask to continue.
                    if (rx.GetByte(1) == 0)
                    {
                        m_reportPosition = 0;
                    }
                    string section = m_report.Substring(m_reportPosition, Math.Min(MAX_DATA_LENGTH - SECTION_HEADER_LENGTH, m_report.Length - m_reportPosition));
                    tx.AddByte(rx.GetByte(0));
                    AddUInt(tx, (uint)m_reportPosition);
                    AddUInt(tx, (uint)section.Length);
                    tx.AddByte(0);
                    tx.AddString(section);
                    m_reportPosition += section.Length;
                    return GenericDataFormatFieldTesterCmd.GetReportFileSectionResponse;
            }
            return null;
        }

        private TestItem Find(CommChannelBuffer rx)
        {
            ushort id = (ushort)rx.GetShort(0);
            return m_items.FirstOrDefault(i => i.Id == id);
        }

        private static void StartTest(TestItem item)
        {
            if (item == null) return;
            item.Result = CompleteResult.InProgress;
            item.Percent = 0;
            item.Answer = null;
            item.Performed = true;
            item.Text = "Test started";
        }

        /// <summary>
        /// Each poll moves a running test on a quarter; a question holds it at half until answered.
        /// </summary>
        private static void Advance(TestItem item)
        {
            if ((item == null) || !item.Performed || (item.Result != CompleteResult.InProgress)) return;

            if ((item.Question != null) && (item.Percent >= 50) && !item.Answer.HasValue)
            {
                item.Text = item.Question;
                return;
            }

            item.Percent = (byte)Math.Min(100, item.Percent + 25);
            item.Text = "Testing " + item.Name + "...";
            if (item.Percent == 100)
            {
                bool passed = item.Answer ?? true;
                item.Result = passed ? CompleteResult.Success : CompleteResult.Failed;
                item.Text = passed ? "Passed" : "Failed";
            }
        }

        private static void AddProgress(TestItem item, CommChannelBuffer rx, CommChannelBuffer tx)
        {
            tx.AddUShort((ushort)rx.GetShort(0));
            if (item == null)
            {
                tx.AddByte((byte)CompleteResult.DeviceError);
                tx.AddByte(0);
                tx.AddString("Unknown test item");
                return;
            }
            tx.AddByte((byte)item.Result);
            tx.AddByte(item.Percent);
            tx.AddString(item.Text);
        }

        private string BuildReport(byte reportType)
        {
            StringBuilder report = new StringBuilder();
            report.Append("MP-4000 Controller Test Report\n");
            report.AppendFormat("Date:        {0:yyyy-MM-dd HH:mm}\n", DateTime.Now);
            report.AppendFormat("Mode:        {0}\n", m_mode == 0 ? "Field test" : "Bench test");
            report.AppendFormat("Dealer:      {0}\n", Text(SetTextType.ProgramTitle));
            report.AppendFormat("Operator:    {0}\n", Text(SetTextType.OperatorName));
            report.AppendFormat("Comment:     {0}\n", Text(SetTextType.TestTitle));
            foreach (TestItem item in m_items.Where(i => (reportType == 0) || (i.Id == reportType)))
            {
                report.AppendFormat("\nTest {0:D3}:    {1}\n", item.Id, item.Name);
                report.AppendFormat("Result:      {0}\n", item.Performed ? item.Result.ToString() : "Not performed");
                if ((item.Question != null) && item.Answer.HasValue)
                {
                    report.AppendFormat("Question:    {0} {1}\n", item.Question, item.Answer.Value ? "Yes" : "No");
                }
            }
            report.Append("\nEnd of report\n");
            return report.ToString();
        }

        private string Text(SetTextType type)
        {
            string text;
            return m_texts.TryGetValue((byte)type, out text) ? text : "";
        }

        private static void AddUInt(CommChannelBuffer tx, uint value)
        {
            tx.AddUShort((ushort)value);
            tx.AddUShort((ushort)(value >> 16));
        }

        private static int Main(string[] args)
        {
            int port;
            if ((args.Length != 1) || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: MP4000Controller <COM port number>");
                return 2;
            }
            if (!new Controller().Start(RS232CommChannel.GetInstance(port)))
            {
                Console.Error.WriteLine("MP-4000 controller stand-in: cannot open COM" + port);
                return 1;
            }
            Console.WriteLine("MP-4000 controller stand-in answering on COM" + port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
