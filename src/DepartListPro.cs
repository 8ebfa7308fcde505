/*
 * Loads the departments of one customer and turns each row into a DepartObj, cutting the display
 * name at its first parenthesis.
 */
using System.Collections.Generic;

namespace GeoWcfLibrary
{
    public class DepartListPro
    {
        /// <summary>
        /// 取得部門列表內容，用於指派訂單時所使用的部門清單
        /// </summary>
        /// <param name="custId"></param>
        /// <returns></returns>
        public List<DepartObj> GetList(string custId)
        {
            List<DepartObj> list = null;

            // SELECT * returns every column, but only Dept_ID, Cust_ID and Dept_Name are read
            // below.
            string sql = "SELECT * FROM Brims.dbo.Department WHERE Cust_ID='" + SqlText.Escape(custId) + "'";

            System.Data.DataTable dt;
            DbPro dbPro = new DbPro();
            dbPro.GetData(DbPro.db_frims, sql, out dt);

            // No rows, or no table at all, leaves list as null, so callers get null rather than an
            // empty list.
            if (dt != null && dt.Rows.Count > 0)
            {
                list = new List<DepartObj>();

                foreach (System.Data.DataRow row in dt.Rows)
                {
                    DepartObj obj = new DepartObj();
                    obj.DeptId = row["Dept_ID"].ToString();
                    obj.CustId = row["Cust_ID"].ToString();
                    string deptName = row["Dept_Name"].ToString().TrimEnd();
                    int i = deptName.IndexOf("(");
                    // i > 0 cuts only when text comes before the bracket: Sales (North) becomes
                    // Sales, while (North) is kept whole.
                    if (i > 0)
                    {
                        deptName = deptName.Substring(0, i).TrimEnd();
                    }

                    obj.Depart = deptName;
                    list.Add(obj);
                }
            }

            return list;
        }
    }
}
