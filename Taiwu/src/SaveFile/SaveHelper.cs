/*
 * Reads and writes the values of the binary sections (F0, F8). Int, string and bool are read as
 * BinaryWriter wrote them. Every collection, null included, is written by Save as one block: an
 * int byte count, then the collection as UTF-8 JSON; Load<T> reads such a block back into T.
 */
using Newtonsoft.Json;
using System.IO;
using System.Text;

namespace Taiwu.SaveFile
{
    public static class SaveHelper
    {
        public static byte[] Save<T>(T value)
        {
            var json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
            var stream = new MemoryStream();
            using (var bw = new BinaryWriter(stream))
            {
                bw.Write(json.Length);
                bw.Write(json);
            }
            return stream.ToArray();
        }

        public static void Load(BinaryReader br, out int value)
        {
            value = br.ReadInt32();
        }

        public static void Load(BinaryReader br, out string value)
        {
            value = br.ReadString();
        }

        public static void Load(BinaryReader br, out bool value)
        {
            value = br.ReadBoolean();
        }

        /// <summary>
        /// Throws EndOfStreamException when the block is cut short, and a JsonException when it is
        /// not the JSON of a T.
        /// </summary>
        public static void Load<T>(BinaryReader br, out T value)
        {
            var length = br.ReadInt32();
            if (length < 0) throw new EndOfStreamException();
            var json = br.ReadBytes(length);
            if (json.Length != length) throw new EndOfStreamException();
            value = JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(json));
        }
    }
}
