/*
 * Checks the map operations against rows each test inserts: hot spots grouped by stop, each
 * truck's latest position, recent open orders with a stop, and a department's location. The map
 * calls take a GetEncodePro token of the department id, and a token that does not decode gives
 * null. Times are set relative to GETDATE, so the recent-window checks hold whenever the tests
 * run.
 */
using System.Linq;
using Xunit;

public class MapJobTests
{
    [Fact]
    public void HotSpotsCountOrdersPerStopOfTheTypeAndWeightClass()
    {
        Db.Insert("Department", "Dept_ID, Cust_ID, Dept_Name, Dept_TimeZone", "150, 1, 'Hot Dept', 0");
        // Three orders count: two of type 1 at one stop and one at the other stop. The type-0
        // order, the 5000 weight and the order at midnight after EndDate are left out, while the
        // 23:00 order on the end day counts, so EndDate includes its whole day.
        Db.Insert("OrderDetail", "OD_ID, OD_DepartId, OD_Type, OD_TWgt, OD_Company, OD_Stop_Lat, OD_Stop_Lon, OD_OrderTime",
            "1501, 150, 1, 12000, 'Stop A', 43.1, -79.1, '2026-04-01 10:00:00'",
            "1502, 150, 1, 15000, 'Stop A', 43.1, -79.1, '2026-04-02 23:00:00'",
            "1503, 150, 1, 20000, 'Stop B', 43.2, -79.2, '2026-04-02 09:00:00'",
            "1504, 150, 0, 12000, 'Stop A', 43.1, -79.1, '2026-04-01 10:00:00'",
            "1505, 150, 1, 5000, 'Stop A', 43.1, -79.1, '2026-04-01 10:00:00'",
            "1506, 150, 1, 12000, 'Stop A', 43.1, -79.1, '2026-04-03 00:00:00'");

        var spots = Db.Service.GetGeoHotSpot("{\"StartDate\":\"2026-04-01\",\"EndDate\":\"2026-04-02\",\"Type\":\"1\",\"Terminal\":\"150\",\"Twg\":\"1\"}")
            .OrderBy(h => h.Company).ToList();

        Assert.Equal(new[] { "Stop A:2", "Stop B:1" }, spots.Select(h => h.Company + ":" + h.Cnt));
        // Depart comes from the department's name, and Lat is returned as text.
        Assert.Equal("Hot Dept", spots[0].Depart);
        Assert.Equal("43.2", spots[1].Lat);
    }

    [Fact]
    public void LiveMapShowsEachTruckOfTheDepartmentOnceAtItsLatestPosition()
    {
        Db.Insert("Customer", "Cust_ID, Cust_Name, Cust_As_Cstr", "17, 'Map Cust', ''");
        Db.Insert("Department", "Dept_ID, Cust_ID, Dept_Name, Dept_TimeZone", "170, 17, 'Map Dept', 0");
        // The third truck has an empty Asset_BBID and the fourth belongs to another department, so
        // neither is expected on the map.
        Db.Insert("Asset", "Asset_ID, Dept_ID, Asset_User, Asset_BBID",
            "'J6A', 170, 'User A', 'BB1'", "'J6B', 170, 'User B', 'BB2'", "'J6C', 170, 'User C', ''", "'J6D', 171, 'User D', 'BB4'");
        string[] when = { "DATEADD(day, -4, GETDATE())", "DATEADD(day, -3, GETDATE())", "DATEADD(minute, -30, GETDATE())" };
        Db.Insert("Location", "Loc_Record_ID, Asset_ID, Loc_Lat, Loc_Long, Loc_Speed, Loc_DateTime, Loc_TimeStamp, Loc_Record_Time",
            "6001, 'J6A', 43.1, -79.1, 10, " + when[0] + ", " + when[0] + ", " + when[0],
            "6002, 'J6A', 43.2, -79.2, 20, " + when[1] + ", " + when[1] + ", " + when[1],
            "6003, 'J6B', 43.3, -79.3, 30, " + when[2] + ", " + when[2] + ", " + when[2],
            "6004, 'J6C', 43.4, -79.4, 40, " + when[2] + ", " + when[2] + ", " + when[2],
            "6005, 'J6D', 43.5, -79.5, 50, " + when[2] + ", " + when[2] + ", " + when[2]);

        // The expected result has the newest position first and gives J6A only once, at its row
        // from three days ago rather than the older one. That row's Day_Dif is "3".
        var trucks = Db.Service.GetLastMapData(Db.Service.GetEncodePro("170"));

        Assert.Equal(new[] { "J6B", "J6A" }, trucks.Select(m => m.Asset_Id));
        Assert.Equal("43.2", trucks[1].Loc_Lat);
        Assert.Equal("3", trucks[1].Day_Dif);
        Assert.Equal("Map Cust", trucks[1].Cust_Name);
        Assert.Equal("170", trucks[1].Dept_Id);
    }

    [Fact]
    public void OrdersMapShowsTheLastTwoDaysOpenOrdersWithAStop()
    {
        // Among department 172's orders, the status-3 order, the order at 0, 0, the three-day-old
        // order and the other department's order are expected to drop out.
        Db.Insert("OrderDetail", "OD_ID, OD_DepartId, OD_OrderNo, OD_Status, OD_Stop_Lat, OD_Stop_Lon, OD_OrderTime",
            "1721, 172, 'J7-1', 1, 43.1, -79.1, DATEADD(hour, -1, GETDATE())",
            "1722, 172, 'J7-2', 2, 43.2, -79.2, DATEADD(hour, -20, GETDATE())",
            "1723, 172, 'J7-3', 3, 43.3, -79.3, DATEADD(hour, -1, GETDATE())",
            "1724, 172, 'J7-4', 1, 0, 0, DATEADD(hour, -1, GETDATE())",
            "1725, 172, 'J7-5', 1, 43.5, -79.5, DATEADD(day, -3, GETDATE())",
            "1726, 179, 'J7-6', 1, 43.6, -79.6, DATEADD(hour, -1, GETDATE())");

        var orders = Db.Service.GetOrderMapData(Db.Service.GetEncodePro("172"));

        // J7-2 is expected ahead of J7-1.
        Assert.Equal(new[] { "J7-2", "J7-1" }, orders.Select(o => o.OD_OrderNo));
    }

    [Fact]
    public void DepartmentLocationFromItsToken()
    {
        Db.Insert("DepartmentLocation", "Dept_ID, Lat, Lon", "173, 43.65, -79.38", "174, 45.42, -75.69");

        // Only the token's department comes back, with its coordinates as text.
        var location = Db.Service.GetDeptLocation(Db.Service.GetEncodePro("173"));

        Assert.Equal("173", location.DeptId);
        Assert.Equal("43.65", location.Lat);
        Assert.Equal("-79.38", location.Lon);
    }

    [Fact]
    public void TokenThatDoesNotDecodeGivesTheMapJobsNull()
    {
        // Dropping the first two characters leaves a token that does not decode.
        string changed = Db.Service.GetEncodePro("173").Substring(2);

        // Text that is not a token, and a plain department id without encoding, both give null
        // rather than an empty list.
        Assert.Null(Db.Service.GetLastMapData("zz"));
        Assert.Null(Db.Service.GetOrderMapData("173"));
        Assert.Null(Db.Service.GetDeptLocation(changed));
    }
}
