/*
 * Turns a JSON daily-log request into a list of daily-log rows. The JSON is deserialized into a
 * DailyLogAskObj, DailyLogQuery builds SQL from it, DbPro runs that SQL against DbPro.db_frims,
 * and each resulting row is mapped field by field to a DailyLogObj.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Web.Script.Serialization;

namespace GeoWcfLibrary
{
    public class DailyLogDataPro
    {
        /// <summary>
        /// Get List
        /// </summary>
        /// <param name="data">JSON string of the daily log request</param>
        /// <returns></returns>
        public List<DailyLogObj> GetList(string data)
        {
            // Nothing in this path catches exceptions, so any exception from the deserializer
            // reaches the caller.
            DailyLogAskObj obj = GetDailyLogAskObj(data);

            DailyLogQuery query = new DailyLogQuery();
            string mSql = query.GetSql(obj);

            // Returns null rather than an empty list when the query yields no table or no rows, so
            // callers must check for null.
            List<DailyLogObj> ret = GetDailyLogList(mSql);

            return ret;
        }

        private DailyLogAskObj GetDailyLogAskObj(string data)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();

            DailyLogAskObj obj = js.Deserialize<DailyLogAskObj>(data);

            return obj;
        }

        private List<DailyLogObj> GetDailyLogList(string mSql)
        {
            List<DailyLogObj> ret = null;
            DataTable dt;

            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);

            if (dt != null && dt.Rows.Count > 0)
            {
                ret = new List<DailyLogObj>();
                foreach (DataRow dr in dt.Rows)
                {
                    DailyLogObj obj = GetDailyLogObj(dr);
                    ret.Add(obj);
                }
            }

            return ret;
        }

        private DailyLogObj GetDailyLogObj(DataRow dr)
        {
            DailyLogObj ret = new DailyLogObj();
            // Each column is read through ToString, so a database null becomes an empty string,
            // and TrimEnd drops trailing whitespace. The column names must match the SELECT list
            // built by DailyLogQuery, or the DataRow indexer throws.
            ret.Depart = dr["Dept_Name"].ToString().TrimEnd();
            ret.User = dr["DLS_User"].ToString().TrimEnd();
            ret.Name = dr["DLS_Name"].ToString().TrimEnd();
            ret.Day = dr["DLS_Day"].ToString().TrimEnd();
            ret.OnDutyTime = dr["Sum_OnDuty"].ToString().TrimEnd();
            ret.OffDutyTime = dr["Sum_OffDuty"].ToString().TrimEnd();
            ret.BreakTime = dr["Sum_Break"].ToString().TrimEnd();

            return ret;
        }
    }
}
