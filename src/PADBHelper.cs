/*
 * Runs each album, photo, like, comment, access, temporary-image and publish-approval operation as
 * one stored procedure call through the ClsSQLHelper in ocSql. Results come back as ints, strings,
 * bools or DataTables. Every public method takes one of three shapes: a scalar read narrowed with
 * Convert, a non-query write that returns true, or a reader copied row by row into a DataTable
 * whose columns are declared first. Each call clears the shared error state first, and any
 * exception becomes 0, false, null or an empty string, with a tagged message in ErrorLog.
 */
using Core;
using Guest;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace PhotoAlbum
{
    /// <summary>
    /// One instance holds one SQL helper and one error slot and serves many calls in sequence. Each
    /// call overwrites the error slot, so a caller must read ErrorFlag and ErrorLog before the next
    /// call on the same instance. Calls that overlap on one instance would report each other's
    /// errors.
    /// </summary>
    class PADBHelper
    {
        /// <summary>
        /// Created once by the constructor and used by every method. Scalar and non-query methods
        /// give it the connection string from connString(). Reader methods first take a connection
        /// from OpenDatabaseConnection and later hand it back through CloseDatabaseConncetion.
        /// </summary>
        ClsSQLHelper ocSql;
        
        /// <summary>
        /// The helper is built eagerly here, so no method checks ocSql for null before using it.
        /// </summary>
        public PADBHelper()
        {
            ocSql = new ClsSQLHelper();
        }

        /// <summary>
        /// Only a method's catch block sets this, and every method resets it at the start of its
        /// try block. False after a call therefore means that call threw no exception; it says
        /// nothing about whether the procedure found or changed any row.
        /// </summary>
        private bool cErrorFlag;
        /// <summary>
        /// Holds one message at a time: a method tag such as DB_GetAlbumName, a space and colon,
        /// then the exception's Message. A new failure replaces the old text rather than appending,
        /// so only the latest failure can be read.
        /// </summary>
        private string cErrorLog;

        /// <summary>
        /// Every method calls this as its first step inside try, so a failure left from an earlier
        /// call never shows up as the result of the next one. Calling it twice in a row leaves the
        /// same state as calling it once.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }

        /// <summary>
        /// The public setter lets a caller raise or clear the flag by hand. Inside this class the
        /// flag is only raised in catch blocks and only cleared by ClearErrors.
        /// </summary>
        public bool ErrorFlag
        {
            set { this.cErrorFlag = value; }
            get { return this.cErrorFlag; }
        }

        /// <summary>
        /// Read this together with ErrorFlag. The tag before the colon names the failing method,
        /// and the text after it is only ex.Message, without the stack trace or any inner
        /// exception.
        /// </summary>
        public string ErrorLog
        {
            set { this.cErrorLog = value; }
            get { return this.cErrorLog; }
        }

        /// <summary>
        /// Get User Events Id For Role
        /// </summary>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <returns>UserEventsId</returns>
        public int GetUserEventsIdForRole(int vUserId, int vEventId)
        {
            // Both ids are sent as BigInt, and the scalar is narrowed with Convert.ToInt32. A null
            // scalar converts to 0. A value above int.MaxValue, such as 3000000000, throws
            // OverflowException, which the catch turns into 0 with ErrorFlag set. So 0 alone does
            // not show failure; the caller must check ErrorFlag.
            try
            {
                this.ClearErrors();
                string csp_name = "spGetUserEventsIdFoRole";
                // With CommandType.StoredProcedure, SqlClient binds parameters by name, so each
                // name here must match the procedure's own parameter name exactly. The array order
                // and the size given to new SqlParameter[2] only need to cover every slot that is
                // filled.
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[0].Value = vUserId;
                arrParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[1].Value = vEventId;
                int UserEventsId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam));
                return UserEventsId;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetUserEventsIdForRole :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Get Album Cover Photo By AlbumId
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <returns></returns>
        public DataTable GetAlbumDetByAlbumId(int vAlbumId)
        {
            // Declared outside try so that finally can reach it. It stays null if
            // OpenDatabaseConnection throws before the assignment, and finally still passes it to
            // the helper in that case.
            SqlConnection con = null;
            try
            {
                this.ClearErrors();
                // These columns are added without a type, so each is a string column. Rows.Add
                // stores the album id as text; for example, a reader value of 42 is kept as "42".
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("AlbumName");
                dtResult.Columns.Add("ImageName");
                string csp_name = "spGetAlbumDetByAlbumId";
                SqlParameter[] arrParam = new SqlParameter[1];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                // A reader needs an open connection for as long as rows are read. So this method,
                // like every reader method here, opens the connection itself and keeps it until
                // finally, instead of passing only the connection string as the scalar and
                // non-query methods do.
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                // Every row the procedure returns is copied. If there are no rows, the table comes
                // back empty but not null, so a null return means only that an exception was
                // caught.
                while (rs.Read())
                {
                    // The reader's Album_id, Album_Name and ImageName columns fill AlbumId,
                    // AlbumName and ImageName in that order. If a named column is missing from the
                    // result, the reader throws IndexOutOfRangeException, and the whole method
                    // returns null instead of a partial table.
                    dtResult.Rows.Add(rs["Album_id"], rs["Album_Name"], rs["ImageName"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumDetByAlbumId :" + ex.Message;
                // A failure returns null rather than an empty table, so callers must check for
                // null before touching Rows.
                return null;
            }
            finally
            {
                // finally runs after the return value of try or catch has been worked out, so the
                // connection goes back to the helper on both the success path and the failure
                // path.
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Delete Album Image By Photo Id
        /// </summary>
        /// <param name="vPhotoId"></param>
        /// <returns></returns>
        public bool DeleteAlbumImage(int vAlbumId, int vPhotoId, int vUserId)
        {
            // Sends the album, photo and acting user ids with a timestamp. The count returned by
            // ExecuteNonQuery is discarded, so true means only that nothing threw, not that any
            // row matched the ids.
            try
            {
                this.ClearErrors();
                string csp_name = "spDeleteAlbumImage";
                SqlParameter[] arrParam = new SqlParameter[4];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@PhotoId", SqlDbType.BigInt);
                arrParam[1].Value = vPhotoId;
                arrParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[2].Value = vUserId;
                arrParam[3] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                // The time goes to a DateTime parameter as a string formatted to whole seconds, so
                // any fraction of a second is dropped before sending. For example, a local time of
                // 14:05:09.870 is sent as 14:05:09. DateTime.Now is the local clock of the machine
                // running this code.
                arrParam[3].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_DeleteAlbumImage :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Update Album Image
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vImageName"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public bool UpdateAlbumDet(int vAlbumId, string vImageName, int vUserId)
        {
            // Sends an image name for the album, with the acting user as @CreatedBy and the
            // current time as @CreatedOn. Like the other writers here, it returns true whenever
            // the call does not throw, and false with ErrorFlag set when it does.
            try
            {
                this.ClearErrors();
                string csp_name = "spUpdateAlbumDet";
                SqlParameter[] arrParam = new SqlParameter[4];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                // The Text type is given without a size, so the whole string is sent with no
                // length cap. This differs from the NVarChar parameters elsewhere in this class,
                // which are sized 50, 100 or 500.
                arrParam[1] = new SqlParameter("@ImageName", SqlDbType.Text);
                arrParam[1].Value = vImageName;
                arrParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                arrParam[2].Value = vUserId;
                arrParam[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                arrParam[3].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_UpdateAlbumDet :" + ex.Message;
                return false;
            }
        }

        public bool UpdateAlbumDetails(int vAlbumId, string vAlbumName, int vUserId)
        {
            // Same shape as UpdateAlbumDet, but the string is sent as @AlbumName to
            // spUpdateAlbumDetails. The editor and time again go as @CreatedBy and @CreatedOn.
            try
            {
                this.ClearErrors();
                string csp_name = "spUpdateAlbumDetails";
                SqlParameter[] arrParam = new SqlParameter[4];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@AlbumName", SqlDbType.Text);
                arrParam[1].Value = vAlbumName;
                arrParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                arrParam[2].Value = vUserId;
                arrParam[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                arrParam[3].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_UpdateAlbumDetails :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Store Photo Album
        /// </summary>
        /// <param name="vAlbumName"></param>
        /// <param name="vOccId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public int StorePhotoAlbum(string vAlbumName, int vOccId, int vEventId, int vUserId)
        {
            // Creates an album and returns its new id through an output parameter, so the order of
            // steps matters: the value at index 5 can only be read after ExecuteNonQuery has run.
            // On any exception it returns 0, which is never a real new id from this path.
            try
            {
                this.ClearErrors();
                string csp_name = "spStorePhotoAlbum";
                SqlParameter[] arrParam = new SqlParameter[6];
                // Size 100 caps the album name sent to the procedure at 100 characters.
                // SqlParameter cuts a longer input string to this size rather than rejecting it.
                arrParam[0] = new SqlParameter("@AlbumName", SqlDbType.NVarChar, 100);
                arrParam[0].Value = vAlbumName;
                arrParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                arrParam[1].Value = vOccId;
                arrParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[2].Value = vEventId;
                arrParam[3] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                arrParam[3].Value = vUserId;
                arrParam[4] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                arrParam[4].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                arrParam[5] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                // Marked Output and given no value, so this slot only carries the id that the
                // procedure writes back into this same parameter object.
                arrParam[5].Direction = ParameterDirection.Output;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                // If the procedure leaves the output unset, Value holds DBNull, and
                // Convert.ToInt32 throws InvalidCastException. The method then returns 0 with
                // ErrorFlag set. An id above int.MaxValue likewise throws and gives 0.
                int vAlbumId = Convert.ToInt32(arrParam[5].Value);
                return vAlbumId;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_StorePhotoAlbum :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Get Photo Album Details
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public DataTable GetPhotoAlbumDetails(int vEventId, int vUserId)
        {
            SqlConnection con = null;
            try
            {
                this.ClearErrors();
                // Lists albums for one event and user, as eight untyped string columns. One table
                // row is added per reader row.
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("AlbumName");
                dtResult.Columns.Add("OccId");
                dtResult.Columns.Add("OccName");
                dtResult.Columns.Add("EventId");
                dtResult.Columns.Add("EventName");
                dtResult.Columns.Add("OccImage");
                dtResult.Columns.Add("CoverImage");
                string csp_name = "spGetPhotoAlbumDetails";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[0].Value = vEventId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vUserId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // The pairings do not all follow the names: the reader's Id fills AlbumId,
                    // Account_Id fills EventId, and Event_Image fills OccImage. A renamed column
                    // on either side must be changed here as well, or the reader throws and the
                    // method returns null.
                    dtResult.Rows.Add(rs["Id"], rs["Album_Name"], rs["Occ_Id"], rs["Occ_Name"], rs["Account_Id"], rs["Event_Name"], rs["Event_Image"], rs["Cover_Image"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetPhotoAlbumDetails :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Album Like Count
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <returns></returns>
        public int GetAlbuLikeCount(int vAlbumId)
        {
            try
            {
                this.ClearErrors();
                // Returns the scalar as an int. A result of 0 means either no likes or a failure,
                // and only ErrorFlag tells the two apart.
                string csp_name = "spGetAlbuLikeCount";
                SqlParameter[] arrParam = new SqlParameter[1];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                int vLikeCount = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam));
                return vLikeCount;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbuLikeCount :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Get Album Comment By Album Id
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <returns></returns>
        public DataTable GetAlbumComment(int vAlbumId)
        {
            SqlConnection con = null;
            try
            {
                // Builds a one-column table from the rows of spGetAlbumCommentCount. Each reader
                // row must carry a column named Comment, and that value becomes one string row.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("Comment");
                string csp_name = "spGetAlbumCommentCount";
                SqlParameter[] arrParam = new SqlParameter[1];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    dtResult.Rows.Add(rs["Comment"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumComment :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Store Album Access
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vGuestId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public bool StoreAlbumAccess(int vAlbumId, int vGuestId, int vEventId, int vUserId)
        {
            try
            {
                // Writes a record that links the album, guest and event, with the acting user and
                // current time. The guest id and the acting user id travel as separate parameters,
                // @GuestId and @UserId.
                this.ClearErrors();
                string csp_name = "spStoreAlbumAccess";
                SqlParameter[] arrParam = new SqlParameter[5];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                arrParam[1].Value = vGuestId;
                arrParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[2].Value = vEventId;
                arrParam[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[3].Value = vUserId;
                arrParam[4] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                arrParam[4].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_StoreAlbumAccess :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Store Album Like Comment
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vGuestId"></param>
        /// <param name="vLike"></param>
        /// <returns></returns>
        public bool StoreAlbumLikeComment(int vAlbumId, int vGuestId, int vLike, int vAlbumPhotoId)
        {
            try
            {
                // The guest id is sent under the name @UserId, so the procedure receives the guest
                // as its user. vAlbumPhotoId ties the like to one photo within the album.
                this.ClearErrors();
                string csp_name = "spStoreAlbumLikeComment";
                SqlParameter[] arrParam = new SqlParameter[5];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vGuestId;
                // TinyInt holds 0 to 255, so a vLike outside that range fails conversion when the
                // command runs, and the method returns false with ErrorFlag set. For example, 1 is
                // sent as is, while 300 fails.
                arrParam[2] = new SqlParameter("@LikeCount", SqlDbType.TinyInt);
                arrParam[2].Value = vLike;
                arrParam[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                arrParam[3].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                arrParam[4] = new SqlParameter("@AlbumPhotoId", SqlDbType.BigInt);
                arrParam[4].Value = vAlbumPhotoId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_StoreAlbumLikeComment :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Store Album Comment
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vGuestId"></param>
        /// <param name="vComment"></param>
        /// <returns></returns>
        public bool StoreAlbumComment(int vAlbumId, int vGuestId, string vComment, int vAlbumPhotoId)
        {
            try
            {
                // Stores one comment against an album and photo. As in StoreAlbumLikeComment, the
                // guest id travels as @UserId, and the current time is sent to the second.
                this.ClearErrors();
                string csp_name = "spStoreAlbumComment";
                SqlParameter[] arrParam = new SqlParameter[5];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vGuestId;
                // Size 50 caps the comment at 50 characters. A 60-character comment is sent as its
                // first 50, and no error is raised.
                arrParam[2] = new SqlParameter("@Comment", SqlDbType.NVarChar, 50);
                arrParam[2].Value = vComment;
                arrParam[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                arrParam[3].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                arrParam[4] = new SqlParameter("@AlbumPhotoId", SqlDbType.BigInt);
                arrParam[4].Value = vAlbumPhotoId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_StoreAlbumComment :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Delete Tamp Image Data
        /// </summary>
        /// <param name="vIdStr"></param>
        /// <returns></returns>
        public bool DeleteTampImgData(string vIdStr)
        {
            try
            {
                // Removes the temporary data stored under one key. StoreTampImageData writes under
                // the same key and GetTampImgData reads it back, so the IdStr value is the only
                // link between the three calls.
                this.ClearErrors();
                string csp_name = "spDeleteTampImgData";
                SqlParameter[] arrParam = new SqlParameter[1];
                // The key is capped at 50 characters. The store, get and delete calls all cut a
                // longer key the same way, so they still agree with one another, but two keys that
                // share their first 50 characters collide.
                arrParam[0] = new SqlParameter("@IdStr", SqlDbType.NVarChar, 50);
                arrParam[0].Value = vIdStr;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_DeleteTampImgData :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Store Album Photos
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vPhotoName"></param>
        /// <param name="vCreatedBy"></param>
        /// <returns></returns>
        public int StoreAlbumPhotos(int vAlbumId, string vPhotoName, int vCreatedBy)
        {
            try
            {
                // Adds one photo to an album and returns the scalar from the procedure as an int
                // id, or 0 on failure. StoreAlbumPhotosWeb calls a different procedure, returns
                // only a bool, and allows names up to 500 characters instead of 100.
                this.ClearErrors();
                string csp_name = "StoreAlbumPhotos";
                SqlParameter[] arrParam = new SqlParameter[4];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                // The photo name is capped at 100 characters, so a longer name is cut before it
                // reaches the procedure.
                arrParam[1] = new SqlParameter("@PhotoName", SqlDbType.NVarChar, 100);
                arrParam[1].Value = vPhotoName;
                arrParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                arrParam[2].Value = vCreatedBy;
                arrParam[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                arrParam[3].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                int vAlbumPhotoId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam));
                return vAlbumPhotoId;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_StoreAlbumPhotos :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Store Tamp Image Data
        /// </summary>
        /// <param name="vIdStr"></param>
        /// <param name="ImgData"></param>
        /// <returns></returns>
        public bool StoreTampImageData(string vIdStr, string ImgData)
        {
            try
            {
                // Stores a string payload under a key for later reading by GetTampImgData. Nothing
                // here checks that the key is unused, so what happens on a repeated key is up to
                // the procedure.
                this.ClearErrors();
                string csp_name = "spStoreTampImageData";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@IdStr", SqlDbType.NVarChar, 50);
                arrParam[0].Value = vIdStr;
                // No size is given, so the payload length is taken from the string itself and a
                // long payload is sent whole. Only the key is capped.
                arrParam[1] = new SqlParameter("@ImgData", SqlDbType.NVarChar);
                arrParam[1].Value = ImgData;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_StoreTampImageData :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Get Tamp Image Data
        /// </summary>
        /// <param name="vIdStr"></param>
        /// <returns></returns>
        public DataTable GetTampImgData(string vIdStr)
        {
            SqlConnection con = null;
            try
            {
                // Reads back payload rows stored by StoreTampImageData. A key with no stored data
                // gives an empty table, not null.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("ImgData");
                string csp_name = "spGetTampImgData";
                SqlParameter[] arrParam = new SqlParameter[1];
                arrParam[0] = new SqlParameter("@IdStr", SqlDbType.NVarChar, 50);
                arrParam[0].Value = vIdStr;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // The procedure's column is ImageData and the table's column is ImgData. If
                    // several rows come back for one key, each becomes a separate row.
                    dtResult.Rows.Add(rs["ImageData"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetTampImgData :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Store Album Cover Image
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vCoverImage"></param>
        /// <param name="vCreatedBy"></param>
        /// <returns></returns>
        public bool StoreAlbumCoverImage(int vAlbumId, string vCoverImage, int vCreatedBy)
        {
            try
            {
                // Sends an album's cover image name and the acting user. No timestamp is sent with
                // this write, and the name is capped at 50 characters by the parameter size.
                this.ClearErrors();
                string csp_name = "spStoreAlbumCoverImage";
                SqlParameter[] arrParam = new SqlParameter[3];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@ImageName", SqlDbType.NVarChar, 50);
                arrParam[1].Value = vCoverImage;
                arrParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                arrParam[2].Value = vCreatedBy;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_StoreAlbumCoverImage :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Get Album Photos By Album Id
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <returns></returns>
        public DataTable GetAlbumPhotos(int vAlbumId)
        {
            SqlConnection con = null;
            try
            {
                // Lists all photos of one album as four string columns. GetAlbumPhotosLimit
                // returns the same four columns for one page only.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("AlbumName");
                dtResult.Columns.Add("PhotoName");
                dtResult.Columns.Add("AlbumPhotoId");
                string csp_name = "spGetAlbumPhotos";
                SqlParameter[] arrParam = new SqlParameter[1];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // The reader's AlbumId, Album_Name, Photo_Name and Id columns fill AlbumId,
                    // AlbumName, PhotoName and AlbumPhotoId. The reader's Id becomes AlbumPhotoId
                    // here, not AlbumId.
                    dtResult.Rows.Add(rs["AlbumId"], rs["Album_Name"], rs["Photo_Name"], rs["Id"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumPhotos :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Album User LikeCount
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vUserEventId"></param>
        /// <returns></returns>
        public DataTable GetAlbumUserLikeCount(int vAlbumId, int vEventId, int vUserEventId)
        {
            SqlConnection con = null;
            try
            {
                // Builds one row per reader row with a like count, plus the album and user.
                // vUserEventId is sent under @UserId.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("AlbumName");
                // UserId is the only typed column here, so Rows.Add converts the reader's value to
                // int. A value that does not fit in int throws, and the whole method returns null.
                dtResult.Columns.Add("UserId", typeof(int));
                dtResult.Columns.Add("UserName");
                dtResult.Columns.Add("LikeCount");
                string csp_name = "spGetAlbumUserLikeCount";
                SqlParameter[] arrParam = new SqlParameter[3];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[1].Value = vEventId;
                arrParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[2].Value = vUserEventId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // The name is joined with one space; for example, FirstName A and LastName B
                    // give "A B". A DBNull part prints as an empty string, so a missing last name
                    // gives "A " with a trailing space, and both missing give a single space.
                    dtResult.Rows.Add(rs["Id"], rs["Album_Name"], rs["User_Id"], rs["FirstName"] + " " + rs["LastName"], rs["LikeCount"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumUserLikeCommentLikeCount :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Album User CommentCount
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vUserEventId"></param>
        /// <returns></returns>
        public DataTable GetAlbumUserCommentCount(int vAlbumId, int vEventId, int vUserEventId)
        {
            SqlConnection con = null;
            try
            {
                // Same inputs and table shape as GetAlbumUserLikeCount, except that the last
                // column comes from the reader's CommentCount.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("AlbumName");
                dtResult.Columns.Add("UserId", typeof(int));
                dtResult.Columns.Add("UserName");
                dtResult.Columns.Add("CommentCount");
                string csp_name = "spGetAlbumUserCommentCount";
                SqlParameter[] arrParam = new SqlParameter[3];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[1].Value = vEventId;
                arrParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[2].Value = vUserEventId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // Id, Album_Name and User_Id fill the first three columns as in the like list,
                    // so the two tables can be handled the same way apart from the last column's
                    // name.
                    dtResult.Rows.Add(rs["Id"], rs["Album_Name"], rs["User_Id"], rs["FirstName"] + " " + rs["LastName"], rs["CommentCount"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumUserCommentCount :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Album Name By Album Id
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <returns></returns>
        public string GetAlbumName(int vAlbumId)
        {
            try
            {
                // Convert.ToString turns a null scalar into an empty string and a DBNull into an
                // empty string too. So an album that yields no value and a caught failure look the
                // same, and only ErrorFlag tells them apart.
                this.ClearErrors();
                string csp_name = "spGetAlbumName";
                SqlParameter[] arrParam = new SqlParameter[1];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                string AlbumName = Convert.ToString(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam));
                return AlbumName;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumName :" + ex.Message;
                return String.Empty;
            }
        }

        /// <summary>
        /// Get Event User Name
        /// </summary>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetEventUserName(int vUserId, int vEventId)
        {
            SqlConnection con = null;
            try
            {
                // Returns the first and last name of one user within one event. All three columns
                // are untyped, so the user id comes back as text, unlike the int UserId columns of
                // the count lists.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("UserId");
                dtResult.Columns.Add("FirstName");
                dtResult.Columns.Add("LastName");
                string csp_name = "spGetEventUserName";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[0].Value = vUserId;
                arrParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[1].Value = vEventId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // First and last names are kept as two columns here rather than joined into
                    // one UserName as the other user lists do.
                    dtResult.Rows.Add(rs["User_Id"], rs["FirstName"], rs["LastName"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetEventUserName :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Album Photo Liked By User
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public DataTable GetAlbumPhotoUserLike(int vAlbumId, int vUserId)
        {
            SqlConnection con = null;
            try
            {
                // One row per like record for the album and user, with the photo's id, name and
                // like value.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("UserId", typeof(int));
                // UserId and PhotoId are int columns while AlbumId stays text. A reader value that
                // does not fit in int makes Rows.Add throw, and the method returns null.
                dtResult.Columns.Add("PhotoId", typeof(int));
                dtResult.Columns.Add("PhotoName");
                dtResult.Columns.Add("LikeCount");
                // CreatedOn is typed DateTime but is fed a formatted string, which the DataTable
                // parses back into a DateTime. If the reader's CreatedOn is DBNull,
                // Convert.ToDateTime throws InvalidCastException and the whole table comes back
                // null.
                dtResult.Columns.Add("CreatedOn", typeof(DateTime));
                string csp_name = "spGetAlbumPhotoUserLike";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vUserId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    dtResult.Rows.Add(rs["Album_Id"], rs["User_Id"], rs["AlbumPhotoId"], rs["Photo_Name"], rs["Like_Count"], Convert.ToDateTime(rs["CreatedOn"]).ToString("yyyy-MM-dd HH:mm:ss"));
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumPhotoUserLike :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Album Photo User Comment
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public DataTable GetAlbumPhotoUserComment(int vAlbumId, int vUserId)
        {
            SqlConnection con = null;
            try
            {
                // Same shape as GetAlbumPhotoUserLike, except that the fifth column holds the
                // comment text from the reader's Comment instead of a like value.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("UserId", typeof(int));
                dtResult.Columns.Add("PhotoId", typeof(int));
                dtResult.Columns.Add("PhotoName");
                dtResult.Columns.Add("Comment");
                dtResult.Columns.Add("CreatedOn", typeof(DateTime));
                string csp_name = "spGetAlbumPhotoUserComment";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vUserId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // CreatedOn keeps the time of the comment to the second.
                    dtResult.Rows.Add(rs["Album_Id"], rs["User_Id"], rs["AlbumPhotoId"], rs["Photo_Name"], rs["Comment"], Convert.ToDateTime(rs["CreatedOn"]).ToString("yyyy-MM-dd HH:mm:ss"));
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumPhotoUserComment :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Album Photos Limit 
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vLimit"></param>
        /// <param name="vPageno"></param>
        /// <returns></returns>
        public DataTable GetAlbumPhotosLimit(int vAlbumId, int vLimit, int vPageno)
        {
            SqlConnection con = null;
            try
            {
                // Returns one page of an album's photos in the same four columns as
                // GetAlbumPhotos. The page and page size are passed through unchanged.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("AlbumName");
                dtResult.Columns.Add("PhotoName");
                dtResult.Columns.Add("AlbumPhotoId");
                string csp_name = "spGetAlbumPhotosLimit";
                SqlParameter[] arrParam = new SqlParameter[3];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                // The array lists @PageNo before @Limit, the reverse of the method's argument
                // order. Parameters bind by name, so only the value given to each name matters;
                // for example, vLimit 20 and vPageno 3 send @PageNo 3 and @Limit 20.
                arrParam[1] = new SqlParameter("@PageNo", SqlDbType.Int);
                arrParam[1].Value = vPageno;
                arrParam[2] = new SqlParameter("@Limit", SqlDbType.Int);
                arrParam[2].Value = vLimit;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    dtResult.Rows.Add(rs["AlbumId"], rs["Album_Name"], rs["Photo_Name"], rs["Id"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumPhotosLimit :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Toatl Number Of Liked By User For Photo
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <returns></returns>
        public int GetPhotoTotalLike(int vAlbumId, int vAlbumPhotoId)
        {
            try
            {
                // Counts likes for one photo, sending both the album id and the photo id. A result
                // of 0 means either no likes or a caught failure.
                this.ClearErrors();
                string csp_name = "spGetPhotoTotalLike";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@AlbumPhotoId", SqlDbType.BigInt);
                arrParam[1].Value = vAlbumPhotoId;
                int vLikeCount = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam));
                return vLikeCount;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetPhotoTotalLike :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Get Toatl Number Of Commented By User For Photo
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <returns></returns>
        public int GetPhotoTotalComment(int vAlbumId, int vAlbumPhotoId)
        {
            try
            {
                // Counts comments for one photo in the same way as GetPhotoTotalLike. A null
                // scalar converts to 0, and a value too large for int throws and also gives 0.
                this.ClearErrors();
                string csp_name = "spGetPhotoTotalComment";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@AlbumPhotoId", SqlDbType.BigInt);
                arrParam[1].Value = vAlbumPhotoId;
                int vCommentCount = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam));
                return vCommentCount;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetPhotoTotalComment :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Get Top 2 Comments By User For Photo
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <returns></returns>
        public DataTable GetPhotoTop2Comments(int vAlbumId, int vAlbumPhotoId)
        {
            SqlConnection con = null;
            try
            {
                // Builds the five-column comment shape (CommentId, Comment, CreatedOn, UserId,
                // UserName) that GetPhotoComment and GetPhotoCommentWeb also build. How many rows
                // come back is decided by the procedure alone.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("CommentId");
                dtResult.Columns.Add("Comment");
                dtResult.Columns.Add("CreatedOn", typeof(DateTime));
                dtResult.Columns.Add("UserId", typeof(int));
                dtResult.Columns.Add("UserName");
                string csp_name = "spGetPhotoTop2Comments";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@AlbumPhotoId", SqlDbType.BigInt);
                arrParam[1].Value = vAlbumPhotoId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // The stored time is kept to the second here, as in the like lists.
                    dtResult.Rows.Add(rs["Id"], rs["Comment"], Convert.ToDateTime(rs["CreatedOn"]).ToString("yyyy-MM-dd HH:mm:ss"), rs["User_Id"], rs["FirstName"] + " " + rs["LastName"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetPhotoTop2Comments :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Photo Comment
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vAlbumPhotoId"></param>
        /// <param name="vPageNo"></param>
        /// <param name="vLimit"></param>
        /// <returns></returns>
        public DataTable GetPhotoComment(int vAlbumId, int vAlbumPhotoId, int vPageNo, int vLimit)
        {
            SqlConnection con = null;
            try
            {
                this.ClearErrors();
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("CommentId");
                dtResult.Columns.Add("Comment");
                dtResult.Columns.Add("CreatedOn", typeof(DateTime));
                dtResult.Columns.Add("UserId", typeof(int));
                dtResult.Columns.Add("UserName");
                string csp_name = "spGetPhotoComment";
                // The album and photo ids choose the comments, and PageNo and Limit choose the
                // page. All four are bound by name, so the array order does not matter.
                SqlParameter[] arrParam = new SqlParameter[4];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@AlbumPhotoId", SqlDbType.BigInt);
                arrParam[1].Value = vAlbumPhotoId;
                arrParam[2] = new SqlParameter("@PageNo", SqlDbType.Int);
                arrParam[2].Value = vPageNo;
                arrParam[3] = new SqlParameter("@Limit", SqlDbType.Int);
                arrParam[3].Value = vLimit;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // Each comment row keeps the reader's Id as CommentId and joins the
                    // commenter's names with one space into UserName. A DBNull CreatedOn throws
                    // and turns the whole page into null.
                    dtResult.Rows.Add(rs["Id"], rs["Comment"], Convert.ToDateTime(rs["CreatedOn"]).ToString("yyyy-MM-dd HH:mm:ss"), rs["User_Id"], rs["FirstName"] + " " + rs["LastName"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetPhotoComment :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Album User Photo Count
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public int GetAlbumUserPhotoCount(int vAlbumId, int vUserId)
        {
            try
            {
                // Counts the photos one user has in one album. The album and user ids are sent as
                // BigInt, and the result is narrowed to int, with 0 on failure.
                this.ClearErrors();
                string csp_name = "spGetAlbumUserPhotoCount";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vUserId;
                int _UserPhotoCount = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam));
                return _UserPhotoCount;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumUserPhotoCount :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Get Album Photo User Like Comment
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public DataTable GetAlbumPhotoUserLikeComment(int vAlbumId, int vUserId)
        {
            SqlConnection con = null;
            try
            {
                // One row per photo for the album and user, carrying like value, comment and time
                // together in eight columns.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("UserId", typeof(int));
                dtResult.Columns.Add("PhotoId", typeof(int));
                dtResult.Columns.Add("PhotoName");
                dtResult.Columns.Add("LikeCount");
                dtResult.Columns.Add("Comment");
                dtResult.Columns.Add("CreatedOn", typeof(DateTime));
                dtResult.Columns.Add("TEmpPhotoName");
                string csp_name = "spGetAlbumPhotoUserLikeComment";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vUserId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // Two photo-name columns are kept. The reader's Photo_Name fills PhotoName,
                    // and its PhotoName fills TEmpPhotoName, so renaming either reader column
                    // changes which value lands where.
                    dtResult.Rows.Add(rs["Album_Id"], rs["User_Id"], rs["AlbumPhotoId"], rs["Photo_Name"], rs["Like_Count"], rs["Comment"], Convert.ToDateTime(rs["CreatedOn"]).ToString("yyyy-MM-dd HH:mm:ss"), rs["PhotoName"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumPhotoUserLikeComment :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Check Photo Liked or not
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vAlbumPhotoId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public int CheckPhotoLikeOrNot(int vAlbumId, int vAlbumPhotoId, int vUserId)
        {
            try
            {
                // Returns the procedure's scalar as an int. Because 0 is also the failure value, a
                // caller that reads 0 as not liked treats a failed call the same way unless it
                // checks ErrorFlag.
                this.ClearErrors();
                string csp_name = "spCheckPhotoLikeOrNot";
                SqlParameter[] arrParam = new SqlParameter[3];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@AlbumPhotoId", SqlDbType.BigInt);
                arrParam[1].Value = vAlbumPhotoId;
                arrParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[2].Value = vUserId;
                int vResult = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam));
                return vResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_CheckPhotoLikeOrNot :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Get Upload Photo List
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetUserUploadPhotoList(int vAlbumId, int vUserId, int vEventId)
        {
            SqlConnection con = null;
            try
            {
                // Lists photos uploaded for an album, user and event, with the uploader's id and
                // joined name and the upload time to the second.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("PhotoId");
                dtResult.Columns.Add("PhotoName");
                dtResult.Columns.Add("CreatedBy");
                dtResult.Columns.Add("UserName");
                dtResult.Columns.Add("CreatedOn", typeof(DateTime));
                string csp_name = "spGetUserUploadPhotoList";
                SqlParameter[] arrParam = new SqlParameter[3];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vUserId;
                arrParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[2].Value = vEventId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // CreatedBy is an untyped column, so the uploader id comes back as text. The
                    // reader's Id fills PhotoId.
                    dtResult.Rows.Add(rs["Id"], rs["Photo_Name"], rs["CreatedBy"], rs["FirstName"] + " " + rs["LastName"], Convert.ToDateTime(rs["CreatedOn"]).ToString("yyyy-MM-dd HH:mm:ss"));
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "GetUserUploadPhotoList :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Delete Comment 
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vCommentId"></param>
        /// <returns></returns>
        public bool DeleteComment(int vAlbumId, int vCommentId)
        {
            try
            {
                // Sends only the album and comment ids, with no acting user or time. true means
                // only that no exception was raised.
                this.ClearErrors();
                string csp_name = "spDeleteComment";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@CommentId", SqlDbType.BigInt);
                arrParam[1].Value = vCommentId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_DeleteComment :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Get Album User Access
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetAlbumUserAccess(int vAlbumId, int vEventId, string vSearchStr)
        {
            SqlConnection con = null;
            try
            {
                // Lists each user's access to an album within an event, filtered by a search
                // string. Each row has three flags and a group.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("UserId");
                dtResult.Columns.Add("UserName");
                dtResult.Columns.Add("LikeFlag");
                dtResult.Columns.Add("CommentFlag");
                dtResult.Columns.Add("UploadFlag");
                dtResult.Columns.Add("GroupId", typeof(int));
                dtResult.Columns.Add("GroupName");
                string csp_name = "spGetAlbumUserAccess";
                SqlParameter[] arrParam = new SqlParameter[3];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[1].Value = vEventId;
                // The search text is capped at 50 characters. How an empty string or null search
                // is matched is decided by the procedure.
                arrParam[2] = new SqlParameter("@SearchStr", SqlDbType.NVarChar, 50);
                arrParam[2].Value = vSearchStr;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // The flags come from Album_Like, AlbumComment and Photo_Upload and are stored
                    // as text. GroupId is an int column, and a DBNull group id stays DBNull in the
                    // row because the column allows nulls by default.
                    dtResult.Rows.Add(rs["Album_Id"], rs["UserId"], rs["FirstName"] + " " + rs["LastName"], rs["Album_Like"], rs["AlbumComment"], rs["Photo_Upload"], rs["Guest_Group_Id"], rs["Group_Name"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumUserAccess :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get User Album Access
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public DataTable GetUserAlbumAccess(int vAlbumId, int vUserId)
        {
            SqlConnection con = null;
            try
            {
                // Reads the same three flags as GetAlbumUserAccess, but for one album and one
                // user. A user with no access row gives an empty table, not null.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("LikeFlag");
                dtResult.Columns.Add("CommentFlag");
                dtResult.Columns.Add("UploadFlag");
                string csp_name = "spGetUserAlbumAccess";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vUserId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // The flags stay untyped strings, so a caller must compare them as text or
                    // convert them first.
                    dtResult.Rows.Add(rs["Album_Like"], rs["AlbumComment"], rs["Photo_Upload"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetUserAlbumAccess :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Top 3 Likes By User For Photo
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vAlbumPhotoId"></param>
        /// <returns></returns>
        public DataTable GetPhotoTop3Like(int vAlbumId, int vAlbumPhotoId)
        {
            SqlConnection con = null;
            try
            {
                // The like list in the same five-column shape as the comment lists, with LikeFlag
                // in place of Comment. How many likes are returned is decided by the procedure.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("LikeId");
                dtResult.Columns.Add("LikeFlag");
                dtResult.Columns.Add("CreatedOn", typeof(DateTime));
                dtResult.Columns.Add("UserId", typeof(int));
                dtResult.Columns.Add("UserName");
                string csp_name = "spGetPhotoTop3Like";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@AlbumPhotoId", SqlDbType.BigInt);
                arrParam[1].Value = vAlbumPhotoId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // CreatedOn keeps the time of the like to the second.
                    dtResult.Rows.Add(rs["Id"], rs["Like_Count"], Convert.ToDateTime(rs["CreatedOn"]).ToString("yyyy-MM-dd HH:mm:ss"), rs["User_Id"], rs["FirstName"] + " " + rs["LastName"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetPhotoTop3Like :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Update Album User Access
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vPhotoLike"></param>
        /// <param name="vPhotoComment"></param>
        /// <param name="vPhotoUpload"></param>
        /// <returns></returns>
        public bool UpdateAlbumUserAccess(int vAlbumId, int vUserId, int vEventId, int vPhotoLike, int vPhotoComment, int vPhotoUpload)
        {
            try
            {
                this.ClearErrors();
                // Writes three permission values for one user on one album within an event.
                string csp_name = "spUpdateAlbumUserAccess";
                SqlParameter[] arrParam = new SqlParameter[6];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vUserId;
                arrParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[2].Value = vEventId;
                // These three parameters are TinyInt, which holds 0 to 255. A value outside that
                // range fails when the command runs, and the method returns false with ErrorFlag
                // set.
                arrParam[3] = new SqlParameter("@PhotoLike", SqlDbType.TinyInt);
                arrParam[3].Value = vPhotoLike;
                arrParam[4] = new SqlParameter("@PhotoComment", SqlDbType.TinyInt);
                arrParam[4].Value = vPhotoComment;
                arrParam[5] = new SqlParameter("@PhotoUpload", SqlDbType.TinyInt);
                arrParam[5].Value = vPhotoUpload;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_UpdateAlbumUserAccess :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Get Event Host
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetEventHost(int vEventId)
        {
            SqlConnection con = null;
            try
            {
                // Returns a single int column of user ids for the event. An event with no matching
                // rows gives an empty table, and a failure gives null.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("UserId", typeof(int));
                string csp_name = "spGetEventHost";
                SqlParameter[] arrParam = new SqlParameter[1];
                arrParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[0].Value = vEventId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    dtResult.Rows.Add(rs["User_Id"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetEventHost :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Event Bride And Groom
        /// </summary>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetEventBrideGroom(int vEventId)
        {
            SqlConnection con = null;
            try
            {
                // Same single int UserId column and same failure handling as GetEventHost, filled
                // from spGetEventBrideGroom.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("UserId", typeof(int));
                string csp_name = "spGetEventBrideGroom";
                SqlParameter[] arrParam = new SqlParameter[1];
                arrParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[0].Value = vEventId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    dtResult.Rows.Add(rs["User_Id"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetEventBrideGroom :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Likes By User For Photo
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vAlbumPhotoId"></param>
        /// <returns></returns>
        public DataTable GetPhotoLikes(int vAlbumId, int vAlbumPhotoId)
        {
            SqlConnection con = null;
            try
            {
                // The like list again, with LikeId from the reader's Id and LikeFlag from
                // Like_Count. Any limit on the number of rows is left to the procedure.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("LikeId");
                dtResult.Columns.Add("LikeFlag");
                dtResult.Columns.Add("CreatedOn", typeof(DateTime));
                dtResult.Columns.Add("UserId", typeof(int));
                dtResult.Columns.Add("UserName");
                string csp_name = "spGetPhotoLikes";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@AlbumPhotoId", SqlDbType.BigInt);
                arrParam[1].Value = vAlbumPhotoId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // This is the full like list, with the same shape and CreatedOn as the top-3 list.
                    dtResult.Rows.Add(rs["Id"], rs["Like_Count"], Convert.ToDateTime(rs["CreatedOn"]).ToString("yyyy-MM-dd HH:mm:ss"), rs["User_Id"], rs["FirstName"] + " " + rs["LastName"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetPhotoLikes :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Album Photo Count
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <returns></returns>
        public int GetAlbumPhotoCount(int vAlbumId)
        {
            try
            {
                // Counts all photos in one album. A result above int.MaxValue throws
                // OverflowException in Convert.ToInt32, and the method returns 0 with ErrorFlag
                // set.
                this.ClearErrors();
                string csp_name = "spGetAlbumPhotoCount";
                SqlParameter[] arrParam = new SqlParameter[1];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                int _PhotoCount = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam));
                return _PhotoCount;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumPhotoCount :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Get Album User Photo Count By Album
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vEventId"></param>
        /// <returns></returns>
        public DataTable GetAlbumUserPhotoCountByAlbum(int vAlbumId, int vEventId)
        {
            SqlConnection con = null;
            try
            {
                // One row per uploader in the album, with a photo count, for the given event.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("AlbumName");
                dtResult.Columns.Add("UserId", typeof(int));
                dtResult.Columns.Add("UserName");
                dtResult.Columns.Add("PhotoCount");
                string csp_name = "spGetAlbumUserPhotoCountByAlbum";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[1].Value = vEventId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // UserId is filled from the reader's CreatedBy, not from a User_Id column, and
                    // the reader's Id fills AlbumId.
                    dtResult.Rows.Add(rs["Id"], rs["Album_Name"], rs["CreatedBy"], rs["FirstName"] + " " + rs["LastName"], rs["PhotoCount"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumUserPhotoCountByAlbum :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get User Group Access
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="eventid"></param>
        /// <returns></returns>
        public DataTable GetUserGroupAccess(int userid, int eventid)
        {
            SqlConnection con = null;
            try
            {
                // Lists groups and an allowed count for one user in one event, as three untyped
                // string columns.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("GroupId");
                dtResult.Columns.Add("GroupName");
                dtResult.Columns.Add("AllowedCount");
                string csp_name = "spGetUserGroupAccess";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[0].Value = userid;
                arrParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[1].Value = eventid;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // The lookup uses lower-case id. SqlDataReader looks up names case-sensitively
                    // first and then case-insensitively, so this matches a column named Id as
                    // well.
                    dtResult.Rows.Add(rs["id"], rs["Guest_Group"], rs["AllowedCount"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetUserGroupAccess :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Event User No Companion
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vOrderBy"></param>
        /// <param name="vSearchStr"></param>
        /// <returns></returns>
        public DataTable GetEventUserNoCompanion(int vEventId, int vOrderBy, string vSearchStr)
        {
            SqlConnection con = null;
            try
            {
                // Lists an event's users, sorted and filtered by the two values passed on to the
                // procedure.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("UserId");
                dtResult.Columns.Add("FirstName");
                dtResult.Columns.Add("LastName");
                dtResult.Columns.Add("GuestGroupId", typeof(int));
                dtResult.Columns.Add("CreatedBy", typeof(int));
                dtResult.Columns.Add("CreatedName");
                string csp_name = "GetEventUserNoCompanion";
                SqlParameter[] arrParam = new SqlParameter[3];
                arrParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[0].Value = vEventId;
                arrParam[1] = new SqlParameter("@Orderby", SqlDbType.Int);
                arrParam[1].Value = vOrderBy;
                // The order value goes as @Orderby and the search text as @SerchStr, the names the
                // procedure binds to. The search text is capped at 50 characters.
                arrParam[2] = new SqlParameter("@SerchStr", SqlDbType.NVarChar, 50);
                arrParam[2].Value = vSearchStr;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // CreatedName is joined from the UFirstName and ULastName columns, which are
                    // separate from the FirstName and LastName columns used for the listed user.
                    // GuestGroupId and CreatedBy are int columns.
                    dtResult.Rows.Add(rs["User_Id"], rs["FirstName"], rs["LastName"], rs["Guest_Group_Id"], rs["CreatedBy"], rs["UFirstName"] + " " + rs["ULastName"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetEventUserNoCompanion :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Store Album No Access
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vGuestId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public bool StoreAlbumNoAccess(int vAlbumId, int vGuestId, int vEventId, int vUserId)
        {
            try
            {
                // Takes the same five values as StoreAlbumAccess but sends them to
                // spStoreAlbumNoAccess. Callers choose between the two methods to choose the
                // procedure.
                this.ClearErrors();
                string csp_name = "spStoreAlbumNoAccess";
                SqlParameter[] arrParam = new SqlParameter[5];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@GuestId", SqlDbType.BigInt);
                arrParam[1].Value = vGuestId;
                arrParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[2].Value = vEventId;
                arrParam[3] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[3].Value = vUserId;
                arrParam[4] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                arrParam[4].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_StoreAlbumNoAccess :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Store Album Photos Web
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vPhotoName"></param>
        /// <param name="vCreatedBy"></param>
        /// <returns></returns>
        public bool StoreAlbumPhotosWeb(int vAlbumId, string vPhotoName, int vCreatedBy)
        {
            try
            {
                // Adds a photo name of up to 500 characters with its creator and the time. Unlike
                // StoreAlbumPhotos, it returns no new id, only true or false.
                this.ClearErrors();
                string csp_name = "StoreAlbumPhotosWeb";
                SqlParameter[] arrParam = new SqlParameter[4];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@PhotoName", SqlDbType.NVarChar, 500);
                arrParam[1].Value = vPhotoName;
                arrParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                arrParam[2].Value = vCreatedBy;
                arrParam[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                arrParam[3].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_StoreAlbumPhotos :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Get Photo Comment Web
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vAlbumPhotoId"></param>
        /// <returns></returns>
        public DataTable GetPhotoCommentWeb(int vAlbumId, int vAlbumPhotoId)
        {
            SqlConnection con = null;
            try
            {
                // Returns the same five comment columns as GetPhotoComment, but without paging
                // parameters, so the procedure alone decides which comments come back.
                this.ClearErrors();
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("CommentId");
                dtResult.Columns.Add("Comment");
                dtResult.Columns.Add("CreatedOn", typeof(DateTime));
                dtResult.Columns.Add("UserId", typeof(int));
                dtResult.Columns.Add("UserName");
                string csp_name = "spGetPhotoCommentWeb";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@AlbumPhotoId", SqlDbType.BigInt);
                arrParam[1].Value = vAlbumPhotoId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    dtResult.Rows.Add(rs["Id"], rs["Comment"], Convert.ToDateTime(rs["CreatedOn"]).ToString("yyyy-MM-dd HH:mm:ss"), rs["User_Id"], rs["FirstName"] + " " + rs["LastName"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetPhotoCommentWeb :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get User Role
        /// </summary>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public int GetUserRole(int vUserId)
        {
            try
            {
                // Returns the user's role as an int. 0 is the failure value, and what each role
                // number means is defined by the database, not here.
                this.ClearErrors();
                string csp_name = "spGetUserRole";
                SqlParameter[] arrParam = new SqlParameter[1];
                arrParam[0] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[0].Value = vUserId;
                int Role = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam));
                return Role;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetUserRole :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Delete Album Photos Web
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vPhotoid"></param>
        /// <param name="vCreatedBy"></param>
        /// <returns></returns>
        public bool DeleteAlbumPhotosWeb(int vAlbumId, int vPhotoid, int vCreatedBy)
        {
            try
            {
                // Removes one photo from an album, sending the acting user as @CreatedBy. No
                // timestamp is sent, and true means only that nothing threw.
                this.ClearErrors();
                string csp_name = "DeleteAlbumPhotosWeb";
                SqlParameter[] arrParam = new SqlParameter[3];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@PhotoId", SqlDbType.BigInt);
                arrParam[1].Value = vPhotoid;
                arrParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                arrParam[2].Value = vCreatedBy;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_DeleteAlbumPhotosWeb :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Delete Album
        /// </summary>
        /// <param name="vAlbumid"></param>
        /// <param name="vOccId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>

        public bool DeleteAlbum(int vAlbumid, int vOccId, int vEventId, int vUserId)
        {
            try
            {
                // Sends four ids to DeleteAlbumWeb with no timestamp. The same value of 0 can come
                // back from any of them on failure, so the caller relies on the bool and
                // ErrorFlag.
                this.ClearErrors();
                string csp_name = "DeleteAlbumWeb";
                SqlParameter[] arrParam = new SqlParameter[4];
                // The album id goes under the parameter name @AlbumName, typed BigInt. Because
                // binding is by name, the procedure receives the id under that name.
                arrParam[0] = new SqlParameter("@AlbumName", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumid;
                arrParam[1] = new SqlParameter("@OccId", SqlDbType.BigInt);
                arrParam[1].Value = vOccId;
                arrParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[2].Value = vEventId;
                arrParam[3] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                arrParam[3].Value = vUserId;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_DeleteAlbum :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Get Album Photo User Like Comment For Web
        /// </summary>
        /// <param name="vAlbumId"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public DataTable GetAlbumPhotoUserLikeCommentweb(int vAlbumId, int vUserId)
        {
            SqlConnection con = null;
            try
            {
                // The same eight columns as GetAlbumPhotoUserLikeComment, plus IsPhotoCount from
                // the reader's column of that name.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("UserId", typeof(int));
                dtResult.Columns.Add("PhotoId", typeof(int));
                dtResult.Columns.Add("PhotoName");
                dtResult.Columns.Add("LikeCount");
                dtResult.Columns.Add("Comment");
                dtResult.Columns.Add("CreatedOn", typeof(DateTime));
                dtResult.Columns.Add("TEmpPhotoName");
                dtResult.Columns.Add("IsPhotoCount");
                string csp_name = "spGetAlbumPhotoUserLikeCommentweb";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vUserId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // As in the non-web version, Photo_Name fills PhotoName and the reader's
                    // PhotoName fills TEmpPhotoName. A DBNull CreatedOn throws and turns the
                    // result into null.
                    dtResult.Rows.Add(rs["Album_Id"], rs["User_Id"], rs["AlbumPhotoId"], rs["Photo_Name"], rs["Like_Count"], rs["Comment"], Convert.ToDateTime(rs["CreatedOn"]).ToString("yyyy-MM-dd HH:mm:ss"), rs["PhotoName"], rs["IsPhotoCount"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetAlbumPhotoUserLikeComment :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }
        /// <summary>
        /// Get Event Group Id By GroupName
        /// </summary>
        /// <param name="vEventId"></param>
        /// <param name="vGroupName"></param>
        /// <returns></returns>
        public int GetEventGroupIdByGroupName(int vEventId, string vGroupName)
        {
            try
            {
                // Looks up a group id from an event and a group name. A name longer than 50
                // characters is cut before the lookup, and a missing group gives 0 if the scalar
                // is null.
                this.ClearErrors();
                string csp_name = "spGetEventGroupIdByGroupName";
                SqlParameter[] arrParam = new SqlParameter[2];
                arrParam[0] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[0].Value = vEventId;
                arrParam[1] = new SqlParameter("@GroupName", SqlDbType.NVarChar, 50);
                arrParam[1].Value = vGroupName;
                int vGroupId = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam));
                return vGroupId;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetEventGroupIdByGroupName :" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Store Photo Publish Appoval Request
        /// </summary>
        /// <param name="vAlbumPhotoId"></param>
        /// <param name="vReqStatus"></param>
        /// <param name="vUserId"></param>
        /// <param name="vCurrDate"></param>
        /// <returns></returns>
        public int StorePhotoPublishAppr(int vAlbumPhotoId, int vReqStatus, int vUserId, DateTime vCurrDate)
        {
            try
            {
                // Stores one publish approval request for a photo and returns the scalar from the
                // procedure as an int, or 0 on failure.
                this.ClearErrors();
                string csp_name = "sp_StorePhoPublAppr";
                SqlParameter[] arrParam = new SqlParameter[4];
                arrParam[0] = new SqlParameter("@AlbPhoId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumPhotoId;
                arrParam[1] = new SqlParameter("@ReqStatus", SqlDbType.Int);
                arrParam[1].Value = vReqStatus;
                arrParam[2] = new SqlParameter("@CreatedBy", SqlDbType.BigInt);
                arrParam[2].Value = vUserId;
                arrParam[3] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                // Unlike the other writers here, which stamp DateTime.Now, this one takes its time
                // from the caller. It is still formatted to whole seconds, so a fraction of a
                // second in vCurrDate is dropped.
                arrParam[3].Value = vCurrDate.ToString("yyyy-MM-dd HH:mm:ss");
                int AlbumPhotoAppvID = Convert.ToInt32(ocSql.ExecuteScalar(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam));
                return AlbumPhotoAppvID;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_StorePhotoPublishAppr:" + ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// Update Photo Publish Approval Request Status
        /// </summary>
        /// <param name="PhoPubApprId"></param>
        /// <param name="vReqStatus"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public bool UpdatePhoPubApprReqStatus(int PhoPubApprId, int vReqStatus, int vUserId)
        {
            try
            {
                // Sends a new request status for one approval id, with the acting user and the
                // current time as @Date.
                this.ClearErrors();
                string csp_name = "sp_UpdatePhoPubApprReqStatus";
                SqlParameter[] arrParam = new SqlParameter[4];
                arrParam[0] = new SqlParameter("@PhoPubApprId", SqlDbType.BigInt);
                arrParam[0].Value = PhoPubApprId;
                arrParam[1] = new SqlParameter("@ReqStatus", SqlDbType.Int);
                arrParam[1].Value = vReqStatus;
                arrParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[2].Value = vUserId;
                arrParam[3] = new SqlParameter("@Date", SqlDbType.DateTime);
                arrParam[3].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_UpdatePhoPubApprReqStatus :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Store Photo Approval Action Log
        /// </summary>
        /// <param name="PhoPubApprId"></param>
        /// <param name="vReqStatus"></param>
        /// <param name="vUserId"></param>
        /// <returns></returns>
        public bool StorePhotoAppActLog(int PhoPubApprId, int vReqStatus, int vUserId)
        {
            try
            {
                // Writes a log entry for an action on one approval id. The array puts @CreatedOn
                // before @ReqStatus, which does not matter because each value binds by its name.
                this.ClearErrors();
                string csp_name = "sp_StorePhotoAppActLog";
                SqlParameter[] arrParam = new SqlParameter[4];
                arrParam[0] = new SqlParameter("@PhoPubApprId", SqlDbType.BigInt);
                arrParam[0].Value = PhoPubApprId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vUserId;
                arrParam[2] = new SqlParameter("@CreatedOn", SqlDbType.DateTime);
                arrParam[2].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                arrParam[3] = new SqlParameter("@ReqStatus", SqlDbType.Int);
                arrParam[3].Value = vReqStatus;
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_StorePhotoAppActLog :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Delete Photo Publish Appoval By Id
        /// </summary>
        /// <param name="PhoPubApprId"></param>
        /// <returns></returns>
        public bool DeletePhotoPublishApprovalById(int PhoPubApprId, int vUserId)
        {
            try
            {
                // Removes one approval by its id, sending the acting user and the current time as
                // @UpdatedOn.
                this.ClearErrors();
                string csp_name = "sp_DeletePhPubAppr";
                SqlParameter[] arrParam = new SqlParameter[3];
                arrParam[0] = new SqlParameter("@PhoPubApprId", SqlDbType.BigInt);
                arrParam[0].Value = PhoPubApprId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vUserId;
                arrParam[2] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                arrParam[2].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_DeletePhotoPublishApprovalById :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Delete Photo Publish Appoval By Album Photos Id
        /// </summary>
        /// <param name="vAlbumPhotosId"></param>
        /// <returns></returns>
        public bool DeletePhPubApprByAlbumPhotosId(int vAlbumPhotosId, int vUserId)
        {
            try
            {
                // Removes approvals by photo id rather than by approval id, with the same acting
                // user and @UpdatedOn time. How many rows this touches is decided by the
                // procedure.
                this.ClearErrors();
                string csp_name = "sp_DeletePhPubApprByAlPhtsId";
                SqlParameter[] arrParam = new SqlParameter[3];
                arrParam[0] = new SqlParameter("@AlbumPhotosId", SqlDbType.BigInt);
                arrParam[0].Value = vAlbumPhotosId;
                arrParam[1] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[1].Value = vUserId;
                arrParam[2] = new SqlParameter("@UpdatedOn", SqlDbType.DateTime);
                arrParam[2].Value = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ocSql.ExecuteNonQuery(ocSql.connString(), CommandType.StoredProcedure, csp_name, arrParam);
                return true;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_DeletePhPubApprByAlbumPhotosId :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Get Photo Publish Approval Data
        /// </summary>
        /// <param name="vReqStatus"></param>
        /// <param name="vFlag"></param>
        /// <param name="vEventId"></param>
        /// <param name="vAlbumId"></param>
        /// <returns></returns>
        public DataTable GetPhotoPublishAppData(int vReqStatus, int vFlag, int vEventId, int vAlbumId)
        {
            SqlConnection con = null;
            try
            {
                // Lists approval requests filtered by status, flag, event and album. The four
                // values are passed through unchanged, so what the flag selects is defined by the
                // procedure.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("PhotoPubAppId");
                dtResult.Columns.Add("AlbumPhotosId");
                dtResult.Columns.Add("ReqStatus", typeof(int));
                dtResult.Columns.Add("CreatedBy");
                // CreatedOn is untyped in this table, so the reader's value is kept in its default
                // string form rather than the fixed yyyy-MM-dd HH:mm:ss text used by the comment
                // and like lists. ReqStatus is the only int column.
                dtResult.Columns.Add("CreatedOn");
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("CreatedName");
                dtResult.Columns.Add("Image");
                string csp_name = "sp_GetPhoPubApprData";
                SqlParameter[] arrParam = new SqlParameter[4];
                arrParam[0] = new SqlParameter("@ReqStatus", SqlDbType.Int);
                arrParam[0].Value = vReqStatus;
                arrParam[1] = new SqlParameter("@Flag", SqlDbType.Int);
                arrParam[1].Value = vFlag;
                arrParam[2] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[2].Value = vEventId;
                arrParam[3] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[3].Value = vAlbumId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    // The reader's Id fills PhotoPubAppId, and Photo_Name fills Image. The
                    // uploader's names are joined with one space into CreatedName.
                    dtResult.Rows.Add(rs["Id"], rs["AlbumPhotosId"], rs["Req_Status"], rs["CreatedBy"], rs["CreatedOn"], rs["AlbumId"], rs["FirstName"] + " " + rs["LastName"], rs["Photo_Name"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetPhotoPublishAppData :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }

        /// <summary>
        /// Get Guest Photo Publish Approval Data
        /// </summary>
        /// <param name="vReqStatus"></param>
        /// <param name="vUserId"></param>
        /// <param name="vEventId"></param>
        /// <param name="vAlbumId"></param>
        /// <returns></returns>
        public DataTable GetGuestPhoPubApprData(int vReqStatus, int vUserId, int vEventId, int vAlbumId)
        {
            SqlConnection con = null;
            try
            {
                // Same eight columns as GetPhotoPublishAppData, but filtered by user instead of by
                // flag.
                this.ClearErrors();
                DataTable dtResult = new DataTable();
                dtResult.Columns.Add("PhotoPubAppId");
                dtResult.Columns.Add("AlbumPhotosId");
                dtResult.Columns.Add("ReqStatus", typeof(int));
                dtResult.Columns.Add("CreatedBy");
                dtResult.Columns.Add("CreatedOn");
                dtResult.Columns.Add("AlbumId");
                dtResult.Columns.Add("CreatedName");
                dtResult.Columns.Add("Image");
                string csp_name = "sp_GetGuestPhoPubApprData";
                // The array lists @EventId before @UserId, the reverse of the argument order,
                // which is fine because binding is by name; for example, vUserId 7 and vEventId 3
                // send @UserId 7 and @EventId 3.
                SqlParameter[] arrParam = new SqlParameter[4];
                arrParam[0] = new SqlParameter("@ReqStatus", SqlDbType.Int);
                arrParam[0].Value = vReqStatus;
                arrParam[1] = new SqlParameter("@EventId", SqlDbType.BigInt);
                arrParam[1].Value = vEventId;
                arrParam[2] = new SqlParameter("@UserId", SqlDbType.BigInt);
                arrParam[2].Value = vUserId;
                arrParam[3] = new SqlParameter("@AlbumId", SqlDbType.BigInt);
                arrParam[3].Value = vAlbumId;
                con = ocSql.OpenDatabaseConnection();
                SqlDataReader rs = ocSql.ExecuteReader(con, CommandType.StoredProcedure, csp_name, arrParam);
                while (rs.Read())
                {
                    dtResult.Rows.Add(rs["Id"], rs["AlbumPhotosId"], rs["Req_Status"], rs["CreatedBy"], rs["CreatedOn"], rs["AlbumId"], rs["FirstName"] + " " + rs["LastName"], rs["Photo_Name"]);
                }
                rs.Close();
                return dtResult;
            }
            catch (Exception ex)
            {
                this.ErrorFlag = true;
                this.ErrorLog = "DB_GetGuestPhoPubApprData :" + ex.Message;
                return null;
            }
            finally
            {
                ocSql.CloseDatabaseConncetion(con);
            }
        }
    }
}
