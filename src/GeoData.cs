/*
 * Carries one location point together with the order's stop coordinates, the recorded arrival and
 * departure times and coordinates, and a distance; only speed and distance are numeric, and every
 * other value stays text.
 */
namespace GeoWcfLibrary
{
    public class GeoData
    {
        public string Loc_Lat { get; set; }
        public string Loc_Lon { get; set; }
        public double Loc_Speed { get; set; }
        public string Loc_DateTime { get; set; }
        public string Stop_Lat { get; set; }
        public string Stop_Lon { get; set; }
        public string GO_Arrived { get; set; }
        public string GO_Departed { get; set; }
        public string GO_Arr_Lat { get; set; }
        public string GO_Arr_Lon { get; set; }
        public string GO_Dep_Lat { get; set; }
        public string GO_Dep_Lon { get; set; }
        public double Distance { get; set; }
    }
}
