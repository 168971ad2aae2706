using System.Data;
using System.Data.SqlClient;

namespace GearsLibrary
{
    /// <summary>
    /// The program's data access: runs one T-SQL string on Microsoft SQL Server through
    /// System.Data.SqlClient and hands back the first result set as a DataTable. Exceptions from
    /// SqlClient reach the caller unchanged.
    /// </summary>
    public class Gears
    {
        /// <summary>
        /// What a caller hands to a GProduction method: the document, the user, the transaction
        /// type, the factor (1 or -1), the ledger table and the SQL Server connection string.
        /// </summary>
        public class GearsParameter
        {
            public string _DocNo;
            public string _UserId;
            public string _TransType;
            public int _Factor;
            public string _Table;
            public string _Connection;
        }

        /// <summary>
        /// Runs the query on the given connection string with SqlClient's default command
        /// time-out.
        /// </summary>
        public static DataTable RetriveData2(string query, string connection)
        {
            return RetriveData(query, connection, 30);
        }

        /// <summary>
        /// Runs the query like RetriveData2, but waits for it with no time-out, for long
        /// procedures such as the production submit.
        /// </summary>
        public static DataTable RetriveData3(string query, string connection)
        {
            return RetriveData(query, connection, 0);
        }

        private static DataTable RetriveData(string query, string connection, int timeout)
        {
            DataTable dt = new DataTable();

            using (SqlConnection conn = new SqlConnection(connection))
            using (SqlCommand cmd = new SqlCommand(query, conn))
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                cmd.CommandTimeout = timeout;
                da.Fill(dt);
            }

            return dt;
        }
    }
}
