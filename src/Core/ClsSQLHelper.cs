using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Core
{
    /// <summary>
    /// Runs stored procedures for the data helpers. The connection string is the "PhotoAlbum"
    /// entry of the calling program's connectionStrings. Exceptions are not caught here: the
    /// callers turn them into ErrorFlag and ErrorLog.
    /// </summary>
    public class ClsSQLHelper
    {
        public string connString()
        {
            return ConfigurationManager.ConnectionStrings["PhotoAlbum"].ConnectionString;
        }

        public SqlConnection OpenDatabaseConnection()
        {
            SqlConnection con = new SqlConnection(connString());
            con.Open();
            return con;
        }

        public void CloseDatabaseConncetion(SqlConnection con)
        {
            if (con != null)
            {
                con.Close();
            }
        }

        private static SqlCommand CreateCommand(SqlConnection con, CommandType cmdType, string cmdText, SqlParameter[] arrParam)
        {
            SqlCommand cmd = new SqlCommand(cmdText, con);
            cmd.CommandType = cmdType;
            if (arrParam != null)
            {
                cmd.Parameters.AddRange(arrParam);
            }
            return cmd;
        }

        /// <summary>
        /// The reader stays on the caller's connection, which the caller closes.
        /// </summary>
        public SqlDataReader ExecuteReader(SqlConnection con, CommandType cmdType, string cmdText, SqlParameter[] arrParam)
        {
            return CreateCommand(con, cmdType, cmdText, arrParam).ExecuteReader();
        }

        public object ExecuteScalar(string connectionString, CommandType cmdType, string cmdText, SqlParameter[] arrParam)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                con.Open();
                using (SqlCommand cmd = CreateCommand(con, cmdType, cmdText, arrParam))
                {
                    object result = cmd.ExecuteScalar();
                    cmd.Parameters.Clear();
                    return result;
                }
            }
        }

        /// <summary>
        /// Output parameters are filled in the caller's array when this returns.
        /// </summary>
        public int ExecuteNonQuery(string connectionString, CommandType cmdType, string cmdText, SqlParameter[] arrParam)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                con.Open();
                using (SqlCommand cmd = CreateCommand(con, cmdType, cmdText, arrParam))
                {
                    int rows = cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                    return rows;
                }
            }
        }
    }
}
