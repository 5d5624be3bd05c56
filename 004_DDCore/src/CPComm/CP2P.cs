using System;
using System.Collections.Generic;
using CommCore;
using SELTEVIA.Util.Logging;

namespace CPComm
{
    /// <summary>
    /// Point-to-point framing of controller messages on a comm channel. A frame is
    ///   STX (0x02) | destination | source | length (2 bytes) | payload (length bytes) | checksum (2 bytes)
    /// with length and checksum little-endian; the checksum is the CRC-16/CCITT (polynomial 0x1021,
    /// start 0xFFFF) of the bytes from destination to the end of the payload. In the received bytes
    /// a frame starts at an STX; one whose length is too large or whose checksum does not match is
    /// dropped from that STX on, so the next frame is still found. Frames for another destination
    /// are dropped too.
    /// </summary>
    public sealed class CP2P
    {
        public const int MAX_PAYLOAD_LENGTH = 1024;

        private const byte STX = 0x02;
        private const int HEADER_LENGTH = 5;
        private const int CHECKSUM_LENGTH = 2;

        public delegate void MessageReceivedEventHandler(byte[] payload);

        private readonly ILog m_log;
        private readonly object m_syncObject = new object();
        private readonly List<byte> m_received = new List<byte>();
        private CommChannel m_channel;
        private byte m_localAddress;
        private byte m_remoteAddress;

        /// <summary>
        /// A whole frame for this end came in; raised on the channel's receiving thread.
        /// </summary>
        public event MessageReceivedEventHandler MessageReceived;

        public event EventHandler Closed;

        public CP2P()
        {
            m_log = LogManager.GetLogger(GetType());
        }

        public bool IsOpen
        {
            get { lock (m_syncObject) { return m_channel != null; } }
        }

        /// <summary>
        /// Starts framing on the channel, which its owner opens and closes.
        /// </summary>
        public bool Open(byte localAddress, byte remoteAddress, CommChannel channel)
        {
            Close();
            lock (m_syncObject)
            {
                m_localAddress = localAddress;
                m_remoteAddress = remoteAddress;
                m_received.Clear();
                m_channel = channel;
                m_channel.DataReceived += Channel_DataReceived;
            }
            return true;
        }

        public void Close()
        {
            lock (m_syncObject)
            {
                if (m_channel == null)
                {
                    return;
                }
                m_channel.DataReceived -= Channel_DataReceived;
                m_channel = null;
            }

            EventHandler handler = Closed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <returns>false when the link is closed or the frame could not be written.</returns>
        public bool Send(byte[] payload)
        {
            CommChannel channel;
            byte[] frame = new byte[HEADER_LENGTH + payload.Length + CHECKSUM_LENGTH];
            lock (m_syncObject)
            {
                channel = m_channel;
                frame[1] = m_remoteAddress;
                frame[2] = m_localAddress;
            }
            if ((channel == null) || (payload.Length > MAX_PAYLOAD_LENGTH))
            {
                return false;
            }

            frame[0] = STX;
            frame[3] = (byte)payload.Length;
            frame[4] = (byte)(payload.Length >> 8);
            Array.Copy(payload, 0, frame, HEADER_LENGTH, payload.Length);
            ushort checksum = Checksum(frame, 1, HEADER_LENGTH - 1 + payload.Length);
            frame[frame.Length - 2] = (byte)checksum;
            frame[frame.Length - 1] = (byte)(checksum >> 8);

            try
            {
                channel.Write(frame, 0, frame.Length);
                return true;
            }
            catch (Exception ex)
            {
                m_log.LocError("Send", "Failed to write to " + channel.Name, ex);
                return false;
            }
        }

        private void Channel_DataReceived(CommChannel channel, byte[] data, int count)
        {
            List<byte[]> messages = new List<byte[]>();
            lock (m_syncObject)
            {
                for (int i = 0; i < count; i++)
                {
                    m_received.Add(data[i]);
                }

                while (true)
                {
                    int start = m_received.IndexOf(STX);
                    if (start < 0)
                    {
                        m_received.Clear();
                        break;
                    }
                    m_received.RemoveRange(0, start);
                    if (m_received.Count < HEADER_LENGTH)
                    {
                        break;
                    }

                    int length = m_received[3] | (m_received[4] << 8);
                    if (length > MAX_PAYLOAD_LENGTH)
                    {
                        m_received.RemoveAt(0);
                        continue;
                    }
                    int frameLength = HEADER_LENGTH + length + CHECKSUM_LENGTH;
                    if (m_received.Count < frameLength)
                    {
                        break;
                    }

                    byte[] frame = m_received.GetRange(0, frameLength).ToArray();
                    ushort checksum = (ushort)(frame[frameLength - 2] | (frame[frameLength - 1] << 8));
                    if (checksum != Checksum(frame, 1, HEADER_LENGTH - 1 + length))
                    {
                        m_log.LocWarning("Channel_DataReceived", "Frame with a wrong checksum dropped");
                        m_received.RemoveAt(0);
                        continue;
                    }

                    m_received.RemoveRange(0, frameLength);
                    if (frame[1] == m_localAddress)
                    {
                        byte[] payload = new byte[length];
                        Array.Copy(frame, HEADER_LENGTH, payload, 0, length);
                        messages.Add(payload);
                    }
                }
            }

            MessageReceivedEventHandler handler = MessageReceived;
            if (handler != null)
            {
                foreach (byte[] payload in messages)
                {
                    handler(payload);
                }
            }
        }

        private static ushort Checksum(byte[] data, int offset, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
