/*
 * Holds one location record of a route as strings: record id, asset, latitude, longitude, record
 * time and two timestamps.
 */
namespace GeoWcfLibrary.ordroute
{
    public class RouteLoc
    {
        public string Loc_Record_ID { get; set; }
        public string Asset_ID { get; set; }
        public string Loc_Lat { get; set; }
        public string Loc_Long { get; set; }
        public string Loc_Record_Time { get; set; }
        public string Loc_TimeStamp { get; set; }
        public string Local_TimeStamp { get; set; }
    }
}
