using System;

namespace GeoWcfLibrary
{
    /// <summary>
    /// 提供常用功能
    /// </summary>
    public class GeoCom
    {
        /// <summary>
        /// 解析出兩個坐標之間的距離(公尺)
        /// </summary>
        /// <param name="sLat"></param>
        /// <param name="sLon"></param>
        /// <param name="eLat"></param>
        /// <param name="eLon"></param>
        /// <returns></returns>
        public static double GetDistance(string sLat, string sLon, string eLat, string eLon)
        {
            // double.Parse follows the current culture and throws on null or non-numeric input.
            double sLatitude = double.Parse(sLat);
            double sLongitude = double.Parse(sLon);
            double eLatitude = double.Parse(eLat);
            double eLongitude = double.Parse(eLon);

            return GetDistance(sLatitude, sLongitude, eLatitude, eLongitude);
        }

        /// <summary>
        /// 解析出兩個坐標之間的距離(公尺)
        /// </summary>
        /// <param name="sLatitude"></param>
        /// <param name="sLongitude"></param>
        /// <param name="eLatitude"></param>
        /// <param name="eLongitude"></param>
        /// <returns></returns>
        public static double GetDistance(double sLatitude, double sLongitude, double eLatitude, double eLongitude)
        {
            //並非 .NET Framework 2.0, .NET Framework 3.0 內建物件
            var sCoord = new System.Device.Location.GeoCoordinate(sLatitude, sLongitude);
            // GeoCoordinate throws ArgumentOutOfRangeException for latitude outside -90..90 or
            // longitude outside -180..180.
            var eCoord = new System.Device.Location.GeoCoordinate(eLatitude, eLongitude);

            return sCoord.GetDistanceTo(eCoord);
        }

        private static double GetDouble(string str)
        {
            double rtn = 0;
            try
            {
                rtn = Convert.ToDouble(str);
            }
            catch
            {
            }
            return rtn;
        }
    }
}
