/*
 * Reads daily activity records, precomputed daily time summaries and customer lists from a SQL
 * database through DbPro, and turns every row into objects whose fields are all strings. Search
 * requests arrive as JSON decoded into DailyLogAskObj. The query classes turn its optional date
 * range, department prefix, user and name into a WHERE clause, doubling single quotes through
 * SqlValue.Quote. For per-customer summaries, DailySumTimePro first loads the customer's type
 * list, then fetches that customer's sorted records, then folds each run of rows for one person
 * and day into a DDailySumTimeObj. Each list-returning method yields null, not an empty list, when
 * the query gives no table or no rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Script.Serialization; 

namespace GeoWcfLibrary
{
    /// <summary>
    /// Prepares text for use inside a single-quoted SQL literal. Example: O'Neil becomes O''Neil,
    /// so the quote no longer ends the literal.
    /// </summary>
    internal static class SqlValue
    {
        public static string Quote(string value)
        {
            // A null value stays null, and string concatenation then treats it as empty, so a null
            // custId becomes the literal ''.
            return value == null ? null : value.Replace("'", "''");
        }
    }

    #region 日報表
    /// <summary>
    /// Search filter decoded from JSON. Properties missing from the JSON stay null. Null or empty
    /// Depart, User and Name are left out of the WHERE clause, and StartDay and EndDay are used
    /// only when DateTime.Parse accepts them.
    /// </summary>
    public class DailyLogAskObj
    {
        /// <summary>
        /// 部門
        /// </summary>
        public string Depart { get; set; }
        /// <summary>
        /// user
        /// </summary>
        public string User { get; set; }
        /// <summary>
        /// 名稱
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 起始日期
        /// </summary>
        public string StartDay { get; set; }
        /// <summary>
        /// 結束日期
        /// </summary>
        public string EndDay { get; set; }
    }

    /// <summary>
    /// A person's day with on-duty, off-duty and break times, all held as text.
    /// </summary>
    public class DailyLogObj
    {
        /// <summary>
        /// 部門
        /// </summary>
        public string Depart { get; set; }
        /// <summary>
        /// user
        /// </summary>
        public string User { get; set; }
        /// <summary>
        /// 名稱
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public string Day { get; set; }
        /// <summary>
        /// 上班時間
        /// </summary>
        public string OnDutyTime { get; set; }
        /// <summary>
        /// 下班時間
        /// </summary>
        public string OffDutyTime { get; set; }
        /// <summary>
        /// 休息時間
        /// </summary>
        public string BreakTime { get; set; }
    }

    /// <summary>
    /// One DailySumRecord row. Each value is the column's ToString with trailing spaces trimmed, so
    /// a DBNull becomes "" and dates and times keep whatever text form the database produces.
    /// </summary>
    public class DailyLogSumObj
    {
        /// <summary>
        /// 部門
        /// </summary>
        public string Depart { get; set; }
        /// <summary>
        /// user
        /// </summary>
        public string User { get; set; }
        /// <summary>
        /// 名稱
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public string Day { get; set; }
        /// <summary>
        /// 類別
        /// </summary>
        public string Type_Name { get; set; }
        /// <summary>
        /// 開始時間
        /// </summary>
        public string Start_Date { get; set; }
        public string Start_Time { get; set; }
        /// <summary>
        /// 結束時間
        /// </summary>
        public string End_Date { get; set; }
        public string End_Time { get; set; }
        /// <summary>
        /// 活動時間
        /// </summary>
        public string Active_Time { get; set; }
    }

    /// <summary>
    /// Fetches activity records. Both public methods share GetDailyLogSumList, which runs the SQL
    /// and maps each row.
    /// </summary>
    public class DailyLogSumPro
    {
        /// <summary>
        /// Decodes the JSON filter, builds the capped query with GetSql and maps the result. The
        /// result is null when nothing matches.
        /// </summary>
        public List<DailyLogSumObj> GetList(string data) 
        {
            DailyLogAskObj obj = GetDailyLogAskObj(data);

            DailyLogSumQuery query = new DailyLogSumQuery();
            string mSql = query.GetSql(obj);

            List<DailyLogSumObj> backList = GetDailyLogSumList(mSql);

            return backList;
        }

        /// <summary>
        /// Takes an already-decoded filter and runs the customer-scoped, sorted query.
        /// DailySumTimePro.GetSumTimeList relies on that sort order when it groups rows.
        /// </summary>
        public List<DailyLogSumObj> GetSumTimeList(string custId, DailyLogAskObj obj)
        {
            DailyLogSumQuery query = new DailyLogSumQuery();
            string mSql = query.GetSumTimeSql(custId, obj);

            List<DailyLogSumObj> backList = GetDailyLogSumList(mSql);

            return backList;
        }

        private DailyLogAskObj GetDailyLogAskObj(string data)
        {
            JavaScriptSerializer sers = new JavaScriptSerializer();
            // JavaScriptSerializer fills properties whose names match JSON keys. Keys with no
            // matching property are ignored.
            DailyLogAskObj obj = sers.Deserialize<DailyLogAskObj>(data);

            return obj;
        }

        private List<DailyLogSumObj> GetDailyLogSumList(string mSql)
        {
            List<DailyLogSumObj> backList = null;
            DataTable dt;
            DbPro dbPro = new DbPro();
            // The table comes back through the out parameter, so it is checked for null as well as
            // for zero rows.
            dbPro.GetData(DbPro.db_frims, mSql, out dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The list is created only once rows exist, which is why callers receive null for
                // an empty result.
                backList = new List<DailyLogSumObj>();
                foreach (DataRow dr in dt.Rows)
                {
                    DailyLogSumObj obj = GetDailyLogSumObj(dr);
                    backList.Add(obj);
                }
            }

            return backList;
        }

        /// <summary>
        /// Reads columns by name, so a column missing from the query's SELECT list makes the
        /// indexer throw. TrimEnd removes trailing padding from the stored text.
        /// </summary>
        private DailyLogSumObj GetDailyLogSumObj(DataRow dr)
        {
            DailyLogSumObj obj = new DailyLogSumObj();
            obj.Depart = dr["Dept_Name"].ToString().TrimEnd();
            obj.User = dr["DSR_User"].ToString().TrimEnd();
            obj.Name = dr["DSR_Name"].ToString().TrimEnd();
            obj.Day = dr["DSR_Day"].ToString().TrimEnd();
            obj.Type_Name = dr["Type_Name"].ToString().TrimEnd();
            obj.Start_Date = dr["Start_Date"].ToString().TrimEnd();
            obj.Start_Time = dr["Start_Time"].ToString().TrimEnd();
            obj.End_Date = dr["End_Date"].ToString().TrimEnd();
            obj.End_Time = dr["End_Time"].ToString().TrimEnd();
            obj.Active_Time = dr["Active_Time"].ToString().TrimEnd();

            return obj;
        }
    }

    /// <summary>
    /// Builds the SQL text for activity-record searches.
    /// </summary>
    public class DailyLogSumQuery
    {
        public string GetSql(DailyLogAskObj obj)
        {
            // TOP 500 caps the result. With no ORDER BY, the database decides which 500 rows are
            // returned.
            string eSql = "SELECT TOP 500 Dept_Name,DSR_User,DSR_Name,DSR_Day,Type_Name,Start_Date,Start_Time,End_Date,End_Time,Active_Time FROM Brims.dbo.DailySumRecord";

            string day_sql = ""; string depart_sql = ""; string user_sql = ""; string name_sql = "";
            // Only dates that parse are used, and the original text goes into the SQL, not the
            // parsed value. Example: a valid StartDay with EndDay "abc" gives only
            // DSR_Day>='StartDay'.
            if (IsDate(obj.StartDay) && IsDate(obj.EndDay))
            {
                day_sql = "DSR_Day>='" + SqlValue.Quote(obj.StartDay) + "' AND DSR_Day<='" + SqlValue.Quote(obj.EndDay) + "'";
            }
            else if (IsDate(obj.StartDay) && !IsDate(obj.EndDay))
            {
                day_sql = "DSR_Day>='" + SqlValue.Quote(obj.StartDay) + "'";
            }
            else if (!IsDate(obj.StartDay) && IsDate(obj.EndDay))
            {
                day_sql = "DSR_Day<='" + SqlValue.Quote(obj.EndDay) + "'";
            }

            if (!string.IsNullOrEmpty(obj.Depart))
            {
                // A prefix match: Depart "Sales" also matches "Sales East". Quote changes only
                // quotes, so % or _ in the input still act as LIKE wildcards.
                depart_sql = "Dept_Name LIKE '" + SqlValue.Quote(obj.Depart) + "%'";
            }

            if (!string.IsNullOrEmpty(obj.User))
            {
                // User and Name need an exact match, unlike the department prefix.
                user_sql = "DSR_User='" + SqlValue.Quote(obj.User) + "'";
            }

            if (!string.IsNullOrEmpty(obj.Name))
            {
                name_sql = "DSR_Name='" + SqlValue.Quote(obj.Name) + "'";
            }

            // " WHERE " serves as a marker. A condition is preceded by AND only when the text has
            // already grown past the marker. If no condition was added, the clause is dropped and
            // up to 500 unfiltered rows come back. Example: only User set gives " WHERE
            // DSR_User='u'".
            string w_sql = " WHERE ";
            if (day_sql.Length > 0) w_sql += day_sql;
            if (depart_sql.Length > 0)
            {
                if (w_sql != " WHERE ") w_sql += " AND " + depart_sql;
                else w_sql += depart_sql;
            }
            if (user_sql.Length > 0)
            {
                if (w_sql != " WHERE ") w_sql += " AND " + user_sql;
                else w_sql += user_sql;
            }
            if (name_sql.Length > 0)
            {
                if (w_sql != " WHERE ") w_sql += " AND " + name_sql;
                else w_sql += name_sql;
            }

            if (w_sql != " WHERE ") eSql += w_sql;

            return eSql;
        }

        /// <summary>
        /// Joins each record to Asset by DSR_Pin and to Department by Dept_ID, so that C.Cust_ID
        /// limits the records to one customer. Because that condition is always present, each
        /// filter is appended with a plain AND. This query has no TOP limit.
        /// </summary>
        public string GetSumTimeSql(string custId, DailyLogAskObj obj)
        {
            string eSql = "SELECT A.DSR_ID,A.Dept_Name,A.DSR_User,A.DSR_Name,A.DSR_Day,A.Type_Name,A.Start_Date,A.Start_Time,A.End_Date,A.End_Time,A.Active_Time FROM Brims.dbo.DailySumRecord AS A JOIN Brims.dbo.Asset AS B ON A.DSR_Pin=B.Asset_Pin JOIN Brims.dbo.Department AS C ON B.Dept_ID=C.Dept_ID";

            string day_sql = ""; string depart_sql = ""; string user_sql = ""; string name_sql = "";
            if (IsDate(obj.StartDay) && IsDate(obj.EndDay))
            {
                day_sql = "A.DSR_Day>='" + SqlValue.Quote(obj.StartDay) + "' AND A.DSR_Day<='" + SqlValue.Quote(obj.EndDay) + "'";
            }
            else if (IsDate(obj.StartDay) && !IsDate(obj.EndDay))
            {
                day_sql = "A.DSR_Day>='" + SqlValue.Quote(obj.StartDay) + "'";
            }
            else if (!IsDate(obj.StartDay) && IsDate(obj.EndDay))
            {
                day_sql = "A.DSR_Day<='" + SqlValue.Quote(obj.EndDay) + "'";
            }

            if (!string.IsNullOrEmpty(obj.Depart))
            {
                depart_sql = "A.Dept_Name LIKE '" + SqlValue.Quote(obj.Depart) + "%'";
            }

            if (!string.IsNullOrEmpty(obj.User))
            {
                user_sql = "A.DSR_User='" + SqlValue.Quote(obj.User) + "'";
            }

            if (!string.IsNullOrEmpty(obj.Name))
            {
                name_sql = "A.DSR_Name='" + SqlValue.Quote(obj.Name) + "'";
            }

            // A null custId becomes C.Cust_ID='', because Quote returns null and concatenation
            // treats it as empty.
            string w_sql = " WHERE C.Cust_ID='" + SqlValue.Quote(custId) + "'";
            if (day_sql.Length > 0) w_sql += " AND " + day_sql;
            if (depart_sql.Length > 0)
            {
                w_sql += " AND " + depart_sql;
            }
            if (user_sql.Length > 0)
            {
                w_sql += " AND " + user_sql;
            }
            if (name_sql.Length > 0)
            {
                w_sql += " AND " + name_sql;
            }

            // The ordering keeps each person's day together for ConvertToSumTime, with the records
            // of one day in DSR_ID order.
            eSql = eSql + w_sql + " ORDER BY A.Dept_Name,A.DSR_User,A.DSR_Name,A.DSR_Day,A.DSR_ID,A.Type_Name";

            return eSql;
        }

        /// <summary>
        /// Returns true only when DateTime.Parse succeeds under the current culture. Null input
        /// throws ArgumentNullException and empty text throws FormatException, and both are caught
        /// and give false.
        /// </summary>
        private Boolean IsDate(string str)
        {
            Boolean result = false;
            try
            {
                DateTime.Parse(str);
                result = true;
            }
            catch
            {
            }

            return result;
        }
    }
    #endregion

    #region 日經營業務時間匯總
    /// <summary>
    /// One row of the precomputed DailySumTime table, mapped as text.
    /// </summary>
    public class DailySumTimeObj
    {
        /// <summary>
        /// 部門
        /// </summary>
        public string Depart { get; set; }
        /// <summary>
        /// user
        /// </summary>
        public string User { get; set; }
        /// <summary>
        /// 名稱
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public string Day { get; set; }
        /// <summary>
        /// 開始時間
        /// </summary>
        public string Start_Date { get; set; }
        public string Start_Time { get; set; }
        /// <summary>
        /// 結束時間
        /// </summary>
        public string End_Date { get; set; }
        public string End_Time { get; set; }
        /// <summary>
        /// 在職時間
        /// </summary>
        public string OnDuty_Time { get; set; }
        /// <summary>
        /// 下班時間
        /// </summary>
        public string OffDuty_Time { get; set; }
        /// <summary>
        /// 休息時間
        /// </summary>
        public string Break_Time { get; set; }
    }

    /// <summary>
    /// One type column of a summary. Name and Status are copied from DailyLog_Type, and Data holds
    /// that type's Active_Time for the day, or "" when no record of that type was seen.
    /// </summary>
    public class DDailySumData
    {
        /// <summary>
        /// 類別名稱
        /// </summary>
        public string Name { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// 類別時間
        /// </summary>
        public string Data { get; set; }
    }
    /// <summary>
    /// One person's day, built by ConvertToSumTime. Status is the status of the type of the group's
    /// first row, or "0". Start and End come from records whose type status is "1".
    /// </summary>
    public class DDailySumTimeObj
    {
        /// <summary>
        /// 部門
        /// </summary>
        public string Depart { get; set; }
        /// <summary>
        /// user
        /// </summary>
        public string User { get; set; }
        /// <summary>
        /// 名稱
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public string Day { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// 開始時間
        /// </summary>
        public string Start_Date { get; set; }
        public string Start_Time { get; set; }
        /// <summary>
        /// 結束時間
        /// </summary>
        public string End_Date { get; set; }
        public string End_Time { get; set; }
        /// <summary>
        /// 類別
        /// </summary>
        public List<DDailySumData> SumData { get; set; }

        public DDailySumTimeObj()
        {
            // SumData is never null, so SetDailySumTimeObj can add to it straight away.
            SumData = new List<DDailySumData>();
        }
    }

    public class DDailyTypeObj
    {
        /// <summary>
        /// 類別名称
        /// </summary>
        public string Name { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Serves the precomputed daily summaries and builds per-customer summaries from the activity
    /// records.
    /// </summary>
    public class DailySumTimePro
    {
        /// <summary>
        /// Reads the DailySumTime table directly, capped at 500 rows, with no grouping.
        /// </summary>
        public List<DailySumTimeObj> GetList(string data)
        {
            DailyLogAskObj obj = GetDailyLogAskObj(data);

            DailySumTimeQuery query = new DailySumTimeQuery();
            string mSql = query.GetSql(obj);

            List<DailySumTimeObj> backList = GetDailySumTimeList(mSql);

            return backList;
        }

        /// <summary>
        /// The type list is loaded first because every summary's SumData columns come from it. ??
        /// turns a missing list into an empty one, so the foreach loops in the helpers do not
        /// throw.
        /// </summary>
        public List<DDailySumTimeObj> GetSumTimeList(string custId, string data)
        {
            //先取DailyLog_Type
            List<DDailyTypeObj> typeList = GetDailyTypeNameList(custId) ?? new List<DDailyTypeObj>();

            DailyLogSumPro dpro = new DailyLogSumPro();
            DailyLogAskObj obj = GetDailyLogAskObj(data);

            List<DailyLogSumObj> sumObjList = dpro.GetSumTimeList(custId, obj);
            List<DDailySumTimeObj> backList = ConvertToSumTime(obj, typeList, sumObjList);

            return backList;
        }

        /// <summary>
        /// A single pass that merges each row into the last summary when Depart, User, Name and Day
        /// all match, and otherwise starts a new summary. Only adjacent rows merge, so it depends
        /// on GetSumTimeSql's ORDER BY. Example: rows (u,D1,T1), (u,D1,T2), (u,D2,T1) give two
        /// summaries, the first with T1 and T2 filled. Null or empty input returns null.
        /// </summary>
        private List<DDailySumTimeObj> ConvertToSumTime(DailyLogAskObj obj, List<DDailyTypeObj> typeList, List<DailyLogSumObj> sumObjList)
        {
            List<DDailySumTimeObj> backList = null;

            if (sumObjList != null && sumObjList.Count > 0)
            {
                int iRow = sumObjList.Count;

                backList = new List<DDailySumTimeObj>();
                DDailySumTimeObj currentObj;

                currentObj = new DDailySumTimeObj();
                // The first row seeds the first summary outside the loop, which is why the loop
                // starts at index 1.
                SetDailySumTimeObj(typeList, sumObjList[0], currentObj);
                backList.Add(currentObj);

                for (int i = 1; i < iRow; i++)
                {
                    // The row is compared with the most recent summary only, not the whole list,
                    // so a key that reappears after a gap starts a new entry.
                    if (currentObj.Depart == sumObjList[i].Depart && currentObj.User == sumObjList[i].User && currentObj.Name == sumObjList[i].Name && currentObj.Day == sumObjList[i].Day)
                    {
                        SetSumDataValue(typeList, sumObjList[i], currentObj);
                    }
                    else
                    {
                        currentObj = new DDailySumTimeObj();
                        SetDailySumTimeObj(typeList, sumObjList[i], currentObj);
                        backList.Add(currentObj);
                    }
                }
            }

            return backList;
        }

        private DailyLogAskObj GetDailyLogAskObj(string data)
        {
            JavaScriptSerializer sers = new JavaScriptSerializer();
            DailyLogAskObj obj = sers.Deserialize<DailyLogAskObj>(data);

            return obj;
        }

        /// <summary>
        /// Same null-or-rows pattern as GetDailyLogSumList, over the DailySumTime columns.
        /// </summary>
        private List<DailySumTimeObj> GetDailySumTimeList(string mSql)
        {
            List<DailySumTimeObj> backList = null;
            DataTable dt;
            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                backList = new List<DailySumTimeObj>();
                foreach (DataRow dr in dt.Rows)
                {
                    DailySumTimeObj obj = GetDailySumTimeObj(dr);
                    backList.Add(obj);
                }
            }

            return backList;
        }

        /// <summary>
        /// This table uses DST_ prefixes where DailySumRecord uses DSR_.
        /// </summary>
        private DailySumTimeObj GetDailySumTimeObj(DataRow dr)
        {
            DailySumTimeObj obj = new DailySumTimeObj();
            obj.Depart = dr["Dept_Name"].ToString().TrimEnd();
            obj.User = dr["DST_User"].ToString().TrimEnd();
            obj.Name = dr["DST_Name"].ToString().TrimEnd();
            obj.Day = dr["DST_Day"].ToString().TrimEnd();
            obj.Start_Date = dr["Start_Date"].ToString().TrimEnd();
            obj.Start_Time = dr["Start_Time"].ToString().TrimEnd();
            obj.End_Date = dr["End_Date"].ToString().TrimEnd();
            obj.End_Time = dr["End_Time"].ToString().TrimEnd();
            obj.OnDuty_Time = dr["OnDuty_Time"].ToString().TrimEnd();
            obj.OffDuty_Time = dr["OffDuty_Time"].ToString().TrimEnd();
            obj.Break_Time = dr["Break_Time"].ToString().TrimEnd();
            
            return obj;
        }

        /// <summary>
        /// Has no ORDER BY, so the column order of every SumData follows the order the database
        /// returns. Only DLT_Name and DLT_Status are read from SELECT *. Returns null when the
        /// customer has no types.
        /// </summary>
        public List<DDailyTypeObj> GetDailyTypeNameList(string custId)
        {
            string mSql = "SELECT * FROM Brims.dbo.DailyLog_Type WHERE Cust_ID='" + SqlValue.Quote(custId) + "'";

            List<DDailyTypeObj> backList = null;
            DataTable dt;
            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                backList = new List<DDailyTypeObj>();
                foreach (DataRow dr in dt.Rows)
                {
                    DDailyTypeObj obj = new DDailyTypeObj();
                    obj.Name = dr["DLT_Name"].ToString().TrimEnd();
                    obj.Status = dr["DLT_Status"].ToString().TrimEnd();
                    backList.Add(obj);
                }
            }

            return backList;
        }

        /// <summary>
        /// Starts a summary from a group's first row. It creates one SumData entry per type in
        /// typeList, in typeList order, so every summary has the same columns. For a customer with
        /// no types, GetSumTimeList passes an empty typeList, and SumData stays empty.
        /// </summary>
        private void SetDailySumTimeObj(List<DDailyTypeObj> typeList, DailyLogSumObj sumObj, DDailySumTimeObj obj)
        {
            obj.Depart = sumObj.Depart;
            obj.User = sumObj.User;
            obj.Name = sumObj.Name;
            obj.Day = sumObj.Day;
            // Status starts at "0" and takes the matching type's status. A row whose type is not
            // in typeList leaves it at "0". If type names repeat, the last match sets it.
            obj.Status = "0";

            foreach (DDailyTypeObj dobj in typeList)
            {
                DDailySumData sobj = new DDailySumData();
                sobj.Name = dobj.Name;
                sobj.Status = dobj.Status;
                sobj.Data = "";
                if (dobj.Name == sumObj.Type_Name)
                {
                    sobj.Data = sumObj.Active_Time;
                    obj.Status = dobj.Status;
                }
                obj.SumData.Add(sobj);
            }

            // Times are copied only when the first row's type has status "1". Otherwise they stay
            // null until SetSumDataValue meets a status-"1" row.
            if (obj.Status == "1")
            {
                obj.Start_Date = sumObj.Start_Date;
                obj.Start_Time = sumObj.Start_Time;
                obj.End_Date = sumObj.End_Date;
                obj.End_Time = sumObj.End_Time;
            }
        }

        /// <summary>
        /// Folds a later row of the same group into the summary. Data is overwritten, not summed,
        /// so of two rows with the same type the later one in sort order wins. A row whose type is
        /// not in typeList changes no slot. The summary's Status is left unchanged.
        /// </summary>
        private void SetSumDataValue(List<DDailyTypeObj> typeList, DailyLogSumObj sumObj, DDailySumTimeObj obj)
        {
            foreach (DDailySumData dobj in obj.SumData)
            {
                if (dobj.Name == sumObj.Type_Name)
                {
                    dobj.Data = sumObj.Active_Time;
                }
            }

            // Status-"1" rows set the span of the day: Start is taken from the first such row and
            // then kept, and End moves to each later one. Example: status-"1" 08:00–09:00, a
            // status-"0" row, then status-"1" 13:00–17:00 gives Start 08:00 and End 17:00.
            if (GetStatus(typeList, sumObj) == "1")
            {
                // Start_Date is null until a status-"1" row has been merged, so this test finds
                // the first one.
                if(string.IsNullOrEmpty(obj.Start_Date))
                {
                    obj.Start_Date = sumObj.Start_Date;
                    obj.Start_Time = sumObj.Start_Time;
                }
                obj.End_Date = sumObj.End_Date;
                obj.End_Time = sumObj.End_Time;
            }
        }

        /// <summary>
        /// Returns the status of the first type whose name matches the row's Type_Name, or "0" when
        /// none matches.
        /// </summary>
        private string GetStatus(List<DDailyTypeObj> typeList, DailyLogSumObj sumObj)
        {
            foreach (DDailyTypeObj dobj in typeList)
            {
                if (dobj.Name == sumObj.Type_Name)
                {
                    return dobj.Status;
                }
            }

            return "0";
        }
    }

    /// <summary>
    /// Builds the SQL for the DailySumTime table, using the same filter rules as DailyLogSumQuery
    /// with DST_ columns.
    /// </summary>
    public class DailySumTimeQuery
    {
        public string GetSql(DailyLogAskObj obj)
        {
            string eSql = "SELECT TOP 500 Dept_Name,DST_User,DST_Name,DST_Day,Start_Date,Start_Time,End_Date,End_Time,OnDuty_Time,OffDuty_Time,Break_Time FROM Brims.dbo.DailySumTime";

            string day_sql = ""; string depart_sql = ""; string user_sql = ""; string name_sql = "";
            if (IsDate(obj.StartDay) && IsDate(obj.EndDay))
            {
                day_sql = "DST_Day>='" + SqlValue.Quote(obj.StartDay) + "' AND DST_Day<='" + SqlValue.Quote(obj.EndDay) + "'";
            }
            else if (IsDate(obj.StartDay) && !IsDate(obj.EndDay))
            {
                day_sql = "DST_Day>='" + SqlValue.Quote(obj.StartDay) + "'";
            }
            else if (!IsDate(obj.StartDay) && IsDate(obj.EndDay))
            {
                day_sql = "DST_Day<='" + SqlValue.Quote(obj.EndDay) + "'";
            }

            if (!string.IsNullOrEmpty(obj.Depart))
            {
                depart_sql = "Dept_Name LIKE '" + SqlValue.Quote(obj.Depart) + "%'";
            }

            if (!string.IsNullOrEmpty(obj.User))
            {
                user_sql = "DST_User='" + SqlValue.Quote(obj.User) + "'";
            }

            if (!string.IsNullOrEmpty(obj.Name))
            {
                name_sql = "DST_Name='" + SqlValue.Quote(obj.Name) + "'";
            }

            // Uses the same " WHERE " marker logic as DailyLogSumQuery.GetSql. With no usable
            // filter, the clause is dropped.
            string w_sql = " WHERE ";
            if (day_sql.Length > 0) w_sql += day_sql;
            if (depart_sql.Length > 0)
            {
                if (w_sql != " WHERE ") w_sql += " AND " + depart_sql;
                else w_sql += depart_sql;
            }
            if (user_sql.Length > 0)
            {
                if (w_sql != " WHERE ") w_sql += " AND " + user_sql;
                else w_sql += user_sql;
            }
            if (name_sql.Length > 0)
            {
                if (w_sql != " WHERE ") w_sql += " AND " + name_sql;
                else w_sql += name_sql;
            }

            if (w_sql != " WHERE ") eSql += w_sql;

            return eSql;
        }

        /// <summary>
        /// Same behavior as DailyLogSumQuery.IsDate: any parse failure, including null, gives
        /// false.
        /// </summary>
        private Boolean IsDate(string str)
        {
            Boolean result = false;
            try
            {
                DateTime.Parse(str);
                result = true;
            }
            catch
            {
            }

            return result;
        }
    }
    #endregion

    #region 客戶清單
    /// <summary>
    /// A customer's ID and name as returned by CustomerListPro.
    /// </summary>
    public class CustomerObj
    {
        /// <summary>
        /// 客戶ID
        /// </summary>
        public string CustId { get; set; }
        /// <summary>
        /// 客戶名稱
        /// </summary>
        public string CustName { get; set; }
    }

    public class CustomerListPro
    {
        /// <summary>
        /// Lists customers whose Cust_As_Cstr is non-empty after trimming. If the table has rows
        /// but every one fails that test, the result is an empty list, not null. CustId is not
        /// trimmed, unlike the other fields.
        /// </summary>
        public List<CustomerObj> GetList()
        {
            List<CustomerObj> backList = null;

            string mSql = "SELECT * FROM Brims.dbo.Customer";
            DataTable dt;
            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, mSql, out dt);
            if (dt != null && dt.Rows.Count > 0)
            {
                backList = new List<CustomerObj>();
                foreach (DataRow dr in dt.Rows)
                {
                    CustomerObj obj = new CustomerObj();
                    obj.CustId = dr["Cust_ID"].ToString();
                    obj.CustName = dr["Cust_Name"].ToString().TrimEnd();
                    // Cust_As_Cstr is read only to filter rows and is not copied into the result.
                    string custName = dr["Cust_As_Cstr"].ToString().TrimEnd();

                    if (!string.IsNullOrEmpty(custName))
                    {
                        backList.Add(obj);
                    }
                }
            }

            return backList;
        }
    }
    #endregion
}
