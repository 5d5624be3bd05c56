using System;

namespace CommCore {
    /// <summary>
    /// A byte channel to a device. The driver opens, writes and closes it; every byte it receives
    /// goes to the DataReceived handlers, the protocol layer.
    /// </summary>
    public abstract class CommChannel {

        /// <summary>
        /// The first count bytes of data were received; data is reused after the call returns.
        /// </summary>
        public delegate void DataReceivedEventHandler(CommChannel channel, Byte[] data, int count);

        public event DataReceivedEventHandler DataReceived;

        public String Name {
            get { return GetName(); }
        }

        public bool Open() {
            return OnOpen();
        }

        public bool Close() {
            return OnClose();
        }

        public void Write(Byte[] data, int offset, int count) {
            OnWrite(data, offset, count);
        }

        protected abstract String GetName();

        protected abstract bool OnOpen();

        protected abstract bool OnClose();

        protected abstract void OnWrite(Byte[] data, int offset, int count);

        /// <summary>
        /// Called by the channel with the bytes it has received.
        /// </summary>
        protected void OnDataReceived(Byte[] buffer, int count) {
            DataReceivedEventHandler handler = DataReceived;
            if (handler != null) {
                handler(this, buffer, count);
            }
        }
    }
}
