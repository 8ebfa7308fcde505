/*
 * Holds one place summary: department, company, address parts, coordinates and a count, with every
 * value kept as a string, Cnt included.
 */
namespace GeoWcfLibrary
{
    public class GeoHotSpot
    {
        public string Depart { get; set; }
        public string Company { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Prov { get; set; }
        public string Country { get; set; }
        public string Postal { get; set; }
        public string Cnt { get; set; }
        public string Lat { get; set; }
        public string Lon { get; set; }
    }
}
