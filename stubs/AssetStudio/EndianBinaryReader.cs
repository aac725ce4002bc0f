/*
 * A small replacement for the AssetStudio library, written for Taiwu: a BinaryReader whose 16-,
 * 32- and 64-bit reads follow the byte order it is set to, with the stream position and the
 * length-prefixed, 4-aligned strings of a Unity serialized file.
 */
using System;
using System.IO;
using System.Text;

namespace AssetStudio
{
    public enum EndianType
    {
        BigEndian,
        LittleEndian
    }

    public class EndianBinaryReader : BinaryReader
    {
        public EndianType endian;

        public EndianBinaryReader(Stream stream, EndianType endian = EndianType.BigEndian) : base(stream)
        {
            this.endian = endian;
        }

        public long Position
        {
            get => BaseStream.Position;
            set => BaseStream.Position = value;
        }

        /// <summary>
        /// Reads count bytes in file order and turns them into the machine's order when the file's
        /// order differs from it.
        /// </summary>
        private byte[] ReadOrdered(int count)
        {
            var bytes = ReadBytes(count);
            if (bytes.Length != count) throw new EndOfStreamException();
            if ((endian == EndianType.BigEndian) == BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return bytes;
        }

        public override short ReadInt16() => BitConverter.ToInt16(ReadOrdered(2), 0);
        public override ushort ReadUInt16() => BitConverter.ToUInt16(ReadOrdered(2), 0);
        public override int ReadInt32() => BitConverter.ToInt32(ReadOrdered(4), 0);
        public override uint ReadUInt32() => BitConverter.ToUInt32(ReadOrdered(4), 0);
        public override long ReadInt64() => BitConverter.ToInt64(ReadOrdered(8), 0);
        public override ulong ReadUInt64() => BitConverter.ToUInt64(ReadOrdered(8), 0);

        /// <summary>
        /// Moves to the next multiple of alignment, counted from the start of the stream.
        /// </summary>
        public void AlignStream(int alignment = 4)
        {
            var mod = Position % alignment;
            if (mod != 0) Position += alignment - mod;
        }

        /// <summary>
        /// An int length, that many UTF-8 bytes, then alignment to 4.
        /// </summary>
        public string ReadAlignedString()
        {
            var length = ReadInt32();
            if (length < 0 || length > BaseStream.Length - Position) throw new EndOfStreamException();
            var text = Encoding.UTF8.GetString(ReadBytes(length));
            AlignStream(4);
            return text;
        }

        /// <summary>
        /// UTF-8 bytes up to a 0 byte, which is consumed.
        /// </summary>
        public string ReadStringToNull()
        {
            var bytes = new MemoryStream();
            byte b;
            while ((b = ReadByte()) != 0) bytes.WriteByte(b);
            return Encoding.UTF8.GetString(bytes.ToArray());
        }
    }
}
