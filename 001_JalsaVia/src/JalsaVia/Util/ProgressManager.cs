using System;
using SELTEVIA.Util.Logging;

namespace JalsaVia.Util
{
    // Event sent from a ProgressReporter.
    public class ProgressEventArgs : EventArgs
    {
        #region Construction

        // Constructor, internal accessible only
        internal ProgressEventArgs(ProgressReporter progressReporter)
        {
            // Copies the reporter's values when created, so handlers get a snapshot that later
            // reporter changes do not alter.
            m_title = progressReporter.Title;
            m_message = progressReporter.Message;
            m_percentMode = progressReporter.PercentMode;
            m_percent = progressReporter.Percent;
        }

        #endregion


        #region Properties

        // Property
        public string Title
        { get { return m_title; } }

        // Property
        public string Message
        { get { return m_message; } }

        // Property
        public bool PercentMode
        { get { return m_percentMode; } }

        // Property
        public int Percent
        { get { return m_percent; } }

        #endregion


        #region Fields

        // Fields
        private readonly string m_title;
        private readonly string m_message;
        private readonly bool m_percentMode;
        private readonly int m_percent;

        #endregion
    }


    // Singelton manager, holds the current progress status,
    // and for subscribing changes
    public sealed class ProgressManager
    {
        #region Construction

        // Private constructor
        private ProgressManager()
        {
            // One shared status for the whole process. Updates happen under the instance lock, and
            // events are raised after the lock is released, so handlers run without holding it.
            m_log = LogManager.GetLogger(GetType());

            m_active = false;
            m_percent = 0;
            m_message = string.Empty;

        }

        #endregion


        #region Methods

        ////// Returns the singelton instance
        public static ProgressManager GetInstance()
        {
            //// Protect against multi-thread access.
            lock (typeof(ProgressManager))
            {
                ////// No instance created yet?
                if (m_instance == null)
                {
                    ////// Create singelton instance.
                    m_instance = new ProgressManager();
                }
            }
            // The instance is never reset, so reading it after the lock always gives the one
            // created inside it.
            return m_instance;
        }


        // Tells if there is an active yet going on progress
        internal bool ProgressActive
        {
            // Each property takes the lock on its own, so values read through separate properties
            // may come from different updates. GetStatus reads all three under one lock.
            get
            {
                bool active;

                // Protect against multi-thread access.
                lock (this)
                {
                    // Get value
                    active = m_active;
                }
                return active;
            }
        }


        // Gets the current progress percent
        internal int ProgressPercent
        {
            get
            {
                int percent;

                // Protect against multi-thread access.
                lock (this)
                {
                    // Get value
                    percent = m_percent;
                }
                return percent;
            }
        }


        // Gets the current progress message
        internal string ProgressMessage
        {
            get
            {
                string message;

                // Protect against multi-thread access.
                lock (this)
                {
                    // Get value
                    message = m_message;
                }
                return message;
            }
        }


        // Called from a progress reporter, when being created
        internal void RaiseCreatedEvent(ProgressReporter progressReporter)
        {
            // Handler exceptions, and a null reporter, are caught here and logged as fatal. They
            // never reach the reporter.
            try
            {
                // Protect against multi-thread access.
                lock (this)
                {
                    // Progess becomes active
                    m_active = true;

                    // Get the progress parameters
                    if (progressReporter.PercentMode)
                    {
                        m_percent = progressReporter.Percent;
                    }
                    else
                    {
                        // In indicate mode there is no real percent, so the shared value starts
                        // from 0.
                        m_percent = 0;
                    }
                    m_message = progressReporter.Message;
                }

                // Any subscribes to the Created event?
                if (Created != null)
                {
                    // Raise the Created event
                    Created(this, new ProgressEventArgs(progressReporter));
                }
            }
            catch (Exception e)
            {
                ////// Something must be wrong in the system (that is
                ////// not related to the actual command), call for help!
                m_log.Fatal("Failed to raise the Created event", e);
            }
        }


        // Called from a progress reporter, when being changed
        internal void RaiseChangedEvent(ProgressReporter progressReporter)
        {
            try
            {
                // Protect against multi-thread access.
                lock (this)
                {
                    ////// Get the progress parameters
                    if (progressReporter.PercentMode)
                    {
                        m_percent = progressReporter.Percent;
                    }
                    else
                    {
                        // Indicate mode turns the percent into a counter that cycles 0..99, so it
                        // changes on every call and never reaches 100. For example, 99 becomes 0.
                        m_percent = (m_percent + 1) % 100;
                    }
                    m_message = progressReporter.Message;
                }

                // Any subscribes to the Changed event?
                if (Changed != null)
                {
                    ////// Raise the Changed event
                    Changed(this, new ProgressEventArgs(progressReporter));
                }
            }
            catch (Exception e)
            {
                // Something must be wrong in the system (that is
                // not related to the actual command), call for help!
                m_log.Fatal("Failed to raise the Changed event", e);
            }
        }


        // Called from a progress reporter, when being disposed
        internal void RaiseDisposedEvent(ProgressReporter progressReporter)
        {
            // There is one shared status, so disposing any reporter marks progress inactive and
            // clears the percent and message.
            try
            {
                // Protect against multi-thread access.
                lock (this)
                {
                    // Progess becomes inactive
                    m_active = false;
                    m_percent = 0;
                    m_message = string.Empty;
                }

                // Any subscribes to the Disposed event?
                if (Disposed != null)
                {
                    // Raise the Disposed event
                    Disposed(this, new ProgressEventArgs(progressReporter));
                }
            }
            catch (Exception e)
            {
                ////// Something must be wrong in the system (that is
                ////// not related to the actual command), call for help!
                m_log.Fatal("Failed to raise the Disposed event", e);
            }
        }


        // Returns the current progress status
        internal void GetStatus(out bool active,
                                out int percent,
                                out string message)
        {
            // Protect against multi-thread access.
            lock (this)
            {
                // Return the current progress status
                active = m_active;
                percent = m_percent;
                message = m_message;
            }
        }

        #endregion


        #region Events

        // Created event
        public event EventHandler<ProgressEventArgs> Created;


        // Changed event
        public event EventHandler<ProgressEventArgs> Changed;


        // Disposed event
        public event EventHandler<ProgressEventArgs> Disposed;


        #endregion


        #region Fields

        // Singelton instance.
        private static ProgressManager m_instance;

        // Fields
        private readonly ILog m_log;
        private bool m_active;
        private int m_percent;
        private string m_message;

        #endregion
    }


    // Progress reporter
    // ?NOTE
    // Not thread-safe due to the instance is intended
    // for use from the GUI main thread only!
    // ?NOTE
    public sealed class ProgressReporter : IDisposable
    {
        #region Construction

        // Constructor
        public ProgressReporter(string title)
        {
            // Meant for one thread only. Creating a reporter raises Created at once, and Dispose
            // clears the shared status, so a using block ties the status to the work. A null title
            // becomes empty.
            m_progressManager = ProgressManager.GetInstance();

            if (title != null)
            {
                m_title = title;
            }
            else
            {
                m_title = string.Empty;
            }
            m_message = string.Empty;
            m_percentMode = true;
            m_percent = (float)0.0;

            // Raised last, because the manager and the event args read the fields set above from
            // this instance.
            m_progressManager.RaiseCreatedEvent(this);
        }

      

        // Empty constructor
        public ProgressReporter()
            : this(string.Empty)
        {
        }


        // Constructor with number of steps
        public ProgressReporter(int stepCount)
            : this(string.Empty)
        {
            // The count is set after Created has been raised. Resetting to 0% raises Changed only
            // if the percent was not already 0.
            StepCount = stepCount;
        }


        // Constructor with title and number of steps
        public ProgressReporter(string title, int stepCount)
            : this(title)
        {
            StepCount = stepCount;
        }

        #endregion


        #region Properties

        // Properties

        internal string Title
        { get { return m_title; } }

        internal string Message
        { get { return m_message; } }

        /// <summary>
        /// Convert.ToInt32 rounds halves to even: 66.67 gives 67, 12.5 gives 12, 13.5 gives 14.
        /// </summary>
        internal int Percent
        { get { return Convert.ToInt32(m_percent); } }

        #endregion


        #region IDisposable_Members

        // Disposes this instance
        public void Dispose()
        {
            // Inform the progress manager
            m_progressManager.RaiseDisposedEvent(this);
        }

        #endregion


        #region Progress_Percent_Methods

        // Property
        public bool PercentMode
        {
            get
            {
                return m_percentMode;
            }
        }

        // Property, setting it restarts the step counter
        public int StepCount
        {
            get
            {
                return m_stepCount;
            }
            set
            {
                // The counter restarts here, while the Step setter only stores the value and
                // leaves the percent unchanged until the next IncrementStep.
                m_step = 0;
                m_stepCount = value;
                SetPercent(0, true);
            }
        }


        // Property
        public int Step
        {

            get
            {
                return m_step;
            }
            set
            {
                m_step = value;
            }
        }


        // Indicates progress without specifying percent
        public void IndicateProgress()
        {
            // The percent stays untouched. The manager advances its own counter on each call
            // instead.
            m_percentMode = false;

            // Inform the progress manager
            RaiseChangedEvent();
        }


        // Sets progress percent from step counter
        public void IncrementStep()
        {
            m_percentMode = true;

            // One more step forward
            m_step++;

            // Steps specified?
            if (m_stepCount != 0)
            {
                // A count of 0 gives no percent updates. Steps past the count are ignored, so the
                // percent stays at 100. With 3 steps the reported values are 33, 67 and 100.
                if (m_step <= m_stepCount)
                {
                    SetPercent(Convert.ToSingle(m_step) / Convert.ToSingle(m_stepCount) * 100F, true);
                }
            }
        }

        // Sets progress described in percent
        public void SetPercent(float percent, bool reportChanged)
        {
            m_percentMode = true;

            // When reportChanged is false, the new value is stored without a changed event.
            float clippedPercent;
            // Clip the input percent to a meaningful range
            if (percent < 0)
            {
                clippedPercent = 0;
            }
            else if (percent > 100)
            {
                clippedPercent = 100;
            }
            else
            {
                clippedPercent = percent;
            }

            // Value changed?
            if (m_percent != clippedPercent)
            {
                // Set new clipped value
                m_percent = clippedPercent;

                ////// Send changed event?
                if (reportChanged)
                {
                    // Inform the progress manager
                    RaiseChangedEvent();
                }
            }
        }

        public void SetPercent(float percent)
        {
            SetPercent(percent,true);
        }

        #endregion


        #region Progress_Message_Methods

        // Sets message describing the progress
        public void SetMessage(string message, bool reportChanged)
        {
            if(message != null)
            {
                m_message = message;
            }
            else
            {
                m_message = string.Empty;
            }

            // Send changed event?
            if (reportChanged)
            {
                ////// Inform the progress manager
                RaiseChangedEvent();
            }
        }
        public void SetMessage(string message)
        {
            SetMessage(message,true);
        }

        // Sets message describing the progress with try count
        public void SetMessage(int tryNo, int tryCount, string message, bool reportChanged)
        {
            ////// More than one try?
            if (tryCount > 1)
            {
                // Use a message with try prefix
                m_message = "Try "+ tryNo + "/"+ tryCount+ ": " + message;
            }
            else
            {
                // Use a pure message
                m_message = message;
            }

            // Send changed event?
            if (reportChanged)
            {
                ////// Inform the progress manager
                RaiseChangedEvent();
            }
        }

        /// <summary>
        /// With tryCount &gt; 1 the text becomes, for example, "Try 2/3: Reading". Otherwise the
        /// message is used as it is.
        /// </summary>
        public void SetMessage(int tryNo, int tryCount, string message)
        {
            SetMessage(tryNo, tryCount, message, true);
        }

        // Sets final message
        public void SetFinalMessage(string message)
        {
            // Set message
            m_message = message;

            // Set full percent
            m_percentMode = true;
            m_percent = (float)100.0;

            // Inform the progress manager
            RaiseChangedEvent();

            // Wait a little to let the progress window to update
            System.Threading.Thread.Sleep(100);
        }

        #endregion


        #region Methods

        // Raises the Changed event indirectly
        private void RaiseChangedEvent()
        {
            m_progressManager.RaiseChangedEvent(this);
        }

        #endregion


        #region Fields

        // Refeference to the singelton progress manager
        private readonly ProgressManager m_progressManager;

        // Title
        private readonly string m_title;

        // Progress message
        private string m_message;

        // Percent or Indicate mode
        private bool m_percentMode;

        // Progress percent
        private float m_percent;

        // Step and count
        private int m_step;
        private int m_stepCount;

        #endregion
    }
}
