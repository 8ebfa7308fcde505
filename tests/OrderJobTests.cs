/*
 * Integration tests that seed Department, OrderDetail, GeoOrder and Location rows through
 * Db.Insert, then check what the service returns for order times, nearby positions, GPS tracks and
 * routes. Expected timestamps are built with Db.Local from the same text and offset that were
 * seeded, so each check compares against the service's own formatting. Every test uses its own
 * department, order and asset ids, so the seeded rows of one test don't match the queries of
 * another.
 */
using System.Linq;
using GeoWcfLibrary.ordroute;
using Xunit;

public class OrderJobTests
{
    private const string OrderColumns = "OD_ID, OD_DepartId, OD_OrderNo, OD_UnitId, OD_Status, OD_Stop_Lat, OD_Stop_Lon, OD_OrderTime, OD_Ready_At, OD_Arrived, OD_Departed";
    private const string GeoColumns = "GO_OrderNo, GO_Arrived, GO_Departed";
    private const string LocColumns = "Loc_Record_ID, Asset_ID, Loc_Lat, Loc_Long, Loc_Speed, Loc_TimeZone, Loc_DateTime, Loc_TimeStamp, Loc_Record_Time";

    /// <summary>
    /// Longitude is always -79.0 and the location's own zone offset is always -7200000, so in these
    /// tests only latitude varies the distance from a stop at 43.0, -79.0.
    /// </summary>
    private static void Locations(string asset, string day, params string[] rows)
    {
        // row: "id, lat, speed, time of Loc_DateTime, time of Loc_Record_Time"
        Db.Insert("Location", LocColumns, rows.Select(r => r.Split(',')).Select(p =>
            p[0] + ", '" + asset + "', " + p[1] + ", -79.0, " + p[2] + ", -7200000, '" + day + p[3] + "', '" + day + p[3] + "', '" + day + p[4] + "'").ToArray());
    }

    [Fact]
    public void OrderArrivalAndDepartureInDepartmentTime()
    {
        // Dept_TimeZone 3600000 is the offset that the expected values pass to Db.Local, so order
        // times are expected in department time.
        Db.Insert("Department", "Dept_ID, Cust_ID, Dept_Name, Dept_TimeZone", "110, 1, 'J1 Dept', 3600000");
        // Unit 'J1U ' has a trailing space; the service is expected to return it trimmed as "J1U".
        // GetOrderInfo still finds the order when queried with the untrimmed value.
        Db.Insert("OrderDetail", OrderColumns,
            "1101, 110, 'J1-A', 'J1U ', 2, 43.0, -79.0, NULL, NULL, '2026-03-01 09:00:00', '2026-03-01 09:20:00'",
            "1102, 110, 'J1-B', 'J1U', 2, 43.0, -79.0, NULL, NULL, NULL, NULL");
        // J1-X has no matching order, and J1-B has no GeoOrder row, so GetOrderDataByPro for J1-B
        // is expected to return null.
        Db.Insert("GeoOrder", GeoColumns, "'J1-A', '2026-03-01 10:00:00', '2026-03-01 10:30:00'", "'J1-X', '2026-03-01 11:00:00', NULL");

        var byOrd = Db.Service.GetOrderDataByOrd("1101");
        Assert.Equal(Db.Local("2026-03-01 10:00:00", 3600000), byOrd.GO_Arrived);
        Assert.Equal(Db.Local("2026-03-01 10:30:00", 3600000), byOrd.GO_Departed);
        Assert.Equal("J1U", byOrd.OD_UnitId);
        Assert.Equal(byOrd.GO_Arrived, Db.Service.GetOrderDataByPro("J1-A").GO_Arrived);
        Assert.Equal("1101", Db.Service.GetOrderInfo("J1U ", "J1-A").OD_ID);
        // GetOrderInfoB is expected to report the OrderDetail arrival (09:00), not the GeoOrder
        // arrival (10:00) that the other calls return.
        Assert.Equal(Db.Local("2026-03-01 09:00:00", 3600000), Db.Service.GetOrderInfoB("J1-A").GO_Arrived);
        Assert.Null(Db.Service.GetOrderDataByPro("J1-B"));
    }

    [Fact]
    public void PositionsWithin500MetresOfTheStopBetweenArrivalAndDeparture()
    {
        Db.Insert("Department", "Dept_ID, Cust_ID, Dept_Name, Dept_TimeZone", "120, 1, 'J2 Dept', 0");
        Db.Insert("OrderDetail", OrderColumns, "1201, 120, 'J2-A', 'J2U', 2, 43.0, -79.0, '2026-03-02 10:00:00', NULL, '2026-03-02 10:00:00', '2026-03-02 10:30:00'");
        Db.Insert("GeoOrder", GeoColumns, "'J2-A', '2026-03-02 10:00:00', '2026-03-02 10:30:00'");
        // Each 0.001 degree of latitude is about 111 m. 2003 (0.010, about 1.1 km) is too far from
        // the stop, and 2005 (11:00) falls after the 10:30 departure. 2001 and 2002 share
        // Loc_DateTime 10:05:00 and are expected once.
        Locations("J2U", "2026-03-02 ",
            "2001,43.001,5,10:05:00,10:05:10", "2002,43.001,5,10:05:00,10:05:20", "2003,43.010,5,10:10:00,10:10:00",
            "2004,43.002,5,10:20:00,10:20:00", "2005,43.0,5,11:00:00,11:00:00", "2006,43.003,5,10:15:00,10:25:00");
        // The expected order follows Loc_Record_Time: 2006 was recorded at 10:25, after 2004 at
        // 10:20, even though its Loc_DateTime is earlier.
        string[] near = { "10:05:00", "10:20:00", "10:15:00" };

        Assert.Equal(near.Select(t => Db.Local("2026-03-02 " + t, 0)), Db.Service.GetKmGeoDataListByOrdId("1201").Select(g => g.Loc_DateTime));
        Assert.Equal(near.Select(t => Db.Local("2026-03-02 " + t, 0)), Db.Service.GetKmGeoDataListByOrdNo("J2-A").Select(g => g.Loc_DateTime));
        Assert.Equal(5, Db.Service.GetGeoDataListAfterOrderByOrdNo("J2U", "J2-A").Count);
        var around = Db.Service.GetLocAroundDestination("J2-A");
        Assert.Equal(5, around.Count);
        // The first position is 0.001 degree north of the stop, which is about 111 m, hence the
        // 105 to 117 range.
        Assert.InRange(around[0].Distance, 105, 117);
    }

    [Fact]
    public void PositionsWithin1000MetresAroundArrivalAndDepartureLeaveTheInstantsOut()
    {
        Db.Insert("Department", "Dept_ID, Cust_ID, Dept_Name, Dept_TimeZone", "130, 1, 'J3 Dept', 0");
        Db.Insert("OrderDetail", OrderColumns, "1301, 130, 'J3-A', 'J3U', 3, 43.0, -79.0, NULL, NULL, NULL, NULL");
        Db.Insert("GeoOrder", GeoColumns, "'J3-A', '2026-03-03 10:00:00', '2026-03-03 10:30:00'");
        // 3001 (0.005 degree, about 556 m) is within 1000 m and 3003 (about 2.2 km) is not. 3002
        // and 3005 sit exactly on the arrival and departure instants and are expected to be
        // excluded.
        Locations("J3U", "2026-03-03 ",
            "3001,43.005,5,09:55:00,09:55:00", "3002,43.0,5,10:00:00,10:00:00", "3003,43.02,5,10:05:00,10:05:00",
            "3004,43.0,5,10:08:00,10:08:00", "3005,43.0,5,10:30:00,10:30:00", "3006,43.0,5,10:35:00,10:35:00");
        string[] arrival = { Db.Local("2026-03-03 09:55:00", 0), Db.Local("2026-03-03 10:08:00", 0) };

        var aad = Db.Service.GetGeoNearAadByOrd("1301");
        // Only the by-order call is expected to add the 10:35 position after departure. The
        // by-number call and the arrival-only calls return just the two arrival-side points.
        Assert.Equal(arrival.Concat(new[] { Db.Local("2026-03-03 10:35:00", 0) }), aad.Select(g => g.Loc_DateTime));
        Assert.Equal(Db.Local("2026-03-03 10:00:00", 0), aad[0].GO_Arrived);
        Assert.Equal(arrival, Db.Service.GetGeoNearAadByPro("J3-A").Select(g => g.Loc_DateTime));
        Assert.Equal(arrival, Db.Service.GetGeoNearArrByOrd("1301").Select(g => g.Loc_DateTime));
        Assert.Equal(arrival, Db.Service.GetGeoNearArrByPro("J3-A").Select(g => g.Loc_DateTime));
    }

    [Fact]
    public void GpsTrackOfTheAssetInTheSpan()
    {
        Locations("J4U", "2026-03-04 ", "4001,43.1,12.5,08:00:00,08:00:00", "4002,43.2,7.1,08:30:00,08:30:00", "4003,43.3,9,10:00:00,10:00:00");
        Locations("J4X", "2026-03-04 ", "4004,43.4,9,08:15:00,08:15:00");

        // The result is sorted by its text here, so the test does not depend on the order the
        // service returns.
        var track = Db.Service.GetGpsDataList("J4U", "2026-03-04 07:00:00", "2026-03-04 09:00:00").OrderBy(g => g.text).ToList();

        // The 10:00 row lies outside the span and asset J4X is a different unit, so two points
        // remain. Speed is shown with two decimals.
        Assert.Equal(new[] { "2026-03-04 08:00:00 Speed(12.50)", "2026-03-04 08:30:00 Speed(7.10)" }, track.Select(g => g.text));
        Assert.Equal(43.2, track[1].lat);
        Assert.Equal(-79.0, track[1].lng);
    }

    [Fact]
    public void RouteOfAnOrderFromItsToken()
    {
        Db.Insert("Department", "Dept_ID, Cust_ID, Dept_Name, Dept_TimeZone", "160, 1, 'J16 Dept', 0");
        Db.Insert("OrderDetail", OrderColumns,
            "1601, 160, 'J16-A', 'J16U', 2, 43.0, -79.0, NULL, '2026-03-05 08:00:00', NULL, NULL",
            "1602, 160, 'J16-B', 'J16V', 3, 43.0, -79.0, NULL, '2026-03-05 08:00:00', '2026-03-05 08:50:00', '2026-03-05 09:00:00'");
        // For J16-A, 16001 precedes the 08:00 ready time, and 16003 (0.5) and 16005 (1.0) move too
        // slowly, which leaves 16002 and 16004.
        Locations("J16U", "2026-03-05 ",
            "16001,43.1,30,07:50:00,07:50:00", "16002,43.1,30,08:10:00,08:10:00", "16003,43.1,0.5,08:20:00,08:20:00",
            "16004,43.1,40,08:30:00,08:30:00", "16005,43.1,1.0,08:40:00,08:40:00");
        Locations("J16V", "2026-03-05 ", "16011,43.1,20,07:00:00,07:00:00", "16012,43.1,20,08:30:00,08:30:00", "16013,43.1,20,09:30:00,09:30:00");

        RouteObj inTransit = Db.Service.GetRouteData(Db.Service.GetEncodePro("J16-A"), "");
        Assert.Equal("1601", inTransit.OrdInfo.OD_ID);
        Assert.Equal(Db.Local("2026-03-05 08:00:00", 0), inTransit.OrdInfo.OD_Ready_At);
        Assert.Equal(new[] { "16002", "16004" }, inTransit.LocList.Select(l => l.Loc_Record_ID));
        // The local timestamp is expected in the location's own -7200000 offset, not the
        // department's zero offset.
        Assert.Equal(Db.Local("2026-03-05 08:10:00", -7200000), inTransit.LocList[0].Local_TimeStamp);
        // A non-empty second argument moves the start to 08:25, so 16002 drops out.
        Assert.Equal(new[] { "16004" }, Db.Service.GetRouteData(Db.Service.GetEncodePro("J16-A"), "2026-03-05 08:25:00").LocList.Select(l => l.Loc_Record_ID));
        // For J16-B, only 16012 lies between ready (08:00) and departed (09:00). A null second
        // argument is expected to act like an empty one.
        Assert.Equal(new[] { "16012" }, Db.Service.GetRouteData(Db.Service.GetEncodePro("J16-B"), null).LocList.Select(l => l.Loc_Record_ID));

        // A token that doesn't decode is expected to yield an order with OD_ID "0" and an empty
        // location list.
        RouteObj notDecoded = Db.Service.GetRouteData("00", "");
        Assert.Equal("0", notDecoded.OrdInfo.OD_ID);
        Assert.Empty(notDecoded.LocList);
    }
}
