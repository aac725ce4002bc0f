/*
 * Writes small Unity serialized files for the tests, field by field as stubs/AssetStudio reads
 * them: a header, the types (with a two-node type tree when asked), the object table, then each
 * object's data. Every object is a TextAsset (class 49) but the last, which is a class-28 object
 * that the dump must pass over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Taiwu.Tests
{
    public static class SerializedFileWriter
    {
        /// <summary>
        /// Bytes collect in memory. Each multi-byte value passes through Ordered, which reverses
        /// BitConverter's machine-order bytes whenever they differ from the requested byte order.
        /// </summary>
        private class Writer
        {
            public readonly MemoryStream Stream = new MemoryStream();
            private readonly bool bigEndian;
            public Writer(bool bigEndian) { this.bigEndian = bigEndian; }
            public void Bytes(byte[] b) => Stream.Write(b, 0, b.Length);
            /// <summary>
            /// For example, with bigEndian set on a little-endian machine, I32(1) turns 01 00 00 00
            /// into 00 00 00 01.
            /// </summary>
            public void Ordered(byte[] b) { if (bigEndian == BitConverter.IsLittleEndian) Array.Reverse(b); Bytes(b); }
            public void U8(int v) => Stream.WriteByte((byte)v);
            public void I16(short v) => Ordered(BitConverter.GetBytes(v));
            public void U16(int v) => Ordered(BitConverter.GetBytes((ushort)v));
            public void I32(int v) => Ordered(BitConverter.GetBytes(v));
            public void U32(uint v) => Ordered(BitConverter.GetBytes(v));
            public void I64(long v) => Ordered(BitConverter.GetBytes(v));
            /// <summary>
            /// The padding counts from the start of this writer's own stream, not from the start of
            /// the file.
            /// </summary>
            public void Align() { while (Stream.Length % 4 != 0) U8(0); }
            /// <summary>
            /// A string is written as its UTF-8 byte length and then the bytes, with no terminator.
            /// </summary>
            public void Text(string s) { var b = Encoding.UTF8.GetBytes(s); I32(b.Length); Bytes(b); }
        }

        /// <summary>
        /// Object data and metadata go into separate writers, because the header needs both of
        /// their sizes. The parts are then joined as header, metadata, zero padding and data.
        /// </summary>
        public static byte[] Write(uint version, bool bigEndian, bool typeTree, int target, IList<KeyValuePair<string, string>> textAssets)
        {
            var data = new Writer(bigEndian);
            // Each entry holds the object's offset from the start of the data block, its byte
            // length and its class id.
            var objects = new List<(long start, long size, int classId)>();
            foreach (var asset in textAssets)
            {
                var start = data.Stream.Length;
                // With target -2, each TextAsset gets extra zero fields before its name. The last
                // field is an int below version 14 and a long from 14 on.
                if (target == -2)
                {
                    data.U32(0); data.I32(0);
                    if (version < 14) data.I32(0); else data.I64(0);
                }
                data.Text(asset.Key); data.Align();
                data.Text(asset.Value); data.Align();
                objects.Add((start, data.Stream.Length - start, 49));
            }
            // The trailing class-28 object is one int, 4 bytes long.
            objects.Add((data.Stream.Length, 4, 28));
            data.I32(7);

            // The metadata starts right after the 20-byte header, so aligning it to 4 aligns the file.
            var meta = new Writer(bigEndian);
            // The version string is null-terminated.
            meta.Bytes(Encoding.UTF8.GetBytes("2018.4.2f1\0"));
            meta.I32(target);
            if (version >= 13) meta.U8(typeTree ? 1 : 0);
            // Class 49 is type index 0 and class 28 is type index 1, which is what the object
            // table writes from version 16 on.
            var classes = new[] { 49, 28 };
            meta.I32(classes.Length);
            foreach (var classId in classes)
            {
                meta.I32(classId);
                if (version >= 16) meta.U8(0);
                if (version >= 17) meta.I16(-1);
                if (version >= 13) meta.Bytes(new byte[16]);
                // Below version 13 the tree is always written, and from 13 on only when typeTree
                // is set.
                if (typeTree || version < 13)
                {
                    // The names start at offsets 0 (TextAsset), 10 (Base), 15 (string) and 22
                    // (m_Name). These are the offsets the two nodes below refer to.
                    var buffer = Encoding.UTF8.GetBytes("TextAsset\0Base\0string\0m_Name\0");
                    meta.I32(2); meta.I32(buffer.Length);
                    // The root node names the type TextAsset and the field Base. Its child, one
                    // level down, is a string called m_Name.
                    foreach (var (level, type, name) in new[] { (0, 0, 10), (1, 15, 22) })
                    {
                        meta.U16(1); meta.U8(level); meta.U8(0); meta.U32((uint)type); meta.U32((uint)name);
                        meta.I32(-1); meta.I32(level); meta.I32(0);
                        if (version >= 19) meta.I64(0);
                    }
                    meta.Bytes(buffer);
                    if (version >= 21) meta.I32(0);
                }
            }
            // Below version 14 an extra zero int comes before the object count.
            if (version < 14) meta.I32(0);
            meta.I32(objects.Count);
            for (int i = 0; i < objects.Count; i++)
            {
                // Object ids start at 1. From version 14 they are 8 bytes long and aligned first.
                if (version < 14) meta.I32(i + 1); else { meta.Align(); meta.I64(i + 1); }
                meta.U32((uint)objects[i].start);
                meta.U32((uint)objects[i].size);
                // From version 16 the object stores its index into the type list. Before that it
                // stores its own index and then its class id as a 16-bit value.
                if (version >= 16) meta.I32(objects[i].classId == 49 ? 0 : 1);
                else { meta.I32(i); meta.U16(objects[i].classId); }
                if (version < 11) meta.U16(0);
                if (version >= 11 && version < 17) meta.I16(-1);
                if (version == 15 || version == 16) meta.U8(0);
            }

            // The header and metadata are rounded up to a multiple of 16. For example, 100 bytes
            // of metadata gives (20+100+15)/16*16 = 128.
            var dataOffset = (20 + meta.Stream.Length + 15) / 16 * 16;
            // The 20-byte header is always big-endian. The bigEndian flag affects only the
            // metadata and the data.
            var file = new Writer(true);
            file.U32((uint)meta.Stream.Length);
            file.U32((uint)(dataOffset + data.Stream.Length));
            file.U32(version);
            file.U32((uint)dataOffset);
            file.U8(bigEndian ? 1 : 0); file.U8(0); file.U8(0); file.U8(0);
            file.Bytes(meta.Stream.ToArray());
            while (file.Stream.Length < dataOffset) file.U8(0);
            file.Bytes(data.Stream.ToArray());
            return file.Stream.ToArray();
        }
    }
}
