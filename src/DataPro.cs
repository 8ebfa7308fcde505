/*
 * Reads order, location and GPS data from the DbPro.db_frims database for arrival and departure
 * checks, maps and tracks. Each public method gets an SQL string from DbQuery or DbQueryMap and
 * runs it through a new DbPro. It then hands the resulting DataTable to a private mapper that
 * builds OrderData, GeoData or GpsData objects. The location mappers filter differently: some keep
 * only points near the stop and drop repeated timestamps, while others keep every row. Each method
 * returns null, not an empty result, when the query yields no rows.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;

namespace GeoWcfLibrary
{
    public class DataPro
    {
        #region For knowing arrived and departed dateTime (for getting Driver's location)
        /// <summary>
        /// Get Order data by order id. And return destination infomation and Actual Arrival and departed time. No error handling.
        /// </summary>
        /// <param name="ordId">Order id</param>
        /// <returns></returns>
        public OrderData GetOrderDataByOrd(string ordId)
        {
            // This method only builds the SQL for the order id; GetOrderData then picks which
            // returned row becomes the result.
            DbQuery dbQuery = new DbQuery();
            string mSql = dbQuery.GetOrderInfoByOrdId(ordId);

            OrderData ret = GetOrderData(mSql);

            return ret;
        }

        /// <summary>
        /// Same flow as GetOrderDataByOrd, but GetOrderInfoByOrdNo builds the SQL from the order
        /// number.
        /// </summary>
        public OrderData GetOrderDataByPro(string proNo)
        {
            DbQuery dbQuery = new DbQuery();
            string mSql = dbQuery.GetOrderInfoByOrdNo(proNo);

            OrderData ret = GetOrderData(mSql);

            return ret;
        }

        /// <summary>
        /// Unlike the two methods above, this one passes the rows to the private GetOrderInfo
        /// overload, which takes the first row without checking GO_Arrived.
        /// </summary>
        public OrderData GetOrderInfo(string aId, string proNo)
        {
            DbQuery dbQuery = new DbQuery();
            string mSql = dbQuery.GetOrderInfo(aId, proNo);

            OrderData ret = GetOrderInfo(mSql);

            return ret;
        }

        private OrderData GetOrderData(string mSql)
        {
            // Stays null unless some row has a non-empty GO_Arrived value.
            OrderData ret = null;
            DataTable dt;

            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Every row is scanned and ret is replaced on each row that has an arrival time,
                // so the last such row in the query's order wins. For rows [arrived, empty,
                // arrived], the third row is returned.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string arrivalTime = dt.Rows[i]["GO_Arrived"].ToString();
                    // A database null in GO_Arrived becomes an empty string through ToString, so
                    // this check skips rows with no recorded arrival.
                    if (!string.IsNullOrEmpty(arrivalTime))
                    {
                        ret = new OrderData();

                        DataRow dr = dt.Rows[i];
                        ret.OD_ID = dr["OD_ID"].ToString();
                        ret.OD_DepartId = dr["OD_DepartId"].ToString();
                        ret.OD_OrderNo = dr["OD_OrderNo"].ToString();
                        // Address and unit fields are trimmed of trailing whitespace. Ids,
                        // coordinates and the GO_ arrival and departure values are kept exactly as
                        // ToString renders them.
                        ret.OD_UnitId = dr["OD_UnitId"].ToString().TrimEnd();
                        ret.OD_Company = dr["OD_Company"].ToString().TrimEnd();
                        ret.OD_Address1 = dr["OD_Address1"].ToString().TrimEnd();
                        ret.OD_Address2 = dr["OD_Address2"].ToString().TrimEnd();
                        ret.OD_City = dr["OD_City"].ToString().TrimEnd();
                        ret.OD_Prov = dr["OD_Prov"].ToString().TrimEnd();
                        ret.OD_Country = dr["OD_Country"].ToString().TrimEnd();
                        ret.OD_Postal = dr["OD_Postal"].ToString().TrimEnd();
                        ret.Stop_Lat = dr["OD_Stop_Lat"].ToString();
                        ret.Stop_Lon = dr["OD_Stop_Lon"].ToString();

                        ret.GO_Arrived = dr["GO_Arrived"].ToString();
                        ret.GO_Departed = dr["GO_Departed"].ToString();
                        ret.GO_Arr_Lat = dr["GO_Arr_Lat"].ToString();
                        ret.GO_Arr_Lon = dr["GO_Arr_Lon"].ToString();
                        ret.GO_Dep_Lat = dr["GO_Dep_Lat"].ToString();
                        ret.GO_Dep_Lon = dr["GO_Dep_Lon"].ToString();
                        ret.GO_ArrSpeed = dr["GO_ArrSpeed"].ToString();
                        ret.GO_DepSpeed = dr["GO_DepSpeed"].ToString();
                        ret.GO_ArrDistance = dr["GO_ArrDistance"].ToString();
                        ret.GO_DepDistance = dr["GO_DepDistance"].ToString();
                    }
                }
            }

            return ret;
        }

        #endregion

        #region For Map

        /// <summary>
        /// Get within 500m geo-location of the order's destination by OdId (for kml)
        /// </summary>
        /// <param name="ordId"></param>
        /// <returns></returns>
        public List<GeoData> GetKmGeoDataListByOrdId(string ordId)
        {
            // The SQL selects locations for the order id. GetKmGeoDataList then keeps only points
            // whose computed distance to the stop is below 500.
            DbQuery dbQuery = new DbQuery();
            string mSql = dbQuery.GetTop100LocByOrdId(ordId);

            List<GeoData> ret = GetKmGeoDataList(mSql);

            return ret;
        }

        /// <summary>
        /// Get within 500m geo-location of the order's destination by OdNo (for kml)
        /// </summary>
        /// <param name="ordNo"></param>
        /// <returns></returns>
        public List<GeoData> GetKmGeoDataListByOrdNo(string ordNo)
        {
            DbQuery dbQuery = new DbQuery();
            string mSql = dbQuery.GetTop100LocByOrdNo(ordNo);

            List<GeoData> ret = GetKmGeoDataList(mSql);

            return ret;
        }

        /// <summary>
        /// Uses GetGeoDataList, which drops repeated timestamps but, unlike the two methods above,
        /// applies no distance limit.
        /// </summary>
        public List<GeoData> GetGeoDataListAfterOrderByOrdNo(string assetId, string ordNo)
        {
            DbQuery dbQuery = new DbQuery();
            string mSql = dbQuery.Get100LocAfterOrderByOrdNo(assetId, ordNo);

            List<GeoData> ret = GetGeoDataList(mSql);

            return ret;
        }

        /// <summary>
        /// Shared by both order lookups above; the distance and timestamp rules live here rather
        /// than in the SQL.
        /// </summary>
        private List<GeoData> GetKmGeoDataList(string mSql)
        {
            List<GeoData> ret = null;
            DataTable dt;

            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                ret = new List<GeoData>();
                foreach (DataRow dr in dt.Rows)
                {
                    GeoData geo = GetGeoData(dr);
                    // Distance is whatever GeoCom.GetDistance returns for the stop and the point.
                    // Rows at or beyond 500 are skipped entirely, even when no point has been kept
                    // yet.
                    if (geo.Distance < 500)
                    {
                        if (ret.Count > 0)
                        {
                            GeoData lastGeo = ret[ret.Count - 1];
                            // Only the last kept point is compared, so a repeated timestamp is
                            // dropped only when it is adjacent in the kept sequence: times T1, T1,
                            // T2, T1 give T1, T2, T1. The comparison is plain string equality on
                            // the ToString text.
                            if (lastGeo.Loc_DateTime != geo.Loc_DateTime)
                            {
                                ret.Add(geo);
                            }
                        }
                        else
                        {
                            ret.Add(geo);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Applies the same repeated-timestamp rule as GetKmGeoDataList but has no distance filter,
        /// so every row with a new timestamp is kept.
        /// </summary>
        private List<GeoData> GetGeoDataList(string mSql)
        {
            List<GeoData> ret = null;
            DataTable dt;

            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                ret = new List<GeoData>();
                foreach (DataRow dr in dt.Rows)
                {
                    GeoData geo = GetGeoData(dr);
                    if (ret.Count > 0)
                    {
                        GeoData lastGeo = ret[ret.Count - 1];
                        if (lastGeo.Loc_DateTime != geo.Loc_DateTime)
                        {
                            ret.Add(geo);
                        }
                    }
                    else
                    {
                        ret.Add(geo);
                    }
                }
            }

            return ret;
        }

        private GeoData GetGeoData(DataRow dr)
        {
            GeoData ret = new GeoData();
            // Coordinates stay strings; the longitude comes from the column Loc_Long.
            ret.Loc_Lat = dr["Loc_Lat"].ToString();
            ret.Loc_Lon = dr["Loc_Long"].ToString();
            // double.Parse uses the current culture. A null Loc_Speed becomes an empty string,
            // which throws FormatException and propagates out of the public caller.
            ret.Loc_Speed = double.Parse(dr["Loc_Speed"].ToString());
            ret.Loc_DateTime = dr["Loc_DateTime"].ToString();
            ret.Stop_Lat = dr["OD_Stop_Lat"].ToString();
            ret.Stop_Lon = dr["OD_Stop_Lon"].ToString();

            // The stop coordinates are passed first and the point second; the result feeds the
            // distance filter in GetKmGeoDataList.
            double distance = GeoCom.GetDistance(ret.Stop_Lat, ret.Stop_Lon, ret.Loc_Lat, ret.Loc_Lon);
            ret.Distance = distance;

            return ret;
        }

        /// <summary>
        /// This private overload is chosen by its single string argument. It reads only the first
        /// row and has no GO_Arrived check, so it returns an order even when no arrival is
        /// recorded.
        /// </summary>
        private OrderData GetOrderInfo(string mSql)
        {
            OrderData ret = null;
            DataTable dt;

            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                ret = new OrderData();

                DataRow dr = dt.Rows[0];
                ret.OD_ID = dr["OD_ID"].ToString();
                ret.OD_DepartId = dr["OD_DepartId"].ToString();
                ret.OD_OrderNo = dr["OD_OrderNo"].ToString();
                ret.OD_UnitId = dr["OD_UnitId"].ToString().TrimEnd();
                ret.OD_Company = dr["OD_Company"].ToString().TrimEnd();
                ret.OD_Address1 = dr["OD_Address1"].ToString().TrimEnd();
                ret.OD_Address2 = dr["OD_Address2"].ToString().TrimEnd();
                ret.OD_City = dr["OD_City"].ToString().TrimEnd();
                ret.OD_Prov = dr["OD_Prov"].ToString().TrimEnd();
                ret.OD_Country = dr["OD_Country"].ToString().TrimEnd();
                ret.OD_Postal = dr["OD_Postal"].ToString().TrimEnd();
                ret.Stop_Lat = dr["OD_Stop_Lat"].ToString();
                ret.Stop_Lon = dr["OD_Stop_Lon"].ToString();
                ret.GO_Arrived = dr["GO_Arrived"].ToString();
                ret.GO_Departed = dr["GO_Departed"].ToString();
                ret.GO_Arr_Lat = dr["GO_Arr_Lat"].ToString();
                ret.GO_Arr_Lon = dr["GO_Arr_Lon"].ToString();
                ret.GO_Dep_Lat = dr["GO_Dep_Lat"].ToString();
                ret.GO_Dep_Lon = dr["GO_Dep_Lon"].ToString();
                ret.GO_ArrSpeed = dr["GO_ArrSpeed"].ToString();
                ret.GO_DepSpeed = dr["GO_DepSpeed"].ToString();
                ret.GO_ArrDistance = dr["GO_ArrDistance"].ToString();
                ret.GO_DepDistance = dr["GO_DepDistance"].ToString();
            }

            return ret;
        }

        #endregion

        #region For 2nd version because proNo is duplicated.

        /// <summary>
        /// Get Order data by OD_DriverNo. And return destination infomation and Actual Arrival and departed time. No error handling. (for 2nd version)
        /// </summary>
        /// <param name="proNo">OD_DriverNo</param>
        /// <returns>Order Data object.</returns>
        public OrderData GetOrderInfoB(string proNo)
        {
            // GetOrderInfoB builds SQL keyed by the value passed as proNo, and the rows go to
            // GetOrderDataB.
            DbQuery dbQuery = new DbQuery();
            string mSql = dbQuery.GetOrderInfoB(proNo);

            OrderData ret = GetOrderDataB(mSql);

            return ret;
        }

        private OrderData GetOrderDataB(string mSql)
        {
            OrderData ret = null;
            DataTable dt;

            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Here the arrival test uses OD_Arrived instead of GO_Arrived; as in
                    // GetOrderData, the last row with a non-empty arrival wins.
                    string arrivalTime = dt.Rows[i]["OD_Arrived"].ToString();
                    if (!string.IsNullOrEmpty(arrivalTime))
                    {
                        ret = new OrderData();

                        DataRow dr = dt.Rows[i];
                        ret.OD_ID = dr["OD_ID"].ToString();
                        ret.OD_DepartId = dr["OD_DepartId"].ToString();
                        ret.OD_OrderNo = dr["OD_OrderNo"].ToString();
                        ret.OD_UnitId = dr["OD_UnitId"].ToString().TrimEnd();
                        ret.OD_Company = dr["OD_Company"].ToString().TrimEnd();
                        ret.OD_Address1 = dr["OD_Address1"].ToString().TrimEnd();
                        ret.OD_Address2 = dr["OD_Address2"].ToString().TrimEnd();
                        ret.OD_City = dr["OD_City"].ToString().TrimEnd();
                        ret.OD_Prov = dr["OD_Prov"].ToString().TrimEnd();
                        ret.OD_Country = dr["OD_Country"].ToString().TrimEnd();
                        ret.OD_Postal = dr["OD_Postal"].ToString().TrimEnd();
                        ret.Stop_Lat = dr["OD_Stop_Lat"].ToString();
                        ret.Stop_Lon = dr["OD_Stop_Lon"].ToString();
                        // The order's own OD_Arrived and OD_Departed values are stored in the GO_
                        // properties. The GO_ location, speed and distance properties are left
                        // unset.
                        ret.GO_Arrived = dr["OD_Arrived"].ToString();
                        ret.GO_Departed = dr["OD_Departed"].ToString();
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Get geo-location around the order's destination (for 2nd version)
        /// </summary>
        /// <param name="proNo">OD_DriverNo</param>
        /// <returns>Geo Data list.</returns>
        public List<GeoData> GetLocAroundDestination(string proNo)
        {
            DbQuery dbQuery = new DbQuery();
            string mSql = dbQuery.GetLocAroundDestination(proNo);

            List<GeoData> ret = null;
            DataTable dt;

            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);

            // Every row is kept in query order. Unlike GetKmGeoDataList, there is no distance
            // filter and no repeated-timestamp check.
            if (dt != null && dt.Rows.Count > 0)
            {
                ret = new List<GeoData>();
                foreach (DataRow dr in dt.Rows)
                {
                    GeoData geo = GetGeoDataB(dr);
                    ret.Add(geo);
                }
            }

            return ret;
        }

        /// <summary>
        /// Maps the same columns as GetGeoData, including the distance to the stop, which is filled
        /// in even though GetLocAroundDestination does not filter on it.
        /// </summary>
        private GeoData GetGeoDataB(DataRow dr)
        {
            GeoData ret = new GeoData();
            ret.Loc_Lat = dr["Loc_Lat"].ToString();
            ret.Loc_Lon = dr["Loc_Long"].ToString();
            ret.Loc_Speed = double.Parse(dr["Loc_Speed"].ToString());
            ret.Loc_DateTime = dr["Loc_DateTime"].ToString();
            ret.Stop_Lat = dr["OD_Stop_Lat"].ToString();
            ret.Stop_Lon = dr["OD_Stop_Lon"].ToString();

            double distance = GeoCom.GetDistance(ret.Stop_Lat, ret.Stop_Lon, ret.Loc_Lat, ret.Loc_Lon);
            ret.Distance = distance;

            return ret;
        }

        #endregion

        #region For GPS track

        /// <summary>
        /// Get GPS points of an asset between two date-times
        /// </summary>
        /// <param name="id"></param>
        /// <param name="frdt">From date-time</param>
        /// <param name="todt">To date-time</param>
        /// <returns>Gps Data list.</returns>
        public List<GpsData> GetGpsDataList(string id, string frdt, string todt)
        {
            // The SQL comes from DbQueryMap, with the asset id and both date-time strings passed
            // through unchanged.
            DbQueryMap dbQuery = new DbQueryMap();
            string mSql = dbQuery.GetGpsDataSql(id, frdt, todt);

            List<GpsData> ret = null;
            DataTable dt;

            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                ret = new List<GpsData>();
                foreach (DataRow dr in dt.Rows)
                {
                    GpsData gps = GetGpsData(dr);
                    ret.Add(gps);
                }
            }

            return ret;
        }

        private GpsData GetGpsData(DataRow dr)
        {
            GpsData ret = new GpsData();
            // Unlike GeoData, latitude and longitude are parsed to double here, so an empty or
            // non-numeric value throws FormatException.
            ret.lat = double.Parse(dr["Loc_Lat"].ToString());
            ret.lng = double.Parse(dr["Loc_Long"].ToString());

            double speed = double.Parse(dr["Loc_Speed"].ToString());
            string timeStamp = dr["Loc_TimeStamp"].ToString();
            // The label joins the timestamp text directly to the speed, shown with two decimals
            // and no separator. A speed of 42.5 gives the timestamp followed by Speed(42.50).
            ret.text = timeStamp + "Speed(" + speed.ToString("F2") + ")";

            return ret;
        }

        #endregion
    }
}
