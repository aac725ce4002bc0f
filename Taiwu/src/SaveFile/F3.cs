/*
 * Maps the "_placeResource" JSON key onto a nested int-array table property, which stays null
 * until set.
 */
using System;
using System.Collections.Generic;

namespace Taiwu.SaveFile
{
    public class F3
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "_placeResource")]
        public Dictionary<int, Dictionary<int, Int32[]>> PlaceResource { get; set; }
    }
}
