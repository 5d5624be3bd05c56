using System;
using System.Threading;
using CommCore;

namespace CPComm
{
    /// <summary>
    /// Commands of one controller functionality on a CP2P link. A message's payload is the
    /// functionality type, the command, then the command's data.
    /// </summary>
    public sealed class CPDataFormatFunctionalityCmdProtocol
    {
        private readonly CP2P m_cp2p;
        private readonly byte m_functionalityType;
        private readonly int m_maxDataLength;
        private readonly object m_syncObject = new object();
        private bool m_waiting;
        private byte m_awaitedCmd;
        private byte[] m_reply;

        public CPDataFormatFunctionalityCmdProtocol(CP2P cp2p, byte functionalityType, int maxDataLength)
        {
            m_cp2p = cp2p;
            m_functionalityType = functionalityType;
            m_maxDataLength = maxDataLength;
            m_cp2p.MessageReceived += Cp2p_MessageReceived;
            m_cp2p.Closed += Cp2p_Closed;
        }

        /// <summary>
        /// The most data one command or reply carries.
        /// </summary>
        public int MaxDataLength
        {
            get { return m_maxDataLength; }
        }

        /// <summary>
        /// Sends the command and waits for the reply of this functionality with responseCmd.
        /// </summary>
        /// <returns>true with the reply's data in rxData when it came within the timeout.</returns>
        public bool SendAndReceiveMsg(byte cmd, byte responseCmd, CommChannelBuffer txData, CommChannelBuffer rxData, int timeoutMs)
        {
            lock (m_syncObject)
            {
                m_awaitedCmd = responseCmd;
                m_reply = null;
                m_waiting = true;
            }

            try
            {
                if (!SendNoAck(cmd, txData))
                {
                    return false;
                }

                lock (m_syncObject)
                {
                    DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
                    while ((m_reply == null) && m_cp2p.IsOpen)
                    {
                        int remaining = (int)(end - DateTime.Now).TotalMilliseconds;
                        if (remaining <= 0)
                        {
                            break;
                        }
                        Monitor.Wait(m_syncObject, remaining);
                    }

                    if (m_reply == null)
                    {
                        return false;
                    }
                    rxData.Clear();
                    rxData.AddBytes(m_reply, 2, m_reply.Length - 2);
                    return true;
                }
            }
            finally
            {
                lock (m_syncObject)
                {
                    m_waiting = false;
                }
            }
        }

        /// <summary>
        /// Sends the command without waiting for an answer.
        /// </summary>
        public bool SendNoAck(byte cmd, CommChannelBuffer txData)
        {
            byte[] payload = new byte[2 + txData.Count];
            payload[0] = m_functionalityType;
            payload[1] = cmd;
            Array.Copy(txData.ToArray(), 0, payload, 2, txData.Count);
            return m_cp2p.Send(payload);
        }

        private void Cp2p_MessageReceived(byte[] payload)
        {
            if ((payload.Length < 2) || (payload[0] != m_functionalityType) || (payload.Length - 2 > m_maxDataLength))
            {
                return;
            }

            lock (m_syncObject)
            {
                // A reply nobody waits for, or of another command, is dropped.
                if (m_waiting && (m_reply == null) && (payload[1] == m_awaitedCmd))
                {
                    m_reply = payload;
                    Monitor.PulseAll(m_syncObject);
                }
            }
        }

        private void Cp2p_Closed(object sender, EventArgs e)
        {
            lock (m_syncObject)
            {
                Monitor.PulseAll(m_syncObject);
            }
        }
    }
}
