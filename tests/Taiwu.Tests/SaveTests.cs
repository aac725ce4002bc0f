/*
 * The save: SaveHelper's encoding, the binary sections, and a save folder opened and written back
 * through SF.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Taiwu.SaveFile;
using Xunit;

namespace Taiwu.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// A value is written with plain BinaryWriter calls before and after the SaveHelper blocks.
        /// Reading the final -8 correctly shows that each block consumed exactly its own bytes.
        /// </summary>
        [Fact]
        public void SaveHelperReadsBackWhatWasWritten()
        {
            // Three dictionary levels around a string array that holds an empty string check that
            // deep nesting and a zero-length string both come back.
            var nested = new Dictionary<int, Dictionary<int, Dictionary<int, List<string[]>>>>
            {
                { 1, new Dictionary<int, Dictionary<int, List<string[]>>> { { 2, new Dictionary<int, List<string[]>> { { 3, new List<string[]> { new[] { "甲", "" } } } } } } }
            };
            // The keys are inserted as 9 then 4, and the test expects them back as 4, 9. The entry
            // for 4 holds an empty array.
            var sorted = new SortedDictionary<int, int[]> { { 9, new[] { 1, -2 } }, { 4, new int[0] } };
            var stream = new MemoryStream();
            var bw = new BinaryWriter(stream);
            bw.Write(-7);
            bw.Write("名字");
            bw.Write(true);
            bw.Write(SaveHelper.Save(nested));
            bw.Write(SaveHelper.Save(sorted));
            // A null list is saved here, and Load must give back null rather than an empty list.
            bw.Write(SaveHelper.Save<List<int>>(null));
            bw.Write(SaveHelper.Save(new List<int[]> { new[] { 5 } }));
            bw.Write(-8);
            // The stream is rewound so the reader starts at the first written value.
            stream.Position = 0;
            var br = new BinaryReader(stream);

            // Each Load must come in the same order and with the same type as the write it
            // matches, because nothing in the stream marks where one value ends and the next
            // begins.
            SaveHelper.Load(br, out int number);
            SaveHelper.Load(br, out string text);
            SaveHelper.Load(br, out bool flag);
            SaveHelper.Load(br, out Dictionary<int, Dictionary<int, Dictionary<int, List<string[]>>>> nestedBack);
            SaveHelper.Load(br, out SortedDictionary<int, int[]> sortedBack);
            SaveHelper.Load(br, out List<int> none);
            SaveHelper.Load(br, out List<int[]> arrays);
            SaveHelper.Load(br, out int last);

            Assert.Equal((-7, "名字", true, -8), (number, text, flag, last));
            Assert.Equal(new[] { "甲", "" }, nestedBack[1][2][3][0]);
            Assert.Equal(new[] { 4, 9 }, sortedBack.Keys);
            Assert.Equal(new[] { 1, -2 }, sortedBack[9]);
            Assert.Null(none);
            Assert.Equal(new[] { 5 }, arrays.Single());
            // Reaching the end of the stream exactly shows that no bytes were left unread.
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void SaveHelperRefusesABlockCutShort()
        {
            var bytes = SaveHelper.Save(new List<int> { 1, 2, 3 });
            // The last byte of a three-element list is dropped. Load must throw rather than return
            // a partial list.
            var br = new BinaryReader(new MemoryStream(bytes.Take(bytes.Length - 1).ToArray()));
            Assert.Throws<EndOfStreamException>(() => SaveHelper.Load(br, out List<int> _));
        }

        [Fact]
        public void BinarySectionsComeBackUnchanged()
        {
            // The fixture's F0 is saved, loaded into a fresh F0 and saved again, and both byte
            // arrays must match. The null _storyShopLevel must stay null through the round trip.
            var f0Bytes = GameFixture.NewF0().SaveV1();
            var f0 = new F0();
            f0.Load(f0Bytes);
            Assert.Null(f0._storyShopLevel);
            Assert.Equal("张三", f0._mainActorName);
            Assert.Equal(f0Bytes, f0.SaveV1());

            var f8 = new F8();
            f8.FillData();
            // One life entry is added on top of FillData's contents, and it must come back through
            // SaveV1 and Load.
            f8._actorLifeMassage.Add(1, new List<int[]> { new[] { 1, 2 } });
            var f8Back = new F8();
            f8Back.Load(f8.SaveV1());
            Assert.Equal(new[] { 1, 2 }, f8Back._actorLifeMassage[1][0]);
        }

        [Fact]
        public void SaveFolderOpensAndEachSectionComesBackThroughSave()
        {
            var folder = GameFixture.WriteSave();
            // Every file listed in SF.FileNames is read up front so the bytes can be compared
            // after two saves.
            var before = SF.FileNames.Select(name => File.ReadAllBytes(Path.Combine(folder, name))).ToArray();

            var sf = new SF(folder);
            Assert.All(Enumerable.Range(0, 9), n => Assert.True(sf.CanAccess("SF" + n)));
            Assert.Equal(3, sf.SF1._xxLevel);
            sf.Save();
            // The second save goes through a fresh SF that reads what the first save wrote. It
            // therefore checks that load and save are stable, not just one save.
            new SF(folder).Save();

            Assert.Equal(before, SF.FileNames.Select(name => File.ReadAllBytes(Path.Combine(folder, name))).ToArray());
        }

        [Fact]
        public void MissingOrDamagedSectionsLeaveOnlyThemUnusable()
        {
            // Section 3's file must not exist in this folder, and Save must not create it.
            var folder = GameFixture.WriteSave(3);
            string Path_(int n) => Path.Combine(folder, SF.FileNames[n]);
            var f0 = File.ReadAllBytes(Path_(0));
            // One byte of section 0 is overwritten so that the section no longer loads.
            f0[6] = 2;
            File.WriteAllBytes(Path_(0), f0);
            File.WriteAllText(Path_(5), "{ not json");
            // Section 8 is cut down to its first 12 bytes.
            var f8 = File.ReadAllBytes(Path_(8)).Take(12).ToArray();
            File.WriteAllBytes(Path_(8), f8);

            var sf = new SF(folder);
            // Sections 0, 3, 5 and 8 are missing or damaged, so only the other five are
            // accessible.
            Assert.Equal(new[] { 1, 2, 4, 6, 7 }, Enumerable.Range(0, 9).Where(n => sf.CanAccess("SF" + n)));
            // A name beyond SF8 is refused rather than failing.
            Assert.False(sf.CanAccess("SF9"));
            // Save must leave every unusable section exactly as it found it.
            sf.Save();

            Assert.False(File.Exists(Path_(3)));
            Assert.Equal(f0, File.ReadAllBytes(Path_(0)));
            Assert.Equal(f8, File.ReadAllBytes(Path_(8)));
            Assert.Equal("{ not json", File.ReadAllText(Path_(5)));
        }
    }
}
