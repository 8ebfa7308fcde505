/*
 * Status envelope with a title and detail lines; a new instance starts as OK with an empty,
 * non-null Detail list.
 */
using System.Collections.Generic;

namespace GeoWcfLibrary
{
    public class Result
    {
        public string Title { get; set; }
        public List<string> Detail { get; set; }

        public Result()
        {
            Title = "OK";
            Detail = new List<string>();
        }
    }
}
