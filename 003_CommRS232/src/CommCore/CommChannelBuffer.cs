/*
 * Builds and reads one message's bytes in a fixed-size array. The Add methods append at Count, and
 * the Get methods read at any offset below it. The byte order is chosen once in the constructor
 * and shared by AddNumber and GetNumber, so a value added on one buffer reads back the same from
 * that buffer.
 */
using System;
using System.Text;

namespace CommCore {
    /// <summary>
    /// The data of one message: filled with Add*, read with Get* at a byte offset. Numbers are
    /// little-endian when the buffer is made so, else big-endian; text is one byte a character.
    /// </summary>
    public sealed class CommChannelBuffer {
        private readonly Byte[] m_data;
        private readonly bool m_littleEndian;
        private int m_count;

        public CommChannelBuffer(int capacity, bool littleEndian) {
            m_data = new Byte[capacity];
            m_littleEndian = littleEndian;
        }

        public int Count {
            get { return m_count; }
        }

        /// <summary>
        /// Only the count is reset. Old bytes stay in the array but lie beyond Count, so the Get
        /// methods and ToArray no longer see them.
        /// </summary>
        public void Clear() {
            m_count = 0;
        }

        public void AddByte(Byte value) {
            // The capacity set in the constructor is a hard limit. AddBytes and AddString stop
            // partway with this exception and keep the bytes they added before it.
            if (m_count >= m_data.Length) {
                throw new InvalidOperationException("Buffer full: " + m_data.Length + " bytes");
            }
            m_data[m_count++] = value;
        }

        public void AddUShort(UInt16 value) {
            AddNumber(value, 2);
        }

        public void AddString(String text) {
            foreach (char c in text) {
                // Characters above 255 cannot fit in one byte and become '?'.
                AddByte(c < 256 ? (Byte)c : (Byte)'?');
            }
        }

        public void AddBytes(Byte[] data, int offset, int count) {
            for (int i = 0; i < count; i++) {
                AddByte(data[offset + i]);
            }
        }

        public Byte[] ToArray() {
            Byte[] data = new Byte[m_count];
            Array.Copy(m_data, data, m_count);
            return data;
        }

        public Byte GetByte(int offset) {
            return (Byte)GetNumber(offset, 1);
        }

        public Int16 GetShort(int offset) {
            // The bytes 0xFF 0xFF read as -1, because the cast to Int16 keeps the top bit as the
            // sign.
            return (Int16)GetNumber(offset, 2);
        }

        public UInt32 GetUInt(int offset) {
            return (UInt32)GetNumber(offset, 4);
        }

        /// <summary>
        /// The text of length bytes from offset, as far as the buffer holds them; empty for none.
        /// </summary>
        public String GetString(int offset, int length) {
            StringBuilder text = new StringBuilder();
            for (int i = offset; (i < offset + length) && (i < m_count); i++) {
                text.Append((char)m_data[i]);
            }
            return text.ToString();
        }

        private void AddNumber(UInt32 value, int size) {
            for (int i = 0; i < size; i++) {
                // For 0x1234 with size 2, big-endian shifts by 8 then 0 and adds 0x12, 0x34.
                // Little-endian shifts by 0 then 8 and adds 0x34, 0x12.
                int shift = m_littleEndian ? i * 8 : (size - 1 - i) * 8;
                AddByte((Byte)(value >> shift));
            }
        }

        private UInt32 GetNumber(int offset, int size) {
            // Reading 4 bytes at offset 6 of an 8-byte message throws, since 6 + 4 > 8.
            if ((offset < 0) || (offset + size > m_count)) {
                throw new ArgumentOutOfRangeException("offset", "Beyond the " + m_count + " bytes held");
            }
            UInt32 value = 0;
            for (int i = 0; i < size; i++) {
                int shift = m_littleEndian ? i * 8 : (size - 1 - i) * 8;
                value |= (UInt32)m_data[offset + i] << shift;
            }
            return value;
        }
    }
}
