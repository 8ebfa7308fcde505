/*
 * Plain data holders: a department's latitude and longitude kept as strings, and a labelled GPS
 * point with numeric lat and lng.
 */
using System;

using System.Device.Location;
using System.Web.Script.Serialization;

namespace GeoWcfLibrary
{
    public class DeptLocation
    {
        public string DeptId { get; set; }
        public string Lat { get; set; }
        public string Lon { get; set; }
    }

    public class GpsData
    {
        public string text { get; set; }
        public Double lat { get; set; }
        public Double lng { get; set; }
    }
}
