/*
 * Builds an order's route. It decrypts the token, reads the order's header row, and only if that
 * row exists, reads its location rows for the given start time and appends them in the order the
 * query returns. If the first query yields no rows or fails, the result is a RouteObj still in its
 * constructed state with an empty LocList.
 */
using System.Data;

namespace GeoWcfLibrary.ordroute
{
    public class RoutePro
    {
        /// <summary>
        /// 根據加密的訂單號取得訂單資訊與路線
        /// </summary>
        /// <param name="ordNo">GetEncodePro 產生的加密訂單號</param>
        /// <param name="startTime">起始時間(可空白)</param>
        /// <returns></returns>
        public RouteObj GetRouteData(string ordNo, string startTime)
        {
            // The encode tests show that an altered token, or one with a wrong check sum, decrypts
            // to empty text. That value goes into both queries unchanged.
            string proNo = Encode.Decryption(ordNo);
            RouteObj ret = new RouteObj();

            DbQueryMap dbQuery = new DbQueryMap();
            string mSql = dbQuery.GetOrderInfoSql(proNo);
            DataTable dt;

            DbPro dbPro = new DbPro();
            // The returned error text is ignored and only dt is checked. The DbPro tests show dt
            // is null after a failed connection or statement.
            dbPro.GetData(DbPro.db_frims, mSql, out dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                // If several rows come back, only the first is used.
                DataRow dr = dt.Rows[0];
                ret.OrdInfo.OD_ID = dr["OD_ID"].ToString();
                // TrimEnd drops trailing spaces from the text fields. Ids, status and coordinates
                // are copied untrimmed.
                ret.OrdInfo.OD_OrderNo = dr["OD_OrderNo"].ToString().TrimEnd();
                ret.OrdInfo.OD_Status = dr["OD_Status"].ToString();
                ret.OrdInfo.OD_Company = dr["OD_Company"].ToString().TrimEnd();
                ret.OrdInfo.OD_Stop_Lat = dr["OD_Stop_Lat"].ToString();
                ret.OrdInfo.OD_Stop_Lon = dr["OD_Stop_Lon"].ToString();
                ret.OrdInfo.OD_Ready_At = dr["OD_Ready_At"].ToString().TrimEnd();
                ret.OrdInfo.OD_Arrived = dr["OD_Arrived"].ToString().TrimEnd();
                ret.OrdInfo.OD_Departed = dr["OD_Departed"].ToString().TrimEnd();

                mSql = dbQuery.GetRouteDataSql(startTime, proNo);
                // dt is reused for the route rows. If this second query fails, OrdInfo stays
                // filled and LocList stays empty.
                dbPro.GetData(DbPro.db_frims, mSql, out dt);

                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        RouteLoc loc = new RouteLoc();
                        loc.Loc_Record_ID = row["Loc_Record_ID"].ToString();
                        loc.Asset_ID = row["Asset_ID"].ToString().TrimEnd();
                        loc.Loc_Lat = row["Loc_Lat"].ToString();
                        loc.Loc_Long = row["Loc_Long"].ToString();
                        loc.Loc_Record_Time = row["Loc_Record_Time"].ToString();
                        loc.Loc_TimeStamp = row["Loc_TimeStamp"].ToString().TrimEnd();
                        loc.Local_TimeStamp = row["Local_TimeStamp"].ToString().TrimEnd();
                        ret.LocList.Add(loc);
                    }
                }
            }

            return ret;
        }
    }
}
