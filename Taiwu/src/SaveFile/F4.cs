/*
 * Maps the "_newWorldDate" JSON key onto a three-level table of strings, which stays null until
 * deserialized or set.
 */
using System;
using System.Collections.Generic;

namespace Taiwu.SaveFile
{
    public class F4
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "_newWorldDate")]
        public Dictionary<int, Dictionary<int, Dictionary<int, String>>> NewWorldDate { get; set; }
    }
}
