/*
 * Maps two JSON keys onto nested tables of int lists and of ints. Both start empty, so a key
 * missing from the JSON leaves an empty table instead of null.
 */
using System.Collections.Generic;

namespace Taiwu.SaveFile
{
    public class F7
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "_worldMapActorDate")]
        public Dictionary<int, Dictionary<int, List<int>>> WorldMapActorData = new Dictionary<int, Dictionary<int, List<int>>>();

        [Newtonsoft.Json.JsonProperty(PropertyName = "_worldMapWorkState")]
        public Dictionary<int, Dictionary<int, int>> WorldMapWorkState = new Dictionary<int, Dictionary<int, int>>();
    }
}
