/*
 * Builds SQL Server query text for the map views: latest asset positions, recent orders,
 * department locations, order details, route points for an order, and raw GPS points for an asset.
 * Each method splices its arguments into a fixed statement after Esc doubles their single quotes,
 * and only returns the text; running it is left to the caller. Most timestamps come back as
 * char(20) strings in CONVERT style 120.
 */
using System;


using System.Data.Odbc;



using System.Web.Script.Serialization;

namespace GeoWcfLibrary
{
    class DbQueryMap
    {
        /// <summary>
        /// Derived table D finds the newest Loc_Record_Time for each asset of the department that
        /// has a non-empty Asset_BBID, and joining Location back on both asset and time keeps just
        /// that row. Local_TimeStamp shifts Loc_DateTime by three amounts: the department's
        /// Dept_TimeZone milliseconds, the server's local-minus-UTC difference, and a fixed
        /// 18000000 ms. Day_Dif counts days since Loc_TimeStamp. Style 120 text sorts in time
        /// order, so the ORDER BY gives newest first.
        /// </summary>
        public string GetLastMapDataSql( string dept_id )
        {
            string mSql = "SELECT G.Cust_Name,C.Dept_Name,A.Asset_ID,B.Asset_User,B.Asset_BBID,A.Loc_Lat,A.Loc_Long, CONVERT(char(20), DATEADD(MILLISECOND, C.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Local_TimeStamp,A.Loc_TimeStamp,A.Loc_Speed,DateDiff(Day, Loc_TimeStamp, GetDate()) AS Day_Dif FROM Brims.dbo.Location AS A RIGHT JOIN Brims.dbo.Asset AS B ON A.Asset_ID = B.Asset_ID LEFT JOIN Brims.dbo.Department AS C ON B.Dept_ID = C.Dept_ID LEFT JOIN Brims.dbo.Customer AS G ON C.Cust_ID = G.Cust_ID RIGHT JOIN (SELECT Asset_ID, MAX(Loc_Record_Time)AS Loc_Record_Time FROM Brims.dbo.Location WHERE Asset_ID IN (SELECT Asset_ID FROM Brims.dbo.Asset WHERE Dept_ID = '" + Esc( dept_id ) + "' AND Asset_BBID <> '') GROUP BY Asset_ID) AS D ON A.Asset_ID = D.Asset_ID AND A.Loc_Record_Time = D.Loc_Record_Time ORDER BY Local_TimeStamp DESC";
            return mSql;
        }

        /// <summary>
        /// Returns the department's orders placed in the last two days, leaving out status 3 and
        /// stops whose latitude is 0, newest OD_ID first.
        /// </summary>
        public string GetOrderMapDataSql( string dept_id )
        {
            string mSql = "SELECT OD_OrderNo,OD_DriverNo,OD_UnitId,OD_Trailer,OD_Status,OD_SubStatus,OD_Company,OD_Address1,OD_Address2,OD_City,OD_Prov,OD_Country,OD_Postal,CONVERT(char(20), OD_OrderTime, 120) AS OD_OrderTime,CONVERT(char(20), OD_Appt, 120) AS OD_Appt,CONVERT(char(20), OD_SendTime, 120) AS OD_SendTime,CONVERT(char(20), OD_Arrived, 120) AS OD_Arrived,CONVERT(char(20), OD_Comp_Date, 120) AS OD_Comp_Date,CONVERT(char(20), OD_Departed, 120) AS OD_Departed,OD_Stop_Lat,OD_Stop_Lon FROM Brims.dbo.OrderDetail WHERE OD_OrderTime>DATEADD(day,-2,GETDATE()) AND OD_DepartId='" + Esc( dept_id ) + "' AND OD_Status <>3 AND OD_Stop_Lat<>0 ORDER BY OD_ID DESC";
            return mSql;
        }

        public string GetDeptLocationSql( string dept_id )
        {
            string mSql = "SELECT Dept_ID, Lat, Lon FROM Brims.dbo.DepartmentLocation WHERE Dept_ID='" + Esc( dept_id ) + "'";
            return mSql;
        }

        /// <summary>
        /// Times are shifted with the department's Dept_TimeZone in the same way as Local_TimeStamp
        /// above. The ordering puts the highest status, then the highest OD_ID, in the first row.
        /// </summary>
        public string GetOrderInfoSql( string ordNo )
        {
            string mSql = "SELECT A.OD_ID,A.OD_OrderNo,A.OD_Status,A.OD_Company,A.OD_Stop_Lat,A.OD_Stop_Lon,CONVERT(char(20), DATEADD(MILLISECOND, B.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.OD_Ready_At), 120) AS OD_Ready_At,CONVERT(char(20), DATEADD(MILLISECOND, B.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.OD_Arrived), 120) AS OD_Arrived,CONVERT(char(20), DATEADD(MILLISECOND, B.Dept_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.OD_Departed), 120) AS OD_Departed FROM Brims.dbo.OrderDetail AS A  LEFT JOIN Brims.dbo.Department AS B ON B.Dept_ID = A.OD_DepartId  WHERE A.OD_OrderNo='" + Esc( ordNo ) + "' ORDER BY A.OD_Status DESC, A.OD_ID DESC";
            return mSql;
        }

        /// <summary>
        /// Returns points of the unit assigned to the order while the order has status 2. Points
        /// start five minutes before OD_Ready_At, must show speed above 1.0, and come in recording
        /// order. The WHERE on B's columns drops location rows that matched no order, so the LEFT
        /// JOIN acts as an inner join.
        /// </summary>
        public string GetRouteInTransitSql( string startTime, string ordNo )
        {
            string mSql = "SELECT Loc_Record_ID,Asset_ID,Loc_Lat,Loc_Long,Loc_Record_Time,CONVERT(char(20), Loc_TimeStamp, 120) AS Loc_TimeStamp ,CONVERT(char(20), DATEADD(MILLISECOND, Loc_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Local_TimeStamp FROM Brims.dbo.Location AS A LEFT JOIN Brims.dbo.OrderDetail AS B ON A.Asset_ID=B.OD_UnitId WHERE B.OD_OrderNo='" + Esc( ordNo ) + "' AND B.OD_Status=2 AND A.Loc_DateTime>=DATEADD(minute,-5,B.OD_Ready_At) AND A.Loc_Speed>1.0 ORDER BY A.Loc_Record_Time";
            return mSql;
        }

        /// <summary>
        /// For status-3 orders, takes points from five minutes before OD_Ready_At to ten minutes
        /// before OD_Departed. They come from both Location (speed above 1.0) and Location_History
        /// (speed above 0.1). UNION removes identical rows, and the final ORDER BY sorts the
        /// combined set.
        /// </summary>
        public string GetRouteDepartSql( string startTime, string ordNo )
        {
            string mSql = "(SELECT Loc_Record_ID,Asset_ID,Loc_Lat,Loc_Long,Loc_Record_Time,CONVERT(char(20), Loc_TimeStamp, 120) AS Loc_TimeStamp ,CONVERT(char(20), DATEADD(MILLISECOND, Loc_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Local_TimeStamp FROM Brims.dbo.Location AS A LEFT JOIN Brims.dbo.OrderDetail AS B ON A.Asset_ID=B.OD_UnitId WHERE B.OD_OrderNo='" + Esc( ordNo ) + "' AND B.OD_Status=3 AND A.Loc_DateTime>=DATEADD(minute,-5,B.OD_Ready_At) AND A.Loc_DateTime<=DATEADD(minute,-10,B.OD_Departed) AND A.Loc_Speed>1.0) UNION (SELECT Loc_Record_ID,Asset_ID,Loc_Lat,Loc_Long,Loc_Record_Time,CONVERT(char(20), Loc_TimeStamp, 120) AS Loc_TimeStamp ,CONVERT(char(20), DATEADD(MILLISECOND, Loc_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Local_TimeStamp FROM Brims.dbo.Location_History AS A LEFT JOIN Brims.dbo.OrderDetail AS B ON A.Asset_ID=B.OD_UnitId WHERE B.OD_OrderNo='" + Esc( ordNo ) + "' AND B.OD_Status=3 AND A.Loc_DateTime>=DATEADD(minute,-5,B.OD_Ready_At) AND A.Loc_DateTime<=DATEADD(minute,-10,B.OD_Departed) AND A.Loc_Speed>0.1) ORDER BY A.Loc_Record_Time";
            return mSql;
        }

        /// <summary>
        /// The batch reads the order's status first. Status 3 selects points between OD_Ready_At
        /// and OD_Departed, status 2 selects points from OD_Ready_At on, and any other status
        /// returns no result set. A non-empty startTime replaces OD_Ready_At as the lower bound.
        /// </summary>
        public string GetRouteDataSql( string startTime, string ordNo )
        {
            string mSql;
            if ( string.IsNullOrEmpty( startTime ) )
            {
                mSql = "IF (SELECT OD_Status FROM Brims.dbo.OrderDetail WHERE OD_OrderNo='" + Esc( ordNo ) + "')=3 SELECT Loc_Record_ID,Asset_ID,Loc_Lat,Loc_Long,Loc_Record_Time,CONVERT(char(20), Loc_TimeStamp, 120) AS Loc_TimeStamp ,CONVERT(char(20), DATEADD(MILLISECOND, Loc_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Local_TimeStamp FROM Brims.dbo.Location AS A LEFT JOIN Brims.dbo.OrderDetail AS B ON A.Asset_ID=B.OD_UnitId WHERE B.OD_OrderNo='" + Esc( ordNo ) + "' AND B.OD_Status=3 AND A.Loc_DateTime>=B.OD_Ready_At AND A.Loc_DateTime<=B.OD_Departed AND A.Loc_Speed>1.0 ORDER BY A.Loc_Record_ID ELSE IF (SELECT OD_Status FROM Brims.dbo.OrderDetail WHERE OD_OrderNo='" + Esc( ordNo ) + "')=2 SELECT Loc_Record_ID,Asset_ID,Loc_Lat,Loc_Long ,Loc_Record_Time,CONVERT(char(20), Loc_TimeStamp, 120) AS Loc_TimeStamp ,CONVERT(char(20), DATEADD(MILLISECOND, Loc_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Local_TimeStamp FROM Brims.dbo.Location AS A LEFT JOIN Brims.dbo.OrderDetail AS B ON A.Asset_ID=B.OD_UnitId WHERE B.OD_OrderNo='" + Esc( ordNo ) + "' AND B.OD_Status=2 AND A.Loc_DateTime>=B.OD_Ready_At AND A.Loc_Speed>1.0 ORDER BY A.Loc_Record_ID ";
            }
            else
            {
                mSql = "IF (SELECT OD_Status FROM Brims.dbo.OrderDetail WHERE OD_OrderNo='" + Esc( ordNo ) + "')=3 SELECT Loc_Record_ID,Asset_ID,Loc_Lat,Loc_Long,Loc_Record_Time,CONVERT(char(20), Loc_TimeStamp, 120) AS Loc_TimeStamp ,CONVERT(char(20), DATEADD(MILLISECOND, Loc_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Local_TimeStamp FROM Brims.dbo.Location AS A LEFT JOIN Brims.dbo.OrderDetail AS B ON A.Asset_ID=B.OD_UnitId WHERE B.OD_OrderNo='" + Esc( ordNo ) + "' AND B.OD_Status=3 AND A.Loc_DateTime>='" + Esc( startTime ) + "' AND A.Loc_DateTime<=B.OD_Departed AND A.Loc_Speed>1.0 ORDER BY A.Loc_Record_ID ELSE IF (SELECT OD_Status FROM Brims.dbo.OrderDetail WHERE OD_OrderNo='" + Esc( ordNo ) + "')=2 SELECT Loc_Record_ID,Asset_ID,Loc_Lat,Loc_Long ,Loc_Record_Time,CONVERT(char(20), Loc_TimeStamp, 120) AS Loc_TimeStamp ,CONVERT(char(20), DATEADD(MILLISECOND, Loc_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Local_TimeStamp FROM Brims.dbo.Location AS A LEFT JOIN Brims.dbo.OrderDetail AS B ON A.Asset_ID=B.OD_UnitId WHERE B.OD_OrderNo='" + Esc( ordNo ) + "' AND B.OD_Status=2 AND A.Loc_DateTime>='" + Esc( startTime ) + "' AND A.Loc_Speed>1.0 ORDER BY A.Loc_Record_ID ";
            }
            return mSql;
        }

        /// <summary>
        /// Status-2 orders only: returns points after OD_Ready_At up to 30 minutes past
        /// OD_Departed.
        /// </summary>
        public string GetRouteDepart30Sql( string ordNo )
        {
            string mSql = "SELECT A.Loc_Record_ID,A.Asset_ID,A.Loc_Lat,A.Loc_Long,A.Loc_Record_Time,CONVERT(char(20), A.Loc_TimeStamp, 120) AS Loc_TimeStamp ,CONVERT(char(20), DATEADD(MILLISECOND, A.Loc_TimeZone + (DateDiff(MILLISECOND, GetUTCDate(), GetDate()) + 18000000), A.Loc_DateTime), 120) AS Local_TimeStamp FROM Brims.dbo.Location AS A LEFT JOIN Brims.dbo.OrderDetail AS B ON A.Asset_ID=B.OD_UnitId WHERE B.OD_OrderNo='" + Esc( ordNo ) + "' AND B.OD_Status=2 AND A.Loc_DateTime>B.OD_Ready_At AND A.Loc_DateTime<=DATEADD(MINUTE, 30, B.OD_Departed) AND A.Loc_Speed>1.0 ORDER BY A.Loc_Record_ID";
            return mSql;
        }

        /// <summary>
        /// Returns the full order row only while the order has status 2 and its OD_Ready_At falls
        /// within the last six hours.
        /// </summary>
        public string GetRouteKeySql( string ordNo )
        {
            string mSql = "SELECT *  FROM Brims.dbo.OrderDetail WHERE OD_Status=2 AND OD_Ready_At>DATEADD(hour,-6,GETDATE()) AND OD_OrderNo='" + Esc( ordNo ) + "'";
            return mSql;
        }

        /// <summary>
        /// Both bounds on Loc_TimeStamp are inclusive and are compared as the caller's text. No
        /// ORDER BY is given, so row order is left to the server.
        /// </summary>
        public string GetGpsDataSql( string id, string frdt, string todt )
        {
            string mSql = "SELECT Asset_ID,Loc_Lat,Loc_Long,Loc_Record_Time,CONVERT(char(20), Loc_TimeStamp, 120) AS Loc_TimeStamp ,Loc_Speed FROM Brims.dbo.Location WHERE Asset_ID='" + Esc( id ) + "' AND Loc_TimeStamp>='" + Esc( frdt ) + "' AND Loc_TimeStamp<='" + Esc( todt ) + "'";
            return mSql;
        }

        /// <summary>
        /// Doubles each single quote, so a value like ab'c is written as ab''c inside the quotes.
        /// Null stays null, and string concatenation then turns it into an empty string.
        /// </summary>
        private static string Esc( string value )
        {
            return value == null ? null : value.Replace( "'", "''" );
        }
    }
}
