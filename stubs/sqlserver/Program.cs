// Stand-in for SQL Server, which can't be had here. It listens on 127.0.0.1:1433 and passes
// PostgreSQL's wire protocol between the client (psqlODBC, registered as "SQL Server") and
// PostgreSQL on 127.0.0.1:5432 byte for byte, rewriting only the text of simple-query ('Q')
// messages for the four T-SQL forms that src/ uses: SELECT TOP n, DATEADD/DATEDIFF units,
// CONVERT(type, ...) and IF (SELECT ...)=n SELECT ... ELSE IF ... .
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        private const int SslRequest = 80877103;
        private const int GssEncRequest = 80877104;

        public static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 1433);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:1433 -> PostgreSQL on 127.0.0.1:5432");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (TcpClient server = new TcpClient())
            {
                try
                {
                    server.Connect(IPAddress.Loopback, 5432);
                    NetworkStream fromClient = client.GetStream();
                    NetworkStream toServer = server.GetStream();
                    new Thread(() => Copy(toServer, fromClient, client)) { IsBackground = true }.Start();

                    byte[] startup = ReadStartup(fromClient);
                    while (startup != null && (Code(startup) == SslRequest || Code(startup) == GssEncRequest))
                    {
                        fromClient.WriteByte((byte)'N');
                        startup = ReadStartup(fromClient);
                    }
                    if (startup == null) return;
                    toServer.Write(startup, 0, startup.Length);

                    while (true)
                    {
                        int type = fromClient.ReadByte();
                        if (type < 0) return;
                        byte[] lengthBytes = ReadExactly(fromClient, 4);
                        byte[] body = ReadExactly(fromClient, BigEndian(lengthBytes, 0) - 4);
                        if (type == 'Q')
                        {
                            string sql = Encoding.UTF8.GetString(body, 0, body.Length - 1);
                            body = Encoding.UTF8.GetBytes(Rewrite(sql) + "\0");
                            lengthBytes = ToBigEndian(body.Length + 4);
                        }
                        toServer.WriteByte((byte)type);
                        toServer.Write(lengthBytes, 0, 4);
                        toServer.Write(body, 0, body.Length);
                    }
                }
                catch (IOException)
                {
                }
                catch (SocketException)
                {
                }
            }
        }

        /// <summary>
        /// Rewrites the T-SQL forms that src/ uses into PostgreSQL; any other text is left as it is.
        /// </summary>
        public static string Rewrite(string sql)
        {
            sql = Regex.Replace(sql, @"\b(DATEADD|DATEDIFF)\s*\(\s*(\w+)\s*,", "$1('$2',", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bCONVERT\s*\(\s*(\w+(\s*\(\s*\d+\s*\))?)\s*,", "tsql_convert('$1',", RegexOptions.IgnoreCase);

            // TOP becomes LIMIT only when the whole text starts with SELECT TOP n. A TOP inside a
            // subquery is passed on unchanged, whereas SQL Server would run it.
            Match top = Regex.Match(sql, @"^(\s*SELECT\s+)TOP\s+(\d+)\s+(.*?)[\s;]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (top.Success)
            {
                sql = top.Groups[1].Value + top.Groups[3].Value + " LIMIT " + top.Groups[2].Value;
            }

            MatchCollection branches = Regex.Matches(sql, @"(?:^\s*|\s+ELSE\s+)IF\s*\((SELECT\s.*?)\)\s*=\s*(\d+)\s+(SELECT\s.*?)(?=\s+ELSE\s+IF\s*\(|[\s;]*$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // In T-SQL, IF ... ELSE IF runs only the first branch whose condition holds. This
            // UNION ALL instead returns rows from every branch whose condition holds. A chain that
            // does not begin the text is left unchanged.
            if (branches.Count > 0 && branches[0].Index == 0)
            {
                string[] parts = new string[branches.Count];
                for (int i = 0; i < parts.Length; i++)
                {
                    GroupCollection g = branches[i].Groups;
                    parts[i] = "SELECT * FROM (" + g[3].Value + ") AS t WHERE (" + g[1].Value + ")=" + g[2].Value;
                }
                sql = string.Join(" UNION ALL ", parts);
            }
            return sql;
        }

        private static void Copy(Stream from, Stream to, TcpClient client)
        {
            try
            {
                from.CopyTo(to);
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            client.Close();
        }

        private static byte[] ReadStartup(Stream stream)
        {
            byte[] lengthBytes = ReadExactly(stream, 4);
            if (lengthBytes == null) return null;
            byte[] rest = ReadExactly(stream, BigEndian(lengthBytes, 0) - 4);
            byte[] message = new byte[4 + rest.Length];
            Array.Copy(lengthBytes, message, 4);
            Array.Copy(rest, 0, message, 4, rest.Length);
            return message;
        }

        private static int Code(byte[] startup)
        {
            return BigEndian(startup, 4);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    if (read == 0 && count == 4) return null;
                    throw new IOException("connection closed");
                }
                read += n;
            }
            return buffer;
        }

        private static int BigEndian(byte[] bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }

        private static byte[] ToBigEndian(int value)
        {
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
    }
}
