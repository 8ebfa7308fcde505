/*
 * Plain holder for one department's id, customer id and trimmed name, as filled by
 * DepartListPro.GetList.
 */
namespace GeoWcfLibrary
{
    public class DepartObj
    {
        public string DeptId { get; set; }
        public string CustId { get; set; }
        public string Depart { get; set; }
    }
}
