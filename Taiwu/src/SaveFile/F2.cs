/*
 * Holds one four-level table read from the JSON key "_homeBuildingsDate". It starts empty, so an
 * absent key never leaves it null.
 */
using System;
using System.Collections.Generic;

namespace Taiwu.SaveFile
{
    public class F2
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "_homeBuildingsDate")]
        public Dictionary<int, Dictionary<int, Dictionary<int, Int32[]>>> _homeBuildingsData = new Dictionary<int, Dictionary<int, Dictionary<int, int[]>>>();
    }
}
