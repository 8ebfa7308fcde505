-- The tables and columns of database Brims that the SQL in src/ reads, in plain DDL that SQL Server
-- and PostgreSQL both take.
CREATE TABLE dbo.Customer (
    Cust_ID int,
    Cust_Name varchar(100),
    Cust_As_Cstr varchar(50)
);

CREATE TABLE dbo.Department (
    Dept_ID int,
    Cust_ID int,
    Dept_Name varchar(100),
    Dept_TimeZone int
);

CREATE TABLE dbo.DepartmentLocation (
    Dept_ID int,
    Lat float,
    Lon float
);

CREATE TABLE dbo.Asset (
    Asset_ID varchar(20),
    Dept_ID int,
    Asset_User varchar(50),
    Asset_BBID varchar(50),
    Asset_Pin varchar(20)
);

CREATE TABLE dbo.OrderDetail (
    OD_ID int,
    OD_DepartId int,
    OD_OrderNo varchar(30),
    OD_DriverNo varchar(30),
    OD_UnitId varchar(20),
    OD_Trailer varchar(20),
    OD_Status int,
    OD_SubStatus int,
    OD_Type int,
    OD_TWgt float,
    OD_Company varchar(100),
    OD_Address1 varchar(100),
    OD_Address2 varchar(100),
    OD_City varchar(50),
    OD_Prov varchar(20),
    OD_Country varchar(20),
    OD_Postal varchar(20),
    OD_Stop_Lat float,
    OD_Stop_Lon float,
    OD_OrderTime datetime,
    OD_Appt datetime,
    OD_SendTime datetime,
    OD_Ready_At datetime,
    OD_Arrived datetime,
    OD_Comp_Date datetime,
    OD_Departed datetime
);

CREATE TABLE dbo.GeoOrder (
    GO_OrderNo varchar(30),
    GO_Arrived datetime,
    GO_Departed datetime,
    GO_Arr_Lat float,
    GO_Arr_Lon float,
    GO_Dep_Lat float,
    GO_Dep_Lon float,
    GO_ArrSpeed float,
    GO_DepSpeed float,
    GO_ArrDistance float,
    GO_DepDistance float
);

CREATE TABLE dbo.Location (
    Loc_Record_ID int,
    Asset_ID varchar(20),
    Loc_Lat float,
    Loc_Long float,
    Loc_Speed float,
    Loc_TimeZone int,
    Loc_DateTime datetime,
    Loc_TimeStamp datetime,
    Loc_Record_Time datetime
);

CREATE TABLE dbo.Location_History (
    Loc_Record_ID int,
    Asset_ID varchar(20),
    Loc_Lat float,
    Loc_Long float,
    Loc_Speed float,
    Loc_TimeZone int,
    Loc_DateTime datetime,
    Loc_TimeStamp datetime,
    Loc_Record_Time datetime
);

CREATE TABLE dbo.DailyLogSummary (
    DLS_ID int,
    Dept_Name varchar(100),
    DLS_Pin varchar(20),
    DLS_User varchar(50),
    DLS_Name varchar(50),
    DLS_Day varchar(10),
    Sum_OnDuty varchar(10),
    Sum_OffDuty varchar(10),
    Sum_Break varchar(10)
);

CREATE TABLE dbo.DailySumRecord (
    DSR_ID int,
    Dept_Name varchar(100),
    DSR_Pin varchar(20),
    DSR_User varchar(50),
    DSR_Name varchar(50),
    DSR_Day varchar(10),
    Type_Name varchar(50),
    Start_Date varchar(10),
    Start_Time varchar(8),
    End_Date varchar(10),
    End_Time varchar(8),
    Active_Time varchar(10)
);

CREATE TABLE dbo.DailySumTime (
    Dept_Name varchar(100),
    DST_User varchar(50),
    DST_Name varchar(50),
    DST_Day varchar(10),
    Start_Date varchar(10),
    Start_Time varchar(8),
    End_Date varchar(10),
    End_Time varchar(8),
    OnDuty_Time varchar(10),
    OffDuty_Time varchar(10),
    Break_Time varchar(10)
);

CREATE TABLE dbo.DailyLog_Type (
    Cust_ID int,
    DLT_Name varchar(50),
    DLT_Status int
);
