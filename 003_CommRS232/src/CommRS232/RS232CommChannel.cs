/*
 * Wraps a System.IO.Ports.SerialPort as a CommChannel, and GetInstance hands out one shared
 * instance per COM port number. Opening applies fixed line settings, opens the port and starts a
 * background thread that blocks on reads and passes each chunk to OnDataReceived. Writes go
 * straight to the port on the caller's thread. Closing unhooks the error handler and closes the
 * port, which ends the blocking read so the thread's loop can exit. The local StopBits and Parity
 * enums are translated case by case into the System.IO.Ports values when set.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using CommCore;
using SELTEVIA.Util.Logging;

namespace CommRS232 {
    /// <summary>
    /// Each member maps to the System.IO.Ports stop-bit value of the same name in the StopBits
    /// setter.
    /// </summary>
    public enum StopBits {
        None,
        One,
        OnePointFive,
        Two
    }

    /// <summary>
    /// Each member maps to the System.IO.Ports parity value of the same name in the Parity setter.
    /// </summary>
    public enum Parity {
        None,
        Odd,
        Even,
        Mark,
        Space
    }

    public sealed class RS232CommChannel : CommChannel {

        private readonly ILog m_log;
        private readonly int m_portNo;
        private readonly SerialPort m_port;
        /// <summary>
        /// Shared by all instances and keyed by port number; GetInstance creates it lazily and
        /// fills it under the type lock.
        /// </summary>
        private static Dictionary<int, RS232CommChannel> m_channels;
        /// <summary>
        /// Set by OnOpen and joined and cleared by OnClose, so it holds the reader for the current
        /// open period only.
        /// </summary>
        private Thread m_readThread;
        /// <summary>
        /// Starts as None, the first member, until the setter runs.
        /// </summary>
        private Parity m_parity;

        /// <summary>
        /// Passes straight through to the port, so a value set before opening is replaced by
        /// OnOpen's 19200.
        /// </summary>
        public int BaudRate {
            get { return m_port.BaudRate; }
            set { m_port.BaudRate = value; }
        }

        private StopBits m_stopBits = StopBits.One;
        public StopBits StopBits {
            get { return m_stopBits; }
            // The port is written first and the field only after that, so the getter reports the
            // last value that was mapped without throwing.
            set {
                switch (value) {
                    case StopBits.None:
                        m_port.StopBits = System.IO.Ports.StopBits.None;
                        break;
                    case StopBits.One:
                        m_port.StopBits = System.IO.Ports.StopBits.One;
                        break;
                    case StopBits.OnePointFive:
                        m_port.StopBits = System.IO.Ports.StopBits.OnePointFive;
                        break;
                    case StopBits.Two:
                        m_port.StopBits = System.IO.Ports.StopBits.Two;
                        break;
                    default:
                        throw new ArgumentException("Unhandled StopBits: " + value);
                }
                m_stopBits = value;
            }
        }

        public Parity Parity {
            get { return m_parity; }
            set {
                switch (value) {
                    case Parity.None:
                        m_port.Parity = System.IO.Ports.Parity.None;
                        break;
                    case Parity.Odd:
                        m_port.Parity = System.IO.Ports.Parity.Odd;
                        break;
                    case Parity.Even:
                        m_port.Parity = System.IO.Ports.Parity.Even;
                        break;
                    case Parity.Mark:
                        m_port.Parity = System.IO.Ports.Parity.Mark;
                        break;
                    case Parity.Space:
                        m_port.Parity = System.IO.Ports.Parity.Space;
                        break;
                    default:
                        throw new ArgumentException("Unhandled Parity: " + value);
                }
                m_parity = value;
            }
        }
        
        /// <summary>
        /// Private so that instances come only from GetInstance; port number 3 gives the port name
        /// "COM3".
        /// </summary>
        private RS232CommChannel(int portNo) {
            m_portNo = portNo;
            m_port = new SerialPort("COM" + m_portNo);
            m_log = LogManager.GetLogger(GetType());
        }

        /// <summary>
        /// Two calls with 3 return the same object; 0 or a negative number throws before the lock
        /// is taken.
        /// </summary>
        public static RS232CommChannel GetInstance(int portNo) {
            if (portNo < 1)
            {
                throw new ArgumentOutOfRangeException("portNo", "must be >= 1");
            }

            RS232CommChannel retVal;
            // One lock covers both the lazy dictionary creation and the check-then-add, so
            // concurrent first calls for one port cannot create two instances.
            lock (typeof (RS232CommChannel))
            {
                if (m_channels == null)
                {
                    m_channels = new Dictionary<int, RS232CommChannel>();
                }

                if (m_channels.ContainsKey(portNo))
                {
                    retVal = m_channels[portNo];
                }
                else
                {
                    retVal = new RS232CommChannel(portNo);
                    m_channels.Add(portNo, retVal);
                }
            }
            return retVal;
        }

        protected override String GetName() {
            return "RS232 Port " + m_portNo;
        }

        /// <summary>
        /// Reports failure by returning false and logging rather than throwing, both when the port
        /// is already open and when any setting or Open fails.
        /// </summary>
        protected override bool OnOpen() {
            bool result = false;
            try {
                if (m_port .IsOpen == true) {
                    m_log.LocError("OnOpen", "RS232 comm channel " + m_port.PortName + " already opened, call Close first");
                }else {

                    // Each open resets the port to 19200 baud, 8 data bits, no parity, one stop
                    // bit and no handshake, so property values set earlier do not survive opening.
                    BaudRate = 19200;
                    Parity = Parity.None;
                    StopBits = CommRS232.StopBits.One;
                    m_port .Handshake = Handshake.None;
                    m_port.DataBits = 8;

                    m_port .DtrEnable = false;
                    m_port .RtsEnable = false;
                    // -1 means no timeout: the read thread blocks until data arrives or the port
                    // is closed, while writes give up after 5000 ms.
                    m_port .ReadTimeout = -1;
                    m_port.WriteTimeout = 5000;
                    try {
                        m_port .ReceivedBytesThreshold = 1;
                        m_port .ParityReplace = 0;
                        m_port.DiscardNull = false;
                    } catch (NotImplementedException) {
                        // Mono's SerialPort has none of these three; it reads byte by byte anyway.
                    }

                    m_port.Open();
                    // The handler is attached only after Open succeeds; OnClose detaches it before
                    // closing.
                    m_port.ErrorReceived += new SerialErrorReceivedEventHandler(m_port_ErrorReceived);

                
                    m_readThread = new Thread(ReadThread);
                    // A background thread does not keep the process alive if the channel is never
                    // closed.
                    m_readThread.IsBackground = true;
                    m_readThread.Start();
                    m_log.LocInfo("OnOpen", "RS232 comm channel " + m_port.PortName + " opened");
                    result = true;
                }
            }catch(Exception ex) {
                m_log.LocError("OnOpen", "Failed to open RS232 comm channel " + m_port .PortName, ex);
            }
            return result;
        }
       
        /// <summary>
        /// Returns true only when the port was open and closing raised no exception.
        /// </summary>
        protected override bool OnClose() {
            bool result = false;

            if (m_port.IsOpen == true) {
                try {
                    m_port.ErrorReceived -= new SerialErrorReceivedEventHandler(m_port_ErrorReceived);
                    // Closing releases the Read blocked in ReadThread, and with IsOpen now false
                    // its loop ends; Join then waits at most one second for that.
                    m_port.Close();
                    if (m_readThread.Join(1000) == false) {
                        m_log.LocWarning("OnClose", "Read thread did not terminate (Join failed)");
                    }
                    m_readThread = null;
                    m_log.LocInfo("OnClose", "RS232 comm channel " + m_port.PortName + " closed");
                    result = true;
                } catch (Exception ex) {
                    m_log.LocError("OnClose", "Failed to close RS232 comm channel " + m_port.PortName, ex);
                }
            }else {
                m_log.LocWarning("OnClose", "RS232 comm channel " + m_port.PortName + " already closed");
            }
            return result;
        }

       
        /// <summary>
        /// There is no catch here, so a write that exceeds the 5000 ms timeout or fails otherwise
        /// throws to the caller.
        /// </summary>
        protected override void OnWrite(Byte[] data, int offset, int count) {
            m_port.Write(data, offset, count);
        }

        private void ReadThread() {
            // The same 512-byte buffer serves every read, so each OnDataReceived call gets at most
            // 512 bytes, and they are overwritten by the next read.
            Byte[] buffer = new Byte[512];
            // Makes the empty-read warning appear once per run of empty reads; a non-empty read
            // clears it.
            bool nodataReceived = false;

            m_log.LocDebug("ReadThread", "Read thread started");
            while (m_port.IsOpen == true) {
                try {
                    int numBytesRead = m_port.Read(buffer, 0, buffer.Length);
                    if (numBytesRead > 0) {
                        OnDataReceived(buffer, numBytesRead);
                        nodataReceived = false;
                    }else {
                        if (nodataReceived == false) {
                            m_log.LocWarning("ReadThread", "Read returned, but no bytes was read!");
                            nodataReceived = true;
                        }
                    }
                } catch (Exception ex) {
                    // Exceptions raised after the port was closed come from shutdown and are not
                    // logged; the loop condition then ends the thread.
                    if (m_port.IsOpen == true) {
                        m_log.LocError("ReadThread", "Read error", ex);
                    }
                }
            }
            m_log.LocDebug("ReadThread", "Read thread stopped");
        }

        /// <summary>
        /// Serial errors are only logged at debug level; nothing changes state and the read loop
        /// keeps running.
        /// </summary>
        private void m_port_ErrorReceived(object sender, SerialErrorReceivedEventArgs e) {
            m_log.LocDebug("m_port_ErrorReceived", "Error received from serial port: " + e.EventType);
        }
    }
}
