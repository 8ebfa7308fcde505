/*
 * Internal string holder for a date range, a type, a terminal and a Twg value.
 */
namespace GeoWcfLibrary
{
    class HotSpotObj
    {
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Type { get; set; }
        public string Terminal { get; set; }
        public string Twg { get; set; }
    }
}
