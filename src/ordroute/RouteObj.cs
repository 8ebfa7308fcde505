/*
 * Groups one order's summary with its list of route points.
 */
using System.Collections.Generic;

namespace GeoWcfLibrary.ordroute
{
    public class RouteObj
    {
        public RouteOrd OrdInfo;
        public List<RouteLoc> LocList;

        /// <summary>
        /// Both fields start non-null: a default RouteOrd and an empty list.
        /// </summary>
        public RouteObj()
        {
            OrdInfo = new RouteOrd();
            LocList = new List<RouteLoc>();
        }
    }
}
