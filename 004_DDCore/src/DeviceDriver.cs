/*
 * Runs one device's connection and requests on a background thread of its own. Start gives that
 * thread a new request queue. The thread opens the channel, calls Initialize and Connect, and
 * reports the outcome through ConnectionStatusChanged. If connected, it runs the queued requests
 * in order, calling Request and then each request's completed handler. AddRequest feeds the queue
 * from any thread, while Stop takes the thread and queue away under the lock, terminates the
 * queue, calls CleanUp, waits for the thread, closes the channel and reports Disconnected.
 */
using System;
using System.Threading;
using CommCore;
using Interfaces;
using JalsaVia.Util;
using SELTEVIA.Util.Collections;
using SELTEVIA.Util.Logging;

namespace DDCore
{
    /// <summary>
    /// Base of a device driver. Start opens the channel and connects on the driver's own thread,
    /// then runs the queued requests there one at a time, raising each request's completed handler
    /// from that thread; Stop ends the thread, cleans up, closes the channel and reports the
    /// disconnect.
    /// </summary>
    public abstract class DeviceDriver
    {
        private readonly ILog m_log;
        private readonly object m_syncObject = new object();
        private CommChannel m_channel;
        private Thread m_thread;
        private TimeoutQueue<QueuedRequest> m_requests;

        public event EventHandler<ConnectionStatusEventArgs> ConnectionStatusChanged;

        protected DeviceDriver()
        {
            m_log = LogManager.GetLogger(GetType());
        }

        public abstract bool IsGensetController { get; }

        protected CommChannel Channel
        {
            get { return m_channel; }
        }

        /// <summary>
        /// Sets up the protocol on the opened Channel.
        /// </summary>
        protected abstract bool Initialize();

        protected abstract void Connect(ProgressReporter pr, ref ConnectionStatus status, ref string message);

        /// <summary>
        /// Carries out one request added with AddRequest, setting args.Result.
        /// </summary>
        protected abstract void Request(object request, DeviceEventArgs args);

        protected abstract void CleanUp();

        /// <returns>false when the driver is started already.</returns>
        public bool Start(CommChannel channel)
        {
            lock (m_syncObject)
            {
                // m_thread stays set after a failed connection too, so a driver whose thread has
                // already ended still refuses Start until Stop has run.
                if (m_thread != null)
                {
                    m_log.LocWarning("Start", "Driver already started on " + m_channel.Name);
                    return false;
                }

                m_channel = channel;
                m_requests = new TimeoutQueue<QueuedRequest>();
                m_thread = new Thread(Run);
                m_thread.IsBackground = true;
                m_thread.Name = GetType().Name;
                // The queue is passed to the thread as its argument, so Run keeps using this queue
                // after Stop has cleared the field.
                m_thread.Start(m_requests);
            }
            return true;
        }

        public void Stop()
        {
            Thread thread;
            TimeoutQueue<QueuedRequest> requests;
            lock (m_syncObject)
            {
                thread = m_thread;
                requests = m_requests;
                // Clearing both fields inside the lock makes a second Stop return at once and
                // makes AddRequest refuse new requests.
                m_thread = null;
                m_requests = null;
            }
            if (thread == null)
            {
                return;
            }

            requests.ClearAndTerminate();
            // Cleaning up first ends a request that still waits for the device.
            CleanUp();
            thread.Join();
            // Closing only after Join keeps the channel open for as long as the thread may still
            // be running a request.
            m_channel.Close();
            // This is raised on Stop's caller thread, unlike the connect outcome, which Run raises
            // on the driver thread.
            OnConnectionStatusChanged(ConnectionStatus.Disconnected, String.Empty);
        }

        /// <summary>
        /// Queues a request for the driver's thread; the handler is raised with args when it is done.
        /// </summary>
        /// <returns>false when the driver is not started.</returns>
        protected bool AddRequest<TArgs>(object request, EventHandler<TArgs> completedHandler, TArgs args) where TArgs : DeviceEventArgs
        {
            TimeoutQueue<QueuedRequest> requests;
            lock (m_syncObject)
            {
                requests = m_requests;
            }
            if (requests == null)
            {
                m_log.LocWarning("AddRequest", "Driver not started, request " + request + " dropped");
                return false;
            }

            // The closure keeps args typed as TArgs, so the handler gets its own args type while
            // the queue holds only the DeviceEventArgs base. A null handler is skipped.
            requests.Enqueue(new QueuedRequest(request, args, () =>
            {
                if (completedHandler != null)
                {
                    completedHandler(this, args);
                }
            }));
            return true;
        }

        private void Run(object state)
        {
            TimeoutQueue<QueuedRequest> requests = (TimeoutQueue<QueuedRequest>)state;
            // The status starts as ConnectionFailed, so a failing Open or Initialize, which only
            // sets message, ends the thread after the report. Only Connect can set a connected
            // status.
            ConnectionStatus status = ConnectionStatus.ConnectionFailed;
            string message = String.Empty;

            try
            {
                if (!m_channel.Open())
                {
                    message = "Failed to open " + m_channel.Name;
                }
                else if (!Initialize())
                {
                    message = "Failed to initialize the driver on " + m_channel.Name;
                }
                else
                {
                    using (ProgressReporter pr = new ProgressReporter("Connect"))
                    {
                        Connect(pr, ref status, ref message);
                    }
                }
            }
            catch (Exception ex)
            {
                m_log.LocError("Run", "Failed to connect on " + m_channel.Name, ex);
                status = ConnectionStatus.ConnectionFailed;
                message = ex.Message;
            }

            OnConnectionStatusChanged(status, message);
            // Any other status, for example DeviceConnectedDateTimeOOR, goes on to serve requests.
            if (status == ConnectionStatus.ConnectionFailed)
            {
                return;
            }

            // Dequeue gives null once Stop has terminated the queue.
            for (QueuedRequest request = requests.Dequeue(Timeout.Infinite); request != null; request = requests.Dequeue(Timeout.Infinite))
            {
                try
                {
                    Request(request.Request, request.Args);
                }
                catch (Exception ex)
                {
                    m_log.LocError("Run", "Request " + request.Request + " failed", ex);
                    // A throwing Request still completes: its args report Failed and the completed
                    // handler below is raised.
                    request.Args.Result = DeviceResult.Failed;
                }

                try
                {
                    request.RaiseCompleted();
                }
                catch (Exception ex)
                {
                    // A failing handler is only logged, so one bad handler does not end the loop
                    // for later requests.
                    m_log.LocError("Run", "Completed handler of request " + request.Request + " failed", ex);
                }
            }
        }

        private void OnConnectionStatusChanged(ConnectionStatus status, string message)
        {
            // Copying the handler to a local first means that if it is removed on another thread
            // between the check and the call, no null is invoked.
            EventHandler<ConnectionStatusEventArgs> handler = ConnectionStatusChanged;
            if (handler != null)
            {
                handler(this, new ConnectionStatusEventArgs(status, message));
            }
        }

        /// <summary>
        /// One queued entry: the request object for Request, its args, and the closure that raises
        /// its typed completed handler.
        /// </summary>
        private sealed class QueuedRequest
        {
            public readonly object Request;
            public readonly DeviceEventArgs Args;
            public readonly Action RaiseCompleted;

            public QueuedRequest(object request, DeviceEventArgs args, Action raiseCompleted)
            {
                Request = request;
                Args = args;
                RaiseCompleted = raiseCompleted;
            }
        }
    }
}
