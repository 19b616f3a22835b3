using Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Guest
{
    /// <summary>
    /// The guest side of an event, as the photo album needs it: a user's guest id and role in an
    /// event, and the event's guests. A failure never throws to the caller: it sets ErrorFlag and
    /// ErrorLog and returns 0 or null.
    /// </summary>
    public class Guest
    {
        ClsSQLHelper ocSql = new ClsSQLHelper();
        private bool cErrorFlag;
        private string cErrorLog;

        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }

        public bool ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }

        public string ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }

        private int GetScalar(string vProcName, int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[0].Value = vUserId;
                arrParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[1].Value = vEventId;
                return Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, vProcName, arrParam));
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "Guest_" + vProcName + " :" + ex.Message;
                return 0;
            }
        }

        private DataTable GetTable(string vProcName, SqlParameter[] arrParam, params string[] vColumns)
        {
            SqlConnection con = null;
            try
            {
                ClearErrors();
                DataTable dtResult = new DataTable();
                foreach (string lsColumn in vColumns)
                {
                    dtResult.Columns.Add(lsColumn);
                }
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, vProcName, arrParam);
                while (rs.Read())
                {
                    DataRow dr = dtResult.NewRow();
                    foreach (string lsColumn in vColumns)
                    {
                        dr[lsColumn] = rs[lsColumn];
                    }
                    dtResult.Rows.Add(dr);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                ErrorFlag = true;
                ErrorLog = "Guest_" + vProcName + " :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// The user's guest id in the event, 0 when the user is not a guest of it.
        /// </summary>
        public int GetUserEventsIdForRole(int vUserId, int vEventId)
        {
            return GetScalar("spGetUserEventsIdFoRole", vUserId, vEventId);
        }

        /// <summary>
        /// The role of the user in the event.
        /// </summary>
        public int GetUserEventRole(int vUserId, int vEventId)
        {
            return GetScalar("spGetUserEventRole", vUserId, vEventId);
        }

        /// <summary>
        /// Rows of GuestId and GuestType for the id.
        /// </summary>
        public DataTable GetGuestIdAndType(int vUserId)
        {
            SqlParameter[] arrParam = new SqlParameter[1];
            arrParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
            arrParam[0].Value = vUserId;
            return GetTable("spGetGuestIdAndType", arrParam, "GuestId", "GuestType");
        }

        /// <summary>
        /// The event's guests invited to the occasion, matching the search string.
        /// </summary>
        public DataTable GetEventUserOrderBy_New(int vEventId, int vOrderBy, string vSearchStr, int vOccId)
        {
            SqlParameter[] arrParam = new SqlParameter[4];
            arrParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
            arrParam[0].Value = vEventId;
            arrParam[1] = new SqlParameter("@Orderby", SqlDbType.Int);
            arrParam[1].Value = vOrderBy;
            arrParam[2] = new SqlParameter("@SerchStr", SqlDbType.NVarChar, 50);
            arrParam[2].Value = vSearchStr;
            arrParam[3] = new SqlParameter("@OccId", SqlDbType.BigInt);
            arrParam[3].Value = vOccId;
            return GetTable("spGetEventUserOrderBy_New", arrParam, "UserId", "FirstName", "LastName", "GuestGroupId", "CreatedBy", "CreatedName");
        }
    }
}
