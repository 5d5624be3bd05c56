/*
 * Wraps a connection to a handheld device over the RAPI desktop library, keeping one shared
 * instance that tracks whether the device is reachable and runs one file command at a time.
 * Connection checks run on their own threads, started at construction and again when RAPI
 * disconnects or ActiveSync becomes active, and they raise IsConnectedChanged only when the state
 * flips. The public command methods pass an implementation method, a result event and its
 * arguments to ExecuteCommand, which claims the single command slot and hands them to ThreadHelper
 * on a new thread. ThreadHelper runs the method, turns any exception into a Failed result, raises
 * the event and records the outcome before freeing the slot. All shared flags are read and written
 * under a lock on the instance, except the cancel flag.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Xml;
using SELTEVIA.Util.Logging;
using JalsaVia.Util;
using OpenNETCF.Desktop.Communication;

namespace JalsaVia
{
    /// <summary>
    /// All events are raised on worker threads, not on the caller's thread, so UI subscribers must
    /// marshal back themselves.
    /// </summary>
    public class PSIONLink
    {
        #region Private Members

        /// <summary>
        /// Folder name looked for under DOC_ROOT_DIR while a connection check enumerates that
        /// folder.
        /// </summary>
        private const string TEST_FILES_DIR = @"Test Files";
        private const string DOC_ROOT_DIR = @"\My Documents\MP-4000 Tester";

        /// <summary>
        /// Device folder whose files CopyTestFilesImpl and DeleteTestFilesImpl enumerate and
        /// remove.
        /// </summary>
        public const string TEST_FILES_PATH = DOC_ROOT_DIR + @"\Test Log Files";

        public const string APPLICATION_PATH = @"\Program Files\Velledex\MP-4000 Tester";
        /// <summary>
        /// The shortcut target in CopyApplicationImpl spells this same path out as a literal, so
        /// the two must be changed together.
        /// </summary>
        public const string APPLICATION_EXE = APPLICATION_PATH + @"\MP-4000TesterApp.exe";

        private static PSIONLink m_instance;

        private readonly ILog m_log;
        private readonly RAPI m_rapi;
        /// <summary>
        /// Set while a connection check runs, so a second check started meanwhile returns at once
        /// instead of running alongside it.
        /// </summary>
        private bool m_testConnectedInProgress;
        private bool m_isConnected;
        /// <summary>
        /// Claimed by ExecuteCommand and cleared by ThreadHelper through ResetCommandInProgress
        /// once the result event has been raised.
        /// </summary>
        private bool m_commandInProgress;
        /// <summary>
        /// Written without the lock; the copy and delete loops read it after each file, and
        /// ThreadHelper clears it through ResetCancel at the start of every command.
        /// </summary>
        private bool m_cancel;

        /// <summary>
        /// Holds the outcome of the last finished command; ThreadHelper resets it to Unknown when a
        /// command starts.
        /// </summary>
        private CommandResults m_lastCommandResult = CommandResults.Unknown;
        private string m_lastCommandErrorMessage = String.Empty;

        #endregion

        #region Public Events

        public event EventHandler IsConnectedChanged;
        public event EventHandler<TestFilesEventArgs> CopyTestFilesResult;
        public event EventHandler<TestFilesEventArgs> DeleteTestFilesResult;
        public event EventHandler<CopyApplicationEventArgs> CopyApplicationResult;

        #endregion

        #region Public Properties

        /// <summary>
        /// Reflects the last finished connection check, not a live query, so it may lag a physical
        /// plug or unplug until the next check completes.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                lock (this)
                {
                    return m_isConnected;
                }
            }
        }

        public bool CommandInProgress
        {
            get
            {
                lock (this)
                {
                    return m_commandInProgress;
                }
            }
        }

        public CommandResults LastCommandResults
        {
            get
            {
                lock (this)
                {
                    return m_lastCommandResult;
                }
            }
        }

        public string LastCommandErrorMessage
        {
            get
            {
                lock (this)
                {
                    return m_lastCommandErrorMessage;
                }
            }
        }

        #endregion

        #region Public Constructor

        /// <summary>
        /// Private so that Instance is the only way to get an object. The constructor subscribes to
        /// the RAPI and ActiveSync events and then starts an asynchronous check, so IsConnected
        /// reads false until that first check reports otherwise.
        /// </summary>
        private PSIONLink()
        {
            m_log = LogManager.GetLogger(GetType());

            m_rapi = new RAPI();
            m_testConnectedInProgress = false;
            m_isConnected = false;
            m_cancel = false;

            m_rapi.RAPIConnected += m_rapi_RAPIConnected;
            m_rapi.RAPIDisconnected += m_rapi_RAPIDisconnected;
            m_rapi.ActiveSync.Active += ActiveSync_Active;
            m_rapi.ActiveSync.Inactive += ActiveSync_Inactive;
            m_rapi.ActiveSync.Listen += ActiveSync_Listen;
            m_rapi.ActiveSync.Terminated += ActiveSync_Terminated;
            m_rapi.ActiveSync.Disconnect += ActiveSync_Disconnect;
            m_rapi.ActiveSync.Error += ActiveSync_Error;

            TestConnected();
        }

        /// <summary>
        /// Locks on the type so two threads calling at once still build only one object.
        /// ThreadHelper also calls this to reach the object it works on.
        /// </summary>
        public static PSIONLink Instance()
        {
            lock (typeof(PSIONLink))
            {
                if (m_instance == null)
                {
                    m_instance = new PSIONLink();
                }
            }

            return m_instance;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns at once; the outcome arrives through CopyTestFilesResult. Throws
        /// InvalidOperationException on the calling thread if a command is already running or the
        /// device is not connected.
        /// </summary>
        public void CopyTestFiles(string destinationPath)
        {
            ExecuteCommand(new CommandImpl(CopyTestFilesImpl), CopyTestFilesResult, new TestFilesEventArgs(destinationPath));
        }

        public void DeleteTestFiles(string destinationPath)
        {
            ExecuteCommand(new CommandImpl(DeleteTestFilesImpl), DeleteTestFilesResult, new TestFilesEventArgs(destinationPath));
        }

        public void CopyApplication(string sourcePath)
        {
            ExecuteCommand(new CommandImpl(CopyApplicationImpl), CopyApplicationResult, new CopyApplicationEventArgs(sourcePath));
        }

        /// <summary>
        /// Only the test-file loops check this flag, after finishing the current file, so copying
        /// the application cannot be stopped midway. A request made before the worker thread starts
        /// is cleared by ResetCancel.
        /// </summary>
        public void CancelCommand()
        {
            m_cancel = true;
        }
        

        #endregion

        #region Private Methods

        /// <summary>
        /// Moves every file out of the device test folder: each is set to normal attributes, copied
        /// to the destination folder with overwrite allowed, then deleted from the device. For
        /// example, with three files and a cancel after the first, one file is moved, the other two
        /// stay on the device and Result is Cancelled.
        /// </summary>
        private void CopyTestFilesImpl(CommandEventArgs commandArgs)
        {
            TestFilesEventArgs eventArgs = commandArgs as TestFilesEventArgs;
            FileList files = null;

            m_log.Info(string.Format("Copying Test Files from PSION to {0}", eventArgs.DestinationPath));

            try
            {
                using (ProgressReporter progressReporter = new ProgressReporter())
                {
                    // A missing folder or a null listing is thrown as an exception, which
                    // ThreadHelper reports as Failed with that message.
                    if (m_rapi.DeviceFileExists(TEST_FILES_PATH))
                    {
                        files = m_rapi.EnumFiles(TEST_FILES_PATH + @"\*");
                        if (files != null)
                        {
                            eventArgs.FileCount = files.Count;
                            progressReporter.StepCount = files.Count;

                            foreach (FileInformation file in files)
                            {
                                progressReporter.SetMessage(string.Format("Copying Test File '{0}'...", file.FileName));

                                string sourceName = TEST_FILES_PATH + @"\" + file.FileName;
                                // Clearing attributes first lets the later delete succeed on files
                                // marked read-only.
                                m_rapi.SetDeviceFileAttributes(sourceName, RAPI.RAPIFileAttributes.Normal);
                                m_rapi.CopyFileFromDevice((eventArgs.DestinationPath + @"\" + file.FileName), sourceName, true);
                                // The device copy is removed only after the desktop copy returns,
                                // so a failed copy leaves the source in place.
                                m_rapi.DeleteDeviceFile(sourceName);

                                progressReporter.IncrementStep();

                                if (m_cancel)
                                {
                                    m_log.Info("Copy Test Files cancelled");
                                    eventArgs.Result = CommandResults.Cancelled;
                                    return;
                                }
                            }

                            progressReporter.SetFinalMessage("Test Files copied.");
                        }
                        else
                        {
                            throw new Exception("No Test Files found.");
                        }
                    }
                    else
                    {
                        throw new Exception("Test Files folder NOT found.");
                    }
                }

                // Reached only when the loop ends without a cancel; the cancel path returns
                // earlier with Result already set.
                eventArgs.Result = CommandResults.Success;
            }
            catch (Exception ex)
            {
                m_log.Error("Failed to copy Test Files", ex);
                // Rethrown so ThreadHelper records the failure; the log entry here keeps the
                // original stack.
                throw;
            }
        }

        /// <summary>
        /// Same walk as CopyTestFilesImpl but deletes each file without copying it. DestinationPath
        /// is only written to the log.
        /// </summary>
        private void DeleteTestFilesImpl(CommandEventArgs commandArgs)
        {
            TestFilesEventArgs eventArgs = commandArgs as TestFilesEventArgs;
            FileList files = null;

            m_log.Info(string.Format("Delete Test Files from PSION to {0}", eventArgs.DestinationPath));

            try
            {
                using (ProgressReporter progressReporter = new ProgressReporter())
                {
                    if (m_rapi.DeviceFileExists(TEST_FILES_PATH))
                    {
                        files = m_rapi.EnumFiles(TEST_FILES_PATH + @"\*");
                        if (files != null)
                        {
                            eventArgs.FileCount = files.Count;
                            progressReporter.StepCount = files.Count;

                            foreach (FileInformation file in files)
                            {
                                progressReporter.SetMessage(string.Format("Deleting Test File '{0}'...", file.FileName));

                                string sourceName = TEST_FILES_PATH + @"\" + file.FileName;
                                m_rapi.SetDeviceFileAttributes(sourceName, RAPI.RAPIFileAttributes.Normal);
                                m_rapi.DeleteDeviceFile(sourceName);

                                progressReporter.IncrementStep();

                                if (m_cancel)
                                {
                                    m_log.Info("Delete Test Files cancelled");
                                    eventArgs.Result = CommandResults.Cancelled;
                                    return;
                                }
                            }

                            progressReporter.SetFinalMessage("Test Files deleted.");
                        }
                        else
                        {
                            throw new Exception("No Test Files found.");
                        }
                    }
                    else
                    {
                        throw new Exception("Test Files folder NOT found.");
                    }
                }

                eventArgs.Result = CommandResults.Success;
            }
            catch (Exception ex)
            {
                m_log.Error("Failed to delete Test Files", ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the manifest in the source folder and returns one full path per file element,
        /// built from sourcePath and the element's name attribute. Every listed file must exist;
        /// the first missing one, or a missing manifest, throws with its path. An empty manifest
        /// yields an empty array.
        /// </summary>
        private string[] GetApplicationSourceFiles(string sourcePath)
        {
            string manifest = sourcePath + @"\MP4000TesterSetup.manifest";
            List<string> files = new List<string>();

            XmlDocument doc = new XmlDocument();

            if (System.IO.File.Exists(manifest))
            {
                doc.Load(manifest);

                XmlNodeList nodes = doc.GetElementsByTagName(@"file");

                for (int i = 0; i < nodes.Count; i++)
                {
                    string fileName = sourcePath + @"\" + nodes[i].Attributes["name"].Value;

                    if (System.IO.File.Exists(fileName))
                    {
                        files.Add(fileName);
                    }
                    else
                    {
                        throw new Exception(string.Format("The file {0} is missing.", fileName));
                    }
                }
            }
            else
            {
                throw new Exception(string.Format("The file {0} is missing.", manifest));
            }

            return files.ToArray();
        }

        /// <summary>
        /// Installs the application: it validates the desktop files, clears old executables and
        /// libraries or creates the device folder, copies the files, and replaces the Start Menu
        /// shortcut. Desktop files are checked before the device is touched, so a missing file
        /// fails without changing anything on the device.
        /// </summary>
        private void CopyApplicationImpl(CommandEventArgs commandArgs)
        {
            CopyApplicationEventArgs eventArgs = commandArgs as CopyApplicationEventArgs;

            m_log.Info(string.Format("Copy Application from {0} to PSION.", eventArgs.SourcePath));

            try
            {
                using (ProgressReporter progressReporter = new ProgressReporter())
                {
                    string[] files = GetApplicationSourceFiles(eventArgs.SourcePath);
                    progressReporter.SetMessage("Checking folders...");

                    if (m_rapi.DeviceFileExists(APPLICATION_PATH))
                    {
                        // The main executable is deleted on its own first because that delete
                        // fails while the application is running on the device; treating the
                        // failure as "still running" stops the install before any other file is
                        // removed.
                        if (m_rapi.DeviceFileExists(APPLICATION_EXE))
                        {
                            try
                            {
                                m_rapi.DeleteDeviceFile(APPLICATION_EXE);
                            }
                            catch (Exception ex)
                            {
                                m_log.Error("Failed to delete application exe", ex);
                                // This path sets an error message and returns before Result is set
                                // to Success, so ThreadHelper does not treat it as an exception.
                                eventArgs.ErrorMessage = "Please exit MP-4000 Tester Application before copying application.";
                                return;
                            }
                        }
                        else
                        {
                            m_log.Info(string.Format("{0} not found", APPLICATION_EXE));
                        }

                        progressReporter.SetMessage("Deleting existing application...");

                        FileList deviceFiles = m_rapi.EnumFiles(APPLICATION_PATH + @"\*");
                        if (deviceFiles != null)
                        {
                            foreach (FileInformation file in deviceFiles)
                            {
                                // The comparison is made on the lower-cased name, so ".EXE" and
                                // ".Dll" also match; other files such as settings survive a
                                // reinstall.
                                if (file.FileName.ToLower().EndsWith(".exe") || file.FileName.ToLower().EndsWith(".dll"))
                                {
                                    m_log.Debug(string.Format("Deleting file {0}", file.FileName));
                                    m_rapi.SetDeviceFileAttributes(APPLICATION_PATH + @"\" + file.FileName, RAPI.RAPIFileAttributes.Normal);
                                    m_rapi.DeleteDeviceFile(APPLICATION_PATH + @"\" + file.FileName);
                                }
                                else
                                {
                                    m_log.Debug(string.Format("Skipping deletion of file {0}", file.FileName));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Creates each level in turn, because the directory call is given one new
                        // folder at a time. For example, "\Program Files", then "\Program
                        // Files\Velledex", then the full path. The leading backslash gives an
                        // empty first part, which is skipped.
                        string[] devicePaths = APPLICATION_PATH.Split('\\');
                        string devicePath = string.Empty;
                        for (int i = 0; i < devicePaths.Length; i++)
                        {
                            if (devicePaths[i].Length > 0)
                            {
                                devicePath = devicePath + @"\" + devicePaths[i];

                                if (!m_rapi.DeviceFileExists(devicePath))
                                {
                                    m_rapi.CreateDeviceDirectory(devicePath);
                                    m_log.Info(string.Format("Device path {0} created", devicePath));
                                }
                            }
                        }
                    }

                    // The step count covers only the copy loop; the earlier cleanup steps report
                    // messages without advancing progress.
                    progressReporter.StepCount = files.Length;

                    foreach(string file in files)
                    {
                        System.IO.FileInfo fi = new System.IO.FileInfo(file);

                        progressReporter.SetMessage(string.Format("Copying {0}...", fi.Name));
                        m_log.Debug(string.Format("Copying file {0}", fi.Name));
                        // The device name keeps only the file name, so manifest entries in
                        // subfolders land flat in the application folder.
                        m_rapi.CopyFileToDevice(file, (APPLICATION_PATH + @"\" + fi.Name));

                        progressReporter.IncrementStep();
                    }

                    // Shortcuts in both the Programs folder and the Start Menu root are removed so
                    // only the new one remains; attributes are cleared first so read-only links
                    // can be deleted.
                    if (m_rapi.DeviceFileExists(@"\Windows\Start Menu\Programs\MP-4000 Tester.lnk"))
                    {
                        m_rapi.SetDeviceFileAttributes(@"\Windows\Start Menu\Programs\MP-4000 Tester.lnk", RAPI.RAPIFileAttributes.Normal);
                        m_rapi.DeleteDeviceFile(@"\Windows\Start Menu\Programs\MP-4000 Tester.lnk");
                    }

                    if (m_rapi.DeviceFileExists(@"\Windows\Start Menu\MP-4000 Tester.lnk"))
                    {
                        m_rapi.SetDeviceFileAttributes(@"\Windows\Start Menu\MP-4000 Tester.lnk", RAPI.RAPIFileAttributes.Normal);
                        m_rapi.DeleteDeviceFile(@"\Windows\Start Menu\MP-4000 Tester.lnk");
                    }

                    // The target is quoted because the path contains spaces.
                    m_rapi.CreateDeviceShortcut(@"\Windows\Start Menu\MP-4000 Tester.lnk", @"""\Program Files\Velledex\MP-4000 Tester\MP-4000TesterApp.exe""");

                    progressReporter.SetFinalMessage("Application copied.");
                }

                eventArgs.Result = CommandResults.Success;
            }
            catch (Exception ex)
            {
                m_log.Error("Failed to copy application.", ex);
                throw;
            }
        }

        /// <summary>
        /// Checks reachability: if a device is present it connects and lists the document root, and
        /// any exception leaves the state false. For example, present and listing succeeds gives
        /// true; absent gives false after a disconnect.
        /// </summary>
        private void TestConnectedImpl()
        {
            lock (this)
            {
                // The flag is tested and set inside one lock so only one check runs; a caller that
                // loses the race returns without updating IsConnected.
                if (m_testConnectedInProgress)
                {
                    m_log.Warning("TestConnected already in progress, aborting");
                    return;
                }

                m_testConnectedInProgress = true;
            }

            m_log.Info("Checking for PSION device");

            bool isConnected = false;

            try
            {
                bool foundFolder = false;
                if (m_rapi.DevicePresent)
                {
                    m_rapi.Connect();

                    FileList deviceFiles = m_rapi.EnumFiles(DOC_ROOT_DIR + @"\*");
                    if (deviceFiles != null)
                    {
                        foreach (FileInformation file in deviceFiles)
                        {
                            if (file.FileAttributes == (int)System.IO.FileAttributes.Directory && file.FileName == TEST_FILES_DIR)
                            {
                                foundFolder = true;
                            }

                            if (foundFolder)
                            {
                                break;
                            }
                        }
                    }

                    // Set whether or not the test folder was found; only a throw from Connect or
                    // EnumFiles keeps it false.
                    isConnected = true;
                }
                else
                {
                    m_rapi.Disconnect();
                }
            }
            catch (Exception ex)
            {
                m_log.Error("TestConnected failed", ex);
            }
            finally
            {
                lock (this)
                {
                    // Cleared in finally so a failed check does not block all later checks.
                    m_testConnectedInProgress = false;
                }
            }

            bool raiseEvents;

            lock (this)
            {
                // The state is compared and stored under the lock, but the event is raised after
                // leaving it so handlers can read IsConnected without blocking the check.
                raiseEvents = (isConnected != m_isConnected);
                m_isConnected = isConnected;
            }

            if (raiseEvents)
            {
                if (IsConnectedChanged != null)
                {
                    IsConnectedChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Runs each check on a new thread because the RAPI calls can block; callers, including the
        /// RAPI event handlers, return immediately.
        /// </summary>
        private void TestConnected()
        {
            new Thread(new ThreadStart(TestConnectedImpl)).Start();
        }

        /// <summary>
        /// Both preconditions are checked and the slot is claimed in one lock, so two quick calls
        /// cannot both start: the second throws InvalidOperationException. The event delegate is
        /// captured now, so subscribers added after this call are not notified.
        /// </summary>
        private void ExecuteCommand(Delegate method, Delegate eventHandler, CommandEventArgs eventArgs)
        {
            lock (this)
            {
                if (m_commandInProgress)
                {
                    m_log.Error("Cannot execute command while another command is in progress.");
                    throw new InvalidOperationException("Cannot execute command while another command is in progress.");
                }

                if (!m_isConnected)
                {
                    throw new InvalidOperationException("Not connected.");
                }

                m_commandInProgress = true;
            }

            ThreadHelper helper = new ThreadHelper(method, eventHandler, eventArgs);
            new Thread(new ThreadStart(helper.ThreadProc)).Start();
        }

        private void ResetCancel()
        {
            m_cancel = false;
        }

        /// <summary>
        /// Called by ThreadHelper before ResetCommandInProgress, so once CommandInProgress reads
        /// false, LastCommandResults and LastCommandErrorMessage already hold that command's
        /// outcome.
        /// </summary>
        internal void SetLastCommandResult(CommandResults result, string errorMessage)
        {
            lock (this)
            {
                m_lastCommandResult = result;
                m_lastCommandErrorMessage = errorMessage;
            }
        }

        internal void ResetCommandInProgress()
        {
            lock (this)
            {
                m_commandInProgress = false;
            }
        }

        #endregion

        #region Event Handlers
        
        private void m_rapi_RAPIConnected()
        {
            m_log.Debug("RAPI - CONNECTED");
        }

        /// <summary>
        /// A disconnect triggers a fresh check so IsConnected and IsConnectedChanged follow the
        /// device.
        /// </summary>
        private void m_rapi_RAPIDisconnected()
        {
            m_log.Debug("RAPI - DISCONNECTED");
            TestConnected();
        }

        private void ActiveSync_Error()
        {
            m_log.Debug("ActiveSync_Error");
        }

        private void ActiveSync_Disconnect()
        {
            m_log.Debug("ActiveSync_Disconnect");
        }

        private void ActiveSync_Terminated()
        {
            m_log.Debug("ActiveSync_Terminated");
        }

        private void ActiveSync_Listen()
        {
            m_log.Debug("ActiveSync_Listen");
        }

        /// <summary>
        /// Becoming active triggers a check; the other ActiveSync notifications only log.
        /// </summary>
        private void ActiveSync_Active()
        {
            m_log.Debug("ActiveSync_Active");
            TestConnected();
        }

        private void ActiveSync_Inactive()
        {
            m_log.Debug("ActiveSync_Inactive");
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Signature every command implementation must match, since ThreadHelper passes the
        /// arguments as a one-element array.
        /// </summary>
        private delegate void CommandImpl(CommandEventArgs args);

        /// <summary>
        /// Carries a command's method, result event and arguments to a worker thread and runs them
        /// there in a fixed order.
        /// </summary>
        private class ThreadHelper
        {
            private Delegate m_method;
            private Delegate m_eventHandler;
            private CommandEventArgs m_eventArgs;
            private readonly ILog m_log;

            public ThreadHelper(Delegate method, Delegate eventHandler, CommandEventArgs eventArgs)
            {
                m_log = LogManager.GetLogger(GetType());
                m_method = method;
                m_eventHandler = eventHandler;
                m_eventArgs = eventArgs;
            }

            /// <summary>
            /// Resets the result and cancel flag, runs the method, raises the event, records the
            /// outcome and frees the slot, in that order. Each step happens even if the method or a
            /// handler throws, so the slot is always released.
            /// </summary>
            public void ThreadProc()
            {
                PSIONLink psionLink = PSIONLink.Instance();
                psionLink.SetLastCommandResult(CommandResults.Unknown, String.Empty);
                psionLink.ResetCancel();

                try
                {
                    // The method is called on the shared instance through reflection, so any
                    // exception it throws arrives wrapped in TargetInvocationException.
                    m_method.Method.Invoke(psionLink, new object[] { m_eventArgs });
                }
                catch (Exception ex)
                {
                    m_log.Error(string.Format("Method {0} threw an exception.", m_method.Method.Name), ex);
                    m_eventArgs.Result = CommandResults.Failed;

                    // The inner exception carries the message the command threw, such as "Test
                    // Files folder NOT found."; the outer message is used only when nothing is
                    // wrapped.
                    if (ex.InnerException != null)
                    {
                        m_eventArgs.ErrorMessage = ex.InnerException.Message;
                    }
                    else
                    {
                        m_eventArgs.ErrorMessage = ex.Message;
                    }
                }

                try
                {
                    if (m_eventHandler != null)
                    {
                        // The delegate is invoked through reflection because its type is held only
                        // as Delegate; a null value means nobody subscribed.
                        m_eventHandler.GetType().GetMethod("Invoke").Invoke(m_eventHandler, new object[] { psionLink, m_eventArgs });
                    }
                }
                catch (Exception ex)
                {
                    // Handler exceptions are logged and swallowed so the result is still recorded
                    // and the slot freed.
                    m_log.Fatal(string.Format("Failed to invoke event handler {0}", m_eventHandler.Method.Name), ex);
                }

                psionLink.SetLastCommandResult(m_eventArgs.Result, m_eventArgs.ErrorMessage);
                psionLink.ResetCommandInProgress();
            }
        }

        #endregion
    }
}
