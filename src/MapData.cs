/*
 * Holds one asset's position row with its department, customer, user, coordinates, speed, local
 * and stored timestamps and a day difference, all kept as strings.
 */
namespace GeoWcfLibrary
{
    public class MapData
    {
        public string Dept_Id { get; set; }
        public string Dept_Name { get; set; }
        public string Cust_Name { get; set; }
        public string Asset_Id { get; set; }
        public string Asset_User { get; set; }
        public string Asset_Bbid { get; set; }
        public string Loc_Lat { get; set; }
        public string Loc_Lon { get; set; }
        public string Loc_Speed { get; set; }
        public string Local_TimeStamp { get; set; }
        public string Loc_TimeStamp { get; set; }
        public string Day_Dif { get; set; }
    }
}
