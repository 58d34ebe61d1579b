using System;

namespace NetCore
{
    /// <summary>
    /// Growable byte buffer with a read and a write position; numbers are little-endian.
    /// </summary>
    public class BitStream
    {
        protected byte[] mBuffer;
        protected int mReadPos;
        protected int mWritePos;

        public BitStream(int capacity)
        {
            mBuffer = new byte[Math.Max(capacity, 16)];
        }

        /// <summary>
        /// Wraps data for reading: the write position is at its end.
        /// </summary>
        public BitStream(byte[] data)
        {
            mBuffer = data;
            mWritePos = data.Length;
        }

        public byte[] Buffer { get { return mBuffer; } }

        public int ReadPos { get { return mReadPos; } set { mReadPos = value; } }

        public int WritePos { get { return mWritePos; } set { mWritePos = value; } }

        /// <summary>
        /// Bytes written and not read yet.
        /// </summary>
        public int ReadSize { get { return mWritePos - mReadPos; } }

        public void Reset()
        {
            mReadPos = 0;
            mWritePos = 0;
        }

        /// <summary>
        /// Grows the buffer so that size more bytes fit after the write position.
        /// </summary>
        public void ensureCapacity(int size)
        {
            int need = mWritePos + size;
            if (need <= mBuffer.Length)
                return;
            int capacity = mBuffer.Length * 2;
            if (capacity < need)
                capacity = need;
            Array.Resize(ref mBuffer, capacity);
        }

        /// <summary>
        /// Drops the first count bytes, shifting the rest to the front.
        /// </summary>
        public void Move(int count)
        {
            System.Buffer.BlockCopy(mBuffer, count, mBuffer, 0, mWritePos - count);
            mWritePos -= count;
            mReadPos -= count;
        }

        public void Write(byte[] data, int offset, int count)
        {
            ensureCapacity(count);
            System.Buffer.BlockCopy(data, offset, mBuffer, mWritePos, count);
            mWritePos += count;
        }

        public void Write(byte value)
        {
            ensureCapacity(1);
            mBuffer[mWritePos++] = value;
        }

        public void Write(short value)
        {
            WriteBytes((ulong)(ushort)value, 2);
        }

        public void Write(int value)
        {
            WriteBytes((ulong)(uint)value, 4);
        }

        public void Write(long value)
        {
            WriteBytes((ulong)value, 8);
        }

        void WriteBytes(ulong value, int count)
        {
            ensureCapacity(count);
            for (int i = 0; i < count; i++)
                mBuffer[mWritePos++] = (byte)(value >> (8 * i));
        }

        ulong ReadBytes(int count)
        {
            if (ReadSize < count)
                throw new IndexOutOfRangeException("BitStream: read past the written data");
            ulong value = 0;
            for (int i = 0; i < count; i++)
                value |= (ulong)mBuffer[mReadPos++] << (8 * i);
            return value;
        }

        public byte ReadByte()
        {
            return (byte)ReadBytes(1);
        }

        public short ReadInt16()
        {
            return (short)ReadBytes(2);
        }

        public int ReadInt32()
        {
            return (int)ReadBytes(4);
        }

        public long ReadInt64()
        {
            return (long)ReadBytes(8);
        }
    }
}
