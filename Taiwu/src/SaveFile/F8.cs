/*
 * Holds two nested tables and stores them in the same header-plus-version binary form as the main
 * world data. FillData creates both tables empty. SaveV1 writes a 4-byte int, a 2-byte ushort and
 * version 1, then both tables through SaveHelper.Save. Load skips to offset 6, accepts only
 * version 1, and lets LoadV1 read the tables back.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Taiwu.SaveFile
{
    public class F8
    {
        public Dictionary<int, Dictionary<int, List<int>>> _actorLife;
        public Dictionary<int, List<int[]>> _actorLifeMassage;

        public void FillData()
        {
            _actorLife = new Dictionary<int, Dictionary<int, List<int>>>();
            _actorLifeMassage = new Dictionary<int, List<int[]>>();
        }

        public byte[] SaveV1()
        {
            var stream = new MemoryStream();
            var bw = new BinaryWriter(stream);
            // These header values differ from the main world file's, but Load here checks only the
            // version, not them.
            bw.Write(1766613343);
            bw.Write((ushort)26213);
            bw.Write((ushort)1);
            bw.Write(SaveHelper.Save(_actorLife));
            bw.Write(SaveHelper.Save(_actorLifeMassage));
            bw.Flush();
            var bs = stream.ToArray();
            bw.Close();
            return bs;
        }

        /// <summary>
        /// The read order must mirror SaveV1: _actorLife first, then _actorLifeMassage.
        /// </summary>
        private void LoadV1(BinaryReader br)
        {
            SaveHelper.Load(br, out _actorLife);
            SaveHelper.Load(br, out _actorLifeMassage);
        }

        public void Load(byte[] fileData)
        {
            var reader = new BinaryReader(new MemoryStream(fileData));
            // Offset 6 is the version, right after the 4-byte and 2-byte header values that SaveV1
            // writes.
            reader.BaseStream.Position = 6;
            var ver = reader.ReadUInt16();
            if (ver != 1) { throw new Exception("存档损坏"); }
            LoadV1(reader);
            reader.Close();
        }

    }

}
