/*
 * Looks up recorded locations near an order's destination and keeps those within 1000 of the stop.
 * Each public method gets from DbQuery2 an SQL string keyed by an order id or number.
 * GetKmGeoDataList2 runs that SQL through DbPro, maps rows with GetGeoData2, filters by distance
 * and drops adjacent repeated timestamps. Returns null when the query yields no rows.
 */
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;

namespace GeoWcfLibrary
{
    public class DataPro2
    {
        #region TEST FOR NEW RECORD

        /// <summary>
        /// Get within 1000m geo-location of the order's destination by OdId (for kml)
        /// </summary>
        /// <param name="ordId"></param>
        /// <returns></returns>
        public List<GeoData> GetGeoNearAadByOrd(string ordId)
        {
            // The Aad and Arr method pairs differ only in which DbQuery2 method builds the SQL;
            // the filtering afterwards is identical.
            DbQuery2 dbQuery = new DbQuery2();
            string mSql = dbQuery.GetGeoNearAadByOrd(ordId);

            List<GeoData> ret = GetKmGeoDataList2(mSql);

            return ret;
        }

        /// <summary>
        /// Get within 1000m geo-location of the order's destination by OdNo (for kml)
        /// </summary>
        /// <param name="ordNo"></param>
        /// <returns></returns>
        public List<GeoData> GetGeoNearAadByPro(string ordNo)
        {
            DbQuery2 dbQuery = new DbQuery2();
            string mSql = dbQuery.GetGeoNearAadByPro(ordNo);

            List<GeoData> ret = GetKmGeoDataList2(mSql);

            return ret;
        }

        /// <summary>
        /// Get within 1000m geo-location of the order's destination by OdId (for kml)
        /// </summary>
        /// <param name="ordId"></param>
        /// <returns></returns>
        public List<GeoData> GetGeoNearArrByOrd(string ordId)
        {
            DbQuery2 dbQuery = new DbQuery2();
            string mSql = dbQuery.GetGeoNearArrByOrd(ordId);

            List<GeoData> ret = GetKmGeoDataList2(mSql);

            return ret;
        }

        /// <summary>
        /// Get within 1000m geo-location of the order's destination by OdNo (for kml)
        /// </summary>
        /// <param name="ordNo"></param>
        /// <returns></returns>
        public List<GeoData> GetGeoNearArrByPro(string ordNo)
        {
            DbQuery2 dbQuery = new DbQuery2();
            string mSql = dbQuery.GetGeoNearArrByPro(ordNo);

            List<GeoData> ret = GetKmGeoDataList2(mSql);

            return ret;
        }

        /// <summary>
        /// Same flow as DataPro.GetKmGeoDataList, except for the 1000 cutoff and the extra GO_
        /// fields set by GetGeoData2.
        /// </summary>
        private List<GeoData> GetKmGeoDataList2(string mSql)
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
                    GeoData geo = GetGeoData2(dr);
                    // Rows at 1000 or more are skipped; the unit is whatever GeoCom.GetDistance
                    // returns.
                    if (geo.Distance < 1000)
                    {
                        if (ret.Count > 0)
                        {
                            // Only the last kept point is compared, so timestamps T1, T1, T2 give
                            // T1, T2, and a later non-adjacent T1 would be kept again.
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
            }

            return ret;
        }

        private GeoData GetGeoData2(DataRow dr)
        {
            GeoData ret = new GeoData();
            ret.Loc_Lat = dr["Loc_Lat"].ToString();
            ret.Loc_Lon = dr["Loc_Long"].ToString();
            ret.Loc_Speed = double.Parse(dr["Loc_Speed"].ToString());
            ret.Loc_DateTime = dr["Loc_DateTime"].ToString();
            ret.Stop_Lat = dr["OD_Stop_Lat"].ToString();
            ret.Stop_Lon = dr["OD_Stop_Lon"].ToString();
            // These columns must be in the SELECT list of every DbQuery2 query used here, or the
            // DataRow indexer throws.
            ret.GO_Arrived = dr["GO_Arrived"].ToString();
            ret.GO_Departed = dr["GO_Departed"].ToString();

            // The stop is passed first and the recorded point second; the result drives the 1000
            // cutoff.
            double distance = GeoCom.GetDistance(ret.Stop_Lat, ret.Stop_Lon, ret.Loc_Lat, ret.Loc_Lon);
            ret.Distance = distance;

            return ret;
        }

        #endregion

    }
}
