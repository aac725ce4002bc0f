/*
 * Extracts every text asset from the game's sharedassets0.assets file into a target folder, one
 * file per asset, named by the asset's own name. DumpText checks for the file, creates the folder,
 * and hands a big-endian reader to LoadAssetsFile. LoadAssetsFile uses AssetStudio's AssetsFile to
 * list the objects, then reads each TextAsset's name and bytes directly from the stream.
 */
using AssetStudio;
using System;
using System.IO;
using System.Text;

namespace Taiwu.Assets
{
    public static class UnityAssetsHelper
    {
        public static bool DumpText(string assetsdir, string tardir)
        {
            var fileName = Path.Combine(assetsdir, "sharedassets0.assets");
            // A missing data file means there is nothing to dump, and it is reported as false
            // rather than as an error.
            if (!File.Exists(fileName)) return false;

            try
            {
                if (!Directory.Exists(tardir))
                    Directory.CreateDirectory(tardir);

                using (var fs = File.OpenRead(fileName))
                using (var reader = new EndianBinaryReader(fs, EndianType.BigEndian))
                    LoadAssetsFile(fileName, reader, tardir);
                return true;
            }
            catch (Exception e)
            {
                // Any failure opening or parsing the file is logged and reported as false, so
                // callers treat it like a missing file.
                Logger.Write(nameof(DumpText), e);
                return false;
            }
        }
        static void LoadAssetsFile(string fullName, EndianBinaryReader reader, string tardir)
        {
            var assetsFile = new AssetsFile(fullName, reader);
            if (assetsFile.valid)
            {
                foreach (var item in assetsFile.m_Objects)
                {
                    var objectInfo = item.Value;
                    if (Enum.IsDefined(typeof(ClassIDType), objectInfo.classID))
                    {
                        var classType = (ClassIDType)objectInfo.classID;
                        if (classType == ClassIDType.TextAsset)
                        {
                            try
                            {
                                // Each object is read from its own start offset, so objects can be
                                // visited in any order.
                                reader.Position = objectInfo.byteStart;
                                // When the target platform is NoTarget, extra fields come before
                                // the name and are read only to skip them. The last one is four
                                // bytes below header version 14 and eight bytes from 14 on.
                                if (assetsFile.m_TargetPlatform == BuildTarget.NoTarget)
                                {
                                    reader.ReadUInt32();
                                    reader.ReadInt32();
                                    if (assetsFile.header.m_Version < 14u)
                                        reader.ReadInt32();
                                    else
                                        reader.ReadInt64();
                                }
                                var name = reader.ReadAlignedString();
                                // The text is a length-prefixed byte block decoded as UTF-8, and a
                                // file of the same name already in tardir is overwritten.
                                var bytes = reader.ReadBytes(reader.ReadInt32());
                                var text = Encoding.UTF8.GetString(bytes);
                                using (var writer = new StreamWriter(Path.Combine(tardir, name)))
                                {
                                    writer.Write(text);
                                    writer.Flush();
                                }
                            }
                            catch (Exception e)
                            {
                                // A failing asset is logged and skipped, so the others are still
                                // written.
                                Logger.Write(nameof(LoadAssetsFile), e);
                            }
                        }
                    }
                }
            }
            else
            {
                // A file that is not a serialized file is a parsing failure, which DumpText logs
                // and reports as false.
                reader.Dispose();
                throw new InvalidDataException(fullName);
            }
        }
    }
}
