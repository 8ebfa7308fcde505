/*
 * Hosts GeoService through WebServiceHost at the first argument's address, or a built-in default,
 * then sleeps the main thread forever so the process and the host keep running.
 */
using System;
using System.ServiceModel.Web;
using System.Threading;
using GeoWcfLibrary;

namespace GeoWcfHost
{
    /// <summary>
    /// 開啟 GeoService 的主控台主機，直到被停止為止
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            string baseAddress = args.Length > 0 ? args[0] : "http://127.0.0.1:8733/GeoService/";

            WebServiceHost host = new WebServiceHost(typeof(GeoService), new Uri(baseAddress));
            host.Open();
            Console.WriteLine("GeoService listening on " + baseAddress);

            Thread.Sleep(Timeout.Infinite);
        }
    }
}
