/*
 * Wraps a link object and a progress tracker behind a COM-creatable class. The constructor fetches
 * a logger and obtains both collaborators from static accessors, and the status, progress and
 * cancel members pass straight through to them. The copy methods trim and check their path
 * argument, then hand it to the link and return nothing. The outcome is read afterwards from
 * LastCommandResult and LastCommandErrorMessage, which report the link's stored state.
 */
#region

using System;
using System.Runtime.InteropServices;
using SELTEVIA.Util.Logging;
using JalsaVia.Util;

#endregion

#pragma warning disable 1591

namespace JalsaVia
{
    /// <summary>
    /// Defines the methods called asyncronously from the application that are used to transfer test files between a PC and the tester
    /// </summary>
    [ComVisible(true)]
    [Guid("39355F88-D5E4-4297-9860-2B1D7807DAB0")]
    [ProgId("LogManIIIf.Commands.1")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Commands : ICommands
    {
        private readonly ILog m_log;
        private readonly ProgressManager m_progressManager;
        private readonly PSIONLink m_link;

        /// <summary>
        /// Initializes a new instance of the <see cref="Commands"/> class.
        /// </summary>
        public Commands()
        {
            m_log = LogManager.GetLogger(GetType());
            m_progressManager = ProgressManager.GetInstance();
            m_link = PSIONLink.Instance();

            m_log.Info("Commands object constructed");
        }

        public string TestFilesPath { get { return "\\My Documents\\MP-4000 Tester\\Test Log Files"; } }

        public string ApplicationPath { get { return "\\Program Files\\Velledex\\MP-4000 Tester"; } }

        public bool IsConnected { get { return m_link.IsConnected; } }

        public bool CommandInProgress { get { return m_link.CommandInProgress; } }

        public int ProgressPercent { get { return m_progressManager.ProgressPercent; } }

        public string ProgressMessage { get { return m_progressManager.ProgressMessage; } }

        /// <summary>
        /// Converts the link's result enum to an integer: Success gives 1, Cancelled 0, Failed -1
        /// and any other value -2, so a cancelled copy reads 0.
        /// </summary>
        public int LastCommandResult
        {
            get
            {
                switch (m_link.LastCommandResults)
                {
                    case CommandResults.Success:
                        return 1;
                    case CommandResults.Cancelled:
                        return 0;
                    case CommandResults.Failed:
                        return -1;
                    default:
                        return -2;
                }
            }
        }

        public String LastCommandErrorMessage { get { return m_link.LastCommandErrorMessage; } }

        public void CancelCommand()
        {
            m_link.CancelCommand();
        }

        public void CopyTestFiles(string destinationPath)
        {
            // Trimming before the emptiness check means a whitespace-only path such as "  " is
            // rejected like null or empty, and all three raise ArgumentNullException.
            if (destinationPath != null) destinationPath = destinationPath.Trim();

            if (String.IsNullOrEmpty(destinationPath))
            {
                throw new ArgumentNullException("destinationPath", "A destination path must be specified.");
            }

            // The link receives the trimmed path, not the caller's original string.
            m_link.CopyTestFiles(destinationPath);
        }

        public void CopyApplication(string sourcePath)
        {
            // Applies the same trimming and rejection rule as CopyTestFiles, this time to the
            // source path.
            if (sourcePath != null) sourcePath = sourcePath.Trim();

            if (String.IsNullOrEmpty(sourcePath))
            {
                throw new ArgumentNullException("sourcePath", "A source path must be specified.");
            }

            m_link.CopyApplication(sourcePath);
        }

    }
}
