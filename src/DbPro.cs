/*
 * Runs SQL text over ODBC and reports problems as a returned message instead of an exception.
 * GetData loads a query's rows into a DataTable, and SetData executes a statement that returns no
 * rows. Both return null on success, a fixed connection-error text when Open fails, or a fixed
 * operation-error text otherwise.
 */
using System;

using System.Data;

using System.Data.Odbc;


namespace GeoWcfLibrary
{
    public class DbPro
    {
        /// <summary>
        /// Read once from the db_frims app setting when the class is first used. When that setting
        /// is absent, a built-in ODBC connection string is used instead.
        /// </summary>
        public static readonly string db_frims = System.Configuration.ConfigurationManager.AppSettings["db_frims"] ?? "Driver={SQL Server};Server=db-server.example;Database=Brims;UID=sa;PWD=YOUR_DB_PASSWORD;";

        public string GetData(string connString, string sql, out DataTable dt)
        {
            string errMsg = null;
            // dt stays null if opening the connection or executing the command fails. It is
            // assigned just before Load, so a failure during Load leaves a partly filled table
            // alongside the error text.
            dt = null;
            using (OdbcConnection conn = new OdbcConnection(connString))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception e)
                {
                    errMsg = e.Message;
                    return "FRIMS Database Connection Error.";
                }

                OdbcCommand comm = null;
                OdbcDataReader read = null;

                try
                {
                    comm = new OdbcCommand(sql, conn);
                    read = comm.ExecuteReader();
                    dt = new DataTable();
                    dt.Load(read);
                }
                catch (Exception)
                {
                    errMsg = "Error for FRIMS Database Get Data Operation.";
                }
                finally
                {
                    // The reader is closed and the command disposed here; the using block then
                    // disposes the connection.
                    if (read != null) read.Close();
                    if (comm != null) comm.Dispose();
                }
            }
            return errMsg;
        }

        public string SetData(string connString, string sql)
        {
            string errMsg = null;
            using (OdbcConnection conn = new OdbcConnection(connString))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception e)
                {
                    errMsg = e.Message;
                    return "FRIMS Database Connection Error.";
                }

                OdbcCommand comm = null;

                try
                {
                    comm = new OdbcCommand(sql, conn);
                    comm.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    errMsg = "Error for FRIMS Database Set Data Operation.";
                }
                finally
                {
                    if (comm != null) comm.Dispose();
                }
            }
            return errMsg;
        }
    }
}
