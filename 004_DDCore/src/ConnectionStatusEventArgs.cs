using System;

namespace DDCore
{
    /// <summary>
    /// The arguments of a ConnectionStatusEvent , containing the current ConnectionStatus of the DDEngine and possible a message .
    /// </summary>
    public sealed class ConnectionStatusEventArgs : EventArgs
    {
        /// <summary >
        /// The ConnectionStatus .
        /// </ summary >
        private readonly ConnectionStatus m_status;

        /// <summary >
        /// The corresponding message .
        /// </ summary >
        private readonly string m_message;

        /// <summary >
        /// Internal constructor.
        /// </ summary >
        internal ConnectionStatusEventArgs(ConnectionStatus status ,
            string message)
        {
            // Both fields are readonly and set only here, so every handler receiving the same
            // instance sees the same status and message.
            m_status = status;
            // A null message is stored as empty text, so Message never returns null and handlers
            // can use it without a null check.
            m_message = (message == null) ? string.Empty : message;
        }

        /// <summary >
        /// Internal constructor , using standard message .
        /// </ summary >
        internal ConnectionStatusEventArgs(ConnectionStatus status)
            : this(status, string.Empty)
        {
        }

        /// <summary>
        /// The ConnectionStatus on given point of time .
        /// </ summary >
        public ConnectionStatus Status
        {
            get
            {
                return m_status;
            }
        }

        /// <summary>
        /// The message that corresponds to the ConnectionStatus .
        /// </ summary >
        public string Message
        {
            get
            {
                return m_message;
            }
        }
    }
}
