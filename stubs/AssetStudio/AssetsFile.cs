/*
 * A small replacement for the AssetStudio library, written for Taiwu: reads the header, the
 * metadata (types, with or without type trees) and the object table of a Unity serialized file,
 * versions 9 to 21, and leaves the reader in the file's byte order. A file that cannot be read so
 * is not valid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AssetStudio
{
    /// <summary>
    /// Parses a Unity serialized file's header, type list and object table into public fields, and
    /// sets valid only after every read succeeds. ReadHeader sets the byte order that ReadType and
    /// ReadObject read with. From version 16 on, ReadObject looks up its class id in m_Types, so
    /// the types must be read first.
    /// </summary>
    public class SerializedFileHeader
    {
        public uint m_MetadataSize;
        public uint m_FileSize;
        public uint m_Version;
        public uint m_DataOffset;
        public byte m_Endianess;
    }

    public class SerializedType
    {
        public int classID;
        public List<TypeTreeNode> m_Nodes = new List<TypeTreeNode>();
    }

    public class ObjectInfo
    {
        public long m_PathID;
        /// <summary>
        /// The absolute position in the file: the table's offset plus the header's data offset.
        /// </summary>
        public long byteStart;
        public uint byteSize;
        public int typeID;
        public int classID;
    }

    public class AssetsFile
    {
        public string fullName;
        public bool valid;
        public SerializedFileHeader header = new SerializedFileHeader();
        public string unityVersion;
        public BuildTarget m_TargetPlatform = BuildTarget.NoTarget;
        public List<SerializedType> m_Types = new List<SerializedType>();
        public Dictionary<long, ObjectInfo> m_Objects = new Dictionary<long, ObjectInfo>();

        public AssetsFile(string fullName, EndianBinaryReader reader)
        {
            this.fullName = fullName;
            try
            {
                ReadHeader(reader);
                var version = header.m_Version;
                // Only versions 9 to 21 are read, and any other version ends with valid false;
                // AssetStudio also reads older files and the 64-bit header of version 22 and
                // later.
                if (version < 9 || version > 21) return;

                if (version >= 7) unityVersion = reader.ReadStringToNull();
                if (version >= 8) m_TargetPlatform = (BuildTarget)reader.ReadInt32();
                var enableTypeTree = version < 13 || reader.ReadByte() != 0;

                var typeCount = reader.ReadInt32();
                for (int i = 0; i < typeCount; i++)
                    m_Types.Add(ReadType(reader, version, enableTypeTree));

                var bigIdEnabled = version >= 7 && version < 14 && reader.ReadInt32() != 0;
                var objectCount = reader.ReadInt32();
                for (int i = 0; i < objectCount; i++)
                {
                    var info = ReadObject(reader, version, bigIdEnabled);
                    m_Objects[info.m_PathID] = info;
                }
                valid = true;
            }
            catch (Exception)
            {
                valid = false;
            }
        }

        private void ReadHeader(EndianBinaryReader reader)
        {
            reader.endian = EndianType.BigEndian;
            header.m_MetadataSize = reader.ReadUInt32();
            header.m_FileSize = reader.ReadUInt32();
            header.m_Version = reader.ReadUInt32();
            header.m_DataOffset = reader.ReadUInt32();
            if (header.m_Version >= 9)
            {
                header.m_Endianess = reader.ReadByte();
                reader.ReadBytes(3);
                if (header.m_Endianess > 1) throw new InvalidDataException();
                reader.endian = header.m_Endianess == 0 ? EndianType.LittleEndian : EndianType.BigEndian;
            }
            if (header.m_FileSize != reader.BaseStream.Length || header.m_DataOffset > header.m_FileSize)
                throw new InvalidDataException();
        }

        private static SerializedType ReadType(EndianBinaryReader reader, uint version, bool enableTypeTree)
        {
            var type = new SerializedType { classID = reader.ReadInt32() };
            if (version >= 16) reader.ReadByte();
            if (version >= 17) reader.ReadInt16();
            if (version >= 13)
            {
                if ((version < 16 && type.classID < 0) || (version >= 16 && type.classID == 114))
                    reader.ReadBytes(16);
                reader.ReadBytes(16);
            }
            if (enableTypeTree)
            {
                // Only the blob form of the type tree is known here; the older form is not read.
                if (version < 12 && version != 10) throw new InvalidDataException();
                ReadTypeTree(reader, version, type.m_Nodes);
                if (version >= 21)
                {
                    var dependencies = reader.ReadInt32();
                    for (int i = 0; i < dependencies; i++) reader.ReadInt32();
                }
            }
            return type;
        }

        private static void ReadTypeTree(EndianBinaryReader reader, uint version, List<TypeTreeNode> nodes)
        {
            var nodeCount = reader.ReadInt32();
            var bufferSize = reader.ReadInt32();
            if (nodeCount < 0 || bufferSize < 0) throw new InvalidDataException();
            var offsets = new List<uint[]>();
            for (int i = 0; i < nodeCount; i++)
            {
                var node = new TypeTreeNode();
                node.m_Version = reader.ReadUInt16();
                node.m_Level = reader.ReadByte();
                node.m_IsArray = reader.ReadByte();
                offsets.Add(new[] { reader.ReadUInt32(), reader.ReadUInt32() });
                node.m_ByteSize = reader.ReadInt32();
                node.m_Index = reader.ReadInt32();
                node.m_MetaFlag = reader.ReadInt32();
                if (version >= 19) reader.ReadUInt64();
                nodes.Add(node);
            }
            var buffer = reader.ReadBytes(bufferSize);
            if (buffer.Length != bufferSize) throw new EndOfStreamException();
            for (int i = 0; i < nodeCount; i++)
            {
                nodes[i].m_Type = ReadBufferString(buffer, offsets[i][0]);
                nodes[i].m_Name = ReadBufferString(buffer, offsets[i][1]);
            }
        }

        /// <summary>
        /// A string of this file's buffer, up to its 0 byte. An offset with the top bit set names
        /// Unity's own common string table, which this replacement does not hold: it gives null.
        /// </summary>
        private static string ReadBufferString(byte[] buffer, uint offset)
        {
            if ((offset & 0x80000000) != 0 || offset >= buffer.Length) return null;
            var end = Array.IndexOf(buffer, (byte)0, (int)offset);
            if (end < 0) end = buffer.Length;
            return Encoding.UTF8.GetString(buffer, (int)offset, end - (int)offset);
        }

        private ObjectInfo ReadObject(EndianBinaryReader reader, uint version, bool bigIdEnabled)
        {
            var info = new ObjectInfo();
            if (bigIdEnabled)
                info.m_PathID = reader.ReadInt64();
            else if (version < 14)
                info.m_PathID = reader.ReadInt32();
            else
            {
                reader.AlignStream(4);
                info.m_PathID = reader.ReadInt64();
            }
            info.byteStart = reader.ReadUInt32() + (long)header.m_DataOffset;
            info.byteSize = reader.ReadUInt32();
            info.typeID = reader.ReadInt32();
            if (version < 16)
                info.classID = reader.ReadUInt16();
            else
            {
                if (info.typeID < 0 || info.typeID >= m_Types.Count) throw new InvalidDataException();
                info.classID = m_Types[info.typeID].classID;
            }
            if (version < 11) reader.ReadUInt16();
            if (version >= 11 && version < 17) reader.ReadInt16();
            if (version == 15 || version == 16) reader.ReadByte();
            if (info.byteStart + info.byteSize > header.m_FileSize) throw new InvalidDataException();
            return info;
        }
    }
}
