using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Common;
using CommonUI;
using CommRS232;
using DDCore;
using Interfaces.Items;
using MP_4000Gui;
using MP_4000TesterApp;
using MP_4000TesterAppPC;
using Util;
using Xunit;

namespace MP4000Tester.Tests
{
    /// <summary>
    /// The tester's screens, driven as the operator does on the UI thread, with the controller
    /// stand-in on COM1's far end.
    /// </summary>
    public class TesterScreenTests
    {
        /// <summary>
        /// Fails through Find if no CustomButtonCtrl with that name exists under root, instead of
        /// silently doing nothing.
        /// </summary>
        private static void Click(Control root, string name)
        {
            TestHelpers.Find<CustomButtonCtrl>(root, name).PerformClick();
        }

        /// <summary>
        /// A key pressed on the form.
        /// </summary>
        private static void Press(Form form, Keys key)
        {
            // OnKeyDown is protected, so it is called through reflection; this goes through the
            // form's own key handling, which is where the shortcuts and the Back keys are handled.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(key) });
        }

        private static string[] ReportFiles()
        {
            // Sorted by name, so reports come in item-number order and files[1] is the second
            // item's report.
            return Directory.GetFiles(Directories.TestLogFilesPath).OrderBy(f => f).ToArray();
        }

        private static void ClearReports()
        {
            foreach (string file in ReportFiles()) File.Delete(file);
        }

        private static MsgBoxResult Yes(MsgBoxEventArgs e)
        {
            // Answers Yes to yes/no questions and OK to every other kind of box.
            return e.Type == MsgBoxEventArgs.MsgBoxType.YesNo ? MsgBoxResult.Yes : MsgBoxResult.OK;
        }

        [Fact]
        public void StartTesterRunsTestsToTheirEndWithTheOperatorsAnswers()
        {
            UiThread.Run(() =>
            {
                SystemSettings.COMPort = 1;
                DealerSettings.TesterMode = 0;
                using (new MsgBoxAnswers(Yes))
                using (TestMainForm form = new TestMainForm())
                {
                    form.Show();
                    ListBox items = TestHelpers.Find<ListBox>(form, "lstTestItems");
                    Label state = TestHelpers.Find<Label>(form, "lblState");
                    TestHelpers.WaitUntil(() => items.Items.Count == 3);

                    // Index 1 (the evaporator fan) is answered Yes and index 2 (the heater) No;
                    // each run waits for the question, which ends in "?", and then for Start to be
                    // enabled again, which marks the test's end.
                    foreach (KeyValuePair<int, string> answer in new Dictionary<int, string> { { 1, "btnYes" }, { 2, "btnNo" } })
                    {
                        items.SelectedIndex = answer.Key;
                        Click(form, "btnStart");
                        TestHelpers.WaitUntil(() => state.Text.EndsWith("?"), 20000);
                        Click(form, answer.Value);
                        TestHelpers.WaitUntil(() => TestHelpers.Find<CustomButtonCtrl>(form, "btnStart").Enabled, 20000);
                    }

                    // Each performed item gets its result appended to its list entry; item 0 was
                    // never run, so it keeps its bare name.
                    Assert.Equal(new object[] { "Display and keypad", "Evaporator fan: Success", "Heater: Failed" }, items.Items.Cast<object>());
                    Assert.Equal("Heater: Failed", state.Text);

                    // Back hides the form and disconnects; the port opening again below proves it
                    // was released.
                    Click(form, "btnBack");
                    Assert.False(form.Visible);
                }
                // Disconnected: the port opens again.
                Assert.True(RS232CommChannel.GetInstance(1).Open());
                RS232CommChannel.GetInstance(1).Close();
            });
        }

        [Fact]
        public void WithoutTheControllerTheFieldTestOffersTheConnectionFailedReport()
        {
            UiThread.Run(() =>
            {
                // Port 9 cannot open, so the form's connect fails and it offers a
                // connection-failed report.
                SystemSettings.COMPort = 9;
                try
                {
                    using (MsgBoxAnswers boxes = new MsgBoxAnswers(e => MsgBoxResult.No))
                    using (TestMainForm form = new TestMainForm())
                    {
                        form.Show();
                        // Answering No to that offer closes the form without any further box.
                        TestHelpers.WaitUntil(() => !form.Visible);
                        Assert.Equal("YesNo: Connection to the controller failed.\r\n\r\nGenerate connection failed report?", boxes.Asked.Single());
                    }
                }
                finally
                {
                    SystemSettings.COMPort = 1;
                }
            });
        }

        [Fact]
        public void ReportStoresEachPerformedItemsReportAndCountsThem()
        {
            UiThread.Run(() =>
            {
                ClearReports();
                DealerSettings.DealerName = "Cool Dealer";
                // The report form uses the module already connected here and does not connect by
                // itself.
                DriverTests.Connect(RS232CommChannel.GetInstance(1));
                try
                {
                    using (MsgBoxAnswers boxes = new MsgBoxAnswers(Yes))
                    using (RequestReportForm form = new RequestReportForm(new List<TestItem> { new TestItem(1, "Display and keypad"), new TestItem(3, "Heater") }))
                    {
                        form.Show();
                        OperatorInputControl input = TestHelpers.Find<OperatorInputControl>(form, "operatorInputControl1");
                        input.OperatorName = "Bob";
                        input.OperatorComment = "Yard 9";
                        Click(form, "btnStart");
                        // Coming back to the form while it works leaves it working.
                        typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { EventArgs.Empty });
                        Assert.False(TestHelpers.Find<CustomButtonCtrl>(form, "btnStart").Enabled);
                        Assert.False(input.Visible);

                        // The summary box appears only after both items' reports are stored, so
                        // the test waits up to 30 s for it.
                        TestHelpers.WaitUntil(() => boxes.Asked.Count > 0, 30000);
                        Assert.Equal("Info: Test reports generated and stored\r\n\r\nReports stored: 2\r\nReport error: 0\r\nTotal tests: 2", boxes.Asked.Single());
                    }
                }
                finally
                {
                    DriverTests.Module.Disconnect();
                }
                string[] files = ReportFiles();
                // File names start with "MP4000_Item" and the two-digit item number, which makes
                // up the first 14 characters.
                Assert.Equal(new[] { "MP4000_Item01_", "MP4000_Item03_" }, files.Select(f => Path.GetFileName(f).Substring(0, 14)));
                string report = File.ReadAllText(files[1]);
                Assert.Contains("Dealer:      Cool Dealer", report);
                Assert.Contains("Operator:    Bob", report);
                Assert.Contains("Comment:     Yard 9", report);
                Assert.Contains("Test 003:    Heater", report);
                // The operator name entered on the form is also saved as the setting.
                Assert.Equal("Bob", DealerSettings.OperatorName);
            });
        }

        [Fact]
        public void AFailedReportOffersTheManualReport()
        {
            UiThread.Run(() =>
            {
                // With Broken set, the channel fails the driver's requests, so report generation
                // fails after the connect.
                DriverTests.Connect(new LoopbackChannel { Broken = true });
                try
                {
                    using (MsgBoxAnswers boxes = new MsgBoxAnswers(e => MsgBoxResult.No))
                    using (RequestReportForm form = new RequestReportForm(new List<TestItem> { new TestItem(1, "Display and keypad") }))
                    {
                        form.Show();
                        Click(form, "btnStart");

                        TestHelpers.WaitUntil(() => boxes.Asked.Count > 0, 30000);
                        // Unlike the connection-failed box, this text separates its lines with \n
                        // and not \r\n.
                        Assert.Equal("YesNo: Failed to generate report\n\nGenerate manual report?", boxes.Asked.Single());
                        // Answering No closes the form without a manual report.
                        Assert.False(form.Visible);
                    }
                }
                finally
                {
                    DriverTests.Module.Disconnect();
                }
            });
        }

        [Fact]
        public void ErrorReportsAreStoredOnlyWithTheirData()
        {
            UiThread.Run(() =>
            {
                DealerSettings.DealerName = "Cool Dealer";
                using (MsgBoxAnswers boxes = new MsgBoxAnswers(Yes))
                {
                    // Both report types store the three identifiers that are typed in; each pass
                    // clears the report folder first, so Single finds that pass's file.
                    foreach (ReportErrorForm.ReportTypeEnum type in new[] { ReportErrorForm.ReportTypeEnum.FieldTest, ReportErrorForm.ReportTypeEnum.ConnectionFailed })
                    {
                        ClearReports();
                        using (ReportErrorForm form = new ReportErrorForm(type))
                        {
                            form.Show();
                            ErrorInformationControl info = TestHelpers.Find<ErrorInformationControl>(form, "errorInformationControl1");
                            info.DeviceSerialNumber = "DEV-5";
                            info.ContainerId = "CONT-6";
                            info.ControllerSerialNumber = "CTRL-7";
                            Click(form, "btnGenerate");
                            Assert.False(form.Visible);
                        }
                        Assert.Equal("Info: Error report generated and stored", boxes.Asked.Last());
                        string report = File.ReadAllText(ReportFiles().Single());
                        Assert.Contains("DeviceID:    DEV-5", report);
                        Assert.Contains("ContainerID: CONT-6", report);
                        Assert.Contains("ControllerID:        CTRL-7", report);
                        if (type == ReportErrorForm.ReportTypeEnum.ConnectionFailed)
                        {
                            // For a connection-failed report, seven boxes are recorded, the last
                            // being the stored notice, and the report holds six "(Yes)" marks
                            // together with the dealer name from the settings.
                            Assert.Equal(7, boxes.Asked.Count);
                            Assert.Equal(6, report.Split(new[] { "(Yes)" }, StringSplitOptions.None).Length - 1);
                            Assert.Contains("DealerName:    Cool Dealer", report);
                        }
                        // Cleared so that each pass and the final check count only their own
                        // boxes.
                        boxes.Asked.Clear();
                    }

                    ClearReports();
                    using (ReportErrorForm form = new ReportErrorForm(ReportErrorForm.ReportTypeEnum.FieldTest))
                    {
                        form.Show();
                        TestHelpers.Find<ErrorInformationControl>(form, "errorInformationControl1").DeviceSerialNumber = "DEV-5";
                        Click(form, "btnGenerate");
                        // With the container id missing, nothing is generated: the form stays
                        // open, one info box asks for both fields, and no file is written.
                        Assert.True(form.Visible);
                    }
                    Assert.Equal("Info: Please enter information for device serial number and container id.", boxes.Asked.Single());
                    Assert.Empty(ReportFiles());
                }
            });
        }

        [Fact]
        public void TesterSettingsAreKeptAndBenchTestNeedsThePassword()
        {
            UiThread.Run(() =>
            {
                string password = null;
                using (ModalWatcher watcher = new ModalWatcher())
                using (TesterSettingsForm form = new TesterSettingsForm())
                {
                    // The password dialog is modal, so it is answered from the watcher with
                    // whatever password the test has set at that moment.
                    watcher.OnForm = f =>
                    {
                        if (!(f is PasswordForm)) return;
                        TestHelpers.Find<TextBox>(f, "txtPassword").Text = password;
                        Click(f, "btnOK");
                    };
                    DealerSettings.TesterMode = 0;
                    form.Show();
                    TestHelpers.Find<TextBox>(form, "txtDealerName").Text = "Dealer D";
                    TestHelpers.Find<TextBox>(form, "txtOperatorName").Text = "Operator O";
                    RadioButton bench = TestHelpers.Find<RadioButton>(form, "rbBenchTest");

                    // A wrong password refuses bench mode, so the field test radio button stays
                    // checked, while the typed names are still saved by Apply.
                    password = "wrong";
                    bench.PerformClick();
                    Assert.True(TestHelpers.Find<RadioButton>(form, "rbFieldTest").Checked);
                    Click(form, "btnApply");
                    TestHelpers.Restart(typeof(DealerSettings));
                    Assert.Equal("Dealer D", DealerSettings.DealerName);
                    Assert.Equal("Operator O", DealerSettings.OperatorName);
                    Assert.Equal(0, DealerSettings.TesterMode);

                    // The accepted password checks bench mode, and Apply stores tester mode 1.
                    password = "benchforme";
                    bench.PerformClick();
                    Assert.True(bench.Checked);
                    Click(form, "btnApply");
                    TestHelpers.Restart(typeof(DealerSettings));
                    Assert.Equal(1, DealerSettings.TesterMode);
                }
                // Put back so later tests start in field test mode.
                DealerSettings.TesterMode = 0;
            });
        }

        [Fact]
        public void SystemSettingsAreKeptAndTheClockGoesToTheHandheld()
        {
            UiThread.Run(() =>
            {
                string clockFile = Path.Combine(TestHelpers.NewTempFolder("clock"), "clock.txt");
                // The clock screen writes the new handheld time to the file named by
                // PSION_CLOCK_FILE, which is pointed at a fresh temporary folder.
                Environment.SetEnvironmentVariable("PSION_CLOCK_FILE", clockFile);
                string shown = null;
                Form clock = null;
                using (ModalWatcher watcher = new ModalWatcher())
                using (SystemSettingsForm form = new SystemSettingsForm())
                {
                    // The clock dialog is modal; the watcher records the time it shows, sets a new
                    // one, applies it and closes the dialog.
                    watcher.OnForm = f =>
                    {
                        if (!(f is SystemClockForm)) return;
                        clock = f;
                        shown = TestHelpers.Find<Label>(f, "lblCurrentDateTime").Text;
                        TestHelpers.Find<DateTimePicker>(f, "newDateTime").Value = new DateTime(2030, 1, 2, 3, 4, 0);
                        Click(f, "btnApply");
                        Click(f, "btnClose");
                    };
                    form.Show();
                    TestHelpers.Find<RadioButton>(form, "rbDateTimeFormat3").Checked = true;
                    TestHelpers.Find<RadioButton>(form, "rbTempUnitFahrenheit").Checked = true;
                    Click(form, "btnApply");
                    TestHelpers.Restart(typeof(SystemSettings));
                    // The third date-time choice is the 12-hour format with an AM/PM marker.
                    Assert.Equal("yyyy-MM-dd hh:mm tt", SystemSettings.DateTimeFormat);
                    Assert.Equal(SystemSettings.TemperatureUnits.Fahrenheit, SystemSettings.TemperatureUnit);

                    Click(form, "btnAdjustSystemClock");
                    // Closed, the clock screen's timer no longer ticks.
                    Assert.False(((Timer)typeof(SystemClockForm).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(clock)).Enabled);
                }
                // Only the date part is compared, because the minutes may have moved on; the
                // screen's time is compared with the current UTC time.
                Assert.Equal(Formatter.DateTime(DateTime.UtcNow).Substring(0, 10), shown.Substring(0, 10));
                // The time written to the file is in fixed "yyyy-MM-dd HH:mm:ss" form, not in the
                // chosen display format.
                Assert.Equal("2030-01-02 03:04:00", File.ReadAllText(clockFile));
                SystemSettings.DateTimeFormat = "yyyy-MM-dd HH:mm";
                SystemSettings.TemperatureUnit = SystemSettings.TemperatureUnits.Celsius;
            });
        }

        [Fact]
        public void KeysOpenTheScreensGoBackAndExit()
        {
            UiThread.Run(() =>
            {
                List<string> opened = new List<string>();
                using (new MsgBoxAnswers(null))
                using (ModalWatcher watcher = new ModalWatcher())
                using (MainForm main = new MainForm())
                {
                    // Each screen is closed from the watcher as soon as it opens, so every key
                    // press on the main form returns before the next one.
                    watcher.OnForm = f =>
                    {
                        if (!(f is TestMainForm || f is BaseApplyCloseForm)) return;
                        opened.Add(f.GetType().Name);
                        // Back on each screen: F12, or Escape on the settings screens.
                        Press(f, f is BaseApplyCloseForm ? Keys.Escape : Keys.F12);
                    };
                    main.Show();
                    Press(main, Keys.D1);
                    Press(main, Keys.D2);
                    Press(main, Keys.D3);
                    // Keys 1, 2 and 3 open the test screen and the two settings screens in that
                    // order.
                    Assert.Equal(new[] { "TestMainForm", "TesterSettingsForm", "SystemSettingsForm" }, opened);

                    // Key 0 exits, hiding the main form.
                    Press(main, Keys.D0);
                    Assert.False(main.Visible);
                }
            });
        }

        [Fact]
        public void ShortcutsPassOverInvisibleAndDisabledButtons()
        {
            UiThread.Run(() =>
            {
                bool clockShown = false;
                using (ModalWatcher watcher = new ModalWatcher { OnForm = f => { if (f is SystemClockForm) { clockShown = true; f.Close(); } } })
                using (SystemSettingsForm settings = new SystemSettingsForm())
                using (RequestReportForm report = new RequestReportForm(new List<TestItem>()))
                {
                    report.Show();
                    // Its Back button, which Escape presses, is not shown.
                    Press(report, Keys.Escape);
                    Assert.True(report.Visible);

                    settings.Show();
                    // A change not applied yet disables Adjust System Clock, which 'a' presses.
                    TestHelpers.Find<RadioButton>(settings, "rbDateTimeFormat2").Checked = true;
                    // A shortcut is also ignored when its button is disabled, so the clock dialog
                    // never opens.
                    Press(settings, Keys.A);
                    Assert.False(clockShown);
                }
            });
        }

        [Fact]
        public void MessagesAreShownInTheTestersMessageBox()
        {
            UiThread.Run(() =>
            {
                List<string> shown = new List<string>();
                // With a null answer function, MsgBox shows its own MsgBoxForm, which the watcher
                // answers by clicking the buttons.
                using (new MsgBoxAnswers(null))
                using (ModalWatcher watcher = new ModalWatcher())
                using (MainForm main = new MainForm())
                {
                    watcher.OnForm = f =>
                    {
                        if (!(f is MsgBoxForm)) return;
                        shown.Add(f.Text + ": " + TestHelpers.Find<Label>(f, "lblText").Text);
                        CustomButtonCtrl yes = TestHelpers.Find<CustomButtonCtrl>(f, "btnYes");
                        // Yes when the box has a visible Yes button, OK otherwise.
                        Click(f, yes.Visible ? "btnYes" : "btnOK");
                    };
                    main.Show();

                    Assert.True(MsgBox.YesNo("Continue?"));
                    MsgBox.Info("Done");

                    // A question from another thread gets the operator's answer.
                    bool? answer = null;
                    // Asked from a worker thread, the box is still shown and answered, and the
                    // answer reaches the caller on that thread.
                    new System.Threading.Thread(() => answer = MsgBox.YesNo("Go on?")).Start();
                    TestHelpers.WaitUntil(() => answer != null);
                    Assert.True(answer);
                }
                // The box title is "Question" for yes/no and "Info" for information.
                Assert.Equal(new[] { "Question: Continue?", "Info: Done", "Question: Go on?" }, shown);
            });
        }

        [Fact]
        public void ExitTesterDisconnectsAndCloses()
        {
            UiThread.Run(() =>
            {
                DriverTests.Connect(RS232CommChannel.GetInstance(1));
                ConnectionStatus? status = null;
                // Records the status of the ConnectResult event that the main form's exit raises.
                EventHandler<DeviceDriverModuleEventArgs> handler = (s, e) => status = e.ConnectionStatus;
                DriverTests.Module.ConnectResult += handler;
                using (new MsgBoxAnswers(null))
                using (MainForm main = new MainForm())
                {
                    main.Show();
                    // Exit disconnects the module and hides the main form.
                    Click(main, "btnExitTester");
                    Assert.False(main.Visible);
                }
                DriverTests.Module.ConnectResult -= handler;
                Assert.Equal(ConnectionStatus.Disconnected, status);
            });
        }

        [Fact]
        public void DataIsEnteredWithBothTheSerialNumberAndTheContainerId()
        {
            // Used without the UI thread, since only a property of the control is checked.
            ErrorInformationControl info = new ErrorInformationControl();
            Assert.False(info.DataEntered);
            info.DeviceSerialNumber = "DEV-1";
            Assert.False(info.DataEntered);
            // A container id that is only spaces does not count as entered; DataEntered needs both
            // fields non-blank.
            info.ContainerId = "  ";
            Assert.False(info.DataEntered);
            info.ContainerId = "CONT-1";
            Assert.True(info.DataEntered);
        }

        [Fact]
        public void OnlyTheExactPasswordPasses()
        {
            UiThread.Run(() =>
            {
                // The password check is case-sensitive, so only the exact text passes.
                foreach (KeyValuePair<string, bool> attempt in new Dictionary<string, bool> { { "benchforme", true }, { "BenchForMe", false } })
                {
                    using (PasswordForm form = new PasswordForm())
                    {
                        form.Show();
                        TestHelpers.Find<TextBox>(form, "txtPassword").Text = attempt.Key;
                        Click(form, "btnOK");
                        Assert.Equal(attempt.Value, form.PasswordOK);
                    }
                }
                using (PasswordForm form = new PasswordForm())
                {
                    form.Show();
                    TestHelpers.Find<TextBox>(form, "txtPassword").Text = "benchforme";
                    // Back leaves PasswordOK false even with the correct text typed.
                    Click(form, "btnBack");
                    Assert.False(form.PasswordOK);
                }
            });
        }
    }
}
