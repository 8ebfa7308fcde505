/*
 * Declares the contract that WebServiceHost exposes. Every operation is an HTTP GET whose string
 * arguments come from the URL query string under each parameter's name, and whose result is
 * serialized as JSON. No UriTemplate is given, so each operation's URL is its name under the base
 * address, for example GetDepartList?custId=14. Arguments that are missing from the query arrive
 * as null.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using GeoWcfLibrary.ordroute;

namespace GeoWcfLibrary
{
    /// <summary>
    /// 地圖頁面呼叫的服務，每個作業回傳 JSON
    /// </summary>
    [ServiceContract]
    public interface IGeoService
    {
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        OrderData GetOrderDataByOrd(string ordId);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        OrderData GetOrderDataByPro(string proNo);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        OrderData GetOrderInfo(string aId, string proNo);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        OrderData GetOrderInfoB(string proNo);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<GeoData> GetKmGeoDataListByOrdId(string ordId);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<GeoData> GetKmGeoDataListByOrdNo(string ordNo);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<GeoData> GetGeoDataListAfterOrderByOrdNo(string assetId, string ordNo);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<GeoData> GetLocAroundDestination(string proNo);

        /// <summary>
        /// frdt and todt are plain text, so no date format is checked at this layer.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<GpsData> GetGpsDataList(string id, string frdt, string todt);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<GeoData> GetGeoNearAadByOrd(string ordId);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<GeoData> GetGeoNearAadByPro(string ordNo);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<GeoData> GetGeoNearArrByOrd(string ordId);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<GeoData> GetGeoNearArrByPro(string ordNo);

        /// <summary>
        /// The single data parameter carries JSON text, so it has to be URL-encoded inside the
        /// query. The same holds for the daily-log operations below.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<GeoHotSpot> GetGeoHotSpot(string data);

        /// <summary>
        /// The query key follows each parameter's own spelling: dept_id here and in
        /// GetOrderMapData, but deptid for GetDeptLocation.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<MapData> GetLastMapData(string dept_id);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<MapDataOrder> GetOrderMapData(string dept_id);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        DeptLocation GetDeptLocation(string deptid);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<DailyLogObj> GetDailyLogList(string data);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<DailyLogSumObj> GetDailyLogSumList(string data);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<DailySumTimeObj> GetDailySumTimeList(string data);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<DDailySumTimeObj> GetSumTimeList(string custId, string data);

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<DDailyTypeObj> GetDailyTypeNameList(string custId);

        /// <summary>
        /// This operation takes no parameters, so its URL is just its name under the base address.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<CustomerObj> GetCustomerList();

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        List<DepartObj> GetDepartList(string custId);

        /// <summary>
        /// The token comes back as a JSON string, so the response body is the token in double
        /// quotes. A caller that reuses it in another URL must strip those quotes.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        string GetEncodePro(string proNo);

        /// <summary>
        /// This operation takes two query keys, ordNo and startTime, and RoutePro allows startTime
        /// to be blank.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        RouteObj GetRouteData(string ordNo, string startTime);
    }
}
