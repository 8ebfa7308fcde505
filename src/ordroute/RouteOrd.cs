/*
 * Public-field summary of one order on a route: ids, status, company, stop coordinates, and ready,
 * arrival and departure times.
 */
namespace GeoWcfLibrary.ordroute
{
    public class RouteOrd
    {
        public string OD_ID;
        public string OD_OrderNo;
        public string OD_Status;
        public string OD_Company;
        public string OD_Stop_Lat;
        public string OD_Stop_Lon;
        public string OD_Ready_At;
        public string OD_Arrived;
        public string OD_Departed;

        /// <summary>
        /// The identifier and status fields default to 0 and all others to an empty string, so no
        /// field is null on a new instance.
        /// </summary>
        public RouteOrd()
        {
            OD_ID = "0";
            OD_OrderNo = "0";
            OD_Status = "0";
            OD_Company = "";
            OD_Stop_Lat = "";
            OD_Stop_Lon = "";
            OD_Ready_At = "";
            OD_Arrived = "";
            OD_Departed = "";
        }
    }
}
