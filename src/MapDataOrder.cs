/*
 * Mirrors an order row as strings: order number, driver, unit, trailer, status and sub-status,
 * stop address, the order, appointment, send, arrival, completion and departure times, and the
 * stop coordinates.
 */
namespace GeoWcfLibrary
{

    public class MapDataOrder
    {
        public string OD_OrderNo { get; set; }
        public string OD_DriverNo { get; set; }
        public string OD_UnitId { get; set; }
        public string OD_Trailer { get; set; }
        public string OD_Status { get; set; }
        public string OD_SubStatus { get; set; }
        public string OD_Company { get; set; }
        public string OD_Address1 { get; set; }
        public string OD_Address2 { get; set; }
        public string OD_City { get; set; }
        public string OD_Prov { get; set; }
        public string OD_Country { get; set; }
        public string OD_Postal { get; set; }
        /// <summary>
        /// Times are plain strings, so any formatting or time-zone shift has to happen before they
        /// are assigned.
        /// </summary>
        public string OD_OrderTime { get; set; }
        public string OD_Appt { get; set; }
        public string OD_SendTime { get; set; }
        public string OD_Arrived { get; set; }
        public string OD_Comp_Date { get; set; }
        public string OD_Departed { get; set; }
        public string OD_Stop_Lat { get; set; }
        public string OD_Stop_Lon { get; set; }
    }
}
