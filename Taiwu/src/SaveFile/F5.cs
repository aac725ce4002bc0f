/*
 * Maps "_worldMapState" onto a nested table of int arrays; the property stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Taiwu.SaveFile
{
    public class F5
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "_worldMapState")]
        public Dictionary<int, Dictionary<int, Int32[]>> WorldMapState { get; set; }
    }
}
