/*
 * Turns a JSON hot-spot request into a list of grouped stop locations. GetGeoHotSpot deserializes
 * the text into a HotSpotObj and has DbHotSpotQuery build the SQL. It then runs that SQL on the
 * db_frims connection through DbPro and maps each returned row to a GeoHotSpot.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Device.Location;
using System.Web.Script.Serialization;

namespace GeoWcfLibrary
{
    public class DataProHotSpot
    {
        public List<GeoHotSpot> GetGeoHotSpot(string data)
        {
            HotSpotObj obj = GetHotSpotObj(data);

            DbHotSpotQuery query = new DbHotSpotQuery();
            string sql = query.GetSql(obj);

            List<GeoHotSpot> list = GetGeoHotSpotList(sql);

            return list;
        }

        private HotSpotObj GetHotSpotObj(string data)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            HotSpotObj obj = js.Deserialize<HotSpotObj>(data);
            return obj;
        }

        private List<GeoHotSpot> GetGeoHotSpotList(string mSql)
        {
            // Stays null unless rows come back, so callers get null rather than an empty list.
            // This holds both when nothing matches and when GetData leaves dt null after a
            // failure; GetData's returned error string is not read.
            List<GeoHotSpot> lst = null;
            DataTable dt;
            DbPro db = new DbPro();
            db.GetData(DbPro.db_frims, mSql, out dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                lst = new List<GeoHotSpot>();
                foreach (DataRow dr in dt.Rows)
                {
                    GeoHotSpot hot = GetGeoHotSpot(dr);
                    lst.Add(hot);
                }
            }
            return lst;
        }

        /// <summary>
        /// Every column is read as text with trailing spaces trimmed. A database NULL becomes an
        /// empty string, and Cnt and the coordinates arrive as strings rather than numbers.
        /// </summary>
        private GeoHotSpot GetGeoHotSpot(DataRow dr)
        {
            GeoHotSpot hot = new GeoHotSpot();
            hot.Depart = dr["Dept_Name"].ToString().TrimEnd();
            hot.Company = dr["OD_Company"].ToString().TrimEnd();
            hot.Address = dr["OD_Address1"].ToString().TrimEnd();
            hot.City = dr["OD_City"].ToString().TrimEnd();
            hot.Prov = dr["OD_Prov"].ToString().TrimEnd();
            hot.Country = dr["OD_Country"].ToString().TrimEnd();
            hot.Postal = dr["OD_Postal"].ToString().TrimEnd();
            hot.Cnt = dr["Cnt"].ToString().TrimEnd();
            hot.Lat = dr["OD_Stop_Lat"].ToString().TrimEnd();
            hot.Lon = dr["OD_Stop_Lon"].ToString().TrimEnd();
            return hot;
        }
    }
}
