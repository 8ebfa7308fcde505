using System;
using GeoWcfLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the tests share: the service as the host calls it, and T-SQL inserts through DbPro.
/// </summary>
internal static class Db
{
    public static readonly GeoService Service = new GeoService();

    public static void Insert(string table, string columns, params string[] rows)
    {
        string sql = "INSERT INTO Brims.dbo." + table + " (" + columns + ") VALUES (" + string.Join("), (", rows) + ")";
        Assert.Null(new DbPro().SetData(DbPro.db_frims, sql));
    }

    /// <summary>
    /// A stored time as the queries show it: Dept_TimeZone (ms), the server's UTC offset, plus five hours.
    /// </summary>
    public static string Local(string stored, int zoneMs)
    {
        TimeSpan server = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
        return DateTime.Parse(stored).AddMilliseconds(zoneMs).Add(server).AddHours(5).ToString("yyyy-MM-dd HH:mm:ss");
    }
}
