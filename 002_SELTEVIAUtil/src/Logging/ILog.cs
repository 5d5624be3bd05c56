using System.Linq;


namespace SELTEVIA.Util.Logging
{
    /// <summary>
    /// Abstract log interface that handles debug, information, warning, error and
    /// exception logging.
    /// </summary>
    public interface ILog
    {

        string Name { get; }

        void Debug(string message);
        /// <summary>
        /// Each level has four forms: plain, with details, and located versions of both. A new
        /// level would need all four members here.
        /// </summary>
        void Debug(string message, object details);
        
        void Info(string message);
        void Info(string message, object details);
        
        void Warning(string message);
        void Warning(string message, object details);
        
        void Error(string message);
        void Error(string message, object details);
        
        /// <summary>
        /// A fatal log message indicate the imminent termination of a
        /// program.
        /// </summary>
        void Fatal(string message);
        
        /// <summary>
        /// A fatal log message indicates the imminent termination of a
        /// program.
        /// </summary>
        void Fatal(string message, object details);

        /* Localized versions of the logging functions that allow the
         * user to provide an extra parameters that specify the exact
         * module that the logging statement is coming from. 
         */

        void LocDebug(string location, string message);
        /// <summary>
        /// Location and message are both strings, and location comes first, so swapped arguments
        /// still compile.
        /// </summary>
        void LocDebug(string location, string message, object details);
        void LocInfo(string location, string message);
        void LocInfo(string location, string message, object details);
        void LocWarning(string location, string message);
        void LocWarning(string location, string message, object details);
        void LocError(string location, string message);
        void LocError(string location, string message, object details);
        void LocFatal(string location, string message);
        void LocFatal(string location, string message, object details);
    }

    /// <summary>
    /// Values rise with severity, from Debug at 0 to Fatal at 4, so a level can be compared
    /// numerically against a threshold. Inserting or renumbering a member changes the result of
    /// such comparisons.
    /// </summary>
    public enum LogLevels
    {
        Debug = 0, 
        Info = 1, 
        Warning = 2, 
        Error = 3, 
        Fatal = 4
    }
}
