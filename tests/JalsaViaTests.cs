/*
 * Runs the PC-to-handheld jobs against temporary folders laid out like the device. NewDevice makes
 * a fresh root, points PSION_DEVICE_ROOT at it and waits for the shared PSIONLink to connect, and
 * OnDevice maps device paths into that root. UI tests click buttons on three controls held in one
 * host window and read their message boxes through a ModalWatcher. Other tests call Commands
 * directly and check LastCommandResult: 1 for success, 0 for a cancelled run and -1 for a failure.
 * Settle ends each command so its result is in before assertions; ProgressTests drive
 * ProgressReporter through the singleton ProgressManager, and PrintEngineTests print lines to a
 * PDF and read it back with PDFsharp.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using JalsaVia;
using JalsaVia.Util;
using JalsaVia.Util.UI;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Snippets.Font;
using Xunit;

namespace MP4000Tester.Tests
{
    /// <summary>
    /// The PC-to-handheld jobs, on a device folder named by PSION_DEVICE_ROOT. One host window holds
    /// the three controls for all tests: the controls listen to the shared link for good.
    /// </summary>
    public class JalsaViaTests
    {
        /// <summary>
        /// ShowHost makes this window once and never closes it, so every UI test clicks the same
        /// three controls. State set on them, such as s_receive.TestFilesPath, carries over, and
        /// each test sets what it needs.
        /// </summary>
        private static Form s_host;
        private static ReceiveReportsControl s_receive;
        private static DeleteReportsControl s_delete;
        private static InstallControl s_install;

        /// <summary>
        /// A fixed folder under the machine-wide application data rather than a temporary one, so
        /// it persists between runs; FillInstallFolder rewrites the manifest and every listed file
        /// in it each time.
        /// </summary>
        private static readonly string InstallFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Velledex", "MP-4000 Tester Install");

        private static void ShowHost()
        {
            if (s_host != null) return;
            s_host = new Form { Width = 520, Height = 760 };
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            s_receive = new ReceiveReportsControl();
            s_delete = new DeleteReportsControl();
            s_install = new InstallControl();
            panel.Controls.AddRange(new Control[] { s_receive, s_delete, s_install });
            s_host.Controls.Add(panel);
            s_host.Show();
            // Lets the new window handle its pending messages, so the controls exist and are laid
            // out before a test clicks them.
            Application.DoEvents();
        }

        /// <summary>
        /// A new device folder with the given files in its test log folder (none: no such folder).
        /// </summary>
        private static string NewDevice(params string[] testFiles)
        {
            // Each call gives a new root, so files left by one test never reach another; setting
            // the variable moves the link to it.
            string root = TestHelpers.NewTempFolder("psion");
            Environment.SetEnvironmentVariable("PSION_DEVICE_ROOT", root);
            // Calling NewDevice() passes an empty array, which still creates an empty log folder;
            // only NewDevice(null) leaves the folder out, for the not-found cases.
            if (testFiles != null)
            {
                string logs = OnDevice(root, PSIONLink.TEST_FILES_PATH);
                Directory.CreateDirectory(logs);
                foreach (string name in testFiles)
                {
                    // The content names the file, for example "report b.txt", so a test can check
                    // that a report arrived whole.
                    File.WriteAllText(Path.Combine(logs, name), "report " + name);
                }
            }
            // Blocks until the link reports a connection, so a test never starts a command while
            // the link is still disconnected.
            TestHelpers.WaitUntil(() => PSIONLink.Instance().IsConnected);
            return root;
        }

        private static string OnDevice(string root, string devicePath)
        {
            // Device paths start with a backslash and use backslashes between parts. Trimming the
            // first backslash stops Path.Combine from taking the path as rooted on Windows, and
            // the swap to '/' gives separators that Linux accepts. Example: root /tmp/p1 and
            // @"\Windows\Start Menu" give /tmp/p1/Windows/Start Menu.
            return Path.Combine(root, devicePath.TrimStart('\\').Replace('\\', '/'));
        }

        /// <summary>
        /// Waits for the command to end and lets its result reach the controls.
        /// </summary>
        private static void Settle()
        {
            // Waits for the link to clear CommandInProgress, then pumps messages for 300 ms,
            // sleeping 10 ms a pass, so results posted back to the UI thread reach the controls
            // before anything is asserted.
            TestHelpers.WaitUntil(() => !PSIONLink.Instance().CommandInProgress, 20000);
            DateTime end = DateTime.Now.AddMilliseconds(300);
            while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
        }

        [Fact]
        public void ReceiveMovesEachReportToThePcAndTellsTheCount()
        {
            UiThread.Run(() =>
            {
                string root = NewDevice("a.txt", "b.txt", "c.txt");
                string pc = TestHelpers.NewTempFolder("pc");
                ShowHost();
                using (ModalWatcher boxes = new ModalWatcher())
                {
                    // The shared control keeps whatever path an earlier test set, so each receive
                    // test sets its own target.
                    s_receive.TestFilesPath = pc;
                    TestHelpers.Find<Button>(s_receive, "btnReceiveTestReports").PerformClick();

                    Assert.Equal("Information: 3 Log Files copied from PSION.", boxes.NextMessageBox());
                    Settle();
                }
                Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, Directory.GetFiles(pc).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal("report b.txt", File.ReadAllText(Path.Combine(pc, "b.txt")));
                // Receiving moves the reports, so the device's log folder is left empty.
                Assert.Empty(Directory.GetFiles(OnDevice(root, PSIONLink.TEST_FILES_PATH)));
            });
        }

        [Fact]
        public void ReceiveWarnsOfAnEmptyDeviceAndFailsWithDetailsWithoutItsFolder()
        {
            UiThread.Run(() =>
            {
                ShowHost();
                using (ModalWatcher boxes = new ModalWatcher())
                {
                    s_receive.TestFilesPath = TestHelpers.NewTempFolder("pc");
                    NewDevice();
                    TestHelpers.Find<Button>(s_receive, "btnReceiveTestReports").PerformClick();
                    Assert.Equal("Warning: No Test Files found on PSION.", boxes.NextMessageBox());
                    Settle();

                    // A fresh root with no log folder at all; the error box then carries the
                    // link's detail line after a blank line.
                    NewDevice(null);
                    TestHelpers.Find<Button>(s_receive, "btnReceiveTestReports").PerformClick();
                    Assert.Equal("Error: Failed to copy Test Files from PSION.\r\n\r\nDetails:\r\nTest Files folder NOT found.", boxes.NextMessageBox());
                    Settle();
                }
            });
        }

        [Fact]
        public void AFailedCopyLeavesTheReportOnTheDevice()
        {
            UiThread.Run(() =>
            {
                string root = NewDevice("a.txt");
                ShowHost();
                using (ModalWatcher boxes = new ModalWatcher())
                {
                    // A folder that does not exist on the PC, so the copy of a.txt fails.
                    s_receive.TestFilesPath = Path.Combine(TestHelpers.NewTempFolder("pc"), "missing");
                    TestHelpers.Find<Button>(s_receive, "btnReceiveTestReports").PerformClick();

                    Assert.StartsWith("Error: Failed to copy Test Files from PSION.", boxes.NextMessageBox());
                    Settle();
                }
                // The report is still on the device: a failed copy must not delete its source.
                Assert.True(File.Exists(Path.Combine(OnDevice(root, PSIONLink.TEST_FILES_PATH), "a.txt")));
            });
        }

        [Fact]
        public void DeleteRemovesTheReportsAndTellsTheCount()
        {
            UiThread.Run(() =>
            {
                string root = NewDevice("a.txt", "b.txt");
                ShowHost();
                using (ModalWatcher boxes = new ModalWatcher())
                {
                    TestHelpers.Find<Button>(s_delete, "btnDeleteTestReports").PerformClick();

                    Assert.Equal("Information: 2 Log Files deleted from PSION.", boxes.NextMessageBox());
                    Settle();
                }
                Assert.Empty(Directory.GetFiles(OnDevice(root, PSIONLink.TEST_FILES_PATH)));
            });
        }

        [Fact]
        public void InstallCopiesTheManifestsFilesKeepsDataFilesAndMakesTheShortcut()
        {
            UiThread.Run(() =>
            {
                // s_install is given no source folder here, so the files go into the fixed
                // InstallFolder.
                string[] files = FillInstallFolder(InstallFolder);
                string root = NewDevice();
                string app = OnDevice(root, PSIONLink.APPLICATION_PATH);
                // The application folder already holds an old executable, a stray file and a data
                // file, to check what an install replaces, drops and keeps.
                Directory.CreateDirectory(app);
                Directory.CreateDirectory(OnDevice(root, @"\Windows\Start Menu"));
                File.WriteAllText(Path.Combine(app, "MP-4000TesterApp.exe"), "old");
                File.WriteAllText(Path.Combine(app, "Old.dll"), "old");
                File.WriteAllText(Path.Combine(app, "settings.xml"), "kept");
                ShowHost();
                using (ModalWatcher boxes = new ModalWatcher())
                {
                    TestHelpers.Find<Button>(s_install, "btnInstall").PerformClick();

                    Assert.Equal("Information: Application installed", boxes.NextMessageBox());
                    Settle();
                }
                // The expected listing is exactly the manifest's names plus settings.xml. Old.dll
                // must therefore be gone unless the manifest names it, and the data file survives.
                Assert.Equal(files.Concat(new[] { "settings.xml" }).OrderBy(n => n), Directory.GetFiles(app).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal("new MP-4000TesterApp.exe", File.ReadAllText(Path.Combine(app, "MP-4000TesterApp.exe")));
                // A Windows CE shortcut: the target's length, '#', the quoted target.
                Assert.Equal("61#\"" + PSIONLink.APPLICATION_EXE + "\"", File.ReadAllText(OnDevice(root, @"\Windows\Start Menu\MP-4000 Tester.lnk")));
            });
        }

        /// <summary>
        /// The shipped manifest and a file for each name it lists.
        /// </summary>
        private static string[] FillInstallFolder(string folder)
        {
            Directory.CreateDirectory(folder);
            string manifest = Path.Combine(TestHelpers.RepositoryRoot, "013_MP4000TesterAppPC", "MP4000TesterSetup.manifest");
            File.Copy(manifest, Path.Combine(folder, "MP4000TesterSetup.manifest"), true);
            // Every file element's name attribute, at any depth, names one file the install
            // expects in the folder.
            string[] files = System.Xml.Linq.XDocument.Load(manifest).Descendants("file").Select(f => (string)f.Attribute("name")).ToArray();
            foreach (string name in files)
            {
                // The "new " prefix lets a test tell these files from the "old" ones already on
                // the device.
                File.WriteAllText(Path.Combine(folder, name), "new " + name);
            }
            return files;
        }

        [Fact]
        public void InstallFailsBeforeTouchingTheDeviceWhenAFileIsMissing()
        {
            UiThread.Run(() =>
            {
                string source = TestHelpers.NewTempFolder("install");
                FillInstallFolder(source);
                // One file that the manifest lists is removed, so the install must stop at its
                // check.
                File.Delete(Path.Combine(source, "Common.dll"));
                string root = NewDevice();
                Commands commands = new Commands();
                using (new ModalWatcher())
                {
                    commands.CopyApplication(source);
                    Settle();
                }
                // -1 marks a failed command, and the error message names the missing file.
                Assert.Equal(-1, commands.LastCommandResult);
                Assert.Contains("Common.dll is missing.", commands.LastCommandErrorMessage);
                // No \Program Files folder under the root shows that the check ran before anything
                // was written to the device.
                Assert.False(Directory.Exists(OnDevice(root, @"\Program Files")));
            });
        }

        [Fact]
        public void CommandsCopyReportsProgressAndResult()
        {
            UiThread.Run(() =>
            {
                NewDevice("a.txt", "b.txt");
                string pc = TestHelpers.NewTempFolder("pc");
                Commands commands = new Commands();
                HashSet<string> seen = new HashSet<string>();
                using (new ModalWatcher())
                {
                    commands.CopyTestFiles(pc);
                    // CopyTestFiles returns while the copy runs on, so this loop samples the
                    // shared progress until it ends. The set keeps each distinct percent and
                    // message pair once.
                    while (commands.CommandInProgress)
                    {
                        seen.Add(commands.ProgressPercent + " " + commands.ProgressMessage);
                        Thread.Sleep(1);
                    }
                    Settle();
                }
                // The final pair is 100 with the done message; 1 marks success, and both reports
                // reached the PC.
                Assert.Contains("100 Test Files copied.", seen);
                Assert.Equal(1, commands.LastCommandResult);
                Assert.Equal(2, Directory.GetFiles(pc).Length);

                using (new ModalWatcher())
                {
                    // The link moves to a root with no log folder; the same Commands object then
                    // reports -1 and the bare detail text.
                    NewDevice(null);
                    commands.CopyTestFiles(pc);
                    Settle();
                }
                Assert.Equal(-1, commands.LastCommandResult);
                Assert.Equal("Test Files folder NOT found.", commands.LastCommandErrorMessage);
            });
        }

        [Fact]
        public void CommandsTakeNoBlankPath()
        {
            Commands commands = new Commands();
            Assert.Throws<ArgumentNullException>(() => commands.CopyTestFiles("  "));
            Assert.Throws<ArgumentNullException>(() => commands.CopyTestFiles(null));
            Assert.Throws<ArgumentNullException>(() => commands.CopyApplication(""));
        }

        [Fact]
        public void IsConnectedFollowsTheDeviceFolder()
        {
            UiThread.Run(() =>
            {
                string root = NewDevice();
                Commands commands = new Commands();
                Assert.True(commands.IsConnected);

                // The connection follows the root folder itself: removing the folder drops it, and
                // making the folder again restores it. Both waits are needed because the change is
                // noticed some time later.
                Directory.Delete(root, true);
                TestHelpers.WaitUntil(() => !commands.IsConnected);

                Directory.CreateDirectory(root);
                TestHelpers.WaitUntil(() => commands.IsConnected);
            });
        }

        [Fact]
        public void CancelStopsAfterTheFileInHandAndASecondCommandIsRefused()
        {
            UiThread.Run(() =>
            {
                string root = NewDevice("a.txt", "b.txt", "c.txt");
                string pc = TestHelpers.NewTempFolder("pc");
                Commands commands = new Commands();
                Exception refused = null;
                // On the first "Copying Test File" message, while the first file is in hand, the
                // handler tries a second command and then cancels.
                EventHandler<ProgressEventArgs> onChanged = (s, e) =>
                {
                    if (e.Message.StartsWith("Copying Test File") && refused == null)
                    {
                        // Record.Exception keeps the refusal instead of throwing from inside the
                        // event.
                        refused = Record.Exception(() => commands.CopyTestFiles(pc));
                        commands.CancelCommand();
                    }
                };
                // ProgressManager is one shared instance, so the handler is removed in finally to
                // keep it from firing in later tests.
                ProgressManager.GetInstance().Changed += onChanged;
                try
                {
                    using (new ModalWatcher())
                    {
                        commands.CopyTestFiles(pc);
                        Settle();
                    }
                }
                finally
                {
                    ProgressManager.GetInstance().Changed -= onChanged;
                }
                // Three reports, cancelled during the first. The second command was refused with
                // InvalidOperationException, 0 marks a cancelled run, one file reached the PC and
                // two stay on the device.
                Assert.IsType<InvalidOperationException>(refused);
                Assert.Equal(0, commands.LastCommandResult);
                Assert.Single(Directory.GetFiles(pc));
                Assert.Equal(2, Directory.GetFiles(OnDevice(root, PSIONLink.TEST_FILES_PATH)).Length);
            });
        }
    }

    /// <summary>
    /// Progress flows from a ProgressReporter through the shared ProgressManager, whose Changed
    /// event the controls and these tests listen to.
    /// </summary>
    public class ProgressTests
    {
        [Fact]
        public void ReporterStepsAndMessagesReachTheProgressControls()
        {
            UiThread.Run(() =>
            {
                using (Form form = new Form())
                {
                    ProgressCtrl ctrl = new ProgressCtrl();
                    form.Controls.Add(ctrl);
                    form.Show();
                    // Subscribe attaches the control to the manager; Unsubscribe in finally
                    // detaches it so the disposed form gets no later events.
                    ctrl.Subscribe();
                    Label label = TestHelpers.Find<Label>(ctrl, "lblMessage");
                    ProgressBarCtrl bar = TestHelpers.Find<ProgressBarCtrl>(ctrl, "progressBar");
                    try
                    {
                        // Four steps, so each IncrementStep adds 25 percent. While the reporter
                        // lives the control is enabled; once the reporter is disposed, the control
                        // is disabled and its label cleared.
                        using (ProgressReporter reporter = new ProgressReporter(4))
                        {
                            Assert.True(ctrl.Enabled);
                            reporter.SetMessage("Reading");
                            reporter.IncrementStep();
                            Assert.Equal("Reading", label.Text);
                            Assert.Equal(25, bar.Percent);
                            // A fresh Commands reads the same 25, so the percent belongs to the
                            // shared progress rather than to one object.
                            Assert.Equal(25, new Commands().ProgressPercent);

                            // Painted again after the control has grown, the bar reaches its new
                            // right border.
                            bar.DrawToBitmap(new Bitmap(bar.Width, bar.Height), bar.ClientRectangle);
                            ctrl.Width += 100;
                            using (Bitmap shot = new Bitmap(bar.Width, bar.Height))
                            {
                                bar.DrawToBitmap(shot, bar.ClientRectangle);
                                Assert.Equal(SystemColors.ControlDarkDark.ToArgb(), shot.GetPixel(bar.Width - 1, bar.Height / 2).ToArgb());
                            }

                            reporter.IndicateProgress();
                            Assert.False(bar.PercentMode);
                        }
                        Assert.False(ctrl.Enabled);
                        Assert.Equal("", label.Text);
                    }
                    finally
                    {
                        ctrl.Unsubscribe();
                    }
                }
            });
        }

        [Fact]
        public void StepsBeyondTheCountAndPercentsOutOfRangeAreClipped()
        {
            List<int> percents = new List<int>();
            EventHandler<ProgressEventArgs> onChanged = (s, e) => percents.Add(e.Percent);
            ProgressManager.GetInstance().Changed += onChanged;
            try
            {
                using (ProgressReporter reporter = new ProgressReporter(3))
                {
                    // Three steps get four increments, followed by two out-of-range percents. 1/3
                    // gives 33 and 2/3 rounds to 67; the third and fourth steps and the 150 all
                    // land on 100, and -5 becomes 0. Only four values are recorded for the six
                    // calls.
                    for (int i = 0; i < 4; i++) reporter.IncrementStep();
                    reporter.SetPercent(150);
                    reporter.SetPercent(-5);
                }
            }
            finally
            {
                ProgressManager.GetInstance().Changed -= onChanged;
            }
            Assert.Equal(new[] { 33, 67, 100, 0 }, percents);
        }

        [Fact]
        public void TryMessagesNameTheTryOnlyWhenThereAreSeveral()
        {
            List<string> messages = new List<string>();
            EventHandler<ProgressEventArgs> onChanged = (s, e) => messages.Add(e.Message);
            ProgressManager.GetInstance().Changed += onChanged;
            try
            {
                using (ProgressReporter reporter = new ProgressReporter())
                {
                    // With 3 tries the message gets "Try 2/3: " in front; a single try (1/1)
                    // leaves it bare.
                    reporter.SetMessage(2, 3, "Reading");
                    reporter.SetMessage(1, 1, "Writing");
                }
            }
            finally
            {
                ProgressManager.GetInstance().Changed -= onChanged;
            }
            Assert.Equal(new[] { "Try 2/3: Reading", "Writing" }, messages);
        }
    }

    public class PrintEngineTests
    {
        /// <summary>
        /// Runs once before the class's first test and leaves any resolver set elsewhere in place.
        /// </summary>
        static PrintEngineTests()
        {
            // The host's part: PDFsharp finds no font by itself on Linux.
            if (GlobalFontSettings.FallbackFontResolver == null)
            {
                GlobalFontSettings.FallbackFontResolver = new FailsafeFontResolver();
            }
        }

        /// <summary>
        /// Prints the lines, answering the save dialog with a path, and returns the saved document.
        /// </summary>
        private static PdfDocument Print(int lineCount)
        {
            string path = Path.Combine(TestHelpers.NewTempFolder("pdf"), "report.pdf");
            List<string> lines = Enumerable.Range(1, lineCount).Select(i => "Line " + i).ToList();
            UiThread.Run(() =>
            {
                using (ModalWatcher dialogs = new ModalWatcher())
                {
                    // Called for each form the watcher sees; only the file dialog is answered, and
                    // other forms pass untouched.
                    dialogs.OnForm = dialog =>
                    {
                        if (dialog.GetType().FullName != "System.Windows.Forms.CommonDialog+DialogForm") return;
                        // The file-name box is found by the suggested name "report.pdf". Giving it
                        // the full path saves into the temp folder, and the accept button is then
                        // clicked.
                        dialog.Controls.OfType<ComboBox>().First(c => c.Text == "report.pdf").Text = path;
                        ((Button)dialog.AcceptButton).PerformClick();
                    };
                    try
                    {
                        new PrintEngine().GenerateReport(lines, "report.pdf");
                    }
                    catch (Win32Exception)
                    {
                        // Mono 6.8 cannot hand a document to its viewer (see README); the file is saved first.
                    }
                }
            });
            return PdfReader.Open(path, PdfDocumentOpenMode.Import);
        }

        [Fact]
        public void ReportIsSavedWhereTheDialogPointsOnA4()
        {
            PdfDocument document = Print(10);

            Assert.Equal(1, document.PageCount);
            // 595 by 842 points is A4, about 210 by 297 mm.
            Assert.Equal(595, (int)document.Pages[0].Width.Point);
            Assert.Equal(842, (int)document.Pages[0].Height.Point);
        }

        [Fact]
        public void ANewPageStartsAfter53Rows()
        {
            // 52 lines fit on one page; the 53rd starts a second page, and 60 lines still need
            // only two.
            Assert.Equal(1, Print(52).PageCount);
            Assert.Equal(2, Print(53).PageCount);
            Assert.Equal(2, Print(60).PageCount);
        }
    }
}
