/*
 * Serves map data for a department: the latest position of each asset, the department's orders and
 * the department's location. Each public method first passes the incoming department id through
 * ordroute.Encode.Decryption and builds SQL with DbQueryMap from the result. It then runs that SQL
 * with DbPro against DbPro.db_frims and maps the rows. Each method returns null when the query
 * yields no table or no rows.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;

namespace GeoWcfLibrary
{
    public class DataProMap
    {
        public List<MapData> GetLastMapData(string dept_id)
        {
            // The decrypted value, not the argument, is used for the SQL and is stored in each
            // MapData as Dept_Id.
            string dept = ordroute.Encode.Decryption(dept_id);
            List<MapData> ret = null;

            DbQueryMap dbQuery = new DbQueryMap();
            string mSql = dbQuery.GetLastMapDataSql(dept);
            DataTable dt;

            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);
            // GetList receives the decrypted id so it can stamp it on each entry.
            ret = GetList(dept, dt);

            return ret;
        }

        /// <summary>
        /// Relies on the rows arriving grouped by Asset_ID, with the wanted row first in each
        /// group, because only the first row of each consecutive run is kept.
        /// </summary>
        private List<MapData> GetList(string dept_id, DataTable dt)
        {
            List<MapData> ret = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                // Starts empty so the first row normally opens a new asset; a first row whose
                // Asset_ID is itself empty would match this value and be skipped.
                string assetId = "";
                ret = new List<MapData>();
                foreach (DataRow dr in dt.Rows)
                {
                    // Only the previous asset id is remembered, so rows for assets A, A, B, A
                    // yield entries A, B, A.
                    if (assetId != dr["Asset_ID"].ToString())
                    {
                        assetId = dr["Asset_ID"].ToString();
                        MapData map = new MapData();
                        map.Dept_Id = dept_id;
                        map.Asset_Id = assetId;
                        map.Cust_Name = dr["Cust_Name"].ToString().TrimEnd();
                        map.Dept_Name = dr["Dept_Name"].ToString().TrimEnd();
                        map.Asset_User = dr["Asset_User"].ToString().TrimEnd();
                        map.Asset_Bbid = dr["Asset_BBID"].ToString().TrimEnd();
                        map.Loc_Lat = dr["Loc_Lat"].ToString();
                        map.Loc_Lon = dr["Loc_Long"].ToString();
                        // Speed, both timestamps and Day_Dif are kept as ToString text, exactly as
                        // the query returns them.
                        map.Loc_Speed = dr["Loc_Speed"].ToString();
                        map.Local_TimeStamp = dr["Local_TimeStamp"].ToString();
                        map.Loc_TimeStamp = dr["Loc_TimeStamp"].ToString();
                        map.Day_Dif = dr["Day_Dif"].ToString();

                        ret.Add(map);
                    }
                }
            }
            return ret;
        }

        public List<MapDataOrder> GetOrderMapData(string dept_id)
        {
            string dept = ordroute.Encode.Decryption(dept_id);
            List<MapDataOrder> ret = null;

            DbQueryMap dbQuery = new DbQueryMap();
            string mSql = dbQuery.GetOrderMapDataSql(dept);
            DataTable dt;

            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);
            ret = GetOrderList(dt);

            return ret;
        }

        /// <summary>
        /// Builds one MapDataOrder per row, with no filtering or deduplication. Text fields are
        /// trimmed of trailing whitespace, while times and coordinates are not.
        /// </summary>
        private List<MapDataOrder> GetOrderList(DataTable dt)
        {
            List<MapDataOrder> ret = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                ret = new List<MapDataOrder>();
                foreach (DataRow dr in dt.Rows)
                {
                    MapDataOrder order = new MapDataOrder();
                    order.OD_OrderNo = dr["OD_OrderNo"].ToString().TrimEnd();
                    order.OD_DriverNo = dr["OD_DriverNo"].ToString().TrimEnd();
                    order.OD_UnitId = dr["OD_UnitId"].ToString().TrimEnd();
                    order.OD_Trailer = dr["OD_Trailer"].ToString().TrimEnd();
                    order.OD_Status = dr["OD_Status"].ToString().TrimEnd();
                    order.OD_SubStatus = dr["OD_SubStatus"].ToString().TrimEnd();
                    order.OD_Company = dr["OD_Company"].ToString().TrimEnd();
                    order.OD_Address1 = dr["OD_Address1"].ToString().TrimEnd();
                    order.OD_Address2 = dr["OD_Address2"].ToString().TrimEnd();
                    order.OD_City = dr["OD_City"].ToString().TrimEnd();
                    order.OD_Prov = dr["OD_Prov"].ToString().TrimEnd();
                    order.OD_Country = dr["OD_Country"].ToString().TrimEnd();
                    order.OD_Postal = dr["OD_Postal"].ToString().TrimEnd();
                    order.OD_OrderTime = dr["OD_OrderTime"].ToString();
                    order.OD_Appt = dr["OD_Appt"].ToString();
                    order.OD_SendTime = dr["OD_SendTime"].ToString();
                    order.OD_Arrived = dr["OD_Arrived"].ToString();
                    order.OD_Comp_Date = dr["OD_Comp_Date"].ToString();
                    order.OD_Departed = dr["OD_Departed"].ToString();
                    order.OD_Stop_Lat = dr["OD_Stop_Lat"].ToString();
                    order.OD_Stop_Lon = dr["OD_Stop_Lon"].ToString();
                    ret.Add(order);
                }
            }
            return ret;
        }

        public DeptLocation GetDeptLocation(string deptid)
        {
            // Same decryption step as the other methods; the SQL uses the decrypted id.
            string dept = ordroute.Encode.Decryption(deptid);
            DeptLocation ret = null;

            DbQueryMap dbQuery = new DbQueryMap();
            string mSql = dbQuery.GetDeptLocationSql(dept);
            DataTable dt;

            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row is used when the query returns several.
                DataRow dr = dt.Rows[0];
                ret = new DeptLocation();
                ret.DeptId = dr["Dept_ID"].ToString();
                ret.Lat = dr["Lat"].ToString();
                ret.Lon = dr["Lon"].ToString();
            }

            return ret;
        }
        
    }
}
