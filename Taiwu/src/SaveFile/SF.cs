/*
 * One save folder, as nine sections: SF0 to SF8 hold F0 to F8. Section 0 and section 8 are binary
 * (F0.Load and F8.Load, written back by SaveV1); sections 1 to 7 are JSON by their JsonProperty
 * names. A section whose file is missing or cannot be read stays null, CanAccess says so, and Save
 * leaves its file as it is.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace Taiwu.SaveFile
{
    public class SF
    {
        /// <summary>
        /// Section n is read from and written to FileNames[n] in the save folder.
        /// </summary>
        public static readonly string[] FileNames =
        {
            "Date_0.tw", "Date_1.tw", "Date_2.tw", "Date_3.tw", "Date_4.tw",
            "Date_5.tw", "Date_6.tw", "Date_7.tw", "Date_8.tw"
        };

        private static readonly Type[] JsonSections = { typeof(F1), typeof(F2), typeof(F3), typeof(F4), typeof(F5), typeof(F6), typeof(F7) };

        private readonly object[] sections = new object[9];

        public string Folder { get; private set; }

        public F0 SF0 => (F0)sections[0];
        public F1 SF1 => (F1)sections[1];
        public F2 SF2 => (F2)sections[2];
        public F3 SF3 => (F3)sections[3];
        public F4 SF4 => (F4)sections[4];
        public F5 SF5 => (F5)sections[5];
        public F6 SF6 => (F6)sections[6];
        public F7 SF7 => (F7)sections[7];
        public F8 SF8 => (F8)sections[8];

        public SF(string folder)
        {
            Folder = folder;
            sections[0] = Read(0, bytes => { var f0 = new F0(); f0.Load(bytes); return f0; });
            for (int n = 1; n < 8; n++)
                sections[n] = Read(n, bytes => JsonConvert.DeserializeObject(Encoding.UTF8.GetString(bytes), JsonSections[n - 1]));
            sections[8] = Read(8, bytes => { var f8 = new F8(); f8.Load(bytes); return f8; });
        }

        private object Read(int n, Func<byte[], object> parse)
        {
            try
            {
                return parse(File.ReadAllBytes(Path.Combine(Folder, FileNames[n])));
            }
            catch (Exception e)
            {
                Logger.Write($"SF-{FileNames[n]}", e);
                return null;
            }
        }

        /// <summary>
        /// True when the section named "SF0" to "SF8" was read.
        /// </summary>
        public bool CanAccess(string name)
        {
            return name != null && name.StartsWith("SF") && int.TryParse(name.Substring(2), out int n)
                && n >= 0 && n < sections.Length && sections[n] != null;
        }

        public void Save()
        {
            for (int n = 0; n < sections.Length; n++)
            {
                if (sections[n] == null) continue;
                var bytes = n == 0 ? SF0.SaveV1()
                    : n == 8 ? SF8.SaveV1()
                    : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(sections[n]));
                File.WriteAllBytes(Path.Combine(Folder, FileNames[n]), bytes);
            }
        }
    }
}
