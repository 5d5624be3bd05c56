/*
 * Tests the MP-4000 driver module end to end, over a real serial port pair and over in-memory
 * loopback channels, and also tests the CP2P framing, the functionality command protocol, the
 * byte-order buffer, the port registry, and the persisted settings and formatters. Each driver
 * test connects through the one static Module and makes its requests through Await. Await
 * subscribes to the matching completed event, starts the request, and blocks until that event
 * fires. Every test disconnects in a finally block so the next one finds the port closed. Tests
 * that need a particular controller reply script a CP2P link on the far end of a LoopbackChannel
 * pair.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using CommCore;
using CommRS232;
using CPComm;
using DDCore;
using DDMP4000;
using Interfaces;
using Interfaces.Items;
using Xunit;

namespace MP4000Tester.Tests
{
    /// <summary>
    /// The MP-4000 driver through RS232CommChannel on COM1, whose other end COM2 the controller
    /// stand-in answers (tests/run sets that pair up).
    /// </summary>
    public class DriverTests
    {
        /// <summary>
        /// One module for the whole test run; the GUI tests reach it as DriverTests.Module too, so
        /// every connect here must be matched by a Disconnect.
        /// </summary>
        internal static readonly Module Module = new Module();
        private static MP4000DeviceDriver D { get { return Module.DeviceDriver; } }

        /// <summary>
        /// Module.Connect only says whether the attempt was accepted; the outcome arrives later
        /// through ConnectResult, so this waits until the handler has captured it. For a port that
        /// cannot open, Connect still returns true and the failure shows up only in the event
        /// arguments.
        /// </summary>
        internal static DeviceDriverModuleEventArgs Connect(CommChannel channel)
        {
            DeviceDriverModuleEventArgs result = null;
            EventHandler<DeviceDriverModuleEventArgs> handler = (s, e) => result = e;
            Module.ConnectResult += handler;
            try
            {
                Assert.True(Module.Connect(channel));
                TestHelpers.WaitUntil(() => result != null);
                return result;
            }
            finally
            {
                // Unsubscribed so that a later Disconnect, which also raises ConnectResult, does
                // not write into this call's captured result.
                Module.ConnectResult -= handler;
            }
        }

        /// <summary>
        /// Makes the request and returns the arguments its completed event was raised with.
        /// </summary>
        internal static T Await<T>(Action<EventHandler<T>> add, Action<EventHandler<T>> remove, Func<bool> request, int timeoutMs = 10000) where T : EventArgs
        {
            // The handler stores the arguments and sets the wait handle, so the result is read
            // only after the event has fired or the wait has failed.
            T result = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                EventHandler<T> handler = (s, e) => { result = e; done.Set(); };
                add(handler);
                try
                {
                    // A false return means the driver refused the request, so no completed event
                    // would follow.
                    Assert.True(request());
                    Assert.True(done.Wait(timeoutMs), "no completed event");
                    return result;
                }
                finally
                {
                    // Removed before the wait handle is disposed, so completions of later requests
                    // never reach this handler.
                    remove(handler);
                }
            }
        }

        private static DeviceTestResultEventArgs Poll(int testId)
        {
            return Await<DeviceTestResultEventArgs>(h => D.GetDeviceTestResultCompleted += h, h => D.GetDeviceTestResultCompleted -= h, () => D.GetDeviceTestResult(testId, 0));
        }

        [Fact]
        public void ConnectReportsTheDeviceAndDisconnectClosesThePort()
        {
            DeviceDriverModuleEventArgs connected = Connect(RS232CommChannel.GetInstance(1));
            DeviceDriverModuleEventArgs disconnected = null;
            EventHandler<DeviceDriverModuleEventArgs> handler = (s, e) => disconnected = e;
            Module.ConnectResult += handler;
            Module.Disconnect();
            Module.ConnectResult -= handler;

            Assert.True(connected.IsDeviceConnected);
            // The same ConnectResult event that reported the connection reports the disconnection,
            // with status Disconnected.
            Assert.Equal(ConnectionStatus.Disconnected, disconnected.ConnectionStatus);
            // Closed: it opens again.
            Assert.True(RS232CommChannel.GetInstance(1).Open());
            // Opening the port again succeeds only because Disconnect released it; it is closed
            // again for the next test.
            Assert.True(RS232CommChannel.GetInstance(1).Close());
        }

        [Fact]
        public void APortThatCannotOpenReportsAFailure()
        {
            try
            {
                // No far end is set up for port 9, so opening fails; the message uses the
                // channel's Name, "RS232 Port 9".
                DeviceDriverModuleEventArgs result = Connect(RS232CommChannel.GetInstance(9));

                Assert.False(result.IsDeviceConnected);
                Assert.Equal(ConnectionStatus.ConnectionFailed, result.ConnectionStatus);
                Assert.Equal("Failed to open RS232 Port 9", result.ErrorMessage);
            }
            finally
            {
                // Resets the module even after a failed connect, so the next test can connect.
                Module.Disconnect();
            }
        }

        [Fact]
        public void ModeAndTestItemsComeFromTheController()
        {
            Connect(RS232CommChannel.GetInstance(1));
            try
            {
                DeviceSetFieldTesterModeEventArgs mode = Await<DeviceSetFieldTesterModeEventArgs>(h => D.SetFieldTesterModeCompleted += h, h => D.SetFieldTesterModeCompleted -= h, () => D.SetFieldTesterMode(1));
                DeviceTestItemsEventArgs items = Await<DeviceTestItemsEventArgs>(h => D.GetDeviceTestItemsCompleted += h, h => D.GetDeviceTestItemsCompleted -= h, () => D.GetDeviceTestItems());

                Assert.True(mode.Success);
                Assert.True(items.Success);
                Assert.Equal(new[] { 1, 2, 3 }, items.TestItems.Select(i => i.Id));
                Assert.Equal("Evaporator fan", items.TestItems[1].Description);
            }
            finally
            {
                Module.Disconnect();
            }
        }

        [Fact]
        public void ATestRunsToItsEndWithTheOperatorsAnswer()
        {
            Connect(RS232CommChannel.GetInstance(1));
            try
            {
                // The start reply already carries a result item: in progress at 0 percent.
                DeviceStartTestEventArgs start = Await<DeviceStartTestEventArgs>(h => D.GetDeviceStartTestCompleted += h, h => D.GetDeviceStartTestCompleted -= h, () => D.GetDeviceStartTest(2, 0));
                Assert.True(start.Success);
                Assert.Equal(TestResultState.InProgress, start.TestResultItem.State);
                Assert.Equal(0, start.TestResultItem.Progress);

                DeviceTestResultEventArgs result = Poll(2);
                while (result.TestResultItem.StateText != "Is the evaporator fan running?") result = Poll(2);
                Assert.Equal(50, result.TestResultItem.Progress);

                DeviceUserResponseEventArgs answer = Await<DeviceUserResponseEventArgs>(h => D.GetDeviceUserResponseCompleted += h, h => D.GetDeviceUserResponseCompleted -= h, () => D.DeviceSetUserResponse(2, 0));
                Assert.True(answer.Success);

                while (result.TestResultItem.State == TestResultState.InProgress) result = Poll(2);
                Assert.True(result.Success);
                Assert.Equal(TestResultState.Failed, result.TestResultItem.State);
                Assert.Equal(100, result.TestResultItem.Progress);
                Assert.Equal("Failed", result.TestResultItem.StateText);
            }
            finally
            {
                Module.Disconnect();
            }
        }

        [Fact]
        public void TheReportHoldsTheTextsSetAndComesInSeveralSections()
        {
            Connect(RS232CommChannel.GetInstance(1));
            try
            {
                // The three texts are set one request at a time, each awaited, before the report
                // is asked for, so the report must contain all of them.
                foreach (KeyValuePair<OperatorSetTextType, string> text in new Dictionary<OperatorSetTextType, string> { { OperatorSetTextType.DealerName, "Cool Dealer" }, { OperatorSetTextType.OperatorName, "Ann Operator" }, { OperatorSetTextType.OperatorComment, "Yard 7" } })
                {
                    DeviceSetTextEventArgs set = Await<DeviceSetTextEventArgs>(h => D.GetDeviceSetTextCompleted += h, h => D.GetDeviceSetTextCompleted -= h, () => D.DeviceSetText(text.Key, text.Value, 0));
                    Assert.True(set.Success);
                }
                DeviceTestReportEventArgs report = Await<DeviceTestReportEventArgs>(h => D.GetDeviceTestReportCompleted += h, h => D.GetDeviceTestReportCompleted -= h, () => D.GetDeviceTestReport(1, 0));

                Assert.True(report.Success);
                // The file name carries the item number in two digits, so item 1 gives "Item01".
                Assert.StartsWith("MP4000_Item01_", report.TestReport.Filename);
                Assert.Contains("Dealer:      Cool Dealer\n", report.TestReport.Report);
                Assert.Contains("Operator:    Ann Operator\n", report.TestReport.Report);
                Assert.Contains("Comment:     Yard 7\n", report.TestReport.Report);
                Assert.EndsWith("End of report\n", report.TestReport.Report);
                // Longer than one section of the protocol's 168 data bytes.
                Assert.True(report.TestReport.Report.Length > 168);
            }
            finally
            {
                Module.Disconnect();
            }
        }

        [Fact]
        public void WithNoControllerARequestFailsAfterItsRetries()
        {
            // Removes links left by an earlier run (File.Delete does not throw when the file is
            // missing), so socat can create them again.
            File.Delete("COM3");
            File.Delete("COM4");
            // socat links two pseudo-terminals named COM3 and COM4 in the working directory;
            // nothing answers on COM4, so the port opens but no request is ever answered.
            Process socat = Process.Start(new ProcessStartInfo("socat", "PTY,link=COM3,raw,echo=0 PTY,link=COM4,raw,echo=0") { UseShellExecute = false });
            try
            {
                // socat creates the links after it starts, so the test waits for them before
                // connecting.
                TestHelpers.WaitUntil(() => File.Exists("COM3") && File.Exists("COM4"));
                Assert.True(Connect(RS232CommChannel.GetInstance(3)).IsDeviceConnected);

                DeviceTestItemsEventArgs items = Await<DeviceTestItemsEventArgs>(h => D.GetDeviceTestItemsCompleted += h, h => D.GetDeviceTestItemsCompleted -= h, () => D.GetDeviceTestItems());

                // The driver gives up once its retries are spent, then reports Failed and an empty
                // item list rather than no event.
                Assert.Equal(DeviceResult.Failed, items.Result);
                Assert.Empty(items.TestItems);
            }
            finally
            {
                Module.Disconnect();
                // Killed and awaited before the links are deleted, so no later test finds COM3 or
                // COM4 still in use.
                socat.Kill();
                socat.WaitForExit();
                File.Delete("COM3");
                File.Delete("COM4");
            }
        }

        [Fact]
        public void ResultCodesMapOntoTestStates()
        {
            // A scripted controller at the other end of a channel in memory.
            LoopbackChannel[] channels = LoopbackChannel.Pair();
            CP2P controller = new CP2P();
            controller.Open(0, 0, channels[1]);
            // Captured by the handler below; the loop changes it before each poll, so each poll's
            // reply carries the next code.
            byte resultCode = 0;
            controller.MessageReceived += payload =>
            {
                // A mode request gets its own response type; every other request is answered as a
                // progress message echoing request bytes 0, 2 and 3, with the chosen result code
                // at index 4.
                if (payload[1] == (byte)GenericDataFormatFieldTesterCmd.SetFieldTesterMode)
                    controller.Send(new byte[] { payload[0], (byte)GenericDataFormatFieldTesterCmd.FieldTesterModeResponse, payload[2] });
                else
                    controller.Send(new byte[] { payload[0], (byte)GenericDataFormatFieldTesterCmd.TestProgressMsg, payload[2], payload[3], resultCode, 40, (byte)'x' });
            };

            Connect(channels[0]);
            try
            {
                List<TestResultState> states = new List<TestResultState>();
                foreach (byte code in new byte[] { 0, 1, 2, 3, 4, 5, 9 })
                {
                    resultCode = code;
                    states.Add(Poll(7).TestResultItem.State);
                }

                // Codes 0 to 5 map one to one, and code 9, beyond that range, reads as Error.
                Assert.Equal("InProgress Success Failed Cancelled Stopped Error Error", string.Join(" ", states));
            }
            finally
            {
                Module.Disconnect();
            }
        }

        [Fact]
        public void AnItemWhoseNameDoesNotComeFailsTheList()
        {
            // A scripted controller that lists item 5 and never answers the name query.
            LoopbackChannel[] channels = LoopbackChannel.Pair();
            CP2P controller = new CP2P();
            controller.Open(0, 0, channels[1]);
            // Only the item list request is answered, so the driver's follow-up request for item
            // 5's name times out.
            controller.MessageReceived += payload =>
            {
                if (payload[1] == (byte)GenericDataFormatFieldTesterCmd.GetTestItems)
                    controller.Send(new byte[] { payload[0], (byte)GenericDataFormatFieldTesterCmd.GetTestItemsResponse, 1, 0, 5, 0 });
            };

            Connect(channels[0]);
            try
            {
                DeviceTestItemsEventArgs items = Await<DeviceTestItemsEventArgs>(h => D.GetDeviceTestItemsCompleted += h, h => D.GetDeviceTestItemsCompleted -= h, () => D.GetDeviceTestItems());

                // The list is reported as failed even though the controller did list an item.
                Assert.False(items.Success);
            }
            finally
            {
                Module.Disconnect();
            }
        }
    }

    public class ProtocolTests
    {
        /// <summary>
        /// The frame a CP2P link writes for the payload.
        /// </summary>
        private static byte[] Frame(byte destination, params byte[] payload)
        {
            // Written holds each write the link makes; Single asserts that one Send makes exactly
            // one write.
            LoopbackChannel channel = new LoopbackChannel();
            CP2P link = new CP2P();
            link.Open(0, destination, channel);
            Assert.True(link.Send(payload));
            return channel.Written.Single();
        }

        [Fact]
        public void DamagedAndPartialFramesAreDroppedAndTheNextIsRead()
        {
            LoopbackChannel channel = new LoopbackChannel();
            CP2P link = new CP2P();
            link.Open(0, 0, channel);
            List<byte[]> received = new List<byte[]>();
            link.MessageReceived += received.Add;

            // Byte 6 is flipped, so the frame no longer passes the receiver's check and is
            // dropped.
            byte[] damaged = Frame(0, 1, 2, 3);
            damaged[6] ^= 0xFF;
            channel.Receive(damaged);
            // Only the first 5 bytes of a frame arrive; the next frame must still be found after
            // this fragment.
            channel.Receive(Frame(0, 4, 5).Take(5).ToArray());
            // Written with destination 7, while the receiving link was opened with 0 in that
            // place, so it is not delivered.
            channel.Receive(Frame(7, 9, 9));
            byte[] good = Frame(0, 6, 7, 8);
            // The good frame arrives in two reads split at byte 4; the link must join them before
            // delivering the payload.
            channel.Receive(good.Take(4).ToArray());
            channel.Receive(good.Skip(4).ToArray());

            Assert.Equal(new byte[] { 6, 7, 8 }, received.Single());
        }

        [Fact]
        public void OnlyTheAwaitedReplyIsTaken()
        {
            LoopbackChannel[] channels = LoopbackChannel.Pair();
            CP2P device = new CP2P();
            device.Open(0, 0, channels[1]);
            device.MessageReceived += payload =>
            {
                // Another functionality's reply, another command's reply, then the one awaited.
                device.Send(new byte[] { 0x21, 0x04, 1 });
                // Each request gets three replies: one whose first byte differs from the
                // request's, one with command 0x06, and the awaited 0x04 with data 3.
                device.Send(new byte[] { payload[0], 0x06, 2 });
                device.Send(new byte[] { payload[0], 0x04, 3 });
            };
            CP2P tester = new CP2P();
            tester.Open(0, 0, channels[0]);
            CPDataFormatFunctionalityCmdProtocol protocol = new CPDataFormatFunctionalityCmdProtocol(tester, 0x20, 168);
            CommChannelBuffer rx = new CommChannelBuffer(168, true);

            // Only the third reply matches both the first byte and the command; rx receives the
            // data after the two header bytes, which is {3}.
            Assert.True(protocol.SendAndReceiveMsg(0x03, 0x04, new CommChannelBuffer(168, true), rx, 1000));
            Assert.Equal(new byte[] { 3 }, rx.ToArray());
            // Awaiting command 0x05, which the device never sends, ends in false after the 200 ms
            // timeout.
            Assert.False(protocol.SendAndReceiveMsg(0x03, 0x05, new CommChannelBuffer(168, true), rx, 200));
        }

        [Fact]
        public void TheBufferKeepsItsByteOrder()
        {
            CommChannelBuffer little = new CommChannelBuffer(16, true);
            little.AddUShort(0x1234);
            little.AddUShort(0xFFFE);
            little.AddString("AB");
            CommChannelBuffer big = new CommChannelBuffer(16, false);
            big.AddUShort(0x1234);

            // Little-endian puts the low byte first: 0x1234 becomes 34 12. Strings are added as
            // their character bytes, with no length or terminator.
            Assert.Equal(new byte[] { 0x34, 0x12, 0xFE, 0xFF, 0x41, 0x42 }, little.ToArray());
            Assert.Equal(new byte[] { 0x12, 0x34 }, big.ToArray());
            // Bytes FE FF at offset 2 read back as 0xFFFE, which is -2 as a signed short.
            Assert.Equal(-2, little.GetShort(2));
            // The four bytes 34 12 FE FF give 0xFFFE1234 in little-endian order.
            Assert.Equal(0xFFFE1234u, little.GetUInt(0));
            // A length of 10 reaches past the 6 bytes held, and the read stops at the end of the
            // data; a negative length gives an empty string.
            Assert.Equal("AB", little.GetString(4, 10));
            Assert.Equal("", little.GetString(4, -4));
            // Offset 4 leaves only 2 bytes, too few for a 4-byte read.
            Assert.Throws<ArgumentOutOfRangeException>(() => little.GetUInt(4));
        }

        [Fact]
        public void PortNumbersStartAtOneAndAPortOpensOnce()
        {
            // Port numbers start at 1; GetInstance returns one shared instance per number.
            Assert.Throws<ArgumentOutOfRangeException>(() => RS232CommChannel.GetInstance(0));
            RS232CommChannel channel = RS232CommChannel.GetInstance(1);
            Assert.Same(channel, RS232CommChannel.GetInstance(1));
            Assert.Equal("RS232 Port 1", channel.Name);

            Assert.True(channel.Open());
            try
            {
                // A second Open on an open port returns false, and a Close on a closed one (after
                // the finally) returns false too.
                Assert.False(channel.Open());
            }
            finally
            {
                Assert.True(channel.Close());
            }
            Assert.False(channel.Close());
        }
    }

    public class CommonTests
    {
        private static string SettingsFile(string name)
        {
            // Settings for a type are stored as "<name>.settings" in the application data folder
            // returned by ApplicationPaths.
            return Path.Combine(SELTEVIA.Util.Configuration.ApplicationPaths.GetPath(Environment.SpecialFolder.ApplicationData, ""), name + ".settings");
        }

        [Fact]
        public void SettingsKeepTheirValuesAcrossARestart()
        {
            DealerSettings.DealerName = "Cool Dealer";
            DealerSettings.OperatorName = "Ann";
            DealerSettings.TesterMode = 1;
            SystemSettings.COMPort = 4;
            SystemSettings.TemperatureUnit = SystemSettings.TemperatureUnits.Fahrenheit;
            try
            {
                // Restart reloads the static settings type, so the asserts read the values back
                // from storage and not from memory.
                TestHelpers.Restart(typeof(DealerSettings));
                TestHelpers.Restart(typeof(SystemSettings));

                Assert.Equal("Cool Dealer", DealerSettings.DealerName);
                Assert.Equal("Ann", DealerSettings.OperatorName);
                Assert.Equal(1, DealerSettings.TesterMode);
                Assert.Equal(4, SystemSettings.COMPort);
                Assert.Equal(SystemSettings.TemperatureUnits.Fahrenheit, SystemSettings.TemperatureUnit);
            }
            finally
            {
                // COM port 1 and Celsius are what the other tests expect, so they are put back
                // even when an assert fails.
                DealerSettings.TesterMode = 0;
                SystemSettings.COMPort = 1;
                SystemSettings.TemperatureUnit = SystemSettings.TemperatureUnits.Celsius;
            }
        }

        [Fact]
        public void FormatsFollowTheSystemSettings()
        {
            try
            {
                SystemSettings.DateTimeFormat = "yyyy-MMM-dd HH:mm";
                SystemSettings.TemperatureUnit = SystemSettings.TemperatureUnits.Fahrenheit;

                // The expected text is built with the same format string, so the test does not
                // depend on the culture's month names.
                Assert.Equal(new DateTime(2013, 5, 22, 8, 35, 0).ToString("yyyy-MMM-dd HH:mm"), Formatter.DateTime(new DateTime(2013, 5, 22, 8, 35, 0)));
                // DateTime.MinValue is shown as "NOT VALID" instead of a date.
                Assert.Equal("NOT VALID", Formatter.DateTime(DateTime.MinValue));
                // An absolute 0 °C shows as 32.0 °F (0 × 9/5 + 32), with one decimal and the unit
                // because the second argument is true.
                Assert.Equal(32.0.ToString("0.0") + " \u00B0F", Formatter.AbsTemperature(0, true));
                // A relative 10 degrees is scaled without the offset: 10 × 9/5 = 18.0, with no
                // unit because the second argument is false.
                Assert.Equal(18.0.ToString("0.0"), Formatter.RelativeTemperature(10, false));

                SystemSettings.TemperatureUnit = SystemSettings.TemperatureUnits.Celsius;
                // The third argument gives two decimals, so 10 °C shows as "10.00 °C".
                Assert.Equal(10.0.ToString("0.00") + " \u00B0C", Formatter.AbsTemperature(10, true, true));
            }
            finally
            {
                SystemSettings.DateTimeFormat = "yyyy-MM-dd HH:mm";
                SystemSettings.TemperatureUnit = SystemSettings.TemperatureUnits.Celsius;
            }
        }

        [Fact]
        public void AStoredUnitThatNamesNoUnitReadsAsCelsius()
        {
            // Setting Fahrenheit first makes sure the stored file has the
            // "TemperatureUnit=Fahrenheit" line that the next step replaces.
            SystemSettings.TemperatureUnit = SystemSettings.TemperatureUnits.Fahrenheit;
            File.WriteAllText(SettingsFile("SystemSettings"), File.ReadAllText(SettingsFile("SystemSettings")).Replace("TemperatureUnit=Fahrenheit", "TemperatureUnit=Kelvin"));

            TestHelpers.Restart(typeof(SystemSettings));

            // An unknown unit name in the file falls back to Celsius, which also leaves the
            // setting at Celsius for later tests.
            Assert.Equal(SystemSettings.TemperatureUnits.Celsius, SystemSettings.TemperatureUnit);
        }
    }
}
