/*
 * Maps "_mapPlaceShowDate" onto MapPlaceShowData, a two-level int table that stays null until
 * assigned.
 */
using System.Collections.Generic;

namespace Taiwu.SaveFile
{
    public class F6
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "_mapPlaceShowDate")]
        public Dictionary<int, Dictionary<int, int>> MapPlaceShowData { get; set; }
    }
}
