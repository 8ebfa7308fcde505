/*
 * Implements the service contract by delegation alone: each operation creates a new worker object
 * of the matching class, passes its arguments through unchanged and returns that worker's result
 * as it is. Any null, empty list or exception from the worker therefore leaves the operation
 * unaltered. The class has no fields, so nothing is kept here between requests. Order and GPS
 * lookups share one worker class, nearby-point lookups another, and the map, daily-log, customer,
 * department and route jobs each have their own.
 */
using System.Collections.Generic;
using GeoWcfLibrary.ordroute;

namespace GeoWcfLibrary
{
    /// <summary>
    /// WCF 主機呼叫的服務，每個作業交給對應的 Pro 類別
    /// </summary>
    public class GeoService : IGeoService
    {
        public OrderData GetOrderDataByOrd(string ordId)
        {
            return new DataPro().GetOrderDataByOrd(ordId);
        }

        public OrderData GetOrderDataByPro(string proNo)
        {
            return new DataPro().GetOrderDataByPro(proNo);
        }

        public OrderData GetOrderInfo(string aId, string proNo)
        {
            return new DataPro().GetOrderInfo(aId, proNo);
        }

        public OrderData GetOrderInfoB(string proNo)
        {
            return new DataPro().GetOrderInfoB(proNo);
        }

        public List<GeoData> GetKmGeoDataListByOrdId(string ordId)
        {
            return new DataPro().GetKmGeoDataListByOrdId(ordId);
        }

        public List<GeoData> GetKmGeoDataListByOrdNo(string ordNo)
        {
            return new DataPro().GetKmGeoDataListByOrdNo(ordNo);
        }

        public List<GeoData> GetGeoDataListAfterOrderByOrdNo(string assetId, string ordNo)
        {
            return new DataPro().GetGeoDataListAfterOrderByOrdNo(assetId, ordNo);
        }

        public List<GeoData> GetLocAroundDestination(string proNo)
        {
            return new DataPro().GetLocAroundDestination(proNo);
        }

        public List<GpsData> GetGpsDataList(string id, string frdt, string todt)
        {
            return new DataPro().GetGpsDataList(id, frdt, todt);
        }

        public List<GeoData> GetGeoNearAadByOrd(string ordId)
        {
            return new DataPro2().GetGeoNearAadByOrd(ordId);
        }

        public List<GeoData> GetGeoNearAadByPro(string ordNo)
        {
            return new DataPro2().GetGeoNearAadByPro(ordNo);
        }

        public List<GeoData> GetGeoNearArrByOrd(string ordId)
        {
            return new DataPro2().GetGeoNearArrByOrd(ordId);
        }

        public List<GeoData> GetGeoNearArrByPro(string ordNo)
        {
            return new DataPro2().GetGeoNearArrByPro(ordNo);
        }

        /// <summary>
        /// data is JSON filter text; the map tests send StartDate, EndDate, Type, Terminal and Twg
        /// fields in it.
        /// </summary>
        public List<GeoHotSpot> GetGeoHotSpot(string data)
        {
            return new DataProHotSpot().GetGeoHotSpot(data);
        }

        /// <summary>
        /// The tests pass a GetEncodePro token as dept_id here and in the next two operations, not
        /// the plain id, and get null when the token does not decode.
        /// </summary>
        public List<MapData> GetLastMapData(string dept_id)
        {
            return new DataProMap().GetLastMapData(dept_id);
        }

        public List<MapDataOrder> GetOrderMapData(string dept_id)
        {
            return new DataProMap().GetOrderMapData(dept_id);
        }

        public DeptLocation GetDeptLocation(string deptid)
        {
            return new DataProMap().GetDeptLocation(deptid);
        }

        /// <summary>
        /// data is JSON filter text with fields such as Depart, User, Name, StartDay and EndDay, as
        /// in the daily-log tests, which expect null rather than an empty list when no row matches.
        /// </summary>
        public List<DailyLogObj> GetDailyLogList(string data)
        {
            return new DailyLogDataPro().GetList(data);
        }

        public List<DailyLogSumObj> GetDailyLogSumList(string data)
        {
            return new DailyLogSumPro().GetList(data);
        }

        public List<DailySumTimeObj> GetDailySumTimeList(string data)
        {
            return new DailySumTimePro().GetList(data);
        }

        /// <summary>
        /// This operation and GetDailyTypeNameList both go to DailySumTimePro and are keyed by
        /// customer id; here data carries the day range.
        /// </summary>
        public List<DDailySumTimeObj> GetSumTimeList(string custId, string data)
        {
            return new DailySumTimePro().GetSumTimeList(custId, data);
        }

        public List<DDailyTypeObj> GetDailyTypeNameList(string custId)
        {
            return new DailySumTimePro().GetDailyTypeNameList(custId);
        }

        public List<CustomerObj> GetCustomerList()
        {
            return new CustomerListPro().GetList();
        }

        public List<DepartObj> GetDepartList(string custId)
        {
            return new DepartListPro().GetList(custId);
        }

        /// <summary>
        /// Makes the token that GetRouteData decrypts, and that the tests pass to the three map
        /// operations in place of a department id.
        /// </summary>
        public string GetEncodePro(string proNo)
        {
            return new Encode().GetEncodePro(proNo);
        }

        /// <summary>
        /// ordNo here is such a token, not the plain order number; RoutePro decrypts it before
        /// querying.
        /// </summary>
        public RouteObj GetRouteData(string ordNo, string startTime)
        {
            return new RoutePro().GetRouteData(ordNo, startTime);
        }
    }
}
