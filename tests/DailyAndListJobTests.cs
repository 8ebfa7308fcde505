/*
 * Checks the daily-log, customer and department list operations end to end. Each test inserts its
 * own rows with Db.Insert and then calls the service as the host would, with JSON filter text.
 * Each test's rows carry their own department, user and id prefixes, and the filters match on
 * those, so one test's rows stay out of another's results.
 */
using System.Linq;
using Xunit;

public class DailyAndListJobTests
{
    [Fact]
    public void DailyLogFiltersBuildTheWhere()
    {
        // The five summaries are two for one user on different days, one in another department,
        // one whose department name only contains the filter text, and one on an earlier day.
        Db.Insert("DailyLogSummary", "DLS_ID, Dept_Name, DLS_User, DLS_Name, DLS_Day, Sum_OnDuty, Sum_OffDuty, Sum_Break",
            "901, 'J9 North', 'u9a', 'Ann', '2026-05-01', '8:00', '16:00', '0:30'",
            "902, 'J9 North', 'u9a', 'Ann', '2026-05-03', '7:00', '17:00', '0:45'",
            "903, 'J9 South', 'u9b', 'Bob', '2026-05-01', '6:00', '18:00', '1:00'",
            "904, 'X J9 North', 'u9c', 'Cy', '2026-05-01', '5:00', '19:00', '1:15'",
            "905, 'J9 North', 'u9a', 'Ann', '2026-04-20', '4:00', '20:00', '1:30'");

        // Only the row on the start day survives. The later row falls after EndDay, the earlier
        // one before StartDay, and the department with an extra leading word is not matched, so
        // Depart is not a search anywhere in the name.
        var several = Db.Service.GetDailyLogList("{\"Depart\":\"J9 North\",\"StartDay\":\"2026-05-01\",\"EndDay\":\"2026-05-02\"}");
        Assert.Equal(new[] { "J9 North|Ann|2026-05-01|8:00|16:00|0:30" },
            several.Select(d => d.Depart + "|" + d.Name + "|" + d.Day + "|" + d.OnDutyTime + "|" + d.OffDutyTime + "|" + d.BreakTime));
        // User alone filters by user id.
        Assert.Equal(new[] { "J9 South" }, Db.Service.GetDailyLogList("{\"User\":\"u9b\"}").Select(d => d.Depart));
        // A StartDay that is not a date is dropped rather than failing, so the earlier row comes
        // back. Name still leaves out the other users of the J9 departments, and EndDay still
        // drops the later row.
        var startDropped = Db.Service.GetDailyLogList("{\"Depart\":\"J9\",\"Name\":\"Ann\",\"StartDay\":\"not a day\",\"EndDay\":\"2026-05-02\"}");
        // The result is sorted here so that only the set of days is compared.
        Assert.Equal(new[] { "2026-04-20", "2026-05-01" }, startDropped.Select(d => d.Day).OrderBy(d => d));
        // No match gives null, not an empty list.
        Assert.Null(Db.Service.GetDailyLogList("{\"User\":\"nobody\"}"));
    }

    [Fact]
    public void ActivityRecordsOfTheNameUpToTheEndDay()
    {
        Db.Insert("DailySumRecord", "DSR_ID, Dept_Name, DSR_User, DSR_Name, DSR_Day, Type_Name, Start_Time, End_Time, Active_Time",
            "1001, 'J10 Dept', 'u10', 'Dee', '2026-05-10', 'Drive', '08:00', '10:00', '2:00'",
            "1002, 'J10 Dept', 'u10', 'Dee', '2026-05-12', 'Drive', '09:00', '10:00', '1:00'",
            "1003, 'J10 Dept', 'u11', 'Eve', '2026-05-10', 'Load', '11:00', '12:00', '1:00'");

        // With Name and only EndDay, the other user's row and the row after EndDay both drop out.
        var records = Db.Service.GetDailyLogSumList("{\"Name\":\"Dee\",\"EndDay\":\"2026-05-11\"}");

        Assert.Equal(new[] { "Drive|08:00|10:00|2:00" }, records.Select(r => r.Type_Name + "|" + r.Start_Time + "|" + r.End_Time + "|" + r.Active_Time));
    }

    [Fact]
    public void WorkingTimeSummariesOfTheDepartmentFromTheStartDay()
    {
        Db.Insert("DailySumTime", "Dept_Name, DST_User, DST_Name, DST_Day, Start_Time, End_Time, OnDuty_Time, OffDuty_Time, Break_Time",
            "'J11 Dept', 'u11', 'Fay', '2026-05-20', '07:00', '15:00', '8:00', '16:00', '0:30'",
            "'J11 Dept', 'u11', 'Fay', '2026-05-18', '07:00', '15:00', '7:00', '17:00', '0:30'",
            "'J11 Other', 'u12', 'Gus', '2026-05-20', '07:00', '15:00', '6:00', '18:00', '0:30'");

        // Depart "J11 D" matches as a prefix, taking "J11 Dept" but not "J11 Other", and StartDay
        // drops the same person's earlier row.
        var times = Db.Service.GetDailySumTimeList("{\"Depart\":\"J11 D\",\"StartDay\":\"2026-05-19\"}");

        Assert.Equal(new[] { "Fay|2026-05-20|8:00" }, times.Select(t => t.Name + "|" + t.Day + "|" + t.OnDuty_Time));
    }

    [Fact]
    public void CustomersDayOnePerPersonWithTypesInOrderAndSpanFromStatusOneTypes()
    {
        Db.Insert("DailyLog_Type", "Cust_ID, DLT_Name, DLT_Status", "12, 'Drive', 1", "12, 'Break', 0", "12, 'Load', 1", "13, 'Other', 1");
        Db.Insert("Department", "Dept_ID, Cust_ID, Dept_Name, Dept_TimeZone", "1200, 12, 'J12 Dept', 0", "1300, 13, 'J13 Dept', 0", "1600, 16, 'J16 Dept', 0");
        Db.Insert("Asset", "Asset_ID, Dept_ID, Asset_Pin", "'J12A', 1200, 'P12A'", "'J12B', 1200, 'P12B'", "'J13A', 1300, 'P13A'", "'J16A', 1600, 'P16A'");
        Db.Insert("DailySumRecord", "DSR_ID, Dept_Name, DSR_Pin, DSR_User, DSR_Name, DSR_Day, Type_Name, Start_Date, Start_Time, End_Date, End_Time, Active_Time",
            "1201, 'J12 Dept', 'P12A', 'u12a', 'Amy', '2026-06-01', 'Break', '2026-06-01', '07:00', '2026-06-01', '07:30', '0:30'",
            "1202, 'J12 Dept', 'P12A', 'u12a', 'Amy', '2026-06-01', 'Drive', '2026-06-01', '08:00', '2026-06-01', '10:00', '2:00'",
            "1203, 'J12 Dept', 'P12A', 'u12a', 'Amy', '2026-06-01', 'Load', '2026-06-01', '13:00', '2026-06-01', '17:00', '4:00'",
            "1207, 'J12 Dept', 'P12A', 'u12a', 'Amy', '2026-06-01', 'Break', '2026-06-01', '17:00', '2026-06-01', '17:15', '0:15'",
            "1205, 'J12 Dept', 'P12B', 'u12b', 'Bo', '2026-06-01', 'Drive', '2026-06-01', '09:00', '2026-06-01', '11:00', '2:00'",
            "1206, 'J12 Dept', 'P13A', 'u13', 'Cal', '2026-06-01', 'Drive', '2026-06-01', '09:00', '2026-06-01', '11:00', '2:00'",
            "1601, 'J16 Dept', 'P16A', 'u16', 'Dan', '2026-06-01', 'Drive', '2026-06-01', '09:00', '2026-06-01', '11:00', '2:00'");

        // Only people whose asset pin belongs to one of customer 12's departments appear. The row
        // filed under J12 Dept but carrying customer 13's pin is left out, so Dept_Name alone does
        // not decide.
        var days = Db.Service.GetSumTimeList("12", "{\"StartDay\":\"2026-06-01\",\"EndDay\":\"2026-06-01\"}");

        // Customer 12's type names come back in insertion order, including the status-0 type, and
        // customer 13's type is not listed.
        Assert.Equal(new[] { "Drive", "Break", "Load" }, Db.Service.GetDailyTypeNameList("12").Select(t => t.Name));
        // For the first person, the start and end times come only from status-1 types (Drive
        // 08:00–10:00 and Load 13:00–17:00), so the 07:00 Break and the Break ending 17:15 do not
        // widen the span. SumData holds one entry per type in type order, and Break shows the
        // later row's 0:15, not 0:30 or a sum. The second person has only Drive, so the other two
        // entries are empty.
        Assert.Equal(new[] { "Amy|0|08:00|17:00|2:00,0:15,4:00", "Bo|1|09:00|11:00|2:00,," },
            days.Select(d => d.Name + "|" + d.Status + "|" + d.Start_Time + "|" + d.End_Time + "|" + string.Join(",", d.SumData.Select(s => s.Data))));
        // A customer with no DailyLog_Type rows still lists its person, with Status 0 and an empty
        // SumData, even under the empty filter {}.
        Assert.Equal(new[] { "Dan|0|0" }, Db.Service.GetSumTimeList("16", "{}").Select(d => d.Name + "|" + d.Status + "|" + d.SumData.Count));
    }

    [Fact]
    public void CustomersWithCstrAndDepartmentNamesCutBeforeTheBracket()
    {
        // The expected result shows trailing spaces trimmed from the name, and customers whose
        // Cust_As_Cstr is empty or NULL left out.
        Db.Insert("Customer", "Cust_ID, Cust_Name, Cust_As_Cstr", "1301, 'Cstr Co  ', 'C1'", "1302, 'Plain Co', ''", "1303, 'Null Co', NULL");
        Db.Insert("Department", "Dept_ID, Cust_ID, Dept_Name, Dept_TimeZone", "1401, 14, 'Toronto (East)', 0", "1402, 14, 'Ottawa', 0", "1403, 15, 'Other', 0");

        // GetCustomerList covers all customers, so the result is cut to this test's ids.
        var customers = Db.Service.GetCustomerList().Where(c => c.CustId.StartsWith("130")).ToList();
        var departs = Db.Service.GetDepartList("14").OrderBy(d => d.DeptId);

        Assert.Equal(new[] { "1301:Cstr Co" }, customers.Select(c => c.CustId + ":" + c.CustName));
        // Department names are cut before the bracket and the space ahead of it, and customer 15's
        // department stays out.
        Assert.Equal(new[] { "Toronto", "Ottawa" }, departs.Select(d => d.Depart));
    }
}
