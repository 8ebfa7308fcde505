/*
 * Has one string property per column returned by DbQuery's single-order queries
 * (GetOrderInfoByOrdId, GetOrderInfoByOrdNo, GetOrderInfo), speeds and distances included.
 */
namespace GeoWcfLibrary
{
    public class OrderData
    {
        public string OD_ID { get; set; }
        public string OD_DepartId { get; set; }
        public string OD_OrderNo { get; set; }
        public string OD_UnitId { get; set; }
        public string OD_Company { get; set; }
        public string OD_Address1 { get; set; }
        public string OD_Address2 { get; set; }
        public string OD_City { get; set; }
        public string OD_Prov { get; set; }
        public string OD_Country { get; set; }
        public string OD_Postal { get; set; }
        /// <summary>
        /// Stop_Lat and Stop_Lon correspond to the OD_Stop_Lat and OD_Stop_Lon columns; these are
        /// the only names that differ from the query output.
        /// </summary>
        public string Stop_Lat { get; set; }
        public string Stop_Lon { get; set; }
        public string GO_Arrived { get; set; }
        public string GO_Departed { get; set; }
        public string GO_Arr_Lat { get; set; }
        public string GO_Arr_Lon { get; set; }
        public string GO_Dep_Lat { get; set; }
        public string GO_Dep_Lon { get; set; }
        public string GO_ArrSpeed { get; set; }
        public string GO_DepSpeed { get; set; }
        public string GO_ArrDistance { get; set; }
        public string GO_DepDistance { get; set; }
    }
}
