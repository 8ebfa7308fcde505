/*
 * Builds the hot-spot SQL. An inner query counts OrderDetail rows per department and stop
 * (company, address and coordinates) within the requested filters, and the outer query left-joins
 * Department to add its name. The WHERE clause is the date range followed by fragments that each
 * begin with " AND", so the date condition must stay first.
 */
using System;

namespace GeoWcfLibrary
{
    class DbHotSpotQuery
    {
        public string GetSql(HotSpotObj obj)
        {
            string sql = "SELECT B.Dept_Name, A.OD_Company, A.OD_Address1, A.OD_City, A.OD_Prov, A.OD_Country, A.OD_Postal, A.Cnt, A.OD_Stop_Lat, A.OD_Stop_Lon FROM (SELECT OD_DepartId, OD_Company, OD_Address1, OD_City, OD_Prov, OD_Country, OD_Postal, COUNT(OD_ID) AS Cnt, OD_Stop_Lat, OD_Stop_Lon FROM Brims.dbo.OrderDetail WHERE " + GetDateCondition(obj.StartDate, obj.EndDate) + GetTerminalCondition(obj.Terminal) + GetTypeCondition(obj.Type) + GetWgCondition(obj.Twg) + " GROUP BY OD_DepartId, OD_Company, OD_Address1, OD_City, OD_Prov, OD_Country, OD_Postal, OD_Stop_Lat, OD_Stop_Lon ) AS A LEFT JOIN Brims.dbo.Department AS B ON A.OD_DepartId=B.Dept_ID";
            return sql;
        }

        private string GetDateCondition(string start, string end)
        {
            // The end date is parsed and moved one day on, making an exclusive bound that still
            // covers the whole end day: an end of day D gives OD_OrderTime before midnight of D+1.
            // A null or invalid end throws here, while start is only quote-escaped.
            string dayAfterEnd = DateTime.Parse(end).AddDays(1).ToString("yyyy-MM-dd");

            string cond = "OD_OrderTime>='" + Esc(start) + "' AND OD_OrderTime<'" + dayAfterEnd + "'";
            return cond;
        }

        private string GetTerminalCondition(string trm)
        {
            // Always added, so a null terminal compares OD_DepartId with an empty string.
            string cond = " AND OD_DepartId='" + Esc(trm) + "'";
            return cond;
        }

        private string GetTypeCondition(string type)
        {
            string cond = "";
            // Only "0" and "1" add a filter; any other value, including null, adds nothing.
            // GetWgCondition follows the same rule, splitting the weight at 10000.
            if (type == "0")
            {
                cond = " AND OD_Type=0";
            }
            else if (type == "1")
            {
                cond = " AND OD_Type=1";
            }
            return cond;
        }

        private string GetWgCondition(string twg)
        {
            string cond = "";
            if (twg == "0")
            {
                cond = " AND OD_TWgt<10000";
            }
            else if (twg == "1")
            {
                cond = " AND OD_TWgt>=10000";
            }
            return cond;
        }

        private static string Esc(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
