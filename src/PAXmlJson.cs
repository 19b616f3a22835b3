/*
 * Turns PhotoAlbumCL and Guest.Guest data into JSON strings via JsonConvert, or into XML files
 * saved to a path the caller gives. Most public methods resolve the caller's event-role id, make
 * data calls, check each result against the ocPhoto or ocGuest ErrorFlag and ErrorLog, build
 * nested dictionaries or XmlElements, and serialize them. Failures become exceptions that are
 * caught at the end of the method and stored in the shared cErrorFlag and cErrorLog until
 * ClearErrors runs. Writes mostly return a success/data envelope, while reads return the payload,
 * an empty string or raw error text. Images arrive either as base64 chunks or as session temp
 * files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;

namespace PhotoAlbum
{
    /// <summary>
    /// Holds no state beyond the error pair and four helper objects created per instance. The error
    /// pair reflects the last failure on this instance until ClearErrors runs. Callers read it
    /// after a method returns false, an empty string or a failure envelope.
    /// </summary>
    public class PAXmlJson
    {
        #region Error
        /// <summary>
        /// Every catch block in this class sets this to true. A method that returns normally does
        /// not set it back to false unless it called ClearErrors first.
        /// </summary>
        bool cErrorFlag = false;
        /// <summary>
        /// Holds the latest failure text, prefixed with a method label and a colon, for example
        /// "StorePhotoAlbum :" followed by the exception message.
        /// </summary>
        string cErrorLog = string.Empty;
        /// <summary>
        /// Clear Error Properties
        /// </summary>
        public void ClearErrors()
        {
            // Most public methods call this first. Those that do not, such as
            // UpdatePhotoPubApprStatus or StoreAlbumCoverImage, leave an earlier failure's flag
            // and text in place when they succeed.
            cErrorFlag = false;
            cErrorLog = string.Empty;
        }
        /// <summary>
        /// The property determines which type of error has occurred
        /// </summary>
        public bool ErrorFlag
        {
            get
            {
                return cErrorFlag;
            }
            // Writable from outside, so a caller can reset or force the flag. StoreAlbumImage
            // reads this property right after calling StorePhotoPublishAppr on the same instance,
            // which sets it on failure.
            set
            {
                cErrorFlag = value;
            }
        }

        /// <summary>
        /// Gets the error string
        /// </summary>
        public string ErrorLog
        {
            get
            {
                return cErrorLog;
            }
            // Readable and writable from outside. The catch blocks overwrite it rather than
            // append, so only the most recent failure survives.
            set
            {
                cErrorLog = value;
            }
        }
        #endregion

        /// <summary>
        /// Supplies GetURL, the base that every image URL in this class starts with. Also supplies
        /// GetFilePath, which StoreAlbumPhotosWeb uses to find the album and temp folders.
        /// </summary>
        Common.clsComman ocComm = new Common.clsComman();
        /// <summary>
        /// Used only by StoreAlbumImage, which sends a marker text and, on failure, the error text
        /// to GetErrorMessage with the "Wedding" tag.
        /// </summary>
        ErrorHandler.ErrorHandlerClass ocError = new ErrorHandler.ErrorHandlerClass();
        /// <summary>
        /// The main data source. After each call, the methods here read its ErrorFlag and ErrorLog
        /// to tell a real failure apart from a legitimate zero, false, null or empty result.
        /// </summary>
        PhotoAlbumCL ocPhoto;
        /// <summary>
        /// Second data source. It is used for event-role ids in a few methods, for user role and
        /// guest type lookups, and for the occasion guest lists in the access-granting methods.
        /// </summary>
        Guest.Guest ocGuest;
        /// <summary>
        /// Only ocPhoto and ocGuest are created here; ocComm and ocError come from their field
        /// initializers, which run before this body.
        /// </summary>
        public PAXmlJson()
        {
            ocPhoto = new PhotoAlbumCL();
            ocGuest = new Guest.Guest();
        }

        /// <summary>
        /// Every JSON response in this class passes through here, so the nested Dictionary and List
        /// values built by the callers come out as nested JSON objects and arrays.
        /// </summary>
        private string giveJson(object convertme)
        {
            return Jayrock.Json.Conversion.JsonConvert.ExportToString(convertme);
        }

        /// <summary>
        /// Request states are cast to int before they reach ocPhoto. StoreAlbumImage uses Pending
        /// by default and Approve for role id 1. No member has the value 3, and All is 4, matching
        /// the vReqStatus notes in the read methods.
        /// </summary>
        private enum PhotoApprovalReqStatus
        {
            Pending = 0, Approve = 1, Decline = 2, All = 4
        };
        #region Photo approval

        /// <summary>
        /// Records a publish approval request for one album photo. When the data layer returns a
        /// new approval id, it also writes a matching activity log entry. Returns true on success,
        /// or false after setting ErrorFlag and ErrorLog; StoreAlbumImage relies on that contract
        /// when it calls this method.
        /// </summary>
        public bool StorePhotoPublishAppr(int vAlbumPhotoId, int vReqStatus, int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                // Taken once here and passed to the approval record; the activity log call below
                // does not receive it.
                DateTime ActivityDate = DateTime.Now;
                // Converts the user id into the event-role id that the approval calls take. The
                // same id is passed as the requester and as the logger.
                int vGuestId = ocPhoto.GetUserEventsIdForRole(vUserId, vEventId);
                // A zero id counts as failure only when ocPhoto raised its flag; otherwise zero is
                // passed on and the store call below decides. The same check appears after nearly
                // every data call in this class.
                if (vGuestId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                int PhotoPublicationAppId = ocPhoto.StorePhotoPublishAppr(vAlbumPhotoId, vReqStatus, vGuestId, ActivityDate);
                if (PhotoPublicationAppId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                // The log row needs the approval id, so it is written only after the approval row
                // exists. A zero id without an error flag skips logging.
                if (PhotoPublicationAppId > 0)
                {
                    bool cres = ocPhoto.StorePhotoAppActLog(PhotoPublicationAppId, vReqStatus, vGuestId);
                    if (!cres)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                }
                // Also reached when a data call returned zero or false without raising ocPhoto's
                // flag. So true means no error was reported, not that rows were guaranteed to be
                // written.
                return true;
            }
            catch (Exception ex)
            {
                // The caller receives only false; the reason is available through ErrorLog,
                // prefixed with this method's name.
                cErrorFlag = true;
                cErrorLog = "StorePhotoPublishAppr :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Applies a batch of status changes to existing approval requests and logs each one.
        /// Returns a JSON envelope with success "1" and empty data, or success "0" and the error
        /// text. It does not call ClearErrors first.
        /// </summary>
        public string UpdatePhotoPubApprStatus(string vPhPubApprJson, int vUserId, int vEventId, int RoleId)
        {
            try
            {
                DateTime ActivityDate = DateTime.Now;
                // Every item in the batch is updated and logged under this single event-role id of
                // the acting user.
                int vGuestId = ocPhoto.GetUserEventsIdForRole(vUserId, vEventId);
                if (vGuestId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                // An empty string skips the loop and still reports success.
                if (vPhPubApprJson != "")
                {

                    // Items are comma separated, each written as approvalId_status. For
                    // "1935_1,1936_2", approval 1935 gets status 1 and approval 1936 gets status
                    // 2.
                    string[] Photo = vPhPubApprJson.Split(',');
                    if (Photo.Length != 0)
                    {
                        for (int i = 0; i <= Photo.Length - 1; i++)
                        {
                            //Photo[i] = 1935_1
                            string[] Appr = Photo[i].Split('_');
                            // A non-numeric part throws FormatException, and an item without an
                            // underscore throws IndexOutOfRangeException on Appr[1]. Both end in
                            // the catch block, after the earlier items were already committed.
                            int PhPubAppId = Convert.ToInt32(Appr[0]);
                            int ReqStatus = Convert.ToInt32(Appr[1]);

                            // For each item the status update comes first and the activity log
                            // second. A failure on item three therefore leaves items one and two
                            // updated and logged.
                            bool cres = ocPhoto.UpdatePhoPubApprReqStatus(PhPubAppId, ReqStatus, vGuestId);
                            if (!cres)
                            {
                                if (ocPhoto.ErrorFlag)
                                {
                                    throw new Exception(ocPhoto.ErrorLog);
                                }
                            }
                            bool resStrAppActLog = ocPhoto.StorePhotoAppActLog(PhPubAppId, ReqStatus, vGuestId);
                            if (!resStrAppActLog)
                            {
                                if (ocPhoto.ErrorFlag)
                                {
                                    throw new Exception(ocPhoto.ErrorLog);
                                }
                            }
                        }
                    }
                }
                // Uses an object-valued dictionary so the success envelope has the same shape as
                // the read methods that put lists under data.
                Dictionary<string, object> returning = new Dictionary<string, object>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdatePhotoPubApprStatus :" + ex.Message;
                // The failure envelope carries ErrorLog, which at this point already holds the
                // prefixed message just set.
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", ErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Deletes the album photos listed in vPhPubApprJson from vAlbumId. Returns the same
        /// success or failure envelope as the update method above.
        /// </summary>
        public string DeletePhotoPubApprStatus(string vPhPubApprJson, int vUserId, int vEventId, int RoleId,int vAlbumId)
        {
            try
            {
                DateTime ActivityDate = DateTime.Now;
                // The id is resolved and checked for errors, but each delete below is keyed by the
                // plain vUserId.
                int vGuestId = ocPhoto.GetUserEventsIdForRole(vUserId, vEventId);
                if (vGuestId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                if (vPhPubApprJson != "")
                {
                    
                    // Items are plain ids separated by commas, for example "1935,1936"; each one
                    // goes to DeleteAlbumImage as the photo id.
                    string[] Photo = vPhPubApprJson.Split(',');
                    if (Photo.Length != 0)
                    {
                        for (int i = 0; i <= Photo.Length - 1; i++)
                        {
                            //Photo[i] = 1935
                            int PhPubAppId = Convert.ToInt32(Photo[i]);

                            // Deletes run one at a time with no rollback, so a failure midway
                            // leaves the earlier photos deleted.
                            bool res = ocPhoto.DeleteAlbumImage(vAlbumId, PhPubAppId, vUserId);
                            if (!res)
                            {
                                if (ocPhoto.ErrorFlag)
                                {
                                    throw new Exception(ocPhoto.ErrorLog);
                                }
                            }
                        }
                    }
                }
                Dictionary<string, object> returning = new Dictionary<string, object>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StorePhotoPublishAppr :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", ErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Deletes one photo from an album through the data layer and wraps the outcome in a
        /// success or failure envelope. It does not call ClearErrors first.
        /// </summary>
        public string DeleteAlbumImage(int vAlbumId, int vPhotoId, int vUserId, int vEventId, int RoleId)
        {
            try
            {
                bool res = ocPhoto.DeleteAlbumImage(vAlbumId, vPhotoId, vUserId);
                // A false result without ocPhoto's flag still reports success, as in the other
                // write wrappers.
                if (!res)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                Dictionary<string, object> returning = new Dictionary<string, object>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteAlbumImage :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                // Builds the message text directly from the exception rather than from ErrorLog,
                // though both hold the same prefixed text here.
                returning.Add("data", "DeleteAlbumImage :"+ex.Message);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Lists approval requests for one album as date groups, each with a CreatedOn day and a
        /// Data list of photo entries, plus the caller's UploadFlag for the album. Rows must arrive
        /// sorted by CreatedOn, because a group opens only when the day changes from the previous
        /// row.
        /// </summary>
        public string GetGuestPhotoPublAppData(int vReqStatus, int vUserId, int vEventId, int pAlbumId)
        {
            //vRequestStatus
            //0-Pending - Host,Owner,Moderator
            //1-Approve
            //2-Decline
            //4-All - Host,Owner,Moderator
            try
            {
                ClearErrors();

                // The event-role id filters the approval rows and also looks up the album access
                // flags below.
                int vGuestId = ocPhoto.GetUserEventsIdForRole(vUserId, vEventId);
                if (vGuestId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                DataTable dt = ocPhoto.GetGuestPhoPubApprData(vReqStatus, vGuestId, vEventId, pAlbumId);
                if (dt == null)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                // Seeds the previous-day marker with a fixed day that the first row is compared
                // against, so the first row normally opens the first group.
                string temDt = Convert.ToDateTime("1900-01-01").ToString("yyyy-MM-dd");
                List<Dictionary<string, object>> json = new List<Dictionary<string, object>>();
                Dictionary<string, object> dictMain;
                List<Dictionary<string, object>> jsons = null;
                Dictionary<string, object> dictSub;
                // Grouping example: rows on days A, A, B give two groups, the first holding two
                // photo entries and the second holding one.
                foreach (DataRow dr in dt.Rows)
                {
                    int vCreatedBy = Convert.ToInt32(dr["CreatedBy"]);
                    string vCreatedOn = Convert.ToDateTime(dr["CreatedOn"]).ToString("yyyy-MM-dd");
                    string vCreatedName = Convert.ToString(dr["CreatedName"]);
                    int vPhotoPubAppId = Convert.ToInt32(dr["PhotoPubAppId"]);
                    int vAlbumPhotosId = Convert.ToInt32(dr["AlbumPhotosId"]);
                    int vReqStatuss = Convert.ToInt32(dr["ReqStatus"]);
                    int vAlbumId = Convert.ToInt32(dr["AlbumId"]);
                    string vImage = Convert.ToString(dr["Image"]);
                    // Image URLs are the base from ocComm.GetURL followed by
                    // AlbumImage//albumId//fileName, with the doubled slashes kept as written.
                    string Url = ocComm.GetURL() + "AlbumImage//" + vAlbumId + "//" + vImage;
                    // Both sides are converted back to DateTime and compared. Because the strings
                    // hold only the yyyy-MM-dd part, rows from the same day at different times
                    // stay in one group.
                    if (Convert.ToDateTime(temDt) != Convert.ToDateTime(vCreatedOn))
                    {
                        dictMain = new Dictionary<string, object>();
                        dictMain.Add("CreatedOn", vCreatedOn);
                        jsons = new List<Dictionary<string, object>>();
                        dictMain.Add("Data", jsons);
                        json.Add(dictMain);
                    }
                    // Each photo entry keeps its own CreatedBy and CreatedName, since one day's
                    // group can mix uploaders.
                    dictSub = new Dictionary<string, object>();
                    dictSub.Add("PhotoPubAppId", vPhotoPubAppId);
                    dictSub.Add("AlbumPhotosId", vAlbumPhotosId);
                    dictSub.Add("ReqStatus", vReqStatuss);
                    dictSub.Add("Image", vImage);
                    dictSub.Add("ImageUrl", Url);
                    dictSub.Add("CreatedBy", vCreatedBy);
                    dictSub.Add("CreatedName", vCreatedName);
                    jsons.Add(dictSub);

                    // Updated after every row, so grouping compares only with the immediately
                    // preceding row. Unsorted input would split one day into several groups.
                    temDt = vCreatedOn;
                }

                // Fetches access flags for this album and event-role id. No flag check is made
                // here, so a null result alone is treated as failure.
                DataTable dtUA = ocPhoto.GetUserAlbumAccess(pAlbumId, vGuestId);
                if (dtUA == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                int UploadFlag = 0;
                // If several rows come back, the last row's flag wins; with no rows the flag stays
                // 0.
                foreach (DataRow drUA in dtUA.Rows)
                {
                    UploadFlag = Convert.ToInt32(drUA["UploadFlag"]);
                }

                Dictionary<string, object> returning = new Dictionary<string, object>();
                returning.Add("success", "1");
                returning.Add("data", json);
                returning.Add("UploadFlag",Convert.ToString(UploadFlag));
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetGuestPhotoPublAppData :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Lists approval requests for an event and album in one of two layouts chosen by vFlag: 1
        /// groups by uploader, and any other value groups by day. Unlike the guest variant, it does
        /// not resolve the caller and returns no UploadFlag.
        /// </summary>
        public string GetPhotoPublishAppData(int vReqStatus, int vFlag, int pAlbumId, int vUserId, int vEventId)
        {
            //vRequestStatus
            //0-Pending - Host,Owner,Moderator
            //1-Approve
            //2-Decline
            //4-All - Host,Owner,Moderator

            //vFlag
            //1-View
            //2-Upload
            try
            {
                ClearErrors();
                // vReqStatus and vFlag are passed through to the query, and they also steer the
                // layout below.
                DataTable dt = ocPhoto.GetPhotoPublishAppData(vReqStatus, vFlag, vEventId, pAlbumId);
                if (dt == null)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                // The previous-uploader marker starts at 0, so the first row opens a group unless
                // its CreatedBy is 0.
                int temID = 0;
                // Here the day is kept as a dd-MM-yyyy string and compared as text. That works for
                // equality because both sides use the same format.
                string temDt = Convert.ToDateTime("01-01-1900").ToString("dd-MM-yyyy");
                List<Dictionary<string, object>> json = new List<Dictionary<string, object>>();
                Dictionary<string, object> dictMain;
                List<Dictionary<string, object>> jsons = null;
                Dictionary<string, object> dictSub;
                foreach (DataRow dr in dt.Rows)
                {
                    int vCreatedBy = Convert.ToInt32(dr["CreatedBy"]);
                    string vCreatedOn = Convert.ToDateTime(dr["CreatedOn"]).ToString("dd-MM-yyyy");
                    string vCreatedName = Convert.ToString(dr["CreatedName"]);
                    int vPhotoPubAppId = Convert.ToInt32(dr["PhotoPubAppId"]);
                    int vAlbumPhotosId = Convert.ToInt32(dr["AlbumPhotosId"]);
                    int vReqStatuss = Convert.ToInt32(dr["ReqStatus"]);
                    int vAlbumId = Convert.ToInt32(dr["AlbumId"]);
                    string vImage = Convert.ToString(dr["Image"]);
                    string Url = ocComm.GetURL() + "AlbumImage//" + vAlbumId + "//" + vImage;
                    // vFlag 1 groups consecutive rows by CreatedBy and puts the day inside each
                    // entry. Any other value groups by day and puts the uploader inside each
                    // entry.
                    if (vFlag == 1)
                    {
                        // Example: CreatedBy values 7, 7, 9, 7 give three groups, because a group
                        // opens whenever the id differs from the previous row. The query order
                        // decides whether one uploader's rows stay together.
                        if (temID != vCreatedBy)
                        {
                            dictMain = new Dictionary<string, object>();
                            dictMain.Add("CreatedBy", vCreatedBy);
                            dictMain.Add("CreatedName", vCreatedName);
                            jsons = new List<Dictionary<string, object>>();
                            dictMain.Add("Data", jsons);
                            json.Add(dictMain);
                        }
                        dictSub = new Dictionary<string, object>();
                        dictSub.Add("PhotoPubAppId", vPhotoPubAppId);
                        dictSub.Add("AlbumPhotosId", vAlbumPhotosId);
                        dictSub.Add("ReqStatus", vReqStatuss);
                        dictSub.Add("Image", vImage);
                        dictSub.Add("ImageUrl", Url);
                        dictSub.Add("CreatedOn", vCreatedOn);
                        jsons.Add(dictSub);
                        
                    }
                    else
                    {
                        // Compares dd-MM-yyyy days as strings. Rows from the same day form a
                        // single group only when they are adjacent.
                        if (temDt != vCreatedOn)
                        {
                            dictMain = new Dictionary<string, object>();
                            dictMain.Add("CreatedOn", vCreatedOn);
                            jsons = new List<Dictionary<string, object>>();
                            dictMain.Add("Data", jsons);
                            json.Add(dictMain);
                        }
                        dictSub = new Dictionary<string, object>();
                        dictSub.Add("PhotoPubAppId", vPhotoPubAppId);
                        dictSub.Add("AlbumPhotosId", vAlbumPhotosId);
                        dictSub.Add("ReqStatus", vReqStatuss);
                        dictSub.Add("Image", vImage);
                        dictSub.Add("ImageUrl", Url);
                        dictSub.Add("CreatedBy", vCreatedBy);
                        dictSub.Add("CreatedName", vCreatedName);
                        jsons.Add(dictSub);
                        
                    }
                    // Both markers advance on every row whichever layout is active, so switching
                    // layouts needs no extra state.
                    temID = vCreatedBy;
                    temDt = vCreatedOn;
                }
                Dictionary<string, object> returning = new Dictionary<string, object>();
                returning.Add("success", "1");
                returning.Add("data", json);
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetPhotoPublishAppData :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }
        #endregion
        #region StorePhotoAlbumWithOutImg
        /// <summary>
        /// Get Album Details by AlbumId
        /// </summary>
        public string GetAlbumDetByAlbumId(int vAlbumId)
        {
            // Returns one album's id, name and cover image under data. The cover URL is built as
            // AlbumCoverImage//albumId//imageName, and both image fields are empty strings when
            // the album has no cover. With no rows, data is an empty object.
            try
            {
                DataTable dt = ocPhoto.GetAlbumDetByAlbumId(vAlbumId);
                if (dt == null)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // Only a single row fits. A second row would add the same keys again,
                // Dictionary.Add would throw ArgumentException, and the call would end in the
                // failure envelope.
                foreach (DataRow dr in dt.Rows)
                {
                    int AlbumIds = Convert.ToInt32(dr["AlbumId"]);
                    string AlbumName = dr["AlbumName"].ToString();
                    string ImageName = dr["ImageName"].ToString();
                    dict.Add("AlbumId", AlbumIds.ToString());
                    dict.Add("AlbumName", AlbumName);
                    if (ImageName != "")
                    {
                        string PhotoUrl = ocComm.GetURL() + "AlbumCoverImage//" + AlbumIds + "//" + ImageName;
                        // The output key is spelled IamgeName in both branches, so the response
                        // always carries it under that exact name.
                        dict.Add("IamgeName", ImageName);
                        dict.Add("ImageUrl", PhotoUrl);
                    }
                    else
                    {
                        dict.Add("IamgeName", "");
                        dict.Add("ImageUrl", "");
                    }
                }
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("success", "1");
                data.Add("data", dict);
                return giveJson(data);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumDetByAlbumId :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", "GetAlbumDetByAlbumId :" + ex.Message);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Creates an album or renames an existing one, depending on vAlbId, and returns the album
        /// id in data. A new album immediately gets access rows for every event host and every
        /// bride/groom row returned for the event.
        /// </summary>
        public string StorePhotoAlbumWithOutImg(string AlbumName, int OccId, int EventId, int UserId, int vAlbId)
        {
            try
            {


                // -1 means create. Any other value is treated as an existing album id, and only
                // its name is updated. The update path does not grant access or call ClearErrors.
                if (vAlbId != -1)
                {
                    bool resU = ocPhoto.UpdateAlbumDetails(vAlbId, AlbumName, UserId);
                    if (!resU)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                    Dictionary<string, string> returning = new Dictionary<string, string>();
                    returning.Add("success", "1");
                    returning.Add("data", Convert.ToString(vAlbId));
                    return giveJson(returning);
                }
                else
                {
                    ClearErrors();
                    // Zero is treated as failure here without checking ocPhoto's flag.
                    int AlbumId = ocPhoto.StorePhotoAlbum(AlbumName, OccId, EventId, UserId);
                    if (AlbumId == 0)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                    // Hosts get access first, then the bride and groom rows, each through
                    // StoreAlbumAccess with the creator as the granting user. A failure partway
                    // leaves the album and the earlier grants in place.
                    DataTable dtH = ocPhoto.GetEventHost(EventId);
                    if (dtH == null)
                    {

                        throw new Exception(ocPhoto.ErrorLog);
                    }
                    foreach (DataRow dr in dtH.Rows)
                    {
                        int vUserIdH = Convert.ToInt32(dr["UserId"]);
                        bool resH = ocPhoto.StoreAlbumAccess(AlbumId, vUserIdH, EventId, UserId);
                        if (!resH)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                    // Same loop as for hosts. A user who appears in both lists gets
                    // StoreAlbumAccess twice, and the data layer decides how a repeat is stored.
                    DataTable dtBG = ocPhoto.GetEventBrideGroom(EventId);
                    if (dtBG == null)
                    {

                        throw new Exception(ocPhoto.ErrorLog);
                    }
                    foreach (DataRow dr in dtBG.Rows)
                    {
                        int vUserIdH = Convert.ToInt32(dr["UserId"]);
                        bool resH = ocPhoto.StoreAlbumAccess(AlbumId, vUserIdH, EventId, UserId);
                        if (!resH)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                    Dictionary<string, string> returning = new Dictionary<string, string>();
                    returning.Add("success", "1");
                    returning.Add("data", Convert.ToString(AlbumId));
                    return giveJson(returning);
                }
                
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StorePhotoAlbumWithOutImg :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", "StorePhotoAlbumWithOutImg :" + ex.Message);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Second step after album creation: grants guest access through StoreAlbumAccessAll_New
        /// and reports the album id back. OccId here is an underscore-separated list of occasions,
        /// not a single id, and vCallFlag picks occasion-based or list-based granting.
        /// </summary>
        public string StorePhotoAlbumWithOutImgP2(int vAlbumId, string OccId, int EventId, int UserId, int vCallFlag, string vGuestList)
        {
            try
            {
                
                ClearErrors();
                // The nested method returns a JSON envelope on both of its paths, so its outcome
                // is read from the parsed success and data fields below.
                string res = StoreAlbumAccessAll_New(vAlbumId, EventId, UserId, OccId, vCallFlag, vGuestList);
                if (res == string.Empty)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                string success = string.Empty;
                string data = string.Empty;
                // Parses the nested envelope with Jayrock. A missing key leaves success or data as
                // an empty string.
                Jayrock.Json.JsonObject json = Jayrock.Json.Conversion.JsonConvert.Import<Jayrock.Json.JsonObject>(res);
                if (json.Contains("success"))
                {
                    success = Convert.ToString(json["success"]);
                }
                if (json.Contains("data"))
                {
                    data = Convert.ToString(json["data"]);
                }

                // A nested failure is rethrown so it lands in this method's catch, which prefixes
                // it again. ErrorLog then carries both labels, for example
                // "StorePhotoAlbumWithOutImg :StoreAlbumAccessAll :message".
                if (success == "0")
                {
                    throw new Exception(data);
                }

                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", Convert.ToString(vAlbumId));
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StorePhotoAlbumWithOutImg :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", "StorePhotoAlbumWithOutImg :" + ex.Message);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Grants album access to guests in one of two ways chosen by vCallFlag, skipping anyone
        /// who is an event host or in the bride/groom table. Returns a success or failure envelope.
        /// Any other vCallFlag value grants nothing and still reports success.
        /// </summary>
        public string StoreAlbumAccessAll_New(int vAlbumId, int vEventId, int vUserId, string vOccIds, int vCallFlag, string vGuestList)
        {
            try
            {
                ClearErrors();
                // The host and bride/groom tables are loaded once and reused as exclusion lists
                // for every candidate below.
                DataTable dtH = ocPhoto.GetEventHost(vEventId);
                if (dtH == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtBG = ocPhoto.GetEventBrideGroom(vEventId);
                if (dtBG == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                int vGuestId = ocPhoto.GetUserEventsIdForRole(vUserId, vEventId);
                if (vGuestId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                // Fetches the groups tied to the acting user's event-role id. In the occasion
                // path, only guests from these groups are considered.
                DataTable dts = ocPhoto.GetUserGroupAccess(vGuestId, vEventId);
                if (dts == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                // Path 1: for each occasion id, grants access to every guest of that occasion
                // whose GuestGroupId matches one of the caller's groups.
                if (vCallFlag == 1)
                {
                    if (vOccIds != "")
                    {
                        // Occasion ids are joined with underscores, so "3_7" processes occasions 3
                        // and 7 in turn. A non-numeric part ends the call after the earlier grants
                        // were already stored.
                        string[] Occs = vOccIds.Split('_');
                        for (int o = 0; o <= Occs.Length - 1; o++)
                        {
                            int OccId = Convert.ToInt32(Occs[o]);

                            // Loads one occasion's guest list from ocGuest; its UserId and
                            // GuestGroupId columns are read below.
                            DataTable dt = ocGuest.GetEventUserOrderBy_New(vEventId, 1, "", OccId);
                            if (dt == null)
                            {
                                throw new Exception(ocPhoto.ErrorLog);
                            }

                            foreach (DataRow drs in dts.Rows)
                            {
                                int GroupId = Convert.ToInt32(drs["GroupId"]);
                                string GroupName = Convert.ToString(drs["GroupName"]);
                                // Matches this occasion's guests to the current group with a
                                // DataTable.Select filter built from the numeric group id.
                                DataRow[] drc = dt.Select("GuestGroupId='" + GroupId + "'");
                                if (drc.Length != 0)
                                {
                                    foreach (DataRow dr in drc)
                                    {
                                        int vUserId1 = Convert.ToInt32(dr["UserId"]);
                                        // flag becomes 1 when the guest is a host or in the
                                        // bride/groom table. The create methods grant those users
                                        // access automatically, so they are not granted again
                                        // here.
                                        int flag = 0;
                                        DataRow[] drH = dtH.Select("UserId='" + vUserId1 + "'");
                                        if (drH.Length != 0)
                                        {
                                            flag = 1;
                                        }
                                        DataRow[] drBG = dtBG.Select("UserId='" + vUserId1 + "'");
                                        if (drBG.Length != 0)
                                        {
                                            flag = 1;
                                        }
                                        if (flag == 0)
                                        {
                                            bool res = ocPhoto.StoreAlbumAccess(vAlbumId, vUserId1, vEventId, vUserId);
                                            if (!res)
                                            {
                                                throw new Exception(ocPhoto.ErrorLog);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Path 2: vGuestList is an underscore-separated list of ids, such as "12_15". Each
                // id is granted directly after the same host and bride/groom exclusion.
                if (vCallFlag == 2)
                {
                    if (vGuestList != "")
                    {
                        string[] Guests = vGuestList.Split('_');
                        for (int p = 0; p <= Guests.Length - 1; p++)
                        {
                            // Each listed id is matched against the UserId column of the exclusion
                            // tables and passed to StoreAlbumAccess as the user id.
                            int GuestId = Convert.ToInt32(Guests[p]);

                            int flag = 0;
                            DataRow[] drH = dtH.Select("UserId='" + GuestId + "'");
                            if (drH.Length != 0)
                            {
                                flag = 1;
                            }
                            DataRow[] drBG = dtBG.Select("UserId='" + GuestId + "'");
                            if (drBG.Length != 0)
                            {
                                flag = 1;
                            }
                            if (flag == 0)
                            {
                                bool res = ocPhoto.StoreAlbumAccess(vAlbumId, GuestId, vEventId, vUserId);
                                if (!res)
                                {
                                    throw new Exception(ocPhoto.ErrorLog);
                                }
                            }
                        }
                    }
                }

                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreAlbumAccessAll :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }
        #endregion
        #region Photo Album

        #region Guest Photo Album
        /// <summary>
        /// Returns every album of an event visible to vUserId as an Albums list. Each album carries
        /// occasion and cover image URLs and its like, comment and photo totals. On failure it
        /// returns an empty string rather than an envelope.
        /// </summary>
        public string GetPhotoAlbumDetails(int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                // Only surfaces a lookup error; the album query itself takes vUserId.
                int vGuestId = ocGuest.GetUserEventsIdForRole(vUserId, vEventId);
                if (vGuestId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                DataTable dt = ocPhoto.GetPhotoAlbumDetails(vEventId, vUserId);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                List<Dictionary<string, string>> json = new List<Dictionary<string, string>>();
                Dictionary<string, string> dict;
                foreach (DataRow dr in dt.Rows)
                {
                    dict = new Dictionary<string, string>();
                    dict.Add("AlbumId", Convert.ToString(dr["AlbumId"]));
                    int AlbumId = Convert.ToInt32(dr["AlbumId"]);
                    dict.Add("AlbumName", Convert.ToString(dr["AlbumName"]));
                    dict.Add("OccId", Convert.ToString(dr["OccId"]));
                    int OccId = Convert.ToInt32(dr["OccId"]);
                    dict.Add("OccName", Convert.ToString(dr["OccName"]));
                    dict.Add("EventId", Convert.ToString(dr["EventId"]));
                    dict.Add("EventName", Convert.ToString(dr["EventName"]));
                    dict.Add("OccImage", Convert.ToString(dr["OccImage"]));
                    string OccImage = Convert.ToString(dr["OccImage"]);
                    string ImageUrl = string.Empty;
                    // The occasion image URL is Eventimage//occId//fileName; an empty image name
                    // leaves ImageURL empty.
                    if (OccImage != "")
                    {
                        string temUrl = ocComm.GetURL() + "Eventimage//" + OccId;
                        ImageUrl = temUrl + "//" + OccImage;
                    }
                    dict.Add("ImageURL", ImageUrl);

                    string CoverImage = Convert.ToString(dr["CoverImage"]);
                    string CoverImageUrl = string.Empty;
                    if (CoverImage != "")
                    {
                        string temUrl = ocComm.GetURL() + "AlbumCoverImage//" + AlbumId;
                        CoverImageUrl = temUrl + "//" + CoverImage;
                    }
                    dict.Add("CoverImageURL", CoverImageUrl);

                    // Each album needs three more data calls (likes, comments, photo count), so
                    // the work grows with the number of albums.
                    int LikeCount = ocPhoto.GetAlbuLikeCount(AlbumId);
                    if (LikeCount == 0)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }

                    DataTable dtC = ocPhoto.GetAlbumComment(AlbumId);
                    if (dtC == null)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                    // The comment total is the row count of the full comment table, not the result
                    // of a count query.
                    int CommentCount = dtC.Rows.Count;

                    int PhotoCount = ocPhoto.GetAlbumPhotoCount(AlbumId);
                    // Zero photos is a normal result; only ocPhoto's flag turns it into a failure.
                    if (PhotoCount == 0)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }

                    dict.Add("LikeCount", Convert.ToString(LikeCount));
                    dict.Add("CommentCount", Convert.ToString(CommentCount));
                    dict.Add("PhotoCount", Convert.ToString(PhotoCount));
                    json.Add(dict);
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("Albums", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetPhotoAlbumDetails :" + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Records a like for an album or a single album photo and returns the photo's current like
        /// count. vGuestId holds the user id here; it is turned into the event-role id before the
        /// like is stored.
        /// </summary>
        public string StoreAlbumLikeComment(int vAlbumId, int vGuestId, int vLike, int AlbumPhotoId, int vEventId)
        {
            try
            {

                int vGuestIdE = ocGuest.GetUserEventsIdForRole(vGuestId, vEventId);
                if (vGuestIdE == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Clears this instance's earlier failure only after the role lookup. An error from
                // that lookup throws before reaching this line.
                ClearErrors();
                bool res = ocPhoto.StoreAlbumLikeComment(vAlbumId, vGuestIdE, vLike, AlbumPhotoId);
                if (!res)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                // LikeCount is the number of rows GetPhotoLikes returns for the album and photo.
                // It is read after the store, so it includes this like.
                DataTable dt = ocPhoto.GetPhotoLikes(vAlbumId, AlbumPhotoId);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                int LikeCount = dt.Rows.Count;

                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", "");
                returning.Add("LikeCount", Convert.ToString(LikeCount));
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreAlbumLikeComment :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Returns one page of an album's photos, plus the caller's album access flags. Each photo
        /// carries its image URL, the caller's like state, like and comment totals, the rows from
        /// GetPhotoTop2Comments and those from GetPhotoTop3Like. On failure it returns the plain
        /// error text, not JSON.
        /// </summary>
        public string GetAlbumPhotosWithLimit(int vAlbumId, int vPageNo, int vLimit, int vUserId, int vEventId)
        {
            try
            {
                ClearErrors();
                // The data layer receives the limit before the page number, the reverse of this
                // method's parameter order.
                DataTable dt = ocPhoto.GetAlbumPhotosLimit(vAlbumId, vLimit, vPageNo);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                // The event-role id decides LikeFlag, the DeleteFlag on comments, and the access
                // flags at the end.
                int vGuestId = ocPhoto.GetUserEventsIdForRole(vUserId, vEventId);
                if (vGuestId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                List<Dictionary<string, object>> json = new List<Dictionary<string, object>>();
                Dictionary<string, object> dict;
                foreach (DataRow dr in dt.Rows)
                {
                    int AlbumId = Convert.ToInt32(dr["AlbumId"]);
                    string AlbumName = Convert.ToString(dr["AlbumName"]);
                    string PhotoName = Convert.ToString(dr["PhotoName"]);
                    int AlbumPhotoId = Convert.ToInt32(dr["AlbumPhotoId"]);
                    dict = new Dictionary<string, object>();
                    dict.Add("AlbumId", Convert.ToString(AlbumId));
                    dict.Add("AlbumName", AlbumName);
                    dict.Add("PhotoName", PhotoName);
                    dict.Add("AlbumPhotoId", Convert.ToString(AlbumPhotoId));
                    string ImageUrl = string.Empty;
                    if (PhotoName != "")
                    {
                        string temUrl = ocComm.GetURL() + "AlbumImage//" + AlbumId;
                        ImageUrl = temUrl + "//" + PhotoName;
                    }
                    dict.Add("ImageURL", ImageUrl);

                    // Zero means either not liked or a failure; the flag check separates the two.
                    int LikeFlag = ocPhoto.CheckPhotoLikeOrNot(vAlbumId, AlbumPhotoId, vGuestId);
                    if (LikeFlag == 0)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                    // Any value other than 1 is reported as 0, so the output holds only 1 or 0.
                    if (LikeFlag == 1)
                    {
                        dict.Add("LikeFlag", Convert.ToString(1));
                    }
                    else
                    {
                        dict.Add("LikeFlag", Convert.ToString(0));
                    }

                    // The per-photo totals and lists mean five data calls for each photo on the
                    // page.
                    int TotalLike = ocPhoto.GetPhotoTotalLike(vAlbumId, AlbumPhotoId);
                    if (TotalLike == 0)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                    dict.Add("TotalLike", Convert.ToString(TotalLike));

                    int TotalComment = ocPhoto.GetPhotoTotalComment(vAlbumId, AlbumPhotoId);
                    if (TotalComment == 0)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                    dict.Add("TotalComment", Convert.ToString(TotalComment));

                    DataTable dtC = ocPhoto.GetPhotoTop2Comments(vAlbumId, AlbumPhotoId);
                    if (dtC == null)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                    List<Dictionary<string, string>> json1 = new List<Dictionary<string, string>>();
                    Dictionary<string, string> dict1;
                    foreach (DataRow drC in dtC.Rows)
                    {
                        DateTime CreatedOn = Convert.ToDateTime(drC["CreatedOn"]);
                        dict1 = new Dictionary<string, string>();
                        dict1.Add("CommentId", Convert.ToString(drC["CommentId"]));
                        dict1.Add("Comment", Convert.ToString(drC["Comment"]));
                        dict1.Add("CommentOn", CreatedOn.ToString("dd-MM-yyyy HH:mm:ss"));
                        dict1.Add("Days", RelativeDatetime(CreatedOn));
                        dict1.Add("UserId", Convert.ToString(drC["UserId"]));
                        int UserId = Convert.ToInt32(drC["UserId"]);
                        dict1.Add("UserName", Convert.ToString(drC["UserName"]));
                        // DeleteFlag is 1 only when the comment's UserId equals the caller's
                        // event-role id vGuestId, not the raw vUserId.
                        if (UserId == vGuestId)
                        {
                            dict1.Add("DeleteFlag", "1");
                        }
                        else
                        {
                            dict1.Add("DeleteFlag", "0");
                        }
                        json1.Add(dict1);
                    }
                    dict.Add("Comments", json1);

                    DataTable dtL = ocPhoto.GetPhotoTop3Like(vAlbumId, AlbumPhotoId);
                    if (dtL == null)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                    List<Dictionary<string, string>> jsonL = new List<Dictionary<string, string>>();
                    Dictionary<string, string> dictL;
                    foreach (DataRow drL in dtL.Rows)
                    {
                        DateTime CreatedOn = Convert.ToDateTime(drL["CreatedOn"]);
                        dictL = new Dictionary<string, string>();
                        dictL.Add("LikeId", Convert.ToString(drL["LikeId"]));
                        dictL.Add("LikeFlag", Convert.ToString(drL["LikeFlag"]));
                        dictL.Add("LikeOn", CreatedOn.ToString("dd-MM-yyyy HH:mm:ss"));
                        dictL.Add("Days", RelativeDatetime(CreatedOn));
                        dictL.Add("UserId", Convert.ToString(drL["UserId"]));
                        dictL.Add("UserName", Convert.ToString(drL["UserName"]));
                        jsonL.Add(dictL);
                    }
                    dict.Add("Likes", jsonL);

                    json.Add(dict);
                }

                // Fetches the album-level permission flags for the caller. With no row all three
                // stay 0, and with several rows the last row wins.
                DataTable dtUA = ocPhoto.GetUserAlbumAccess(vAlbumId, vGuestId);
                if (dtUA == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                int LikeFlagG = 0;
                int CommentFlagG = 0;
                int UploadFlagG = 0;
                foreach (DataRow drUA in dtUA.Rows)
                {
                    LikeFlagG = Convert.ToInt32(drUA["LikeFlag"]);
                    CommentFlagG = Convert.ToInt32(drUA["CommentFlag"]);
                    UploadFlagG = Convert.ToInt32(drUA["UploadFlag"]);
                }

                Dictionary<string, object> returning = new Dictionary<string, object>();
                returning.Add("AlbumPhotos", json);
                returning.Add("LikeFlag", Convert.ToString(LikeFlagG));
                returning.Add("CommentFlag", Convert.ToString(CommentFlagG));
                returning.Add("UploadFlag", Convert.ToString(UploadFlagG));
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumPhotosWithLimit :" + ex.Message;
                // Returns the prefixed error text itself instead of JSON. The success output has
                // no success key either, so callers must tell the two apart by shape.
                return cErrorLog;
            }
        }

        /// <summary>
        /// Builds per-user like, comment and photo counts for one album, returning AlbumId,
        /// AlbumName and a Users list. The user list is the union of likers, commenters and photo
        /// uploaders. Each uploader is converted to an event-role id, and the event host is left
        /// out.
        /// </summary>
        public string GetAlbumUserLikeCommentCount(int vAlbumId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                int vGuestId = ocPhoto.GetUserEventsIdForRole(vUserId, vEventId);
                if (vGuestId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                // All three tables are keyed by UserId. The like and comment tables also carry
                // UserName and the count columns read later.
                DataTable dtL = ocPhoto.GetAlbumUserLikeCount(vAlbumId, vEventId, vGuestId);
                if (dtL == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtC = ocPhoto.GetAlbumUserCommentCount(vAlbumId, vEventId, vGuestId);
                if (dtC == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtP = ocPhoto.GetAlbumUserPhotoCountByAlbum(vAlbumId, vEventId);
                if (dtP == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                // dtU collects distinct users; its int UserId column lets the later Select filters
                // compare numbers.
                DataTable dtU = new DataTable();
                dtU.Columns.Add("UserId", typeof(int));
                dtU.Columns.Add("UserName");
                foreach (DataRow dr in dtL.Rows)
                {
                    dtU.Rows.Add(new object[] { dr["UserId"], dr["UserName"] });
                }
                // With no likers, commenters are copied as they are, without a duplicate check.
                // Otherwise each commenter is added only if not already present.
                if (dtU.Rows.Count == 0)
                {
                    foreach (DataRow dr in dtC.Rows)
                    {
                        dtU.Rows.Add(new object[] { dr["UserId"], dr["UserName"] });
                    }
                }
                else
                {
                    foreach (DataRow dr in dtC.Rows)
                    {
                        int UserId = Convert.ToInt32(dr["UserId"]);
                        string UserName = Convert.ToString(dr["UserName"]);
                        DataRow[] drs = dtU.Select("UserId='" + UserId + "'");
                        if (drs.Length == 0)
                        {
                            dtU.Rows.Add(new object[] { UserId, UserName });
                        }
                    }
                }
                // When there are neither likes nor comments, uploaders are added without a
                // duplicate check, but the caller's own user id is left out. Otherwise the caller
                // is kept and duplicates are skipped.
                if (dtU.Rows.Count == 0)
                {
                    foreach (DataRow dr in dtP.Rows)
                    {
                        int UserId = Convert.ToInt32(dr["UserId"]);
                        string UserName = Convert.ToString(dr["UserName"]);
                        // Uploaders are listed by user id, so each one is mapped to the event-role
                        // id that dtU and the like and comment tables use.
                        int UId = ocPhoto.GetUserEventsIdForRole(UserId, vEventId);
                        if (UId == 0)
                        {
                            if (ocPhoto.ErrorFlag)
                            {
                                throw new Exception(ocPhoto.ErrorLog);
                            }
                        }
                        // The host table is reloaded for each uploader, and UIds ends up as the
                        // UserId of its last row.
                        DataTable ddt = ocPhoto.GetEventHost(vEventId);
                        if (ddt == null)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                        int UIds = 0;
                        foreach (DataRow dd in ddt.Rows)
                        {
                            UIds = Convert.ToInt32(dd["UserId"]);
                        }
                        // An uploader whose event-role id equals UIds is not listed.
                        if (UIds != UId)
                        {
                            if (UserId != vUserId)
                            {
                                dtU.Rows.Add(new object[] { UId, UserName });
                            }
                        }
                    }
                }
                else
                {
                    foreach (DataRow dr in dtP.Rows)
                    {
                        int UserId = Convert.ToInt32(dr["UserId"]);
                        string UserName = Convert.ToString(dr["UserName"]);
                        int UId = ocPhoto.GetUserEventsIdForRole(UserId, vEventId);
                        if (UId == 0)
                        {
                            if (ocPhoto.ErrorFlag)
                            {
                                throw new Exception(ocPhoto.ErrorLog);
                            }
                        }
                        DataTable ddt = ocPhoto.GetEventHost(vEventId);
                        if (ddt == null)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                        int UIds = 0;
                        foreach (DataRow dd in ddt.Rows)
                        {
                            UIds = Convert.ToInt32(dd["UserId"]);
                        }
                        if (UIds != UId)
                        {
                            DataRow[] drs = dtU.Select("UserId='" + UId + "'");
                            if (drs.Length == 0)
                            {
                                dtU.Rows.Add(new object[] { UId, UserName });
                            }
                        }
                    }
                }
                List<Dictionary<string, string>> json = new List<Dictionary<string, string>>();
                Dictionary<string, string> dict;
                // Output order follows dtU: likers first, then commenters, then uploaders.
                foreach (DataRow dr in dtU.Rows)
                {
                    dict = new Dictionary<string, string>();
                    int UserId = Convert.ToInt32(dr["UserId"]);
                    string UserName = Convert.ToString(dr["UserName"]);

                    int LikeCount = 0;
                    int CommentCount = 0;
                    int PhotoCount = 0;

                    // Counts come from the matching rows. If several rows match, the last one's
                    // value is used; a user with no row keeps 0.
                    DataRow[] res = dtL.Select("UserId='" + UserId + "'");
                    if (res.Length != 0)
                    {
                        foreach (DataRow drs in res)
                        {
                            LikeCount = Convert.ToInt32(drs["LikeCount"]);
                        }
                    }
                    DataRow[] resR = dtC.Select("UserId='" + UserId + "'");
                    if (resR.Length != 0)
                    {
                        foreach (DataRow drs in resR)
                        {
                            CommentCount = Convert.ToInt32(drs["CommentCount"]);
                        }
                    }
                    // Looks up the guest id and type for this UserId. GuestId from the last row is
                    // then used to find the photo count in dtP's UserId column.
                    DataTable dtGRole = ocGuest.GetGuestIdAndType(UserId);
                    if (dtGRole == null)
                    {
                        if (ocGuest.ErrorFlag)
                        {
                            throw new Exception(ocGuest.ErrorLog);
                        }
                    }
                    int GuestId = 0;
                    int GuestType = 0;
                    if (dtGRole.Rows.Count > 0)
                    {
                        foreach (DataRow drGRole in dtGRole.Rows)
                        {
                            GuestId = Convert.ToInt32(drGRole["GuestId"]);
                            GuestType = Convert.ToInt32(drGRole["GuestType"]);
                        }
                    }
                    DataRow[] resG = dtP.Select("UserId='" + GuestId + "'");
                    if (resG.Length != 0)
                    {
                        foreach (DataRow drs in resG)
                        {
                            PhotoCount = Convert.ToInt32(drs["PhotoCount"]);
                        }
                    }

                    dict.Add("UserId", Convert.ToString(UserId));
                    dict.Add("UserName", UserName);
                    dict.Add("LikeCount", Convert.ToString(LikeCount));
                    dict.Add("CommentCount", Convert.ToString(CommentCount));
                    dict.Add("PhotoCount", Convert.ToString(PhotoCount));
                    json.Add(dict);
                }

                // An empty name is an error only when ocPhoto's flag is set; otherwise AlbumName
                // is empty in the output.
                string AlbumName = ocPhoto.GetAlbumName(vAlbumId);
                if (AlbumName == string.Empty)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("AlbumId", Convert.ToString(vAlbumId));
                dictMain.Add("AlbumName", AlbumName);
                dictMain.Add("Users", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserLikeCommentCount :" + ex.Message;
                // The error text is returned raw, as in the other read methods of this region.
                return cErrorLog;
            }
        }
        #endregion

        #region Host Photo Album

        /// <summary>
        /// Creates an album and grants access to every host and bride/groom user of the event,
        /// returning the new album id in data. These are the same steps as the create branch of
        /// StorePhotoAlbumWithOutImg.
        /// </summary>
        public string StorePhotoAlbum(string vAlbumName, int vOccId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                int AlbumId = ocPhoto.StorePhotoAlbum(vAlbumName, vOccId, vEventId, vUserId);
                if (AlbumId == 0)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtH = ocPhoto.GetEventHost(vEventId);
                if (dtH == null)
                {

                    throw new Exception(ocPhoto.ErrorLog);
                }
                foreach (DataRow dr in dtH.Rows)
                {
                    int vUserIdH = Convert.ToInt32(dr["UserId"]);
                    bool res = ocPhoto.StoreAlbumAccess(AlbumId, vUserIdH, vEventId, vUserId);
                    if (!res)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                DataTable dtBG = ocPhoto.GetEventBrideGroom(vEventId);
                if (dtBG == null)
                {

                    throw new Exception(ocPhoto.ErrorLog);
                }
                foreach (DataRow dr in dtBG.Rows)
                {
                    int vUserIdH = Convert.ToInt32(dr["UserId"]);
                    bool res = ocPhoto.StoreAlbumAccess(AlbumId, vUserIdH, vEventId, vUserId);
                    if (!res)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", Convert.ToString(AlbumId));
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StorePhotoAlbum :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Grants access to a list of user ids joined by underscores, such as "4_8_15". An empty
        /// vUserIds splits into one empty part, so Convert.ToInt32 throws FormatException and the
        /// failure envelope comes back.
        /// </summary>
        public string StoreAlbumAccess(int vAlbumId, string vUserIds, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                string[] UserIds = vUserIds.Split('_');
                if (UserIds.Length != 0)
                {
                    // Grants are stored one at a time without rollback, so a bad id partway
                    // through keeps the earlier grants.
                    for (int i = 0; i <= UserIds.Length - 1; i++)
                    {
                        int uID = Convert.ToInt32(UserIds[i]);
                        bool res = ocPhoto.StoreAlbumAccess(vAlbumId, uID, vEventId, vUserId);
                        if (!res)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreAlbumAccess :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Stores a comment on an album or album photo under the commenter's event-role id.
        /// vGuestId holds the user id and is converted first.
        /// </summary>
        public string StoreAlbumComment(int vAlbumId, int vGuestId, string vComment, int vAlbumPhotoId, int vEventId)
        {
            try
            {
                ClearErrors();
                int vGuestIds = ocPhoto.GetUserEventsIdForRole(vGuestId, vEventId);
                if (vGuestIds == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                bool res = ocPhoto.StoreAlbumComment(vAlbumId, vGuestIds, vComment, vAlbumPhotoId);
                if (!res)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreAlbumComment :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Receives an album photo as base64 text, possibly split into parts, and writes it as a
        /// JPEG under vImgPath/albumId/vPhotoName once the last part arrives. ImagePart has the
        /// form current_total. Earlier parts are kept in a temporary store keyed by IdString and
        /// joined in row order before decoding. The envelope uses the key Success with a capital S.
        /// </summary>
        public string StoreAlbumPhoto(int vAlbumId, string vPhotoName, string IdString, string ImagePart, string vBaseImage, string vImgPath, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                // Rejects names with folder parts and the dot names, so the file stays inside the
                // album folder. An empty name passes here and simply skips saving below.
                if (!string.IsNullOrEmpty(vPhotoName) && !IsPlainFileName(vPhotoName))
                {
                    throw new Exception("Invalid photo name");
                }
                // Each album has its own folder, created on the first upload.
                string filepath = vImgPath + "//" + vAlbumId;
                if (!Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }
                // ImagePart "2_3" means part 2 of 3. A value without an underscore throws on
                // SplitPart[1] and ends in the catch block.
                string[] SplitPart = ImagePart.Split('_');
                int ImagePart1 = Convert.ToInt32(SplitPart[0]);
                int ImagePart2 = Convert.ToInt32(SplitPart[1]);
                // Total 1: the single part is decoded directly when it is part 1; any other part
                // number is stored as a temp chunk.
                if (ImagePart2 == 1)
                {
                    if (ImagePart1 == ImagePart2)
                    {
                        // An empty name skips both the file and the database row, yet the call
                        // still reports Success 1 and the temp chunks stay.
                        if (vPhotoName != "")
                        {
                            string imagefilepath = vImgPath + "//" + vAlbumId + "//" + vPhotoName;

                            // Decodes the image, then copies it twice into new Bitmaps before
                            // saving as JPEG whatever the file extension. Each object is disposed
                            // when its using block ends.
                            using (Image imgd = Base64ToImage(vBaseImage))
                            using (Bitmap bmp2 = new Bitmap(imgd))
                            {
                                using (Bitmap objBitmap1 = new Bitmap(bmp2))
                                {
                                    objBitmap1.Save(imagefilepath, ImageFormat.Jpeg);
                                }
                            }

                            // The database row is added only after the file exists, and the temp
                            // chunks are removed last.
                            int res = ocPhoto.StoreAlbumPhotos(vAlbumId, vPhotoName, vCreatedBy);
                            if (res == 0)
                            {
                                throw new Exception(ocPhoto.ErrorLog);
                            }
                            bool res1 = ocPhoto.DeleteTampImgData(IdString);
                            if (!res1)
                            {
                                throw new Exception(ocPhoto.ErrorLog);
                            }

                        }
                    }
                    else
                    {
                        // With total 1 but a different part number, the text is stored like a
                        // middle part and no file is written.
                        bool res = ocPhoto.StoreTampImageData(IdString, vBaseImage);
                        if (!res)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                }
                else
                {
                    // Total above 1: the earlier parts stored under IdString are read and joined
                    // in the order the rows come back.
                    DataTable dt = ocPhoto.GetTampImgData(IdString);
                    if (dt == null)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                    string vImg = string.Empty;
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Rows are concatenated as base64 text, so the order in which the rows
                        // come back decides the byte order of the image.
                        vImg = vImg + Convert.ToString(dr["ImgData"]);
                    }

                    // Example: parts 1_3 and 2_3 are stored; on 3_3, the stored text plus this
                    // part forms the full base64 string that is decoded.
                    if (ImagePart1 == ImagePart2)
                    {
                        if (vPhotoName != "")
                        {
                            string vImage = vImg + vBaseImage;
                            string imagefilepath = vImgPath + "//" + vAlbumId + "//" + vPhotoName;

                            using (Image img = Base64ToImage(vImage))
                            using (Bitmap bmp2 = new Bitmap(img))
                            {
                                using (Bitmap objBitmap1 = new Bitmap(bmp2))
                                {
                                    objBitmap1.Save(imagefilepath, ImageFormat.Jpeg);
                                }
                            }

                            int res = ocPhoto.StoreAlbumPhotos(vAlbumId, vPhotoName, vCreatedBy);
                            if (res == 0)
                            {
                                throw new Exception(ocPhoto.ErrorLog);
                            }
                            bool res1 = ocPhoto.DeleteTampImgData(IdString);
                            if (!res1)
                            {
                                throw new Exception(ocPhoto.ErrorLog);
                            }

                        }
                    }
                    else
                    {
                        // A middle part is stored and the call reports Success 1 without writing
                        // any file.
                        bool res = ocPhoto.StoreTampImageData(IdString, vBaseImage);
                        if (!res)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("Success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                // On any failure the temp chunks for IdString are removed, so a failed upload must
                // restart from part 1. A cleanup error is appended to the message.
                bool res1 = ocPhoto.DeleteTampImgData(IdString);
                if (!res1)
                {
                    ex = new Exception(ex.Message + " " + ocPhoto.ErrorLog);
                }
                cErrorFlag = true;
                cErrorLog = "StoreAlbumPhoto :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("Success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Registers an already saved image as an album photo and opens a publish approval for it.
        /// The status is Pending by default and Approve when the uploader's event role id is 1. The
        /// approval goes through this class's StorePhotoPublishAppr, so its error is read from this
        /// instance.
        /// </summary>
        public string StoreAlbumImage(int vAlbumId, string vPhotoName, int vCreatedBy,int vEventId)
        {
            try
            {
                ClearErrors();

                // Writes a trace entry through ocError before any work; the catch block writes the
                // final error text the same way.
                ocError.GetErrorMessage("PhotoAlbumb =>", "Wedding");


                int vReqStatus = (int)PhotoApprovalReqStatus.Pending;
                int vUserEventsId = ocGuest.GetUserEventsIdForRole(vCreatedBy, vEventId);
                if (vUserEventsId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // Zero is a failure only when ocGuest's flag is set; otherwise the status stays
                // Pending.
                int vRoleId = ocGuest.GetUserEventRole(vCreatedBy, vEventId);
                if (vRoleId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                if (vRoleId == 1)
                {
                    vReqStatus = (int)PhotoApprovalReqStatus.Approve;
                }
                int vGuestId = ocGuest.GetUserEventsIdForRole(vCreatedBy, vEventId);
                if (vGuestId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                // The returned id is handed to StorePhotoPublishAppr as its album photo id. Zero
                // counts as failure without a flag check.
                int PhotoPubApprId = ocPhoto.StoreAlbumPhotos(vAlbumId, vPhotoName, vCreatedBy);
                if (PhotoPubApprId == 0)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                if (PhotoPubApprId > 0)
                {
                    // StorePhotoPublishAppr calls ClearErrors and, on failure, sets this
                    // instance's flag and log. They are then rethrown and prefixed again here.
                    bool res = StorePhotoPublishAppr(PhotoPubApprId, vReqStatus, vCreatedBy, vEventId);
                    if (!res)
                    {
                        if (ErrorFlag)
                        {
                            throw new Exception(ErrorLog);
                        }
                    }
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("Success", "1");
                returning.Add("data","");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreAlbumImage :" + ex.Message;

                ocError.GetErrorMessage("ErrorLog =>" + ErrorLog, "Wedding");


                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("Success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }

        }

        /// <summary>
        /// Accepts only a bare file name. "a.jpg" passes; "../a.jpg" fails because Path.GetFileName
        /// gives "a.jpg"; "." and ".." fail outright. Null or empty returns false.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name) && name != "." && name != ".." && Path.GetFileName(name) == name;
        }

        /// <summary>
        /// Decodes base64 into an Image; invalid base64 throws FormatException. The stream is not
        /// closed here because GDI+ needs the source stream for the image's lifetime. The callers
        /// dispose the Image in using blocks.
        /// </summary>
        public Image Base64ToImage(string base64String)
        {
            // Convert Base64 String to byte[]
            byte[] imageBytes = Convert.FromBase64String(base64String);
            MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length);

            // Convert byte[] to Image
            ms.Write(imageBytes, 0, imageBytes.Length);
            // Passing true applies any embedded color management data. Bytes that are not a
            // readable image make FromStream throw ArgumentException.
            Image image = Image.FromStream(ms, true);
            return image;
        }

        /// <summary>
        /// Same chunked upload protocol as StoreAlbumPhoto, but records the file as the album's
        /// cover through ocPhoto.StoreAlbumCoverImage. It does not call ClearErrors first.
        /// </summary>
        public string StoreAlbumCoverImage(int vAlbumId, string vCoverImage, string IdString, string ImagePart, string vBaseImage, string vImgPath, int vCreatedBy)
        {
            try
            {
                // The name check matches StoreAlbumPhoto, keeping the cover file inside
                // vImgPath/albumId.
                if (!string.IsNullOrEmpty(vCoverImage) && !IsPlainFileName(vCoverImage))
                {
                    throw new Exception("Invalid cover image name");
                }

                string filepath = vImgPath + "//" + vAlbumId;
                // Cover files go into a per-album folder under vImgPath, created on the first
                // upload.
                if (!Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }
                string[] SplitPart = ImagePart.Split('_');
                int ImagePart1 = Convert.ToInt32(SplitPart[0]);
                int ImagePart2 = Convert.ToInt32(SplitPart[1]);
                // The branches mirror StoreAlbumPhoto: total 1 decodes part 1 directly, and higher
                // totals join the stored parts when the last part arrives.
                if (ImagePart2 == 1)
                {
                    if (ImagePart1 == ImagePart2)
                    {
                        if (vCoverImage != "")
                        {

                            string imagefilepath = vImgPath + "//" + vAlbumId + "//" + vCoverImage;

                            using (Image imgd = Base64ToImage(vBaseImage))
                            using (Bitmap bmp2 = new Bitmap(imgd))
                            {
                                using (Bitmap objBitmap1 = new Bitmap(bmp2))
                                {
                                    objBitmap1.Save(imagefilepath, ImageFormat.Jpeg);
                                }
                            }

                            // The cover name is recorded only after the JPEG is on disk; the temp
                            // chunks are then removed.
                            bool res = ocPhoto.StoreAlbumCoverImage(vAlbumId, vCoverImage, vCreatedBy);
                            if (!res)
                            {
                                throw new Exception(ocPhoto.ErrorLog);
                            }
                            bool res1 = ocPhoto.DeleteTampImgData(IdString);
                            if (!res1)
                            {
                                throw new Exception(ocPhoto.ErrorLog);
                            }

                        }
                    }
                    else
                    {
                        bool res = ocPhoto.StoreTampImageData(IdString, vBaseImage);
                        if (!res)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                }
                else
                {
                    // Joins the previously stored parts for IdString, in row order, before the
                    // final part is appended.
                    DataTable dt = ocPhoto.GetTampImgData(IdString);
                    if (dt == null)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                    string vImg = string.Empty;
                    foreach (DataRow dr in dt.Rows)
                    {
                        vImg = vImg + Convert.ToString(dr["ImgData"]);
                    }

                    if (ImagePart1 == ImagePart2)
                    {
                        if (vCoverImage != "")
                        {

                            string vImage = vImg + vBaseImage;
                            string imagefilepath = vImgPath + "//" + vAlbumId + "//" + vCoverImage;

                            using (Image img = Base64ToImage(vImage))
                            using (Bitmap bmp2 = new Bitmap(img))
                            {
                                using (Bitmap objBitmap1 = new Bitmap(bmp2))
                                {
                                    objBitmap1.Save(imagefilepath, ImageFormat.Jpeg);
                                }
                            }

                            bool res = ocPhoto.StoreAlbumCoverImage(vAlbumId, vCoverImage, vCreatedBy);
                            if (!res)
                            {
                                throw new Exception(ocPhoto.ErrorLog);
                            }
                            bool res1 = ocPhoto.DeleteTampImgData(IdString);
                            if (!res1)
                            {
                                throw new Exception(ocPhoto.ErrorLog);
                            }

                        }
                    }
                    else
                    {
                        // A middle part is stored and the call reports Success 1 with no file
                        // written yet.
                        bool res = ocPhoto.StoreTampImageData(IdString, vBaseImage);
                        if (!res)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("Success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                // Same cleanup as StoreAlbumPhoto: a failure discards all stored parts for
                // IdString.
                bool res1 = ocPhoto.DeleteTampImgData(IdString);
                if (!res1)
                {
                    ex = new Exception(ex.Message + " " + ocPhoto.ErrorLog);
                }
                cErrorFlag = true;
                cErrorLog = "StoreAlbumCoverImage :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("Success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Records a cover image name for an album without touching any file. Returns true, or
        /// false with the reason in ErrorLog.
        /// </summary>
        public bool StoreAlbumCoverImageNew(int vAlbumId, string vCoverImage, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                bool res = ocPhoto.StoreAlbumCoverImage(vAlbumId, vCoverImage, vCreatedBy);
                if (!res)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreAlbumCoverImageNew :" + ex.Message;
                return false;
            }
        }
        #endregion

        #region Users

        /// <summary>
        /// Lists every photo of an album with its image URL under AlbumPhotos, with no paging and
        /// no per-user data. On failure it returns the raw error text.
        /// </summary>
        public string GetAlbumPhotos(int vAlbumId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocPhoto.GetAlbumPhotos(vAlbumId);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                List<Dictionary<string, string>> json = new List<Dictionary<string, string>>();
                Dictionary<string, string> dict;
                // Each URL is AlbumImage//albumId//photoName, using the album id from the row.
                foreach (DataRow dr in dt.Rows)
                {
                    int AlbumId = Convert.ToInt32(dr["AlbumId"]);
                    string AlbumName = Convert.ToString(dr["AlbumName"]);
                    string PhotoName = Convert.ToString(dr["PhotoName"]);
                    int AlbumPhotoId = Convert.ToInt32(dr["AlbumPhotoId"]);
                    dict = new Dictionary<string, string>();
                    dict.Add("AlbumId", Convert.ToString(AlbumId));
                    dict.Add("AlbumName", AlbumName);
                    dict.Add("PhotoName", PhotoName);
                    dict.Add("AlbumPhotoId", Convert.ToString(AlbumPhotoId));
                    string ImageUrl = string.Empty;
                    if (PhotoName != "")
                    {
                        string temUrl = ocComm.GetURL() + "AlbumImage//" + AlbumId;
                        ImageUrl = temUrl + "//" + PhotoName;
                    }
                    dict.Add("ImageURL", ImageUrl);
                    json.Add(dict);
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("AlbumPhotos", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumPhotos :" + ex.Message;
                return cErrorLog;
            }
        }

        /// <summary>
        /// Shows which photos of an album one user liked or commented on, with the like count,
        /// comments and relative times for each photo. The photos are the union of the like and
        /// comment tables, with liked photos first.
        /// </summary>
        public string GetAlbumUserView(int vAlbumId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                string AlbumName = ocPhoto.GetAlbumName(vAlbumId);
                if (AlbumName == string.Empty)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                int vGuestId = ocPhoto.GetUserEventsIdForRole(vUserId, vEventId);
                if (vGuestId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                // The display name is the first and last name joined by a space. With several rows
                // the last one is used; with none it stays empty.
                DataTable dtU = ocPhoto.GetEventUserName(vUserId, vEventId);
                if (dtU == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                string UserName = string.Empty;
                foreach (DataRow drU in dtU.Rows)
                {
                    UserName = Convert.ToString(drU["FirstName"]) + " " + Convert.ToString(drU["LastName"]);
                }

                // Both tables are fetched by the event-role id, while the per-photo filters below
                // match their UserId column against vUserId.
                DataTable dtL = ocPhoto.GetAlbumPhotoUserLike(vAlbumId, vGuestId);
                if (dtL == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtC = ocPhoto.GetAlbumPhotoUserComment(vAlbumId, vGuestId);
                if (dtC == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                // Liked photos are copied in as they come; commented photos are added only if
                // their PhotoId is not already present.
                DataTable dt = new DataTable();
                dt.Columns.Add("PhotoId", typeof(int));
                dt.Columns.Add("PhotoName");
                foreach (DataRow dr in dtL.Rows)
                {
                    dt.Rows.Add(new object[] { dr["PhotoId"], dr["PhotoName"] });
                }
                foreach (DataRow dr in dtC.Rows)
                {
                    int PhotoId = Convert.ToInt32(dr["PhotoId"]);
                    string PhotoName1 = Convert.ToString(dr["PhotoName"]);
                    // Select on the int PhotoId column finds an existing entry, so a photo that
                    // was both liked and commented appears once.
                    DataRow[] drs = dt.Select("PhotoId='" + PhotoId + "'");
                    if (drs.Length == 0)
                    {
                        dt.Rows.Add(new object[] { PhotoId, PhotoName1 });
                    }
                }

                List<Dictionary<string, object>> json = new List<Dictionary<string, object>>();
                Dictionary<string, object> dict;
                foreach (DataRow dr in dt.Rows)
                {
                    dict = new Dictionary<string, object>();
                    int PhotoId = Convert.ToInt32(dr["PhotoId"]);
                    string PhotoName = Convert.ToString(dr["PhotoName"]);
                    dict.Add("PhotoId", Convert.ToString(PhotoId));
                    dict.Add("PhotoName", PhotoName);
                    string ImageUrl = string.Empty;
                    if (PhotoName != "")
                    {
                        string temUrl = ocComm.GetURL() + "AlbumImage//" + vAlbumId;
                        ImageUrl = temUrl + "//" + PhotoName;
                    }
                    dict.Add("ImageURL", ImageUrl);

                    // A photo can have several like rows for this user, and each becomes its own
                    // list entry with its own Days text.
                    DataRow[] drLike = dtL.Select("UserId='" + vUserId + "' And PhotoId='" + PhotoId + "'");
                    List<Dictionary<string, string>> jsonL = new List<Dictionary<string, string>>();
                    if (drLike.Length != 0)
                    {
                        foreach (DataRow drL in drLike)
                        {
                            int LikeCount = Convert.ToInt32(drL["LikeCount"]);
                            DateTime CreatedOn = Convert.ToDateTime(drL["CreatedOn"]);
                            Dictionary<string, string> dictL;
                            dictL = new Dictionary<string, string>();
                            dictL.Add("Like", Convert.ToString(LikeCount));
                            dictL.Add("Days", RelativeDatetime(CreatedOn));
                            jsonL.Add(dictL);
                        }
                    }
                    dict.Add("PhotoLike", jsonL);

                    // Comments are matched the same way as likes; each row becomes one Comment and
                    // Days entry.
                    DataRow[] drComment = dtC.Select("UserId='" + vUserId + "' And PhotoId='" + PhotoId + "'");
                    List<Dictionary<string, string>> jsonC = new List<Dictionary<string, string>>();
                    if (drComment.Length != 0)
                    {
                        foreach (DataRow drC in drComment)
                        {
                            string vCommentSh = Convert.ToString(drC["Comment"]);
                            DateTime CreatedOn = Convert.ToDateTime(drC["CreatedOn"]);
                            Dictionary<string, string> dictC;
                            dictC = new Dictionary<string, string>();
                            dictC.Add("Comment", vCommentSh);
                            dictC.Add("Days", RelativeDatetime(CreatedOn));
                            jsonC.Add(dictC);
                        }
                    }
                    dict.Add("PhotoComment", jsonC);
                    json.Add(dict);
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("AlbumId", Convert.ToString(vAlbumId));
                dictMain.Add("AlbumName", AlbumName);
                dictMain.Add("UserId", Convert.ToString(vUserId));
                dictMain.Add("UserName", UserName);
                dictMain.Add("LikeComment", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserView :" + ex.Message;
                return cErrorLog;
            }
        }

        /// <summary>
        /// Builds one user's activity timeline for an album. Rows from the combined like/comment
        /// table get Flag 1, the user's uploaded photos get Flag 2, and all are sorted oldest first
        /// by CreatedOn. The user's photo count and display name are included.
        /// </summary>
        public string GetAlbumUserViewNew(int vAlbumId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                // Only CreatedOn is typed as DateTime, so the sort is chronological. The other
                // columns are untyped strings, which lets blank values sit where a number would
                // otherwise be.
                DataTable dt = new DataTable();
                dt.Columns.Add("UserName");
                dt.Columns.Add("PhotoId");
                dt.Columns.Add("PhotoName");
                dt.Columns.Add("Url");
                dt.Columns.Add("LikeCount");
                dt.Columns.Add("Comment");
                dt.Columns.Add("CreatedBy");
                dt.Columns.Add("CreatedOn", typeof(DateTime));
                dt.Columns.Add("Days");
                dt.Columns.Add("Flag");

                string AlbumName = ocPhoto.GetAlbumName(vAlbumId);
                if (AlbumName == string.Empty)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                DataTable dtU = ocPhoto.GetEventUserName(vUserId, vEventId);
                if (dtU == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                // The combined like/comment table is queried by the event-role id, while the photo
                // count and upload list use vUserId.
                int vGuestId = ocPhoto.GetUserEventsIdForRole(vUserId, vEventId);
                if (vGuestId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                string UserName = string.Empty;
                foreach (DataRow drU in dtU.Rows)
                {
                    UserName = Convert.ToString(drU["FirstName"]) + " " + Convert.ToString(drU["LastName"]);
                }

                DataTable dtL = ocPhoto.GetAlbumPhotoUserLikeComment(vAlbumId, vGuestId);
                if (dtL == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                List<Dictionary<string, object>> json = new List<Dictionary<string, object>>();
                foreach (DataRow dr in dtL.Rows)
                {

                    int PhotoId = Convert.ToInt32(dr["PhotoId"]);
                    string PhotoName = Convert.ToString(dr["PhotoName"]);

                    int LikeCount = Convert.ToInt32(dr["LikeCount"]);

                    string vComment = Convert.ToString(dr["Comment"]);
                    DateTime CreatedOn = Convert.ToDateTime(dr["CreatedOn"]);

                    string ImageUrl = string.Empty;
                    if (PhotoName != "")
                    {
                        string temUrl = ocComm.GetURL() + "AlbumImage//" + vAlbumId;
                        ImageUrl = temUrl + "//" + PhotoName;
                    }

                    // A Flag 1 row has no UserName or CreatedBy; its LikeCount and Comment come
                    // from the data layer.
                    dt.Rows.Add(new object[] { "", PhotoId, PhotoName, ImageUrl, LikeCount, vComment, "", CreatedOn, RelativeDatetime(CreatedOn), 1 });


                }
                int PhotoCount = ocPhoto.GetAlbumUserPhotoCount(vAlbumId, vUserId);
                if (PhotoCount == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                DataTable dtPL = ocPhoto.GetUserUploadPhotoList(vAlbumId, vUserId, vEventId);
                if (dtPL == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                foreach (DataRow dr in dtPL.Rows)
                {
                    int PhotoId = Convert.ToInt32(dr["PhotoId"]);
                    string PhotoName = Convert.ToString(dr["PhotoName"]);
                    int CreatedBy = Convert.ToInt32(dr["CreatedBy"]);
                    string UserName1 = Convert.ToString(dr["UserName"]);
                    DateTime CreatedOn = Convert.ToDateTime(dr["CreatedOn"]);

                    string ImageUrl = string.Empty;
                    if (PhotoName != "")
                    {
                        string temUrl = ocComm.GetURL() + "AlbumImage//" + vAlbumId;
                        ImageUrl = temUrl + "//" + PhotoName;
                    }

                    // A Flag 2 row has the uploader's name and id filled in, with LikeCount and
                    // Comment left blank.
                    dt.Rows.Add(new object[] { UserName1, PhotoId, PhotoName, ImageUrl, "", "", CreatedBy, CreatedOn, RelativeDatetime(CreatedOn), 2 });

                }

                // Sorting a copy through its DefaultView and ToTable produces a new table in
                // CreatedOn order.
                DataTable dtOrd = dt.Copy();
                DataView dv = dtOrd.DefaultView;
                dv.Sort = "CreatedOn asc";
                DataTable sortedDT = dv.ToTable();

                foreach (DataRow dr in sortedDT.Rows)
                {
                    Dictionary<string, object> dict;
                    dict = new Dictionary<string, object>();
                    dict.Add("PhotoId", dr["PhotoId"]);
                    dict.Add("PhotoName", dr["PhotoName"]);
                    dict.Add("ImageURL", dr["Url"]);
                    dict.Add("LikeCount", dr["LikeCount"]);
                    dict.Add("Comment", dr["Comment"]);
                    // Formatted after the sort, so the ordering used the real DateTime while the
                    // output shows dd-MM-yyyy HH:mm:ss.
                    dict.Add("CreatedOn", Convert.ToDateTime(dr["CreatedOn"]).ToString("dd-MM-yyyy HH:mm:ss"));
                    dict.Add("Days", dr["Days"]);
                    dict.Add("CreatedBy", dr["CreatedBy"]);
                    dict.Add("UserName", dr["UserName"]);
                    dict.Add("Flag", dr["Flag"]);
                    json.Add(dict);
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("AlbumId", Convert.ToString(vAlbumId));
                dictMain.Add("AlbumName", AlbumName);
                dictMain.Add("UserId", Convert.ToString(vUserId));
                dictMain.Add("UserName", UserName);
                dictMain.Add("PhotoCount", Convert.ToString(PhotoCount));
                dictMain.Add("LikeComment", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserViewNew :" + ex.Message;
                return cErrorLog;
            }
        }

        /// <summary>
        /// Same timeline as GetAlbumUserViewNew, but vUserId is used directly for the like/comment
        /// lookup. GuestId, taken from GetGuestIdAndType(vUserId), drives the user name, photo
        /// count and upload list.
        /// </summary>
        public string GetAlbumUserViewActivityLog(int vAlbumId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable dt = new DataTable();
                dt.Columns.Add("UserName");
                dt.Columns.Add("PhotoId");
                dt.Columns.Add("PhotoName");
                dt.Columns.Add("Url");
                dt.Columns.Add("LikeCount");
                dt.Columns.Add("Comment");
                dt.Columns.Add("CreatedBy");
                dt.Columns.Add("CreatedOn", typeof(DateTime));
                dt.Columns.Add("Days");
                dt.Columns.Add("Flag");


                // With several rows the last GuestId wins; with none, GuestId stays 0 and the
                // lookups below run with 0.
                DataTable dtGRole = ocGuest.GetGuestIdAndType(vUserId);
                if (dtGRole == null)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                int GuestId = 0;
                int GuestType = 0;
                if (dtGRole.Rows.Count > 0)
                {
                    foreach (DataRow drGRole in dtGRole.Rows)
                    {
                        GuestId = Convert.ToInt32(drGRole["GuestId"]);
                        GuestType = Convert.ToInt32(drGRole["GuestType"]);
                    }
                }

                string AlbumName = ocPhoto.GetAlbumName(vAlbumId);
                if (AlbumName == string.Empty)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                // The display name is looked up by GuestId rather than by vUserId.
                DataTable dtU = ocPhoto.GetEventUserName(GuestId, vEventId);
                if (dtU == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                string UserName = string.Empty;
                foreach (DataRow drU in dtU.Rows)
                {
                    UserName = Convert.ToString(drU["FirstName"]) + " " + Convert.ToString(drU["LastName"]);
                }

                DataTable dtL = ocPhoto.GetAlbumPhotoUserLikeComment(vAlbumId, vUserId);
                if (dtL == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                List<Dictionary<string, object>> json = new List<Dictionary<string, object>>();
                foreach (DataRow dr in dtL.Rows)
                {

                    int PhotoId = Convert.ToInt32(dr["PhotoId"]);
                    string PhotoName = Convert.ToString(dr["PhotoName"]);

                    int LikeCount = Convert.ToInt32(dr["LikeCount"]);

                    string vComment = Convert.ToString(dr["Comment"]);
                    DateTime CreatedOn = Convert.ToDateTime(dr["CreatedOn"]);

                    string ImageUrl = string.Empty;
                    if (PhotoName != "")
                    {
                        string temUrl = ocComm.GetURL() + "AlbumImage//" + vAlbumId;
                        ImageUrl = temUrl + "//" + PhotoName;
                    }

                    dt.Rows.Add(new object[] { "", PhotoId, PhotoName, ImageUrl, LikeCount, vComment, "", CreatedOn, RelativeDatetime(CreatedOn), 1 });


                }
                int PhotoCount = ocPhoto.GetAlbumUserPhotoCount(vAlbumId, GuestId);
                if (PhotoCount == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                // Upload rows carry their own UserName and CreatedBy, which the Flag 2 rows keep.
                DataTable dtPL = ocPhoto.GetUserUploadPhotoList(vAlbumId, GuestId, vEventId);
                if (dtPL == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                List<Dictionary<string, object>> json1 = new List<Dictionary<string, object>>();
                foreach (DataRow dr in dtPL.Rows)
                {
                    int PhotoId = Convert.ToInt32(dr["PhotoId"]);
                    string PhotoName = Convert.ToString(dr["PhotoName"]);
                    int CreatedBy = Convert.ToInt32(dr["CreatedBy"]);
                    string UserName1 = Convert.ToString(dr["UserName"]);
                    DateTime CreatedOn = Convert.ToDateTime(dr["CreatedOn"]);

                    string ImageUrl = string.Empty;
                    if (PhotoName != "")
                    {
                        string temUrl = ocComm.GetURL() + "AlbumImage//" + vAlbumId;
                        ImageUrl = temUrl + "//" + PhotoName;
                    }

                    dt.Rows.Add(new object[] { UserName1, PhotoId, PhotoName, ImageUrl, "", "", CreatedBy, CreatedOn, RelativeDatetime(CreatedOn), 2 });

                }

                DataTable dtOrd = dt.Copy();
                DataView dv = dtOrd.DefaultView;
                dv.Sort = "CreatedOn asc";
                DataTable sortedDT = dv.ToTable();

                foreach (DataRow dr in sortedDT.Rows)
                {
                    Dictionary<string, object> dict;
                    dict = new Dictionary<string, object>();
                    dict.Add("PhotoId", dr["PhotoId"]);
                    dict.Add("PhotoName", dr["PhotoName"]);
                    dict.Add("ImageURL", dr["Url"]);
                    dict.Add("LikeCount", dr["LikeCount"]);
                    dict.Add("Comment", dr["Comment"]);
                    dict.Add("CreatedOn", Convert.ToDateTime(dr["CreatedOn"]).ToString("dd-MM-yyyy HH:mm:ss"));
                    dict.Add("Days", dr["Days"]);
                    dict.Add("CreatedBy", dr["CreatedBy"]);
                    dict.Add("UserName", dr["UserName"]);
                    dict.Add("Flag", dr["Flag"]);
                    json.Add(dict);
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("AlbumId", Convert.ToString(vAlbumId));
                dictMain.Add("AlbumName", AlbumName);
                dictMain.Add("UserId", Convert.ToString(vUserId));
                dictMain.Add("UserName", UserName);
                dictMain.Add("PhotoCount", Convert.ToString(PhotoCount));
                dictMain.Add("LikeComment", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserViewActivityLog :" + ex.Message;
                return cErrorLog;
            }
        }

        /// <summary>
        /// Turns a time into text such as "3 hours ago" using fixed thresholds in seconds, counting
        /// a month as 30 days and a year as 365 days. The span is measured from DateTime.Now.
        /// </summary>
        public string RelativeDatetime(DateTime vSelDate)
        {
            const int second = 1;
            const int minute = 60 * second;
            const int hour = 60 * minute;
            const int day = 24 * hour;
            const int week = 7 * day;
            const int month = 30 * day;

            // The tick difference gives the span. delta is its absolute length in seconds and
            // picks the branch, while the printed parts come from the span's own components.
            TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - vSelDate.Ticks);
            double delta = Math.Abs(ts.TotalSeconds);

            // Example: 40 seconds gives "40 seconds ago"; exactly 1 second gives "one second ago".
            if (delta < minute)
                return ts.Seconds == 1 ? "one second ago" : ts.Seconds + " seconds ago";
            if (delta < 2 * minute)
                return "a minute ago";
            if (delta < 45 * minute)
                return ts.Minutes + " minutes ago";
            if (delta < 90 * minute)
                return "an hour ago";
            // Example: 10,800 seconds is under a day, so ts.Hours is 3 and the text is "3 hours
            // ago". Spans from 90 minutes up to 24 hours land here.
            if (delta < day)
                return ts.Hours + " hours ago";
            if (delta < 48 * hour)
                return "yesterday";
            // Example: 50 hours is past 48 hours but under 30 days, so ts.Days is 2 and the text
            // is "2 days ago".
            if (delta < month)
                return ts.Days + " days ago";
            if (delta < week)
                return ts.Days + " Week ago";
            if (delta < 12 * month)
            {
                // Example: 100 days gives floor(100 / 30) = 3, so the text is "3 months ago".
                // Anything from 30 to 59 days gives "one month ago".
                int months = Convert.ToInt32(Math.Floor((double)ts.Days / 30));
                return months <= 1 ? "one month ago" : months + " months ago";
            }
            else
            {
                // Example: 800 days gives floor(800 / 365) = 2, so the text is "2 years ago".
                // Twelve 30-day months make 360 days, so 360 to 729 days give "one year ago".
                int years = Convert.ToInt32(Math.Floor((double)ts.Days / 365));
                return years <= 1 ? "one year ago" : years + " years ago";
            }
        }

        /// <summary>
        /// Gives relative-time text with "about" wording and inclusive limits, so exactly 60
        /// seconds still reads in seconds. Example: 75 days falls under 365 days, and 75 / 30 = 2
        /// gives "about 2 months ago".
        /// </summary>
        public string TimeAgo(DateTime vSelDate)
        {
            string ReturningText = string.Empty;
            TimeSpan span = DateTime.Now.Subtract(vSelDate);
            if (span <= TimeSpan.FromSeconds(60))
            {
                ReturningText = string.Format("{0} seconds ago", span.Seconds);
            }
            else if (span <= TimeSpan.FromMinutes(60))
            {
                ReturningText = span.Minutes > 1 ? String.Format("about {0} minutes ago", span.Minutes) : "about a minute ago";
            }
            else if (span <= TimeSpan.FromHours(24))
            {
                ReturningText = span.Hours > 1 ? String.Format("about {0} hours ago", span.Hours) : "about an hour ago";
            }
            else if (span <= TimeSpan.FromDays(30))
            {
                // Here the span is over 24 hours, so span.Days of 1 reads "yesterday" and 2 or
                // more reads "about N days ago".
                ReturningText = span.Days > 1 ? String.Format("about {0} days ago", span.Days) : "yesterday";
            }
            else if (span <= TimeSpan.FromDays(365))
            {
                // Here the span is over 30 days. Integer division rounds down, so 60 to 89 days
                // read "about 2 months ago".
                ReturningText = span.Days > 30 ? String.Format("about {0} months ago", span.Days / 30) : "about a month ago";
            }
            else
            {
                ReturningText = span.Days > 365 ? String.Format("about {0} years ago", span.Days / 365) : "about a year ago";
            }
            return ReturningText;
        }

        /// <summary>
        /// Returns one page of comments on a photo, with formatted and relative times, a DeleteFlag
        /// for the caller's own comments, and the photo's total comment count. DeleteFlag compares
        /// against vUserId as passed, unlike GetAlbumPhotosWithLimit, which compares against the
        /// event-role id.
        /// </summary>
        public string GetPhotoComment(int vAlbumId, int vAlbumPhotoId, int vPageNo, int vLimit, int vUserId)
        {
            try
            {
                ClearErrors();
                // The page number and the limit go to the data layer in that order.
                DataTable dt = ocPhoto.GetPhotoComment(vAlbumId, vAlbumPhotoId, vPageNo, vLimit);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                List<Dictionary<string, string>> json = new List<Dictionary<string, string>>();
                Dictionary<string, string> dict;
                foreach (DataRow dr in dt.Rows)
                {
                    DateTime CreatedOn = Convert.ToDateTime(dr["CreatedOn"]);
                    dict = new Dictionary<string, string>();
                    dict.Add("CommentId", Convert.ToString(dr["CommentId"]));
                    dict.Add("Comment", Convert.ToString(dr["Comment"]));
                    dict.Add("CommentOn", CreatedOn.ToString("dd-MM-yyyy HH:mm:ss"));
                    dict.Add("Days", RelativeDatetime(CreatedOn));
                    dict.Add("UserId", Convert.ToString(dr["UserId"]));
                    int UserId = Convert.ToInt32(dr["UserId"]);
                    dict.Add("UserName", Convert.ToString(dr["UserName"]));
                    if (UserId == vUserId)
                    {
                        dict.Add("DeleteFlag", "1");
                    }
                    else
                    {
                        dict.Add("DeleteFlag", "0");
                    }
                    json.Add(dict);
                }
                // The total covers all comments on the photo, not just the rows of this page.
                int TotalComment = ocPhoto.GetPhotoTotalComment(vAlbumId, vAlbumPhotoId);
                if (TotalComment == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                Dictionary<string, object> returning = new Dictionary<string, object>();
                returning.Add("Comments", json);
                returning.Add("TotalComment", Convert.ToString(TotalComment));
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetPhotoComment :" + ex.Message;
                return cErrorLog;
            }
        }

        /// <summary>
        /// Deletes one comment of an album and returns a success or failure envelope.
        /// </summary>
        public string DeleteComment(int vAlbumId, int vCommentId)
        {
            try
            {
                ClearErrors();
                bool res = ocPhoto.DeleteComment(vAlbumId, vCommentId);
                if (!res)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteComment :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }
        #endregion

        #region Album User Access

        /// <summary>
        /// Lists the access rows of one group for an album, each with like, comment and upload
        /// flags. OwnerFlag is 1 for hosts and bride/groom users. vSearchStr is passed to the data
        /// layer along with the album and event.
        /// </summary>
        public string GetAlbumUserAccessGroup(int vAlbumId, int vEventId, string vSearchStr, int vGroupId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocPhoto.GetAlbumUserAccess(vAlbumId, vEventId, vSearchStr);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtH = ocPhoto.GetEventHost(vEventId);
                if (dtH == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtBG = ocPhoto.GetEventBrideGroom(vEventId);
                if (dtBG == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                List<Dictionary<string, string>> json = new List<Dictionary<string, string>>();
                Dictionary<string, string> dict;
                // Only rows of vGroupId are kept; if none match, the UserAccess list is empty.
                DataRow[] dr = dt.Select("GroupId='" + vGroupId + "'");
                if (dr.Length != 0)
                {
                    foreach (DataRow drG in dr)
                    {
                        int UserId = Convert.ToInt32(drG["UserId"]);
                        string UserName = Convert.ToString(drG["UserName"]);
                        int LikeFlag = Convert.ToInt32(drG["LikeFlag"]);
                        int CommentFlag = Convert.ToInt32(drG["CommentFlag"]);
                        int UploadFlag = Convert.ToInt32(drG["UploadFlag"]);
                        dict = new Dictionary<string, string>();
                        dict.Add("UserId", Convert.ToString(UserId));
                        dict.Add("UserName", UserName);
                        dict.Add("LikeFlag", Convert.ToString(LikeFlag));
                        dict.Add("CommentFlag", Convert.ToString(CommentFlag));
                        dict.Add("UploadFlag", Convert.ToString(UploadFlag));
                        // OwnerFlag is 1 when the user appears in the host or bride/groom table.
                        // These are the same users the create methods grant access to
                        // automatically.
                        int OwnerFlag = 0;
                        DataRow[] drH = dtH.Select("UserId='" + UserId + "'");
                        if (drH.Length != 0)
                        {
                            OwnerFlag = 1;
                        }
                        DataRow[] drBG = dtBG.Select("UserId='" + UserId + "'");
                        if (drBG.Length != 0)
                        {
                            OwnerFlag = 1;
                        }
                        dict.Add("OwnerFlag", Convert.ToString(OwnerFlag));
                        json.Add(dict);
                    }
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("UserAccess", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserAccessGroup :" + ex.Message;
                // Returns an empty string on failure; the reason is in ErrorLog.
                return string.Empty;
            }
        }

        /// <summary>
        /// Lists all access rows for an album grouped by GroupId, in one flat list. Only the first
        /// row of each group carries GroupId and GroupName; later rows carry empty strings.
        /// </summary>
        public string GetAlbumUserAccess(int vAlbumId, int vEventId, string vSearchStr)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocPhoto.GetAlbumUserAccess(vAlbumId, vEventId, vSearchStr);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtH = ocPhoto.GetEventHost(vEventId);
                if (dtH == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtBG = ocPhoto.GetEventBrideGroom(vEventId);
                if (dtBG == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                List<Dictionary<string, string>> json = new List<Dictionary<string, string>>();
                Dictionary<string, string> dict;
                // ToTable(true, ...) yields the distinct GroupId and GroupName pairs that drive
                // the outer loop.
                DataTable dtG = dt.DefaultView.ToTable(true, "GroupId", "GroupName");
                foreach (DataRow dr in dtG.Rows)
                {
                    int GroupId = Convert.ToInt32(dr["GroupId"]);
                    string GroupName = Convert.ToString(dr["GroupName"]);
                    int j = 0;
                    DataRow[] drr = dt.Select("GroupId='" + GroupId + "'");
                    if (drr.Length != 0)
                    {
                        foreach (DataRow drG in drr)
                        {
                            int UserId = Convert.ToInt32(drG["UserId"]);
                            string UserName = Convert.ToString(drG["UserName"]);
                            int LikeFlag = Convert.ToInt32(drG["LikeFlag"]);
                            int CommentFlag = Convert.ToInt32(drG["CommentFlag"]);
                            int UploadFlag = Convert.ToInt32(drG["UploadFlag"]);
                            dict = new Dictionary<string, string>();
                            // Example: a group with three users yields GroupId and GroupName on
                            // the first entry and "" on the next two.
                            if (j == 0)
                            {
                                dict.Add("GroupId", Convert.ToString(GroupId));
                                dict.Add("GroupName", GroupName);
                            }
                            else
                            {
                                dict.Add("GroupId", "");
                                dict.Add("GroupName", "");
                            }
                            dict.Add("UserId", Convert.ToString(UserId));
                            dict.Add("UserName", UserName);
                            dict.Add("LikeFlag", Convert.ToString(LikeFlag));
                            dict.Add("CommentFlag", Convert.ToString(CommentFlag));
                            dict.Add("UploadFlag", Convert.ToString(UploadFlag));
                            int OwnerFlag = 0;
                            DataRow[] drH = dtH.Select("UserId='" + UserId + "'");
                            if (drH.Length != 0)
                            {
                                OwnerFlag = 1;
                            }
                            DataRow[] drBG = dtBG.Select("UserId='" + UserId + "'");
                            if (drBG.Length != 0)
                            {
                                OwnerFlag = 1;
                            }
                            dict.Add("OwnerFlag", Convert.ToString(OwnerFlag));
                            json.Add(dict);
                            j++;
                        }
                    }
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("UserAccess", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserAccess :" + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Counts, for each group the caller may manage, how many album access rows belong to it.
        /// vUserId goes straight to GetUserGroupAccess without being converted to an event-role id.
        /// </summary>
        public string GetAlbumUserAccessCount(int vAlbumId, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocPhoto.GetAlbumUserAccess(vAlbumId, vEventId, "");
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dts = ocPhoto.GetUserGroupAccess(vUserId, vEventId);
                if (dts == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                List<Dictionary<string, string>> json = new List<Dictionary<string, string>>();
                Dictionary<string, string> dict;
                // Lists only the groups returned for the caller, not every group in the access
                // table.
                foreach (DataRow drs in dts.Rows)
                {
                    int GroupId = Convert.ToInt32(drs["GroupId"]);
                    string GroupName = Convert.ToString(drs["GroupName"]);
                    dict = new Dictionary<string, string>();
                    dict.Add("GroupId", Convert.ToString(GroupId));
                    dict.Add("GroupName", GroupName);
                    DataRow[] dr = dt.Select("GroupId='" + GroupId + "'");
                    // A group with no access rows is still listed, with GuestCount 0.
                    int ct = dr.Length;
                    dict.Add("GuestCount", Convert.ToString(ct));
                    json.Add(dict);
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("UserAccess", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserAccessCount :" + ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Grants access for one occasion to every guest of OccId whose group is among the caller's
        /// groups, except hosts and bride/groom users. These are the same rules as path 1 of
        /// StoreAlbumAccessAll_New, applied to a single occasion.
        /// </summary>
        public string StoreAlbumAccessAll(int vAlbumId, int vEventId, int vUserId, int OccId)
        {
            try
            {
                ClearErrors();

                DataTable dtH = ocPhoto.GetEventHost(vEventId);
                if (dtH == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtBG = ocPhoto.GetEventBrideGroom(vEventId);
                if (dtBG == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                // Loads the guest list of this single occasion, as in the occasion path of
                // StoreAlbumAccessAll_New.
                DataTable dt = ocGuest.GetEventUserOrderBy_New(vEventId, 1, "", OccId);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                int vGuestId = ocPhoto.GetUserEventsIdForRole(vUserId, vEventId);
                if (vGuestId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                DataTable dts = ocPhoto.GetUserGroupAccess(vGuestId, vEventId);
                if (dts == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                // Loops over the caller's groups rather than over guests, so a guest is reached
                // only through a matching group.
                foreach (DataRow drs in dts.Rows)
                {
                    int GroupId = Convert.ToInt32(drs["GroupId"]);
                    string GroupName = Convert.ToString(drs["GroupName"]);
                    DataRow[] drc = dt.Select("GuestGroupId='" + GroupId + "'");
                    if (drc.Length != 0)
                    {
                        foreach (DataRow dr in drc)
                        {
                            int vUserId1 = Convert.ToInt32(dr["UserId"]);
                            int flag = 0;
                            DataRow[] drH = dtH.Select("UserId='" + vUserId1 + "'");
                            if (drH.Length != 0)
                            {
                                flag = 1;
                            }
                            DataRow[] drBG = dtBG.Select("UserId='" + vUserId1 + "'");
                            if (drBG.Length != 0)
                            {
                                flag = 1;
                            }
                            if (flag == 0)
                            {
                                bool res = ocPhoto.StoreAlbumAccess(vAlbumId, vUserId1, vEventId, vUserId);
                                if (!res)
                                {
                                    throw new Exception(ocPhoto.ErrorLog);
                                }
                            }
                        }
                    }
                }

                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreAlbumAccessAll :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Grants access in two parts: whole groups from a comma-separated vGroupIds such as "2,5",
        /// then single users from an underscore-separated vUserIds such as "11_14". Hosts and
        /// bride/groom users are skipped in both parts, and either part is skipped when its string
        /// is empty.
        /// </summary>
        public string StoreAlbumAccessGroup(int vAlbumId, int vEventId, string vSearchStr, string vGroupIds, int vUserId, string vUserIds)
        {
            try
            {
                ClearErrors();

                DataTable dtH = ocPhoto.GetEventHost(vEventId);
                if (dtH == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtBG = ocPhoto.GetEventBrideGroom(vEventId);
                if (dtBG == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                // Candidate guests come from a list that excludes companions and is narrowed by
                // vSearchStr, so group grants reach only guests matching that search.
                DataTable dt = ocPhoto.GetEventUserNoCompanion(vEventId, 1, vSearchStr);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                if (vGroupIds != string.Empty)
                {
                    string[] Groups = vGroupIds.Split(',');
                    if (Groups.Length != 0)
                    {
                        for (int i = 0; i <= Groups.Length - 1; i++)
                        {
                            int GroupId = Convert.ToInt32(Groups[i]);

                            DataRow[] drc = dt.Select("GuestGroupId='" + GroupId + "'");
                            if (drc.Length != 0)
                            {
                                foreach (DataRow dr in drc)
                                {
                                    int vUserId1 = Convert.ToInt32(dr["UserId"]);
                                    int flag = 0;
                                    DataRow[] drH = dtH.Select("UserId='" + vUserId1 + "'");
                                    if (drH.Length != 0)
                                    {
                                        flag = 1;
                                    }
                                    DataRow[] drBG = dtBG.Select("UserId='" + vUserId1 + "'");
                                    if (drBG.Length != 0)
                                    {
                                        flag = 1;
                                    }
                                    if (flag == 0)
                                    {
                                        bool res = ocPhoto.StoreAlbumAccess(vAlbumId, vUserId1, vEventId, vUserId);
                                        if (!res)
                                        {
                                            throw new Exception(ocPhoto.ErrorLog);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // A user already granted through a group may be granted again here;
                // StoreAlbumAccess decides how a repeat is stored.
                if (vUserIds != string.Empty)
                {
                    string[] Users = vUserIds.Split('_');
                    if (Users.Length != 0)
                    {
                        for (int j = 0; j <= Users.Length - 1; j++)
                        {
                            int vUserId1 = Convert.ToInt32(Users[j]);
                            int flag = 0;
                            DataRow[] drH = dtH.Select("UserId='" + vUserId1 + "'");
                            if (drH.Length != 0)
                            {
                                flag = 1;
                            }
                            DataRow[] drBG = dtBG.Select("UserId='" + vUserId1 + "'");
                            if (drBG.Length != 0)
                            {
                                flag = 1;
                            }
                            if (flag == 0)
                            {
                                bool res = ocPhoto.StoreAlbumAccess(vAlbumId, vUserId1, vEventId, vUserId);
                                if (!res)
                                {
                                    throw new Exception(ocPhoto.ErrorLog);
                                }
                            }
                        }
                    }
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreAlbumAccessGroup :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Sets one user's like, comment and upload permissions on an album and returns a success
        /// or failure envelope.
        /// </summary>
        public string UpdateAlbumUserAccess(int vAlbumId, int vUserId, int vEventId, int vPhotoLike, int vPhotoComment, int vPhotoUpload)
        {
            try
            {
                ClearErrors();
                bool res = ocPhoto.UpdateAlbumUserAccess(vAlbumId, vUserId, vEventId, vPhotoLike, vPhotoComment, vPhotoUpload);
                if (!res)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "UpdateAlbumUserAccess :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }
        #endregion

        #region Album Photo
        /// <summary>
        /// Lists every like on a photo with its id, flag, formatted and relative time, user id and
        /// name. There is no paging, and on failure it returns the raw error text.
        /// </summary>
        public string GetPhotoLikes(int vAlbumId, int vAlbumPhotoId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocPhoto.GetPhotoLikes(vAlbumId, vAlbumPhotoId);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                List<Dictionary<string, string>> json = new List<Dictionary<string, string>>();
                Dictionary<string, string> dict;
                foreach (DataRow dr in dt.Rows)
                {
                    DateTime CreatedOn = Convert.ToDateTime(dr["CreatedOn"]);
                    dict = new Dictionary<string, string>();
                    dict.Add("LikeId", Convert.ToString(dr["LikeId"]));
                    dict.Add("LikeFlag", Convert.ToString(dr["LikeFlag"]));
                    dict.Add("LikeOn", CreatedOn.ToString("dd-MM-yyyy HH:mm:ss"));
                    dict.Add("Days", RelativeDatetime(CreatedOn));
                    dict.Add("UserId", Convert.ToString(dr["UserId"]));
                    dict.Add("UserName", Convert.ToString(dr["UserName"]));
                    json.Add(dict);
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("Likes", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetPhotoLikes :" + ex.Message;
                return cErrorLog;
            }
        }
        #endregion
        #endregion
        #region XML

        /*Start Photo Album*/

        public bool GetPhotoAlbumDetailsXML(int vEventId, string pFilePath, int userid)
        {
            // Writes the event's albums to an XML file at pFilePath. A RoleId element for userid
            // comes first, then one Album element per row with the same counts as
            // GetPhotoAlbumDetails but no image URLs. Returns true after saving, or false with the
            // reason in ErrorLog.
            try
            {
                ClearErrors();
                DataTable dt = ocPhoto.GetPhotoAlbumDetails(vEventId, userid);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                // RoleId becomes the first child of Albums, ahead of every Album element.
                int RoleId = ocPhoto.GetUserRole(userid);
                XmlDocument document = new XmlDocument();
                XmlDeclaration dec = document.CreateXmlDeclaration("1.0", "utf-8", null);
                document.AppendChild(dec);
                XmlElement xmlAlbums = document.CreateElement("Albums");
                document.AppendChild(xmlAlbums);
                XmlElement Role = document.CreateElement("RoleId");
                Role.InnerText = RoleId.ToString();
                xmlAlbums.AppendChild(Role);

                foreach (DataRow dr in dt.Rows)
                {
                    XmlElement xmlAlbum = document.CreateElement("Album");
                    xmlAlbums.AppendChild(xmlAlbum);

                    XmlElement AlbumId = document.CreateElement("AlbumId");
                    AlbumId.InnerText = Convert.ToString(dr["AlbumId"]);
                    xmlAlbum.AppendChild(AlbumId);

                    int vAlbumId = Convert.ToInt32(dr["AlbumId"]);

                    XmlElement AlbumName = document.CreateElement("AlbumName");
                    AlbumName.InnerText = Convert.ToString(dr["AlbumName"]);
                    xmlAlbum.AppendChild(AlbumName);

                    XmlElement OccId = document.CreateElement("OccId");
                    OccId.InnerText = Convert.ToString(dr["OccId"]);
                    xmlAlbum.AppendChild(OccId);

                    XmlElement OccName = document.CreateElement("OccName");
                    OccName.InnerText = Convert.ToString(dr["OccName"]);
                    xmlAlbum.AppendChild(OccName);

                    XmlElement EventId = document.CreateElement("EventId");
                    EventId.InnerText = Convert.ToString(dr["EventId"]);
                    xmlAlbum.AppendChild(EventId);

                    XmlElement EventName = document.CreateElement("EventName");
                    EventName.InnerText = Convert.ToString(dr["EventName"]);
                    xmlAlbum.AppendChild(EventName);

                    int LikeCount = ocPhoto.GetAlbuLikeCount(vAlbumId);
                    if (LikeCount == 0)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }

                    DataTable dtC = ocPhoto.GetAlbumComment(vAlbumId);
                    if (dtC == null)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                    int CommentCount = dtC.Rows.Count;

                    int PhotoCount = ocPhoto.GetAlbumPhotoCount(vAlbumId);
                    if (PhotoCount == 0)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }

                    XmlElement xmlLikeCount = document.CreateElement("LikeCount");
                    xmlLikeCount.InnerText = Convert.ToString(LikeCount);
                    xmlAlbum.AppendChild(xmlLikeCount);

                    XmlElement xmlCommentCount = document.CreateElement("CommentCount");
                    xmlCommentCount.InnerText = Convert.ToString(CommentCount);
                    xmlAlbum.AppendChild(xmlCommentCount);

                    XmlElement xmlPhotoCount = document.CreateElement("PhotoCount");
                    xmlPhotoCount.InnerText = Convert.ToString(PhotoCount);
                    xmlAlbum.AppendChild(xmlPhotoCount);
                }
                // XmlDocument.Save overwrites an existing file at that path; nothing is written if
                // an earlier step throws.
                document.Save(pFilePath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetPhotoAlbumDetailsXML :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// XML-file version of GetAlbumPhotosWithLimit. It writes the same page of photos with like
        /// state, totals and comments, then the caller's album access flags as LikeFlag,
        /// CommentFlag and UploadFlag directly under Albums. No Likes elements are written.
        /// </summary>
        public bool GetAlbumPhotosWithLimitXML(int vAlbumId, int vPageNo, int vLimit, int vUserId, string pfilepath, int EventId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocPhoto.GetAlbumPhotosLimit(vAlbumId, vLimit, vPageNo);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                int vGuestId = ocPhoto.GetUserEventsIdForRole(vUserId, EventId);
                if (vGuestId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                XmlDocument document = new XmlDocument();
                XmlDeclaration dec = document.CreateXmlDeclaration("1.0", "utf-8", null);
                document.AppendChild(dec);
                XmlElement xmlAlbums = document.CreateElement("Albums");
                document.AppendChild(xmlAlbums);
                XmlElement xmlAlbumPhotos = document.CreateElement("AlbumPhotos");
                xmlAlbums.AppendChild(xmlAlbumPhotos);

                foreach (DataRow dr in dt.Rows)
                {
                    XmlElement xmlAlbumPhoto = document.CreateElement("AlbumPhoto");
                    xmlAlbumPhotos.AppendChild(xmlAlbumPhoto);

                    int AlbumId = Convert.ToInt32(dr["AlbumId"]);
                    string AlbumName = Convert.ToString(dr["AlbumName"]);
                    string PhotoName = Convert.ToString(dr["PhotoName"]);
                    int AlbumPhotoId = Convert.ToInt32(dr["AlbumPhotoId"]);

                    XmlElement xmlAlbumId = document.CreateElement("AlbumId");
                    xmlAlbumId.InnerText = Convert.ToString(AlbumId);
                    xmlAlbumPhoto.AppendChild(xmlAlbumId);
                    XmlElement xmlAlbumName = document.CreateElement("AlbumName");
                    xmlAlbumName.InnerText = AlbumName;
                    xmlAlbumPhoto.AppendChild(xmlAlbumName);
                    XmlElement xmlPhotoName = document.CreateElement("PhotoName");
                    xmlPhotoName.InnerText = PhotoName;
                    xmlAlbumPhoto.AppendChild(xmlPhotoName);
                    XmlElement xmlAlbumPhotoId = document.CreateElement("AlbumPhotoId");
                    xmlAlbumPhotoId.InnerText = Convert.ToString(AlbumPhotoId);
                    xmlAlbumPhoto.AppendChild(xmlAlbumPhotoId);
                    string ImageUrl = string.Empty;

                    if (PhotoName != "")
                    {
                        string temUrl = ocComm.GetURL() + "AlbumImage//" + AlbumId;
                        ImageUrl = temUrl + "//" + PhotoName;
                    }
                    XmlElement xmlImageURL = document.CreateElement("ImageURL");
                    xmlImageURL.InnerText = ImageUrl;
                    xmlAlbumPhoto.AppendChild(xmlImageURL);

                    // Like state is checked with the event-role id; only 1 is written as 1, and
                    // anything else as 0.
                    int LikeFlag = ocPhoto.CheckPhotoLikeOrNot(vAlbumId, AlbumPhotoId, vGuestId);
                    if (LikeFlag == 0)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                    XmlElement xmlLikeFlag = document.CreateElement("LikeFlag");
                    if (LikeFlag == 1)
                    {
                        xmlLikeFlag.InnerText = Convert.ToString(1);
                    }
                    else
                    {
                        xmlLikeFlag.InnerText = Convert.ToString(0);
                    }
                    xmlAlbumPhoto.AppendChild(xmlLikeFlag);

                    int TotalLike = ocPhoto.GetPhotoTotalLike(vAlbumId, AlbumPhotoId);
                    if (TotalLike == 0)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                    XmlElement xmlTotalLike = document.CreateElement("TotalLike");
                    xmlTotalLike.InnerText = Convert.ToString(TotalLike);
                    xmlAlbumPhoto.AppendChild(xmlTotalLike);

                    int TotalComment = ocPhoto.GetPhotoTotalComment(vAlbumId, AlbumPhotoId);
                    if (TotalComment == 0)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                    XmlElement xmlTotalComment = document.CreateElement("TotalComment");
                    xmlTotalComment.InnerText = Convert.ToString(TotalComment);
                    xmlAlbumPhoto.AppendChild(xmlTotalComment);

                    DataTable dtC = ocPhoto.GetPhotoTop2Comments(vAlbumId, AlbumPhotoId);
                    if (dtC == null)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }

                    // A Comments element is added even when the photo has no comments, so every
                    // AlbumPhoto has one.
                    XmlElement xmlComments = document.CreateElement("Comments");
                    xmlAlbumPhoto.AppendChild(xmlComments);

                    foreach (DataRow drC in dtC.Rows)
                    {
                        DateTime CreatedOn = Convert.ToDateTime(drC["CreatedOn"]);

                        XmlElement xmlComment = document.CreateElement("Comment");
                        xmlComments.AppendChild(xmlComment);

                        XmlElement xmlCommentId = document.CreateElement("CommentId");
                        xmlCommentId.InnerText = Convert.ToString(drC["CommentId"]);
                        xmlComment.AppendChild(xmlCommentId);
                        XmlElement xmlCommentS = document.CreateElement("Comment");
                        xmlCommentS.InnerText = Convert.ToString(drC["Comment"]);
                        xmlComment.AppendChild(xmlCommentS);
                        XmlElement xmlCommentOn = document.CreateElement("CommentOn");
                        xmlCommentOn.InnerText = CreatedOn.ToString("dd-MM-yyyy HH:mm:ss");
                        xmlComment.AppendChild(xmlCommentOn);
                        XmlElement xmlCommentDays = document.CreateElement("Days");
                        xmlCommentDays.InnerText = RelativeDatetime(CreatedOn);
                        xmlComment.AppendChild(xmlCommentDays);
                        XmlElement xmlCommentUserId = document.CreateElement("UserId");
                        xmlCommentUserId.InnerText = Convert.ToString(drC["UserId"]);
                        xmlComment.AppendChild(xmlCommentUserId);
                        int UserId = Convert.ToInt32(drC["UserId"]);
                        XmlElement xmlCommentUserName = document.CreateElement("UserName");
                        xmlCommentUserName.InnerText = Convert.ToString(drC["UserName"]);
                        xmlComment.AppendChild(xmlCommentUserName);

                        XmlElement xmlCommentDeleteFlag = document.CreateElement("DeleteFlag");

                        // Comment authorship is compared with the event-role id, as in the JSON
                        // version.
                        if (UserId == vGuestId)
                        {
                            xmlCommentDeleteFlag.InnerText = "1";
                        }
                        else
                        {
                            xmlCommentDeleteFlag.InnerText = "0";
                        }
                        xmlComment.AppendChild(xmlCommentDeleteFlag);
                    }

                    DataTable dtL = ocPhoto.GetPhotoTop3Like(vAlbumId, AlbumPhotoId);
                    if (dtL == null)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                // With no access row all three flags are written as 0; with several rows, the last
                // row's values are written.
                DataTable dtUA = ocPhoto.GetUserAlbumAccess(vAlbumId, vGuestId);
                if (dtUA == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                int LikeFlagG = 0;
                int CommentFlagG = 0;
                int UploadFlagG = 0;
                foreach (DataRow drUA in dtUA.Rows)
                {
                    LikeFlagG = Convert.ToInt32(drUA["LikeFlag"]);
                    CommentFlagG = Convert.ToInt32(drUA["CommentFlag"]);
                    UploadFlagG = Convert.ToInt32(drUA["UploadFlag"]);
                }
                // The access flags are appended after AlbumPhotos, so they follow all photo
                // entries in the file.
                XmlElement xmlUserLikeFlag = document.CreateElement("LikeFlag");
                xmlUserLikeFlag.InnerText = Convert.ToString(LikeFlagG);
                xmlAlbums.AppendChild(xmlUserLikeFlag);
                XmlElement xmlUserCommentFlag = document.CreateElement("CommentFlag");
                xmlUserCommentFlag.InnerText = Convert.ToString(CommentFlagG);
                xmlAlbums.AppendChild(xmlUserCommentFlag);
                XmlElement xmlUserUploadFlag = document.CreateElement("UploadFlag");
                xmlUserUploadFlag.InnerText = Convert.ToString(UploadFlagG);
                xmlAlbums.AppendChild(xmlUserUploadFlag);

                document.Save(pfilepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumPhotosWithLimit :" + ex.Message;
                return false;
            }
        }

        /*End Photo Album*/
        public string StoreAlbumAccessWeb(int vAlbumId, string vUserIds, int vEventId, int vUserId)
        {
            try
            {
                ClearErrors();
                // Grants album access to the ids in an underscore-separated string and returns a
                // success or failure envelope.
                string[] UserIds = vUserIds.Split('_');
                if (UserIds.Length != 0)
                {
                    // The loop stops before the last part. Input such as "5_9_" splits into "5",
                    // "9" and "", and only 5 and 9 are granted. Without a trailing underscore, the
                    // last id is not granted.
                    for (int i = 0; i <= UserIds.Length - 2; i++)
                    {
                        int uID = Convert.ToInt32(UserIds[i]);
                        bool res = ocPhoto.StoreAlbumAccess(vAlbumId, uID, vEventId, vUserId);
                        if (!res)
                        {
                            throw new Exception(ocPhoto.ErrorLog);
                        }
                    }
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreAlbumAccess :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Writes one page of a photo's comments to an XML file, each with formatted and relative
        /// time. DeleteFlag is 1 when the comment's UserId equals vUserId. Returns true after
        /// saving, or false with the reason in ErrorLog.
        /// </summary>
        public bool GetPhotoCommentXML(int vAlbumId, int vAlbumPhotoId, int vPageNo, int vLimit, int vUserId, string filepath)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocPhoto.GetPhotoComment(vAlbumId, vAlbumPhotoId, vPageNo, vLimit);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                XmlDocument document = new XmlDocument();
                XmlDeclaration dec = document.CreateXmlDeclaration("1.0", "utf-8", null);
                document.AppendChild(dec);
                XmlElement xmlComments = document.CreateElement("Comments");
                document.AppendChild(xmlComments);
                foreach (DataRow dr in dt.Rows)
                {
                    XmlElement xmlComment = document.CreateElement("Comment");
                    xmlComments.AppendChild(xmlComment);
                    DateTime CreatedOn = Convert.ToDateTime(dr["CreatedOn"]);
                    XmlElement xmlCommentId = document.CreateElement("CommentId");
                    xmlCommentId.InnerText = Convert.ToString(dr["CommentId"]);
                    xmlComment.AppendChild(xmlCommentId);
                    XmlElement xmlCommentS = document.CreateElement("Comment");
                    xmlCommentS.InnerText = Convert.ToString(dr["Comment"]);
                    xmlComment.AppendChild(xmlCommentS);
                    XmlElement xmlCommentOn = document.CreateElement("CommentOn");
                    xmlCommentOn.InnerText = CreatedOn.ToString("dd-MM-yyyy HH:mm:ss");
                    xmlComment.AppendChild(xmlCommentOn);
                    XmlElement xmlCommentDays = document.CreateElement("Days");
                    xmlCommentDays.InnerText = RelativeDatetime(CreatedOn);
                    xmlComment.AppendChild(xmlCommentDays);
                    XmlElement xmlCommentUserId = document.CreateElement("UserId");
                    xmlCommentUserId.InnerText = Convert.ToString(dr["UserId"]);
                    xmlComment.AppendChild(xmlCommentUserId);
                    XmlElement xmlCommentUserName = document.CreateElement("UserName");
                    xmlCommentUserName.InnerText = Convert.ToString(dr["UserName"]);
                    xmlComment.AppendChild(xmlCommentUserName);
                    XmlElement xmlCommentDeleteFlag = document.CreateElement("DeleteFlag");
                    // The DeleteFlag element is attached before its text is set. The text set
                    // afterwards still appears in the saved file because the same element object
                    // is changed.
                    xmlComment.AppendChild(xmlCommentDeleteFlag);

                    int UserId = Convert.ToInt32(dr["UserId"]);
                    if (UserId == vUserId)
                    {
                        xmlCommentDeleteFlag.InnerText = "1";
                    }
                    else
                    {
                        xmlCommentDeleteFlag.InnerText = "0";
                    }
                }


                document.Save(filepath);

                return true;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetPhotoComment :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Copies an uploaded photo from the session's temp folder into the album folder and
        /// records it. Paths come from ocComm.GetFilePath for AlbumImage and Temp, joined with
        /// forward slashes.
        /// </summary>
        public string StoreAlbumPhotosWeb(int vAlbumId, int EventId, int vCreatedBy, string sessionId, string vPhotoName)
        {
            try
            {
                ClearErrors();
                string filepath = string.Empty;
                string tempfilepath = string.Empty;
                // The photo name must be a bare file name, so both the temp source and the album
                // target stay inside their folders.
                if (!IsPlainFileName(vPhotoName))
                {
                    throw new Exception("Invalid photo name");
                }
                // An empty session id is allowed and makes the source the Temp folder itself;
                // otherwise the id must also be a bare name.
                if (!string.IsNullOrEmpty(sessionId) && !IsPlainFileName(sessionId))
                {
                    throw new Exception("Invalid session id");
                }
                filepath = ocComm.GetFilePath("AlbumImage");
                // The temp path gains the session id as a subfolder, so each session's uploads are
                // read from their own folder.
                tempfilepath = ocComm.GetFilePath("Temp");
                tempfilepath = tempfilepath + "/" + sessionId;
                string finalfilepath = filepath + "/" + Convert.ToString(vAlbumId);
                if (!System.IO.Directory.Exists(finalfilepath))
                {
                    System.IO.Directory.CreateDirectory(finalfilepath);
                }
                // Target and source share the same file name; the album id is its own folder under
                // AlbumImage.
                string finalfilename = finalfilepath + "/" + vPhotoName;
                string tempfilename = tempfilepath + "/" + vPhotoName;
                // An existing album file is kept and not overwritten, yet the database record
                // below is still added.
                if (!System.IO.File.Exists(finalfilename))
                {
                    System.IO.File.Copy(tempfilename, finalfilename, true);
                }
                // The record is stored after the copy. If the temp file is missing, File.Copy
                // throws FileNotFoundException and no record is written.
                bool res = ocPhoto.StoreAlbumPhotosweb(vAlbumId, vPhotoName, vCreatedBy);
                if (!res)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreAlbumPhotosWeb :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Removes a photo through the data layer's web delete and returns a success or failure
        /// envelope.
        /// </summary>
        public string DeleteAlbumPhotosWeb(int vAlbumId, int vPhotoId, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                bool res = ocPhoto.DeleteAlbumPhotosweb(vAlbumId, vPhotoId, vCreatedBy);
                if (!res)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteAlbumPhotosWeb :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Deletes an album through the data layer, passing the occasion, event and user ids, and
        /// returns a success or failure envelope. Its error label reads DeleteAlbum.
        /// </summary>
        public string DeleteAlbumWeb(int vAlbumId, int vOccId, int vEventId, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                bool res = ocPhoto.DeleteAlbum(vAlbumId, vOccId, vEventId, vCreatedBy);
                if (!res)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "1");
                returning.Add("data", "");
                return giveJson(returning);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "DeleteAlbum :" + ex.Message;
                Dictionary<string, string> returning = new Dictionary<string, string>();
                returning.Add("success", "0");
                returning.Add("data", cErrorLog);
                return giveJson(returning);
            }
        }

        /// <summary>
        /// Records a photo row for an album and returns true, or false with the reason in ErrorLog.
        /// Zero from the data layer counts as failure.
        /// </summary>
        public bool StoreAlbumPhotos(int vAlbumId, string vPhotoName, int vCreatedBy)
        {
            try
            {
                ClearErrors();
                int AlbumPhotoId = ocPhoto.StoreAlbumPhotos(vAlbumId, vPhotoName, vCreatedBy);
                if (AlbumPhotoId == 0)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "StoreAlbumPhotos :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes all likes of a photo to an XML file, each Like element holding LikeId, UserId and
        /// UserName. The query receives no page values.
        /// </summary>
        public bool GetLikesXML(int vAlbumId, int vAlbumPhotoId, int vPageNo, int vLimit, int vUserId, string filepath)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocPhoto.GetPhotoLikes(vAlbumId, vAlbumPhotoId);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                XmlDocument document = new XmlDocument();
                XmlDeclaration dec = document.CreateXmlDeclaration("1.0", "utf-8", null);
                document.AppendChild(dec);
                XmlElement xmlLikes = document.CreateElement("Likes");
                document.AppendChild(xmlLikes);

                foreach (DataRow dr in dt.Rows)
                {
                    XmlElement xmlLike = document.CreateElement("Like");
                    xmlLikes.AppendChild(xmlLike);
                    DateTime CreatedOn = Convert.ToDateTime(dr["CreatedOn"]);
                    XmlElement xmlLikeId = document.CreateElement("LikeId");
                    xmlLikeId.InnerText = Convert.ToString(dr["LikeId"]);
                    xmlLike.AppendChild(xmlLikeId);
                    XmlElement xmlLikeUserId = document.CreateElement("UserId");
                    xmlLikeUserId.InnerText = Convert.ToString(dr["UserId"]);
                    xmlLike.AppendChild(xmlLikeUserId);
                    XmlElement xmlLikeUserName = document.CreateElement("UserName");
                    xmlLikeUserName.InnerText = Convert.ToString(dr["UserName"]);
                    xmlLike.AppendChild(xmlLikeUserName);
                }
                document.Save(filepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetLikesXML :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns a JSON list of a photo's likes with only LikeId, UserId and UserName. On failure
        /// it returns the raw error text.
        /// </summary>
        public string GetPhotoLikesWeb(int vAlbumId, int vAlbumPhotoId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocPhoto.GetPhotoLikes(vAlbumId, vAlbumPhotoId);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                List<Dictionary<string, string>> json = new List<Dictionary<string, string>>();
                Dictionary<string, string> dict;
                foreach (DataRow dr in dt.Rows)
                {
                    DateTime CreatedOn = Convert.ToDateTime(dr["CreatedOn"]);
                    dict = new Dictionary<string, string>();
                    dict.Add("LikeId", Convert.ToString(dr["LikeId"]));
                    dict.Add("UserId", Convert.ToString(dr["UserId"]));
                    dict.Add("UserName", Convert.ToString(dr["UserName"]));
                    json.Add(dict);
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("Likes", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetPhotoLikesweb :" + ex.Message;
                return cErrorLog;
            }
        }

        /// <summary>
        /// Returns all comments on a photo as JSON, without paging or a total. DeleteFlag is 1 for
        /// comments whose UserId equals vUserId.
        /// </summary>
        public string GetPhotoCommentWeb(int vAlbumId, int vAlbumPhotoId, int vUserId)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocPhoto.GetPhotoCommentWeb(vAlbumId, vAlbumPhotoId);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                List<Dictionary<string, string>> json = new List<Dictionary<string, string>>();
                Dictionary<string, string> dict;
                foreach (DataRow dr in dt.Rows)
                {
                    DateTime CreatedOn = Convert.ToDateTime(dr["CreatedOn"]);
                    dict = new Dictionary<string, string>();
                    dict.Add("CommentId", Convert.ToString(dr["CommentId"]));
                    dict.Add("Comment", Convert.ToString(dr["Comment"]));
                    dict.Add("CommentOn", CreatedOn.ToString("dd-MM-yyyy HH:mm:ss"));
                    dict.Add("Days", RelativeDatetime(CreatedOn));
                    dict.Add("UserId", Convert.ToString(dr["UserId"]));
                    int UserId = Convert.ToInt32(dr["UserId"]);
                    dict.Add("UserName", Convert.ToString(dr["UserName"]));
                    if (UserId == vUserId)
                    {
                        dict.Add("DeleteFlag", "1");
                    }
                    else
                    {
                        dict.Add("DeleteFlag", "0");
                    }
                    json.Add(dict);
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("Comments", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetPhotoCommentweb :" + ex.Message;
                return cErrorLog;
            }
        }

        /// <summary>
        /// Writes one user's likes and comments on an album to an XML file. The file has album and
        /// user header elements, one LikeComment element per row including IsPhotoCount, and the
        /// user's photo count at the end.
        /// </summary>
        public bool GetAlbumUserViewWeb(int vAlbumId, int vEventId, int vUserId, string filepath)
        {
            try
            {
                ClearErrors();
                string AlbumName = ocPhoto.GetAlbumName(vAlbumId);
                if (AlbumName == string.Empty)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                DataTable dtU = ocPhoto.GetEventUserName(vUserId, vEventId);
                if (dtU == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                string UserName = string.Empty;
                foreach (DataRow drU in dtU.Rows)
                {
                    UserName = Convert.ToString(drU["FirstName"]) + " " + Convert.ToString(drU["LastName"]);
                }
                DataTable dtL = ocPhoto.GetAlbumPhotoUserLikeCommentweb(vAlbumId, vUserId);
                if (dtL == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                XmlDocument document = new XmlDocument();
                XmlDeclaration dec = document.CreateXmlDeclaration("1.0", "utf-8", null);
                document.AppendChild(dec);
                XmlElement xmlPhotos = document.CreateElement("Photos");
                document.AppendChild(xmlPhotos);
                XmlElement xmlAlbumId = document.CreateElement("AlbumId");
                xmlAlbumId.InnerText = Convert.ToString(vAlbumId);
                xmlPhotos.AppendChild(xmlAlbumId);
                XmlElement xmlAlbumName = document.CreateElement("AlbumName");
                xmlAlbumName.InnerText = AlbumName;
                xmlPhotos.AppendChild(xmlAlbumName);
                XmlElement xmlUserId = document.CreateElement("UserId");
                xmlUserId.InnerText = Convert.ToString(vUserId);
                xmlPhotos.AppendChild(xmlUserId);
                XmlElement xmlUserName = document.CreateElement("UserName");
                xmlUserName.InnerText = UserName;
                xmlPhotos.AppendChild(xmlUserName);

                XmlElement xmlLikeComments = document.CreateElement("LikeComments");
                xmlPhotos.AppendChild(xmlLikeComments);
                // Writes one LikeComment element per row of the combined table, in the order the
                // rows come back.
                foreach (DataRow dr in dtL.Rows)
                {
                    XmlElement xmlLikeComment = document.CreateElement("LikeComment");
                    xmlLikeComments.AppendChild(xmlLikeComment);
                    int PhotoId = Convert.ToInt32(dr["PhotoId"]);
                    // IsPhotoCount is copied from the row into the output unchanged.
                    int IsPhotoCount = Convert.ToInt32(dr["IsPhotoCount"]);
                    string PhotoName = Convert.ToString(dr["PhotoName"]);
                    int LikeCount = Convert.ToInt32(dr["LikeCount"]);
                    string vComment = Convert.ToString(dr["Comment"]);
                    DateTime CreatedOn = Convert.ToDateTime(dr["CreatedOn"]);
                    XmlElement xmllPhotoId = document.CreateElement("PhotoId");
                    xmllPhotoId.InnerText = Convert.ToString(PhotoId);
                    xmlLikeComment.AppendChild(xmllPhotoId);
                    XmlElement xmllPhotoName = document.CreateElement("PhotoName");
                    xmllPhotoName.InnerText = PhotoName;
                    xmlLikeComment.AppendChild(xmllPhotoName);
                    string ImageUrl = string.Empty;
                    if (PhotoName != "")
                    {
                        string temUrl = ocComm.GetURL() + "AlbumImage//" + vAlbumId;
                        ImageUrl = temUrl + "//" + PhotoName;
                    }
                    XmlElement xmllImageURL = document.CreateElement("ImageURL");
                    xmllImageURL.InnerText = ImageUrl;
                    xmlLikeComment.AppendChild(xmllImageURL);
                    XmlElement xmllLikeCount = document.CreateElement("LikeCount");
                    xmllLikeCount.InnerText = Convert.ToString(LikeCount);
                    xmlLikeComment.AppendChild(xmllLikeCount);
                    XmlElement xmllComment = document.CreateElement("Comment");
                    xmllComment.InnerText = vComment;
                    xmlLikeComment.AppendChild(xmllComment);
                    XmlElement xmllCreatedOn = document.CreateElement("CreatedOn");
                    xmllCreatedOn.InnerText = CreatedOn.ToString("dd-MM-yyyy HH:mm:ss");
                    xmlLikeComment.AppendChild(xmllCreatedOn);
                    XmlElement xmllDays = document.CreateElement("Days");
                    xmllDays.InnerText = RelativeDatetime(CreatedOn);
                    xmlLikeComment.AppendChild(xmllDays);
                    XmlElement xmllIsPhotoCount = document.CreateElement("IsPhotoCount");
                    xmllIsPhotoCount.InnerText = Convert.ToString(IsPhotoCount);
                    xmlLikeComment.AppendChild(xmllIsPhotoCount);
                }

                // Zero photos is a normal result; the flag alone marks a failure. The count
                // element is appended after LikeComments.
                int PhotoCount = ocPhoto.GetAlbumUserPhotoCount(vAlbumId, vUserId);
                if (PhotoCount == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                XmlElement xmlPhotoCount = document.CreateElement("PhotoCount");
                xmlPhotoCount.InnerText = Convert.ToString(PhotoCount);
                xmlPhotos.AppendChild(xmlPhotoCount);

                document.Save(filepath);
                return true;

            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserViewWeb :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// XML-file version of the per-user like, comment and photo counts for an album. Unlike the
        /// JSON version, uploaders are mapped to event-role ids up front and merged with duplicate
        /// checks, and the host is not excluded.
        /// </summary>
        public bool GetAlbumUserLikeCommentCountWeb(int vAlbumId, int vEventId, string filepath, int vUserId)
        {
            try
            {
                ClearErrors();
                int vGuestId = ocPhoto.GetUserEventsIdForRole(vUserId, vEventId);
                if (vGuestId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }
                DataTable dtL = ocPhoto.GetAlbumUserLikeCount(vAlbumId, vEventId, vGuestId);
                if (dtL == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtC = ocPhoto.GetAlbumUserCommentCount(vAlbumId, vEventId, vGuestId);
                if (dtC == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtP = ocPhoto.GetAlbumUserPhotoCountByAlbum(vAlbumId, vEventId);
                if (dtP == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                foreach (DataRow dr in dtP.Rows)
                {
                    // Rewrites each uploader row's UserId in place to the event-role id, so the
                    // later Selects match dtU's ids. A lookup that returns 0 leaves that row with
                    // UserId 0.
                    dr["UserId"] = ocPhoto.GetUserEventsIdForRole(Convert.ToInt32(dr["UserId"]), vEventId);
                }

                DataTable dtU = new DataTable();
                dtU.Columns.Add("UserId", typeof(int));
                dtU.Columns.Add("UserName");
                foreach (DataRow dr in dtL.Rows)
                {
                    dtU.Rows.Add(new object[] { dr["UserId"], dr["UserName"] });
                }
                // Same union rules as the JSON version: copy without checks when dtU is empty,
                // otherwise add only ids not yet present.
                if (dtU.Rows.Count == 0)
                {
                    foreach (DataRow dr in dtC.Rows)
                    {
                        dtU.Rows.Add(new object[] { dr["UserId"], dr["UserName"] });
                    }
                }
                else
                {
                    foreach (DataRow dr in dtC.Rows)
                    {
                        int UserId = Convert.ToInt32(dr["UserId"]);
                        string UserName = Convert.ToString(dr["UserName"]);
                        DataRow[] drs = dtU.Select("UserId='" + UserId + "'");
                        if (drs.Length == 0)
                        {
                            dtU.Rows.Add(new object[] { UserId, UserName });
                        }
                    }
                }
                if (dtU.Rows.Count == 0)
                {
                    foreach (DataRow dr in dtP.Rows)
                    {
                        dtU.Rows.Add(new object[] { dr["UserId"], dr["UserName"] });
                    }
                }
                else
                {
                    foreach (DataRow dr in dtP.Rows)
                    {
                        int UserId = Convert.ToInt32(dr["UserId"]);
                        string UserName = Convert.ToString(dr["UserName"]);
                        DataRow[] drs = dtU.Select("UserId='" + UserId + "'");
                        if (drs.Length == 0)
                        {
                            dtU.Rows.Add(new object[] { UserId, UserName });
                        }
                    }
                }

                string AlbumName = ocPhoto.GetAlbumName(vAlbumId);
                if (AlbumName == string.Empty)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw new Exception(ocPhoto.ErrorLog);
                    }
                }

                XmlDocument document = new XmlDocument();
                XmlDeclaration dec = document.CreateXmlDeclaration("1.0", "utf-8", null);
                document.AppendChild(dec);
                XmlElement xmlAlbum = document.CreateElement("Album");
                document.AppendChild(xmlAlbum);
                XmlElement xmlAlbumId = document.CreateElement("AlbumId");
                xmlAlbumId.InnerText = Convert.ToString(vAlbumId);
                xmlAlbum.AppendChild(xmlAlbumId);
                XmlElement xmlAlbumName = document.CreateElement("AlbumName");
                xmlAlbumName.InnerText = AlbumName;
                xmlAlbum.AppendChild(xmlAlbumName);
                XmlElement xmlUsers = document.CreateElement("Users");
                xmlAlbum.AppendChild(xmlUsers);
                // Writes one User element per entry in dtU, in the order users were added: likers,
                // then commenters, then uploaders.
                foreach (DataRow dr in dtU.Rows)
                {
                    XmlElement xmlUser = document.CreateElement("User");
                    xmlUsers.AppendChild(xmlUser);
                    int UserId = Convert.ToInt32(dr["UserId"]);
                    string UserName = Convert.ToString(dr["UserName"]);
                    int LikeCount = 0;
                    int CommentCount = 0;
                    int PhotoCount = 0;
                    DataRow[] drLike = dtL.Select("UserId='" + UserId + "'");
                    if (drLike.Length != 0)
                    {
                        foreach (DataRow drs in drLike)
                        {
                            LikeCount = Convert.ToInt32(drs["LikeCount"]);
                        }
                    }
                    DataRow[] drComment = dtC.Select("UserId='" + UserId + "'");
                    if (drComment.Length != 0)
                    {
                        foreach (DataRow drs in drComment)
                        {
                            CommentCount = Convert.ToInt32(drs["CommentCount"]);
                        }
                    }
                    // The photo count is matched by the rewritten UserId, so it lines up with the
                    // like and comment counts for the same user.
                    DataRow[] drPhoto = dtP.Select("UserId='" + UserId + "'");
                    if (drPhoto.Length != 0)
                    {
                        foreach (DataRow drs in drPhoto)
                        {
                            PhotoCount = Convert.ToInt32(drs["PhotoCount"]);
                        }
                    }

                    XmlElement xmlUserId = document.CreateElement("UserId");
                    xmlUserId.InnerText = Convert.ToString(UserId);
                    xmlUser.AppendChild(xmlUserId);
                    XmlElement xmlUserName = document.CreateElement("UserName");
                    xmlUserName.InnerText = UserName;
                    xmlUser.AppendChild(xmlUserName);
                    XmlElement xmlLikeCount = document.CreateElement("LikeCount");
                    xmlLikeCount.InnerText = Convert.ToString(LikeCount);
                    xmlUser.AppendChild(xmlLikeCount);
                    XmlElement xmlCommentCount = document.CreateElement("CommentCount");
                    xmlCommentCount.InnerText = Convert.ToString(CommentCount);
                    xmlUser.AppendChild(xmlCommentCount);
                    XmlElement xmlPhotoCount = document.CreateElement("PhotoCount");
                    xmlPhotoCount.InnerText = Convert.ToString(PhotoCount);
                    xmlUser.AppendChild(xmlPhotoCount);

                }
                document.Save(filepath);
                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserLikeCommentCount :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes every access row of an album to an XML file. Each User has like, comment and
        /// upload flags, and OwnerFlag is 1 for host or bride/groom users. Unlike the JSON
        /// versions, rows are not grouped.
        /// </summary>
        public bool GetAlbumUserAccessWeb(int vAlbumId, int vEventId, string vSearchStr, string filepath)
        {
            try
            {
                ClearErrors();
                DataTable dt = ocPhoto.GetAlbumUserAccess(vAlbumId, vEventId, vSearchStr);
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                DataTable dtH = ocPhoto.GetEventHost(vEventId);
                if (dtH == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtBG = ocPhoto.GetEventBrideGroom(vEventId);
                if (dtBG == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }


                XmlDocument document = new XmlDocument();
                XmlDeclaration dec = document.CreateXmlDeclaration("1.0", "utf-8", null);
                document.AppendChild(dec);
                XmlElement xmlAccess = document.CreateElement("Access");
                document.AppendChild(xmlAccess);
                XmlElement xmlUserAccess = document.CreateElement("UserAccess");
                xmlAccess.AppendChild(xmlUserAccess);
                foreach (DataRow dr in dt.Rows)
                {
                    XmlElement xmlUser = document.CreateElement("User");
                    xmlUserAccess.AppendChild(xmlUser);
                    int UserId = Convert.ToInt32(dr["UserId"]);
                    string UserName = Convert.ToString(dr["UserName"]);
                    int LikeFlag = Convert.ToInt32(dr["LikeFlag"]);
                    int CommentFlag = Convert.ToInt32(dr["CommentFlag"]);
                    int UploadFlag = Convert.ToInt32(dr["UploadFlag"]);
                    XmlElement xmlUserId = document.CreateElement("UserId");
                    xmlUserId.InnerText = Convert.ToString(UserId);
                    xmlUser.AppendChild(xmlUserId);
                    XmlElement xmlUserName = document.CreateElement("UserName");
                    xmlUserName.InnerText = UserName;
                    xmlUser.AppendChild(xmlUserName);
                    XmlElement xmlLikeFlag = document.CreateElement("LikeFlag");
                    xmlLikeFlag.InnerText = Convert.ToString(LikeFlag);
                    xmlUser.AppendChild(xmlLikeFlag);
                    XmlElement xmlCommentFlag = document.CreateElement("CommentFlag");
                    xmlCommentFlag.InnerText = Convert.ToString(CommentFlag);
                    xmlUser.AppendChild(xmlCommentFlag);
                    XmlElement xmlUploadFlag = document.CreateElement("UploadFlag");
                    xmlUploadFlag.InnerText = Convert.ToString(UploadFlag);
                    xmlUser.AppendChild(xmlUploadFlag);
                    int OwnerFlag = 0;
                    DataRow[] drH = dtH.Select("UserId='" + UserId + "'");
                    if (drH.Length != 0)
                    {
                        OwnerFlag = 1;
                    }
                    DataRow[] drBG = dtBG.Select("UserId='" + UserId + "'");
                    if (drBG.Length != 0)
                    {
                        OwnerFlag = 1;
                    }
                    XmlElement xmlOwnerFlag = document.CreateElement("OwnerFlag");
                    xmlOwnerFlag.InnerText = Convert.ToString(OwnerFlag);
                    xmlUser.AppendChild(xmlOwnerFlag);

                }
                document.Save(filepath);

                return true;
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserAccessWeb :" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns album access in two shapes at once. UserAccess is a flat list of every user
        /// entry; Groups has one entry per group the caller can manage, with its guests nested
        /// under Guests. Each user entry repeats GroupId, GroupName and the group's count as
        /// GuestCount. It does not call ClearErrors.
        /// </summary>
        public string GetAlbumAllUserAccess(int vAlbumId, int vEventId, int vLUserId)
        {
            try
            {
                DataTable dt = ocPhoto.GetAlbumUserAccess(vAlbumId, vEventId, "");
                if (dt == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                // The caller's groups are looked up by event-role id, unlike
                // GetAlbumUserAccessCount, which passes the user id directly.
                int vGuestId = ocGuest.GetUserEventsIdForRole(vLUserId, vEventId);
                if (vGuestId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw new Exception(ocGuest.ErrorLog);
                    }
                }
                DataTable dts = ocPhoto.GetUserGroupAccess(vGuestId, vEventId);
                if (dts == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                DataTable dtH = ocPhoto.GetEventHost(vEventId);
                if (dtH == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }
                DataTable dtBG = ocPhoto.GetEventBrideGroom(vEventId);
                if (dtBG == null)
                {
                    throw new Exception(ocPhoto.ErrorLog);
                }

                List<Dictionary<string, object>> json = new List<Dictionary<string, object>>();
                Dictionary<string, object> dict;
                List<Dictionary<string, string>> jsonA = new List<Dictionary<string, string>>();
                // The outer loop runs over the caller's groups, so access rows in other groups
                // appear in neither view.
                foreach (DataRow drs in dts.Rows)
                {
                    List<Dictionary<string, string>> jsonGuests = new List<Dictionary<string, string>>();
                    Dictionary<string, string> dictGuest;
                    int GroupId = Convert.ToInt32(drs["GroupId"]);
                    string GroupName = Convert.ToString(drs["GroupName"]);
                    DataRow[] dr = dt.Select("GroupId='" + GroupId + "'");
                    // GrpCnt is the number of access rows in this group; it is written both on the
                    // group and on every guest entry.
                    int GrpCnt = dr.Length;
                    dict = new Dictionary<string, object>();
                    dict.Add("GroupId", Convert.ToString(GroupId));
                    dict.Add("GroupName", GroupName);
                    dict.Add("GroupCount", Convert.ToString(GrpCnt));
                    if (dr.Length != 0)
                    {
                        foreach (DataRow drG in dr)
                        {
                            dictGuest = new Dictionary<string, string>();
                            int UserId = Convert.ToInt32(drG["UserId"]);
                            string UserName = Convert.ToString(drG["UserName"]);
                            int LikeFlag = Convert.ToInt32(drG["LikeFlag"]);
                            int CommentFlag = Convert.ToInt32(drG["CommentFlag"]);
                            int UploadFlag = Convert.ToInt32(drG["UploadFlag"]);
                            dictGuest.Add("GroupId", Convert.ToString(GroupId));
                            dictGuest.Add("GroupName", GroupName);
                            dictGuest.Add("UserId", Convert.ToString(UserId));
                            dictGuest.Add("UserName", UserName);
                            dictGuest.Add("LikeFlag", Convert.ToString(LikeFlag));
                            dictGuest.Add("CommentFlag", Convert.ToString(CommentFlag));
                            dictGuest.Add("UploadFlag", Convert.ToString(UploadFlag));
                            int OwnerFlag = 0;
                            DataRow[] drH = dtH.Select("UserId='" + UserId + "'");
                            if (drH.Length != 0)
                            {
                                OwnerFlag = 1;
                            }
                            DataRow[] drBG = dtBG.Select("UserId='" + UserId + "'");
                            if (drBG.Length != 0)
                            {
                                OwnerFlag = 1;
                            }
                            dictGuest.Add("OwnerFlag", Convert.ToString(OwnerFlag));
                            dictGuest.Add("GuestCount", Convert.ToString(GrpCnt));
                            jsonGuests.Add(dictGuest);
                            // The same dictionary object goes into both lists, so the flat and
                            // nested views share identical entries.
                            jsonA.Add(dictGuest);
                        }
                    }
                    dict.Add("Guests", jsonGuests);
                    json.Add(dict);
                }
                Dictionary<string, object> dictMain = new Dictionary<string, object>();
                dictMain.Add("UserAccess", jsonA);
                dictMain.Add("Groups", json);
                return giveJson(dictMain);
            }
            catch (Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumAllUserAccess :" + ex.Message;
                // Returns an empty string on failure; ErrorLog holds the reason.
                return string.Empty;
            }
        }
        #endregion
    }
}
