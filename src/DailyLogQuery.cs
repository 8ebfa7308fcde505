/*
 * Builds a SQL Server query over Brims.dbo.DailyLogSummary from the filter fields of a
 * DailyLogAskObj, returning at most 500 rows. GetSql turns each filled-in field into one
 * condition. It checks date fields with IsDate and passes every value through Esc, which doubles
 * single quotes, before splicing it into the text.
 */
using System;

namespace GeoWcfLibrary
{
    public class DailyLogQuery
    {
        /// <summary>
        /// Each condition starts empty and is appended only when non-empty, joined by AND. For
        /// example, Depart "Ops" and User "jd" with no valid dates give " WHERE Dept_Name LIKE
        /// 'Ops%' AND DLS_User='jd'". With no filters at all the WHERE is left off entirely.
        /// </summary>
        public string GetSql(DailyLogAskObj obj)
        {
            string mSql = "SELECT TOP 500 DLS_ID,Dept_Name,DLS_Pin,DLS_User,DLS_Name,DLS_Day,Sum_OnDuty,Sum_OffDuty,Sum_Break FROM Brims.dbo.DailyLogSummary";

            string day = "";
            string depart = "";
            string user = "";
            string name = "";

            // Only strings that DateTime.Parse accepts count, and both ends of the range are
            // inclusive. An unparsable or missing end just leaves that side of the range open.
            if (IsDate(obj.StartDay) && IsDate(obj.EndDay))
            {
                day = "DLS_Day>='" + Esc(obj.StartDay) + "' AND DLS_Day<='" + Esc(obj.EndDay) + "'";
            }
            else if (IsDate(obj.StartDay) && !IsDate(obj.EndDay))
            {
                day = "DLS_Day>='" + Esc(obj.StartDay) + "'";
            }
            else if (!IsDate(obj.StartDay) && IsDate(obj.EndDay))
            {
                day = "DLS_Day<='" + Esc(obj.EndDay) + "'";
            }

            // Department is matched as a prefix through LIKE; user and name must match exactly.
            if (!string.IsNullOrEmpty(obj.Depart))
            {
                depart = "Dept_Name LIKE '" + Esc(obj.Depart) + "%'";
            }

            if (!string.IsNullOrEmpty(obj.User))
            {
                user = "DLS_User='" + Esc(obj.User) + "'";
            }

            if (!string.IsNullOrEmpty(obj.Name))
            {
                name = "DLS_Name='" + Esc(obj.Name) + "'";
            }

            // Comparing fullstr with " WHERE " tells whether a condition is already present, and
            // so whether the next one needs an AND in front.
            string fullstr = " WHERE ";
            if (day.Length > 0) fullstr += day;
            if (depart.Length > 0) { if (fullstr != " WHERE ") fullstr = fullstr + " AND " + depart; else fullstr += depart; }
            if (user.Length > 0) { if (fullstr != " WHERE ") fullstr = fullstr + " AND " + user; else fullstr += user; }
            if (name.Length > 0) { if (fullstr != " WHERE ") fullstr = fullstr + " AND " + name; else fullstr += name; }
            if (fullstr != " WHERE ") mSql += fullstr;
            return mSql;
        }

        /// <summary>
        /// Returns false instead of throwing for null, empty or unparsable text. The parsed value
        /// is discarded, so the caller's original string is what goes into the SQL.
        /// </summary>
        private bool IsDate(string str)
        {
            bool result = false;
            try
            {
                DateTime.Parse(str);
                result = true;
            }
            catch
            { }
            return result;
        }

        private static string Esc(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
