/*
 * Carries a driver connection status and a message to ConnectResult handlers, with one flag per
 * connected status so that handlers need not compare the enum themselves.
 */
using System;

namespace Common
{
    public class DeviceDriverModuleEventArgs : EventArgs
    {
        private readonly DDCore.ConnectionStatus m_connectionStatus;
        private readonly string m_message;

        public DeviceDriverModuleEventArgs(DDCore.ConnectionStatus connectionStatus)
        {
            m_connectionStatus = connectionStatus;
            m_message = String.Empty;
        }

        /// <summary>
        /// A null message is stored as an empty string, so ErrorMessage never returns null and
        /// HasErrorMessage can read its Length without a null check.
        /// </summary>
        public DeviceDriverModuleEventArgs(DDCore.ConnectionStatus connectionStatus, string message)
        {
            m_connectionStatus = connectionStatus;
            if (message != null)
            {
                m_message = message;
            }
            else
            {
                m_message = String.Empty;
            }
        }

        public DDCore.ConnectionStatus ConnectionStatus
        {
            get { return m_connectionStatus; }
        }

        public bool IsDeviceConnected
        {
            // Each of these flags matches exactly one status value, so at most one of them is true
            // for a given instance.
            get { return m_connectionStatus == DDCore.ConnectionStatus.DeviceConnected; }
        }

        public bool IsDeviceConnectedDateTimeOOR
        {
            get { return m_connectionStatus == DDCore.ConnectionStatus.DeviceConnectedDateTimeOOR; }
        }

        public bool IsDeviceConnectedDateTimeInvalid
        {
            get { return m_connectionStatus == DDCore.ConnectionStatus.DeviceConnectedDateTimeInvalid; }
        }

        public bool IsDeviceConnectedInFlashLoadMode
        {
            get { return m_connectionStatus == DDCore.ConnectionStatus.DeviceConnectedInFlashLoadMode; }
        }

        public bool HasErrorMessage
        {
            // True only for a non-empty message; the one-argument constructor always leaves this
            // false.
            get { return m_message.Length > 0; }
        }

        public string ErrorMessage
        {
            get { return m_message; }
        }
    }
}
