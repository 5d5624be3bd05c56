using System;
using System.Collections.Generic;
using CommCore;

namespace MP4000Tester.Tests
{
    /// <summary>
    /// A channel in memory: what is written reaches the peer at once, or is kept when there is none.
    /// </summary>
    internal sealed class LoopbackChannel : CommChannel
    {
        public LoopbackChannel Peer;
        /// <summary>
        /// Every write fails, as on a broken line.
        /// </summary>
        public bool Broken;
        public readonly List<byte[]> Written = new List<byte[]>();

        public static LoopbackChannel[] Pair()
        {
            LoopbackChannel a = new LoopbackChannel();
            LoopbackChannel b = new LoopbackChannel { Peer = a };
            a.Peer = b;
            return new[] { a, b };
        }

        public void Receive(byte[] data)
        {
            OnDataReceived(data, data.Length);
        }

        protected override string GetName() { return "Loopback"; }

        protected override bool OnOpen() { return true; }

        protected override bool OnClose() { return true; }

        protected override void OnWrite(byte[] data, int offset, int count)
        {
            if (Broken) throw new System.IO.IOException("The line is broken.");
            byte[] copy = new byte[count];
            Array.Copy(data, offset, copy, 0, count);
            if (Peer != null) Peer.Receive(copy);
            else Written.Add(copy);
        }
    }
}
