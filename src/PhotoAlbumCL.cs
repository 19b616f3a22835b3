/*
 * Wraps the PADBHelper data calls for photo albums, photos, likes, comments, access rights and
 * photo publish approvals in one error-trapping pattern. Each data method first resets this
 * object's error state with ClearErrors. It then passes its arguments unchanged to the helper
 * method of the same name and turns the helper's failure signal into an exception. The local catch
 * converts that exception into ErrorFlag = true and an ErrorLog entry prefixed with a method name.
 * Callers never see an exception; instead they get a sentinel: null for tables, 0 for integers,
 * false for booleans, String.Empty for the album name. The error state is shared by all methods,
 * so it must be read after a call and before the next one.
 */
using System;
using System.Data;
namespace PhotoAlbum
{
    /// <summary>
    /// One helper instance is created per object and reused by every method; besides it, the only
    /// state is the error flag and error log pair, which each data method resets and may set.
    /// </summary>
    public class PhotoAlbumCL
    {
        /// <summary>
        /// True only after the most recent data method failed; every data method resets it to false
        /// through ClearErrors before doing any work.
        /// </summary>
        private bool cErrorFlag;
        /// <summary>
        /// Holds the failure text of the most recent failed call, built as a method name, a space,
        /// a colon and the underlying message with no space after the colon, e.g. "GetAlbumPhotos
        /// :" followed by the helper's log text.
        /// </summary>
        private String cErrorLog;
        /// <summary>
        /// Assigned once in the constructor and never replaced; methods read its ErrorFlag or
        /// ErrorLog only after calling into it, to decide whether a sentinel result is a real
        /// failure.
        /// </summary>
        private PADBHelper ocPADB;
        /// <summary>
        /// Resets to the no-error state. Every data method calls this first, so an error left by an
        /// earlier call is lost unless the caller read ErrorFlag and ErrorLog before making the
        /// next call.
        /// </summary>
        public void ClearErrors()
        {
            this.cErrorFlag = false;
            this.cErrorLog = String.Empty;
        }
        /// <summary>
        /// The public setter lets callers overwrite the flag, but any later data method call resets
        /// it to false before running.
        /// </summary>
        public bool ErrorFlag
        {
            get { return cErrorFlag; }
            set { cErrorFlag = value; }
        }
        /// <summary>
        /// Before any data method has run this returns null, because the constructor does not call
        /// ClearErrors; after a successful call it returns String.Empty.
        /// </summary>
        public String ErrorLog
        {
            get { return cErrorLog; }
            set { cErrorLog = value; }
        }
        /// <summary>
        /// Only the helper is set up here; the error fields keep their defaults (false and null)
        /// until the first data method resets them.
        /// </summary>
        public PhotoAlbumCL()
        {
            this.ocPADB = new PADBHelper();
        }
        /// <summary>
        /// A result of 0 is ambiguous here: it can be a real value or a failure. It is treated as a
        /// failure only when the helper's ErrorFlag is also set; a 0 with the flag clear is
        /// returned as a normal result and leaves this object's ErrorFlag false.
        /// </summary>
        public int GetUserEventsIdForRole(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                int vStatus = ocPADB.GetUserEventsIdForRole(vUserId, vEventId);
                if (vStatus == 0)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        // Throwing the helper's log routes it into the same catch block as any
                        // exception raised inside the helper call itself, so both kinds of failure
                        // end up as one prefixed log entry.
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return vStatus;
            }
            catch (Exception Err)
            {
                // Example: if the helper's log reads "no rows", ErrorLog becomes
                // "GetUserEventsIdForRole :no rows" and the method returns 0, the same value as an
                // unflagged zero, so callers must check ErrorFlag to tell them apart.
                this.cErrorFlag = true;
                this.cErrorLog = "GetUserEventsIdForRole :" + Err.Message;
                return 0;
            }
        }
        /// <summary>
        /// For table queries null is the failure signal regardless of the helper's ErrorFlag; an
        /// empty DataTable counts as success and is returned without touching the error state.
        /// </summary>
        public DataTable GetAlbumDetByAlbumId(int vAlbumId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetAlbumDetByAlbumId(vAlbumId);
                if (vDtbl == null)
                {
                    // If the helper's ErrorLog is null, Exception supplies the framework's default
                    // message, so the stored log still has text after the "GetAlbumDetByAlbumId :"
                    // prefix.
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumDetByAlbumId :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Boolean helper results are strict here: any false is treated as a failure without
        /// consulting the helper's ErrorFlag, and true is returned only when the helper returned
        /// true.
        /// </summary>
        public Boolean DeleteAlbumImage(int vAlbumId, int vPhotoId, int vUserId)
        {
            try
            {
                ClearErrors();
                var vChkFlg = ocPADB.DeleteAlbumImage(vAlbumId, vPhotoId, vUserId);
                if (!vChkFlg)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DeleteAlbumImage :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// The image name is passed through unchanged; this class does not check it for null or
        /// empty, so any such rule lies with the helper.
        /// </summary>
        public Boolean UpdateAlbumDet(int vAlbumId, String vImageName, int vUserId)
        {
            try
            {
                ClearErrors();
                var vChkFlg = ocPADB.UpdateAlbumDet(vAlbumId, vImageName, vUserId);
                if (!vChkFlg)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "UpdateAlbumDet :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// Same shape as UpdateAlbumDet but with the album name as the string argument; a false
        /// from the helper yields false here, with ErrorLog starting "UpdateAlbumDetails :".
        /// </summary>
        public Boolean UpdateAlbumDetails(int vAlbumId, String vAlbumName, int vUserId)
        {
            try
            {
                ClearErrors();
                var vChkFlg = ocPADB.UpdateAlbumDetails(vAlbumId, vAlbumName, vUserId);
                if (!vChkFlg)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "UpdateAlbumDetails :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// Unlike the count methods, 0 from the helper is a failure here even when the helper's
        /// ErrorFlag is clear, so a successful result is always non-zero and is returned as-is.
        /// </summary>
        public int StorePhotoAlbum(String vAlbumName, int vOccId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                int vStatus = ocPADB.StorePhotoAlbum(vAlbumName, vOccId, vEventId, vUserId);
                if (vStatus == 0)
                {
                    // Example: the helper returns 0 with an empty log, so ErrorLog becomes
                    // "StorePhotoAlbum :" with nothing after the colon, ErrorFlag becomes true,
                    // and the method returns 0.
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vStatus;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StorePhotoAlbum :" + Err.Message;
                return 0;
            }
        }
        /// <summary>
        /// Event id comes first and user id second; both are ints, so swapping them would still
        /// compile and must match the helper's order.
        /// </summary>
        public DataTable GetPhotoAlbumDetails(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetPhotoAlbumDetails(vEventId, vUserId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetPhotoAlbumDetails :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// A like count of 0 is a normal answer for an album with no likes, which is why zero
        /// counts as failure only when the helper also raises its ErrorFlag.
        /// </summary>
        public int GetAlbuLikeCount(int vAlbumId)
        {
            try
            {
                ClearErrors();
                int vStatus = ocPADB.GetAlbuLikeCount(vAlbumId);
                if (vStatus == 0)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                // Example: helper returns 0 with ErrorFlag false, so the result is 0 and this
                // object's ErrorFlag stays false; helper returns 0 with ErrorFlag true, so the
                // result is still 0 but ErrorFlag becomes true and ErrorLog starts
                // "GetAlbuLikeCount :".
                return vStatus;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbuLikeCount :" + Err.Message;
                return 0;
            }
        }
        /// <summary>
        /// The table is passed back untouched; no rows or columns are inspected here, so callers
        /// depend directly on the layout the helper produces.
        /// </summary>
        public DataTable GetAlbumComment(int vAlbumId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetAlbumComment(vAlbumId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumComment :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Guest id and acting user id are adjacent int parameters forwarded in the order received;
        /// a swapped pair would compile and reach the helper unnoticed.
        /// </summary>
        public bool StoreAlbumAccess(int vAlbumId, int vGuestId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                var vChkFlg = ocPADB.StoreAlbumAccess(vAlbumId, vGuestId, vEventId, vUserId);
                if (!vChkFlg)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StoreAlbumAccess :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// vLike is forwarded as an int without any range check, so whatever value the caller
        /// passes reaches the helper.
        /// </summary>
        public bool StoreAlbumLikeComment(int vAlbumId, int vGuestId, int vLike, int vAlbumPhotoId)
        {
            try
            {
                ClearErrors();
                var vChkFlg = ocPADB.StoreAlbumLikeComment(vAlbumId, vGuestId, vLike, vAlbumPhotoId);
                if (!vChkFlg)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StoreAlbumLikeComment :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// The comment text is handed over unchanged; neither its length nor emptiness is checked
        /// in this class.
        /// </summary>
        public bool StoreAlbumComment(int vAlbumId, int vGuestId, String vComment, int vAlbumPhotoId)
        {
            try
            {
                ClearErrors();
                var vChkFlg = ocPADB.StoreAlbumComment(vAlbumId, vGuestId, vComment, vAlbumPhotoId);
                if (!vChkFlg)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StoreAlbumComment :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// Takes the same kind of string id as StoreTampImageData and GetTampImgData, and like them
        /// forwards it to the helper without checking it.
        /// </summary>
        public Boolean DeleteTampImgData(String vIdStr)
        {
            try
            {
                ClearErrors();
                var vChkFlg = ocPADB.DeleteTampImgData(vIdStr);
                if (!vChkFlg)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DeleteTampImgData :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// 0 always means failure here, whatever the helper's ErrorFlag says, so any non-zero value
        /// returned is the helper's id and callers can test the result against 0 alone.
        /// </summary>
        public int StoreAlbumPhotos(int vAlbumId, String vPhotoName, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                int vId = ocPADB.StoreAlbumPhotos(vAlbumId, vPhotoName, vCreatedBy);
                if (vId == 0)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vId;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StoreAlbumPhotos :" + Err.Message;
                return 0;
            }
        }
        /// <summary>
        /// Returns true only when the helper returned true; the cover image string is forwarded
        /// unchanged.
        /// </summary>
        public Boolean StoreAlbumCoverImage(int vAlbumId, String vCoverImage, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                var vChkFlg = ocPADB.StoreAlbumCoverImage(vAlbumId, vCoverImage, vCreatedBy);
                if (!vChkFlg)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StoreAlbumCoverImage :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// ImgData is a string passed whole, so any encoding of image content into text has to
        /// happen before this call.
        /// </summary>
        public Boolean StoreTampImageData(String vIdStr, String ImgData)
        {
            try
            {
                ClearErrors();
                var vChkFlg = ocPADB.StoreTampImageData(vIdStr, ImgData);
                if (!vChkFlg)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StoreTampImageData :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// Only a null table is treated as failure; an empty table for an unknown id is returned as
        /// a successful result with ErrorFlag false.
        /// </summary>
        public DataTable GetTampImgData(String vIdStr)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetTampImgData(vIdStr);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetTampImgData :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Returns the helper's table unchanged; on failure the caller gets null and must read
        /// ErrorLog, prefixed "GetAlbumPhotos :", for the cause.
        /// </summary>
        public DataTable GetAlbumPhotos(int vAlbumId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetAlbumPhotos(vAlbumId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumPhotos :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// The three int ids are forwarded in the order album, event, user event; null from the
        /// helper is always a failure.
        /// </summary>
        public DataTable GetAlbumUserLikeCount(int vAlbumId, int vEventId, int vUserEventId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetAlbumUserLikeCount(vAlbumId, vEventId, vUserEventId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumUserLikeCount :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Mirrors GetAlbumUserLikeCount with the same three parameters, differing only in the
        /// helper method called and the log prefix.
        /// </summary>
        public DataTable GetAlbumUserCommentCount(int vAlbumId, int vEventId, int vUserEventId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetAlbumUserCommentCount(vAlbumId, vEventId, vUserEventId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumUserCommentCount :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// An empty string plays the role of 0 here: it is a failure only when the helper's
        /// ErrorFlag is set. A null name is not equal to String.Empty, so it skips the check and is
        /// returned as null with no error recorded.
        /// </summary>
        public String GetAlbumName(int vAlbumId)
        {
            try
            {
                ClearErrors();
                String vAlbumName = ocPADB.GetAlbumName(vAlbumId);
                if (vAlbumName == String.Empty)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return vAlbumName;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumName :" + Err.Message;
                // On failure String.Empty is returned, the same value as an unflagged empty name,
                // so ErrorFlag is the only way to distinguish the two cases.
                return String.Empty;
            }
        }
        /// <summary>
        /// User id comes before event id here, the same order as GetUserEventsIdForRole.
        /// </summary>
        public DataTable GetEventUserName(int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetEventUserName(vUserId, vEventId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetEventUserName :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Null from the helper is always treated as failure; the album and user ids are forwarded
        /// in the order received.
        /// </summary>
        public DataTable GetAlbumPhotoUserLike(int vAlbumId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetAlbumPhotoUserLike(vAlbumId, vUserId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumPhotoUserLike :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Same pattern as GetAlbumPhotoUserLike but calls the helper's comment query and logs
        /// under "GetAlbumPhotoUserComment :".
        /// </summary>
        public DataTable GetAlbumPhotoUserComment(int vAlbumId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetAlbumPhotoUserComment(vAlbumId, vUserId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumPhotoUserComment :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// The order is limit, then page number, the reverse of GetPhotoComment; both are forwarded
        /// without checks, so zero or negative values reach the helper unchanged.
        /// </summary>
        public DataTable GetAlbumPhotosLimit(int vAlbumId, int vLimit, int vPageno)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetAlbumPhotosLimit(vAlbumId, vLimit, vPageno);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumPhotosLimit :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// A total of 0 is valid for a photo nobody has liked, so zero becomes an error only when
        /// the helper's ErrorFlag is set.
        /// </summary>
        public int GetPhotoTotalLike(int vAlbumId, int vAlbumPhotoId)
        {
            try
            {
                ClearErrors();
                int vCount = ocPADB.GetPhotoTotalLike(vAlbumId, vAlbumPhotoId);
                if (vCount == 0)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return vCount;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetPhotoTotalLike :" + Err.Message;
                return 0;
            }
        }
        /// <summary>
        /// Same rule as GetPhotoTotalLike: 0 with the helper's flag clear returns 0 as a real
        /// count; 0 with the flag set returns 0 and sets ErrorFlag.
        /// </summary>
        public int GetPhotoTotalComment(int vAlbumId, int vAlbumPhotoId)
        {
            try
            {
                ClearErrors();
                int vCount = ocPADB.GetPhotoTotalComment(vAlbumId, vAlbumPhotoId);
                if (vCount == 0)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return vCount;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetPhotoTotalComment :" + Err.Message;
                return 0;
            }
        }
        /// <summary>
        /// No count argument is passed; how many rows come back is decided entirely by the helper.
        /// </summary>
        public DataTable GetPhotoTop2Comments(int vAlbumId, int vAlbumPhotoId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetPhotoTop2Comments(vAlbumId, vAlbumPhotoId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetPhotoTop2Comments :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// The order is page number, then limit, opposite to GetAlbumPhotosLimit, so swapping the
        /// two int arguments would compile but change paging.
        /// </summary>
        public DataTable GetPhotoComment(int vAlbumId, int vAlbumPhotoId, int vPageNo, int vLimit)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetPhotoComment(vAlbumId, vAlbumPhotoId, vPageNo, vLimit);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetPhotoComment :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Returns the helper's count; a 0 is an error only when the helper flags one, so an album
        /// where the user uploaded nothing returns 0 with ErrorFlag false.
        /// </summary>
        public int GetAlbumUserPhotoCount(int vAlbumId, int vUserId)
        {
            try
            {
                ClearErrors();
                int vCount = ocPADB.GetAlbumUserPhotoCount(vAlbumId, vUserId);
                if (vCount == 0)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return vCount;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumUserPhotoCount :" + Err.Message;
                return 0;
            }
        }
        /// <summary>
        /// Null is always a failure; the returned table is passed on without inspection.
        /// </summary>
        public DataTable GetAlbumPhotoUserLikeComment(int vAlbumId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetAlbumPhotoUserLikeComment(vAlbumId, vUserId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumPhotoUserLikeComment :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// The int status is returned unchanged; 0 with the helper's flag clear is a normal answer,
        /// so only ErrorFlag marks a real failure.
        /// </summary>
        public int CheckPhotoLikeOrNot(int vAlbumId, int vAlbumPhotoId, int vUserId)
        {
            try
            {
                ClearErrors();
                int vStatus = ocPADB.CheckPhotoLikeOrNot(vAlbumId, vAlbumPhotoId, vUserId);
                if (vStatus == 0)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return vStatus;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "CheckPhotoLikeOrNot :" + Err.Message;
                return 0;
            }
        }
        /// <summary>
        /// Parameter order is album, user, event; all three are ints, so callers must keep that
        /// order.
        /// </summary>
        public DataTable GetUserUploadPhotoList(int vAlbumId, int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetUserUploadPhotoList(vAlbumId, vUserId, vEventId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetUserUploadPhotoList :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// vFlag can only be true when returned here, since a false has already been turned into an
        /// exception.
        /// </summary>
        public Boolean DeleteComment(int vAlbumId, int vCommentId)
        {
            try
            {
                ClearErrors();
                Boolean vFlag = ocPADB.DeleteComment(vAlbumId, vCommentId);
                if (!vFlag)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vFlag;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DeleteComment :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// The search string is forwarded unchanged; null or empty values are not handled here and
        /// reach the helper as given.
        /// </summary>
        public DataTable GetAlbumUserAccess(int vAlbumId, int vEventId, string vSearchStr)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetAlbumUserAccess(vAlbumId, vEventId, vSearchStr);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumUserAccess :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Album id then user id, the reverse of the user then event order in GetUserGroupAccess.
        /// </summary>
        public DataTable GetUserAlbumAccess(int vAlbumId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetUserAlbumAccess(vAlbumId, vUserId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetUserAlbumAccess :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// No limit argument is passed; the number of rows is left to the helper.
        /// </summary>
        public DataTable GetPhotoTop3Like(int vAlbumId, int vAlbumPhotoId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetPhotoTop3Like(vAlbumId, vAlbumPhotoId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetPhotoTop3Like :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// The three access values are ints forwarded in the order like, comment, upload; because
        /// they share a type, a misordered call would still compile.
        /// </summary>
        public Boolean UpdateAlbumUserAccess(int vAlbumId, int vUserId, int vEventId, int vPhotoLike
            , int vPhotoComment, int vPhotoUpload)
        {
            try
            {
                ClearErrors();
                Boolean vFlag = ocPADB.UpdateAlbumUserAccess(vAlbumId, vUserId, vEventId, vPhotoLike
                    , vPhotoComment, vPhotoUpload);
                if (!vFlag)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                // As in DeleteComment, vFlag is necessarily true here.
                return vFlag;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "UpdateAlbumUserAccess :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// var resolves to the helper's return type, which must be assignable to DataTable for this
        /// return to compile.
        /// </summary>
        public DataTable GetEventHost(int vEventId)
        {
            try
            {
                ClearErrors();
                var vDtbl = ocPADB.GetEventHost(vEventId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetEventHost :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Null from the helper is always a failure; a non-null table is returned unchanged.
        /// </summary>
        public DataTable GetEventBrideGroom(int vEventId)
        {
            try
            {
                ClearErrors();
                var vDtbl = ocPADB.GetEventBrideGroom(vEventId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetEventBrideGroom :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Same pattern as GetPhotoTop3Like with the same two ids, but calls the helper's
        /// GetPhotoLikes.
        /// </summary>
        public DataTable GetPhotoLikes(int vAlbumId, int vAlbumPhotoId)
        {
            try
            {
                ClearErrors();
                var vDtbl = ocPADB.GetPhotoLikes(vAlbumId, vAlbumPhotoId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetPhotoLikes :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// An empty album gives 0, so zero is an error only when the helper's ErrorFlag is set;
        /// callers must check ErrorFlag before treating 0 as empty.
        /// </summary>
        public int GetAlbumPhotoCount(int vAlbumId)
        {
            try
            {
                ClearErrors();
                int vCount = ocPADB.GetAlbumPhotoCount(vAlbumId);
                if (vCount == 0)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return vCount;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumPhotoCount :" + Err.Message;
                return 0;
            }
        }
        /// <summary>
        /// Album id then event id; null is the only failure signal.
        /// </summary>
        public DataTable GetAlbumUserPhotoCountByAlbum(int vAlbumId, int vEventId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetAlbumUserPhotoCountByAlbum(vAlbumId, vEventId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumUserPhotoCountByAlbum :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// User id comes first and event id second; both are forwarded as given.
        /// </summary>
        public DataTable GetUserGroupAccess(int vUserId, int eventid)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetUserGroupAccess(vUserId, eventid);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetUserGroupAccess :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Int32 is the same type as int; the order-by value and search string are forwarded
        /// without checks.
        /// </summary>
        public DataTable GetEventUserNoCompanion(Int32 vEventId, Int32 vOrderBy, String vSearchStr)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetEventUserNoCompanion(vEventId, vOrderBy, vSearchStr);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetEventUserNoCompanion :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Same parameters and strict false-is-failure rule as StoreAlbumAccess, but calls the
        /// helper's StoreAlbumNoAccess.
        /// </summary>
        public bool StoreAlbumNoAccess(int vAlbumId, int vGuestId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                var vChkFlg = ocPADB.StoreAlbumNoAccess(vAlbumId, vGuestId, vEventId, vUserId);
                if (!vChkFlg)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StoreAlbumNoAccess :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// Unlike StoreAlbumPhotos, which returns an int id, this variant returns only success or
        /// failure and calls the helper's StoreAlbumPhotosWeb.
        /// </summary>
        public Boolean StoreAlbumPhotosweb(int vAlbumId, String vPhotoName, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                var vChkFlg = ocPADB.StoreAlbumPhotosWeb(vAlbumId, vPhotoName, vCreatedBy);
                if (!vChkFlg)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StoreAlbumPhotos :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// Takes no page or limit arguments, unlike GetPhotoComment, so any limiting of rows is up
        /// to the helper.
        /// </summary>
        public DataTable GetPhotoCommentWeb(int vAlbumId, int vAlbumPhotoId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetPhotoCommentWeb(vAlbumId, vAlbumPhotoId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetPhotoComment :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// 0 is a valid return when the helper's ErrorFlag is clear, so a zero role is
        /// indistinguishable from a failure without checking ErrorFlag.
        /// </summary>
        public int GetUserRole(int userid)
        {
            try
            {
                ClearErrors();
                int vStatus = ocPADB.GetUserRole(userid);
                if (vStatus == 0)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return vStatus;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetUserRole :" + Err.Message;
                return 0;
            }
        }
        /// <summary>
        /// Takes a photo id rather than a photo name and returns true only when the helper's
        /// DeleteAlbumPhotosWeb returns true.
        /// </summary>
        public Boolean DeleteAlbumPhotosweb(int vAlbumId, int vPhotoId, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                var vChkFlg = ocPADB.DeleteAlbumPhotosWeb(vAlbumId, vPhotoId, vCreatedBy);
                if (!vChkFlg)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StoreAlbumPhotos :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// All four ids are forwarded unchanged; a false from the helper is always a failure
        /// regardless of its ErrorFlag.
        /// </summary>
        public Boolean DeleteAlbum(int vAlbumid, int vOccId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                Boolean vFlag = ocPADB.DeleteAlbum(vAlbumid, vOccId, vEventId, vUserId);
                if (!vFlag)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vFlag;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DeleteAlbum :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// Null from the helper is always a failure; the table is returned without inspection.
        /// </summary>
        public DataTable GetAlbumPhotoUserLikeCommentweb(int vAlbumId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetAlbumPhotoUserLikeCommentweb(vAlbumId, vUserId);
                if (vDtbl == null)
                {
                    throw new Exception(ocPADB.ErrorLog);
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetAlbumPhotoUserLikeComment :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Returns 0 both when the helper flags an error and when it returns 0 unflagged; callers
        /// checking whether a group was found must also read ErrorFlag.
        /// </summary>
        public int GetEventGroupIdByGroupName(int vEventId, String vGroupName)
        {
            try
            {
                ClearErrors();
                int vStatus = ocPADB.GetEventGroupIdByGroupName(vEventId, vGroupName);
                if (vStatus == 0)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return vStatus;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetEventGroupIdByGroupName :" + Err.Message;
                return 0;
            }
        }
        /// <summary>
        /// The date comes from the caller rather than from the clock here, so whatever DateTime is
        /// supplied is what the helper receives.
        /// </summary>
        public int StorePhotoPublishAppr(int vAlbumPhotoId, int vReqStatus, int vUserId, DateTime vCurrDate)
        {
            try
            {
                ClearErrors();
                // 0 counts as failure only when the helper's ErrorFlag is set; otherwise the
                // helper's value is returned as-is.
                int vStatus = ocPADB.StorePhotoPublishAppr(vAlbumPhotoId, vReqStatus, vUserId, vCurrDate);
                if (vStatus == 0)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return vStatus;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StorePhotoPublishAppr :" + Err.Message;
                return 0;
            }
        }
        /// <summary>
        /// A false from the helper counts as failure only when the helper's ErrorFlag is set; a
        /// false with the flag clear still returns true, so the result reports the absence of a
        /// flagged error rather than the helper's own answer.
        /// </summary>
        public Boolean UpdatePhoPubApprReqStatus(int PhoPubApprId, int vReqStatus, int vUserId)
        {
            try
            {
                ClearErrors();
                Boolean vStatus = ocPADB.UpdatePhoPubApprReqStatus(PhoPubApprId, vReqStatus, vUserId);
                if (!vStatus)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "UpdatePhoPubApprReqStatus :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// Same rule as UpdatePhoPubApprReqStatus: true is returned unless the helper both returns
        /// false and raises its ErrorFlag.
        /// </summary>
        public Boolean StorePhotoAppActLog(int PhoPubApprId, int vReqStatus, int vUserId)
        {
            try
            {
                ClearErrors();
                Boolean vStatus = ocPADB.StorePhotoAppActLog(PhoPubApprId, vReqStatus, vUserId);
                if (!vStatus)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "StorePhotoAppActLog :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// A false from the helper with its flag clear yields true here, so a false return means a
        /// flagged error or an exception.
        /// </summary>
        public Boolean DeletePhotoPublishApprovalById(int PhoPubApprId, int vUserId)
        {
            try
            {
                ClearErrors();
                Boolean vStatus = ocPADB.DeletePhotoPublishApprovalById(PhoPubApprId, vUserId);
                if (!vStatus)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DeletePhotoPublishApprovalById :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// Same lenient rule as DeletePhotoPublishApprovalById, keyed by the album photo id instead
        /// of the approval id.
        /// </summary>
        public Boolean DeletePhPubApprByAlbumPhotosId(int vAlbumPhotosId, int vUserId)
        {
            try
            {
                ClearErrors();
                Boolean vStatus = ocPADB.DeletePhPubApprByAlbumPhotosId(vAlbumPhotosId, vUserId);
                if (!vStatus)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return true;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "DeletePhPubApprByAlbumPhotosId :" + Err.Message;
                return false;
            }
        }
        /// <summary>
        /// Null is a failure only when the helper flags an error; an unflagged null is returned as
        /// null with ErrorFlag false, so callers must handle null even after a successful call.
        /// </summary>
        public DataTable GetPhotoPublishAppData(int vReqStatus, int vFlag, int vEventId, int vAlbumId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetPhotoPublishAppData(vReqStatus, vFlag, vEventId, vAlbumId);
                if (vDtbl == null)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetPhotoPublishAppData :" + Err.Message;
                return null;
            }
        }
        /// <summary>
        /// Parameter order is status, user, event, album; like GetPhotoPublishAppData, an unflagged
        /// null is passed back as null with no error recorded.
        /// </summary>
        public DataTable GetGuestPhoPubApprData(int vReqStatus, int vUserId,int vEventId, int vAlbumId)
        {
            try
            {
                ClearErrors();
                DataTable vDtbl = ocPADB.GetGuestPhoPubApprData(vReqStatus, vUserId, vEventId, vAlbumId);
                if (vDtbl == null)
                {
                    if (ocPADB.ErrorFlag)
                    {
                        throw new Exception(ocPADB.ErrorLog);
                    }
                }
                return vDtbl;
            }
            catch (Exception Err)
            {
                this.cErrorFlag = true;
                this.cErrorLog = "GetPhotoPublishAppData :" + Err.Message;
                return null;
            }
        }
    }
}
