/*
 * Builds T-SQL SELECT statements as plain strings for reading orders, their recorded arrival and
 * departure, department time zones and the location points (latitude, longitude, speed) a unit
 * reported around a stop; nothing here opens a connection or runs a query. Every caller-supplied
 * value is spliced into a quoted literal after SqlText.Escape doubles its single quotes. DbQuery
 * returns single-order rows and location lists bounded by arrival and departure times or by the
 * order time. DbQuery2 returns up to 200 points in a window of minutes around the arrival (and,
 * for two methods, the departure), leaving out points stamped exactly at those two moments. Every
 * time column is shifted by the same millisecond offset and rendered with CONVERT style 120 before
 * it leaves the database.
 */
using System;
using System.Data.SqlClient; // 導入MSSQL的相關函式庫
using System.Web.Script.Serialization; // 導字元序列化函式庫

namespace GeoWcfLibrary
{
    /// <summary>
    /// Static helper used by every query builder in this file and by DepartListPro to prepare a
    /// value for a single-quoted SQL literal.
    /// </summary>
    internal static class SqlText
    {
        /// <summary>
        /// 將單引號加倍，讓字串可安全放入 SQL 字串常值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Escape(string value)
        {
            // Each ' becomes '', so a'b becomes a''b and the server reads it back as one quote
            // inside the literal; null comes back as null, and when a caller concatenates that
            // into the SQL the C# + operator inserts nothing, giving the empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }
    }

    /// <summary>
    /// Stateless builder for order and location queries; each method returns a fresh SQL string and
    /// the class holds no fields, so one instance can serve any number of calls.
    /// </summary>
    internal class DbQuery
    {
        /// <summary>
        /// 根據 od_id 取得 order info
        /// </summary>
        /// <param name="ordId"></param>
        /// <returns></returns>
        public string GetOrderInfoByOrdId(string ordId)
        {
            // The statement is built by appending fragments, so each fragment must keep its
            // trailing space or comma; dropping one would fuse two tokens, for example OD_Stop_Lon
            // running into CONVERT.
            string sql = "";

            //2. DateDiff(millisecond, DateTime1, DateTime2)=DateTime2-DateTime1 傳回的是兩個日期相差的millisecond數(+8改成*(svr時區))
            sql += "SELECT ";
            // Order columns come from OrderDetail alias A; GetOrderInfoByOrdNo and GetOrderInfo
            // select exactly the same column set.
            sql += "A.OD_ID, A.OD_DepartId, A.OD_OrderNo, A.OD_UnitId, A.OD_Company, A.OD_Address1, A.OD_Address2, A.OD_City, A.OD_Prov, A.OD_Country, A.OD_Postal, A.OD_Stop_Lat, A.OD_Stop_Lon, ";
            // The offset added is Dept_TimeZone plus the server's local-minus-UTC difference plus
            // a fixed 18000000, all in milliseconds; for a server at UTC+8 (DateDiff 28800000) and
            // a Dept_TimeZone of -3600000 the stored time moves by 43200000 ms, that is 12 hours.
            // Style 120 then renders it as yyyy-mm-dd hh:mi:ss. The server difference is taken
            // from GetDate and GetUTCDate when the query runs, not from the stored time.
            sql += "CONVERT(VARCHAR, DATEADD(MILLISECOND, C.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), B.GO_Arrived), 120) AS GO_Arrived, ";
            // When a LEFT JOIN finds no GeoOrder or no Department row, GO_Departed or
            // Dept_TimeZone is NULL, the whole DATEADD is NULL and the column comes back NULL
            // rather than raising an error.
            sql += "CONVERT(VARCHAR, DATEADD(MILLISECOND, C.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), B.GO_Departed), 120) AS GO_Departed, ";
            sql += "B.GO_Arr_Lat, "; // GeoOrder 到達的當下衛星座標
            sql += "B.GO_Arr_Lon, ";
            sql += "B.GO_Dep_Lat, "; // GeoOrder 離開的當下衛星座標
            sql += "B.GO_Dep_Lon, ";
            sql += "B.GO_ArrSpeed, "; // GeoOrder 車速
            sql += "B.GO_DepSpeed, ";
            sql += "GO_ArrDistance, ";
            sql += "GO_DepDistance ";
            sql += "FROM ";
            sql += "Brims.dbo.OrderDetail AS A ";
            // LEFT JOIN keeps an order that has no GeoOrder row, with its GeoOrder columns NULL;
            // if GeoOrder holds several rows with the same order number, the order appears once
            // per matching row.
            sql += "LEFT JOIN Brims.dbo.GeoOrder AS B ON A.OD_OrderNo=B.GO_OrderNo ";
            sql += "LEFT JOIN Brims.dbo.Department AS C ON A.OD_DepartId=C.Dept_ID "; // 增加部門時區
            // An unknown id returns zero rows; through the joins one id can still return more than
            // one row.
            sql += "WHERE A.OD_ID='" + SqlText.Escape(ordId) + "'";

            // Only the text is returned; executing it and reading columns such as GO_Arrived and
            // GO_Departed by name is up to the caller.
            return sql;
        }

        /// <summary>
        /// 根據 GE_ID 取得 order info
        /// </summary>
        /// <param name="ordNo"></param>
        /// <returns></returns>
        public string GetOrderInfoByOrdNo(string ordNo)
        {
            // Same statement as GetOrderInfoByOrdId except for the WHERE clause, which filters on
            // OD_OrderNo instead of OD_ID.
            string sql = "";
 
            sql += "SELECT ";
            sql += "A.OD_ID, A.OD_DepartId, A.OD_OrderNo, A.OD_UnitId, A.OD_Company, A.OD_Address1, A.OD_Address2, A.OD_City, A.OD_Prov, A.OD_Country, A.OD_Postal, A.OD_Stop_Lat, A.OD_Stop_Lon, ";
            sql += "CONVERT(VARCHAR, DATEADD(MILLISECOND, C.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), B.GO_Arrived), 120) AS GO_Arrived, ";
            sql += "CONVERT(VARCHAR, DATEADD(MILLISECOND, C.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), B.GO_Departed), 120) AS GO_Departed, ";
            sql += "B.GO_Arr_Lat, "; // GeoOrder 到達的當下衛星座標
            sql += "B.GO_Arr_Lon, ";
            sql += "B.GO_Dep_Lat, "; // GeoOrder 離開的當下衛星座標
            sql += "B.GO_Dep_Lon, ";
            sql += "B.GO_ArrSpeed, "; // GeoOrder 車速
            sql += "B.GO_DepSpeed, ";
            sql += "GO_ArrDistance, ";
            sql += "GO_DepDistance ";
            sql += "FROM ";
            sql += "Brims.dbo.OrderDetail AS A ";
            sql += "LEFT JOIN Brims.dbo.GeoOrder AS B ON A.OD_OrderNo=B.GO_OrderNo ";
            sql += "LEFT JOIN Brims.dbo.Department AS C ON A.OD_DepartId=C.Dept_ID "; // 增加部門時區
            // Every OrderDetail row carrying this number is returned, unlike GetOrderInfo, which
            // also pins OD_UnitId.
            sql += "WHERE A.OD_OrderNo='" + SqlText.Escape(ordNo) + "'";

            return sql;
        }

        /// <summary>
        /// 根據 od_id 取得 top 100 location
        /// </summary>
        /// <param name="ordId"></param>
        /// <returns></returns>
        public string GetTop100LocByOrdId(string ordId)
        {
            // Returns at most 100 location points that the order's unit reported between the
            // order's recorded arrival and departure, inclusive at both ends, earliest
            // Loc_Record_Time first.
            string sql = "";

            // TOP 100 is applied after ORDER BY, so it keeps the 100 earliest points by record
            // time and drops later ones without notice during a long stay.
            sql += "SELECT TOP 100 ";
            // Location alias A supplies the point columns; Loc_DateTime gets the same department
            // offset as the order times, so all of them display on one clock.
            sql += "A.Loc_Lat, A.Loc_Long, A.Loc_Speed, CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Loc_DateTime, ";
            sql += "B.OD_Stop_Lat, B.OD_Stop_Lon, ";
            // The CASE returns NULL when the raw arrival is NULL; with the WHERE filter below,
            // returned rows always carry both times.
            sql += "CASE WHEN C.GO_Arrived IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Arrived), 120) END AS GO_Arrived, ";
            sql += "CASE WHEN C.GO_Departed IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Departed), 120) END AS GO_Departed ";
            sql += "FROM ";
            // The comma join pairs every Location row with the OrderDetail row; only the Asset_ID
            // match and the time window in WHERE narrow it down, so removing either one multiplies
            // the result.
            sql += "Brims.dbo.Location AS A, ";
            sql += "Brims.dbo.OrderDetail AS B ";
            // These LEFT JOINs bind to OrderDetail B alone, so their ON clauses may reference B
            // but not Location A.
            sql += "LEFT JOIN Brims.dbo.GeoOrder AS C ON B.OD_OrderNo=C.GO_OrderNo ";
            sql += "LEFT JOIN Brims.dbo.Department AS D ON B.OD_DepartId=D.Dept_ID "; // 增加部門時區
            sql += "WHERE ";
            // Requiring both times makes the LEFT JOIN to GeoOrder act like an inner join here: an
            // order without a recorded arrival and departure yields no rows at all.
            sql += "(C.GO_Arrived IS NOT NULL AND C.GO_Departed IS NOT NULL) ";
            sql += "AND B.OD_ID='" + SqlText.Escape(ordId) + "' ";
            // Points are tied to the order through the unit (Asset_ID = OD_UnitId) and through the
            // raw stored times, not the shifted text; arrival 08:00 and departure 08:30 keep
            // points stamped 08:00 through 08:30 inclusive.
            sql += "AND A.Asset_ID=B.OD_UnitId AND A.Loc_DateTime>=C.GO_Arrived AND A.Loc_DateTime<=C.GO_Departed ";
            // Sorting uses Loc_Record_Time while the window filters on Loc_DateTime; these are two
            // different columns.
            sql += "ORDER BY A.Loc_Record_Time ASC";

            return sql;
        }

        /// <summary>
        /// 根據 ge_ID 取得 top 100 location
        /// </summary>
        /// <param name="ordNo"></param>
        /// <returns></returns>
        public string GetTop100LocByOrdNo(string ordNo)
        {
            // Same query as GetTop100LocByOrdId, but the order is chosen by OD_OrderNo; several
            // OrderDetail rows with that number each add their own unit's points under the one
            // shared limit of 100.
            string sql = "";

            sql += "SELECT TOP 100 ";
            sql += "A.Loc_Lat, A.Loc_Long, A.Loc_Speed, CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Loc_DateTime, ";
            sql += "B.OD_Stop_Lat, B.OD_Stop_Lon, ";
            sql += "CASE WHEN C.GO_Arrived IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Arrived), 120) END AS GO_Arrived, ";
            sql += "CASE WHEN C.GO_Departed IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Departed), 120) END AS GO_Departed ";
            sql += "FROM ";
            sql += "Brims.dbo.Location AS A, ";
            sql += "Brims.dbo.OrderDetail AS B ";
            sql += "LEFT JOIN Brims.dbo.GeoOrder AS C ON B.OD_OrderNo=C.GO_OrderNo ";
            sql += "LEFT JOIN Brims.dbo.Department AS D ON B.OD_DepartId=D.Dept_ID "; // 增加部門時區
            sql += "WHERE ";
            sql += "(C.GO_Arrived IS NOT NULL AND C.GO_Departed IS NOT NULL) ";
            sql += "AND B.OD_OrderNo='" + SqlText.Escape(ordNo) + "' ";
            sql += "AND A.Asset_ID=B.OD_UnitId AND A.Loc_DateTime>=C.GO_Arrived AND A.Loc_DateTime<=C.GO_Departed  "; // 2015/01/16 毒蘋果的方法(用來過濾Location表的記錄只留下該訂單)anti-apple
            sql += "ORDER BY A.Loc_Record_Time ASC";

            return sql;
        }

        /// <summary>
        /// 根據 ge_ID + 訂單時間 取得該訂單後所有記錄的 top 100 location (主要用來過濾Location表的記錄使之只包含某訂單)2015/01/16 毒蘋果的方法(用來過濾Location表的記錄只留下該訂單)anti-apple
        /// </summary>
        /// <param name="assetId"></param>
        /// <param name="ordNo"></param>
        /// <returns></returns>
        public string Get100LocAfterOrderByOrdNo(string assetId, string ordNo)
        {
            // This location query has no end time: it returns the first 100 points the unit
            // reported from OD_OrderTime onward, whether or not the order has an arrival or
            // departure yet.
            string sql = "";

            sql += "SELECT TOP 100 ";
            sql += "A.Loc_Lat, A.Loc_Long, A.Loc_Speed, CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Loc_DateTime, ";
            sql += "B.OD_Stop_Lat, B.OD_Stop_Lon, ";
            // Nothing here requires a GeoOrder row, so GO_Arrived and GO_Departed come back NULL
            // for an order that has none.
            sql += "CASE WHEN C.GO_Arrived IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Arrived), 120) END AS GO_Arrived, ";
            sql += "CASE WHEN C.GO_Departed IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Departed), 120) END AS GO_Departed ";
            sql += "FROM ";
            sql += "Brims.dbo.Location AS A, ";
            sql += "Brims.dbo.OrderDetail AS B ";
            sql += "LEFT JOIN Brims.dbo.GeoOrder AS C ON B.OD_OrderNo=C.GO_OrderNo ";
            sql += "LEFT JOIN Brims.dbo.Department AS D ON B.OD_DepartId=D.Dept_ID "; // 增加部門時區
            sql += "WHERE ";
            // Both the unit id and the order number must match, so a correct order number paired
            // with a different unit id returns no rows.
            sql += "B.OD_UnitId='" + SqlText.Escape(assetId) + "' "; // 用來對應車頭編號
            sql += "AND B.OD_OrderNo='" + SqlText.Escape(ordNo) + "' ";
            // The lower bound compares raw Loc_DateTime with raw OD_OrderTime and is inclusive:
            // with an order time of 07:15, points from 07:15 onward are kept until 100 are
            // collected.
            sql += "AND A.Asset_ID=B.OD_UnitId AND A.Loc_DateTime>=B.OD_OrderTime " ;// 2015/01/16 毒蘋果的方法(用來過濾Location表的記錄只留下該訂單)anti-apple
            sql += "ORDER BY A.Loc_Record_Time ASC";

            return sql;
        }

        /// <summary>
        /// 根據 assetId 與 ordNo 取得 order info
        /// </summary>
        /// <param name="assetId"></param>
        /// <param name="ordNo"></param>
        /// <returns></returns>
        public string GetOrderInfo(string assetId, string ordNo)
        {
            // Looks up one order by unit and order number together; the columns and the time
            // shifting are the same as in GetOrderInfoByOrdId.
            string sql = "";

            //2. DateDiff(millisecond, DateTime1, DateTime2)=DateTime2-DateTime1 傳回的是兩個日期相差的millisecond數(+8改成*(svr時區))
            sql += "SELECT ";
            sql += "A.OD_ID, A.OD_DepartId, A.OD_OrderNo, A.OD_UnitId, A.OD_Company, A.OD_Address1, A.OD_Address2, A.OD_City, A.OD_Prov, A.OD_Country, A.OD_Postal, A.OD_Stop_Lat, A.OD_Stop_Lon, ";
            sql += "CONVERT(VARCHAR, DATEADD(MILLISECOND, C.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), B.GO_Arrived), 120) AS GO_Arrived, ";
            sql += "CONVERT(VARCHAR, DATEADD(MILLISECOND, C.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), B.GO_Departed), 120) AS GO_Departed, ";
            sql += "B.GO_Arr_Lat, "; // GeoOrder 到達的當下衛星座標
            sql += "B.GO_Arr_Lon, ";
            sql += "B.GO_Dep_Lat, "; // GeoOrder 離開的當下衛星座標
            sql += "B.GO_Dep_Lon, ";
            sql += "B.GO_ArrSpeed, "; // GeoOrder 車速
            sql += "B.GO_DepSpeed, ";
            sql += "GO_ArrDistance, ";
            sql += "GO_DepDistance ";
            sql += "FROM ";
            sql += "Brims.dbo.OrderDetail AS A ";
            sql += "LEFT JOIN Brims.dbo.GeoOrder AS B ON A.OD_OrderNo=B.GO_OrderNo ";
            sql += "LEFT JOIN Brims.dbo.Department AS C ON A.OD_DepartId=C.Dept_ID "; // 增加部門時區
            // Each value is escaped on its own; a null value turns into the literal '' and then
            // matches only rows whose column holds an empty string.
            sql += "WHERE A.OD_UnitId='" + SqlText.Escape(assetId) + "' AND A.OD_OrderNo='" + SqlText.Escape(ordNo) + "'";

            return sql;
        }

        /// <summary>
        /// 實驗用；根據訂單號(不帶車頭)來查訂單(因訂單號暫不重覆,車頭可能會不一樣)
        /// </summary>
        /// <param name="ordNo"></param>
        /// <returns></returns>
        public string GetOrderInfoB(string ordNo)
        {
            // Reads arrival and departure from OrderDetail's own OD_Arrived and OD_Departed
            // instead of GeoOrder, so it needs no GeoOrder row and names the output columns
            // OD_Arrived and OD_Departed.
            string sql = "";

            //2. DateDiff(millisecond, DateTime1, DateTime2)=DateTime2-DateTime1 傳回的是兩個日期相差的millisecond數(+8改成*(svr時區))
            sql += "SELECT ";
            sql += "A.OD_ID, A.OD_DepartId, A.OD_OrderNo, A.OD_UnitId, A.OD_Company, A.OD_Address1, A.OD_Address2, A.OD_City, A.OD_Prov, A.OD_Country, A.OD_Postal, A.OD_Stop_Lat, A.OD_Stop_Lon, ";
            sql += "CONVERT(VARCHAR, DATEADD(MILLISECOND, C.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.OD_Arrived), 120) AS OD_Arrived, ";
            sql += "CONVERT(VARCHAR, DATEADD(MILLISECOND, C.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.OD_Departed), 120) AS OD_Departed ";
            sql += "FROM ";
            sql += "Brims.dbo.OrderDetail AS A ";
            sql += "LEFT JOIN Brims.dbo.Department AS C ON A.OD_DepartId=C.Dept_ID "; // 增加部門時區
            // OD_Departed >= OD_Arrived drops rows where either time is NULL, because the
            // comparison is unknown, and rows whose departure comes before the arrival; equal
            // times are kept.
            sql += "WHERE A.OD_OrderNo='" + SqlText.Escape(ordNo) + "' AND A.OD_Departed>=A.OD_Arrived";

            return sql;
        }

        /// <summary>
        /// 取得暫(無此表)，根據訂單來取每個point(子訂單內的每筆location)前十分鐘與後十分鐘。
        /// </summary>
        /// <param name="ordNo"></param>
        /// <returns></returns>
        public string GetLocAroundDestination(string ordNo)
        {
            // Returns every point, with no TOP limit, that the unit reported from 10 minutes
            // before OD_Arrived to 10 minutes after OD_Departed; arrival 08:00 and departure 08:30
            // keep 07:50 through 08:40 inclusive.
            string sql = "";

            sql += "SELECT ";
            sql += "A.Loc_Lat, A.Loc_Long, A.Loc_Speed, CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Loc_DateTime, ";
            sql += "B.OD_Stop_Lat, B.OD_Stop_Lon ";
            sql += "FROM ";
            sql += "Brims.dbo.Location AS A, ";
            sql += "Brims.dbo.OrderDetail AS B ";
            sql += "LEFT JOIN Brims.dbo.Department AS D ON B.OD_DepartId=D.Dept_ID "; // 增加部門時區
            sql += "WHERE ";
            sql += "B.OD_OrderNo='" + SqlText.Escape(ordNo) + "' ";
            // If OD_Arrived or OD_Departed is NULL, DATEADD yields NULL, the comparison is unknown
            // and the order contributes no points.
            sql += "AND A.Asset_ID=B.OD_UnitId AND A.Loc_DateTime>=DATEADD(MINUTE, -10, B.OD_Arrived) AND A.Loc_DateTime<=DATEADD(MINUTE, 10, B.OD_Departed)  ";
            sql += "ORDER BY A.Loc_Record_Time ASC";

            return sql;
        }
    }

    /// <summary>
    /// Stateless builder for the windowed location queries; each returns at most 200 points around
    /// the recorded arrival, and for the Aad methods around the departure as well, with the exact
    /// arrival and departure timestamps removed.
    /// </summary>
    internal class DbQuery2
    {
        /// <summary>
        /// 根據 od_id 取得 top 200 location 附近有檢查到達或離開點 且 不含到達與離開點本身
        /// </summary>
        /// <param name="ordId"></param>
        /// <returns></returns>
        public string GetGeoNearAadByOrd(string ordId)
        {
            // Matches by OD_ID; with arrival 08:00 and departure 08:30 the window is 07:50 through
            // 08:40, minus any point stamped exactly 08:00 or 08:30.
            string sql = "";

            // TOP 200 applies after the ascending record-time sort, so the earliest 200 points in
            // the window are kept.
            sql += "SELECT TOP 200 ";
            sql += "A.Loc_Lat, A.Loc_Long, A.Loc_Speed, CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Loc_DateTime, ";
            sql += "B.OD_Stop_Lat, B.OD_Stop_Lon, ";
            sql += "CASE WHEN C.GO_Arrived IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Arrived), 120) END AS GO_Arrived, ";
            sql += "CASE WHEN C.GO_Departed IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Departed), 120) END AS GO_Departed ";
            sql += "FROM ";
            sql += "Brims.dbo.Location AS A, ";
            sql += "Brims.dbo.OrderDetail AS B ";
            sql += "LEFT JOIN Brims.dbo.GeoOrder AS C ON B.OD_OrderNo=C.GO_OrderNo ";
            sql += "LEFT JOIN Brims.dbo.Department AS D ON B.OD_DepartId=D.Dept_ID "; // 增加部門時區
            sql += "WHERE ";
            sql += "(C.GO_Arrived IS NOT NULL AND C.GO_Departed IS NOT NULL) ";
            sql += "AND B.OD_ID='" + SqlText.Escape(ordId) + "' ";
            // Both window edges are inclusive and are built from the raw stored times, before any
            // display offset.
            sql += "AND A.Asset_ID=B.OD_UnitId AND A.Loc_DateTime>=DATEADD(MINUTE, -10, C.GO_Arrived) AND A.Loc_DateTime<=DATEADD(MINUTE, 10, C.GO_Departed) ";
            // The <> tests remove only exact timestamp matches; a point one second away from the
            // arrival stays.
            sql += "AND A.Loc_DateTime<>C.GO_Arrived AND A.Loc_DateTime<>C.GO_Departed "; // 去掉到達與離開點本身
            sql += "ORDER BY A.Loc_Record_Time ASC";

            return sql;
        }

        /// <summary>
        /// 根據 ge_id 取得 top 200 location 附近有檢查到達或離開點 且 不含車點算需到達與離開點
        /// </summary>
        /// <param name="ordNo"></param>
        /// <returns></returns>
        public string GetGeoNearAadByPro(string ordNo)
        {
            // Same as GetGeoNearAadByOrd, but keyed on OD_OrderNo, and the window after departure
            // is 3 minutes instead of 10.
            string sql = "";

            sql += "SELECT TOP 200 ";
            sql += "A.Loc_Lat, A.Loc_Long, A.Loc_Speed, CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Loc_DateTime, ";
            sql += "B.OD_Stop_Lat, B.OD_Stop_Lon, ";
            sql += "CASE WHEN C.GO_Arrived IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Arrived), 120) END AS GO_Arrived, ";
            sql += "CASE WHEN C.GO_Departed IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Departed), 120) END AS GO_Departed ";
            sql += "FROM ";
            sql += "Brims.dbo.Location AS A, ";
            sql += "Brims.dbo.OrderDetail AS B ";
            sql += "LEFT JOIN Brims.dbo.GeoOrder AS C ON B.OD_OrderNo=C.GO_OrderNo ";
            sql += "LEFT JOIN Brims.dbo.Department AS D ON B.OD_DepartId=D.Dept_ID "; // 增加部門時區
            sql += "WHERE ";
            sql += "(C.GO_Arrived IS NOT NULL AND C.GO_Departed IS NOT NULL) ";
            sql += "AND B.OD_OrderNo='" + SqlText.Escape(ordNo) + "' ";
            // With arrival 08:00 and departure 08:30 this keeps 07:50 through 08:33.
            sql += "AND A.Asset_ID=B.OD_UnitId AND A.Loc_DateTime>=DATEADD(MINUTE, -10, C.GO_Arrived) AND A.Loc_DateTime<=DATEADD(MINUTE, 3, C.GO_Departed) ";
            sql += "AND A.Loc_DateTime<>C.GO_Arrived AND A.Loc_DateTime<>C.GO_Departed "; // 去掉到達與離開點本身
            sql += "ORDER BY A.Loc_Record_Time ASC";

            return sql;
        }

        /// <summary>
        /// 根據 od_id 取得 top 200 location 附近有檢查到達點 且 不含到達與離開點本身
        /// </summary>
        /// <param name="ordId"></param>
        /// <returns></returns>
        public string GetGeoNearArrByOrd(string ordId)
        {
            // The window is ten minutes either side of the arrival only; the departure takes part
            // only in the exclusion.
            string sql = "";

            sql += "SELECT TOP 200 ";
            sql += "A.Loc_Lat, A.Loc_Long, A.Loc_Speed, CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Loc_DateTime, ";
            sql += "B.OD_Stop_Lat, B.OD_Stop_Lon, ";
            sql += "CASE WHEN C.GO_Arrived IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Arrived), 120) END AS GO_Arrived, ";
            sql += "CASE WHEN C.GO_Departed IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Departed), 120) END AS GO_Departed ";
            sql += "FROM ";
            sql += "Brims.dbo.Location AS A, ";
            sql += "Brims.dbo.OrderDetail AS B ";
            sql += "LEFT JOIN Brims.dbo.GeoOrder AS C ON B.OD_OrderNo=C.GO_OrderNo ";
            sql += "LEFT JOIN Brims.dbo.Department AS D ON B.OD_DepartId=D.Dept_ID "; // 增加部門時區
            sql += "WHERE ";
            sql += "(C.GO_Arrived IS NOT NULL AND C.GO_Departed IS NOT NULL) ";
            sql += "AND B.OD_ID='" + SqlText.Escape(ordId) + "' ";
            // With arrival 08:00 the window is 07:50 through 08:10, however late the departure is.
            sql += "AND A.Asset_ID=B.OD_UnitId AND A.Loc_DateTime>=DATEADD(MINUTE, -10, C.GO_Arrived) AND A.Loc_DateTime<=DATEADD(MINUTE, 10, C.GO_Arrived) ";
            // The departure exclusion removes a point only when the departure falls inside the
            // window; a departure at 08:05 drops a point stamped 08:05.
            sql += "AND A.Loc_DateTime<>C.GO_Arrived AND A.Loc_DateTime<>C.GO_Departed "; // 去掉到達與離開點本身
            sql += "ORDER BY A.Loc_Record_Time ASC";

            return sql;
        }

        /// <summary>
        /// 根據 ge_id 取得 top 200 location 附近有檢查到達點 且 不含車點算需到達與離開點
        /// </summary>
        /// <param name="ordNo"></param>
        /// <returns></returns>
        public string GetGeoNearArrByPro(string ordNo)
        {
            // Same as GetGeoNearArrByOrd, but keyed on OD_OrderNo, so every OrderDetail row with
            // that number contributes points under one shared limit of 200.
            string sql = "";

            sql += "SELECT TOP 200 ";
            sql += "A.Loc_Lat, A.Loc_Long, A.Loc_Speed, CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Loc_DateTime, ";
            sql += "B.OD_Stop_Lat, B.OD_Stop_Lon, ";
            sql += "CASE WHEN C.GO_Arrived IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Arrived), 120) END AS GO_Arrived, ";
            sql += "CASE WHEN C.GO_Departed IS NULL THEN NULL ELSE CONVERT(VARCHAR, DATEADD(MILLISECOND, D.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), C.GO_Departed), 120) END AS GO_Departed ";
            sql += "FROM ";
            sql += "Brims.dbo.Location AS A, ";
            sql += "Brims.dbo.OrderDetail AS B ";
            sql += "LEFT JOIN Brims.dbo.GeoOrder AS C ON B.OD_OrderNo=C.GO_OrderNo ";
            sql += "LEFT JOIN Brims.dbo.Department AS D ON B.OD_DepartId=D.Dept_ID "; // 增加部門時區
            sql += "WHERE ";
            sql += "(C.GO_Arrived IS NOT NULL AND C.GO_Departed IS NOT NULL) ";
            sql += "AND B.OD_OrderNo='" + SqlText.Escape(ordNo) + "' ";
            sql += "AND A.Asset_ID=B.OD_UnitId AND A.Loc_DateTime>=DATEADD(MINUTE, -10, C.GO_Arrived) AND A.Loc_DateTime<=DATEADD(MINUTE, 10, C.GO_Arrived) ";
            sql += "AND A.Loc_DateTime<>C.GO_Arrived AND A.Loc_DateTime<>C.GO_Departed "; // 去掉到達與離開點本身
            sql += "ORDER BY A.Loc_Record_Time ASC";

            return sql;
        }
    }
}
