/*
 * Builds XML report files and JSON status strings for photo albums of an event, drawing album,
 * access, host and couple data from PhotoAlbumCL and a user's event role from Guest.Guest. Each
 * public method first clears the shared error flag and log, then fetches DataTables. A null table,
 * or a 0 result while the source object's own ErrorFlag is set, counts as failure and throws that
 * source's ErrorLog. The XML methods build a document in memory and save it to the caller's path
 * only after every row is written, returning true or false. The two upload methods copy files from
 * a per-session temp folder into an album folder and return a JSON object with success and data
 * keys. Any exception is caught, recorded in ErrorFlag and ErrorLog with the method's label in
 * front, and turned into a false or success "0" result.
 */
using System;
using System.Data;
using System.Xml;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using System.IO;
using System.IO.Compression;
using Guest;
using System.Collections.Generic;

namespace PhotoAlbum
{
    /// <summary>
    /// Holds one instance of each data helper for its lifetime, so calls on the same PAWeb share
    /// those helpers and one error state; read ErrorFlag and ErrorLog after a call and before the
    /// next public call clears them.
    /// </summary>
    public class PAWeb
    {
        /// <summary>
        /// Set to true only in a catch block; reset by ClearErrors at the start of every public
        /// operation.
        /// </summary>
        bool cErrorFlag;
        /// <summary>
        /// Holds the last failure message with the operation label and a colon in front, e.g.
        /// GetAlbumUserAccess :&lt;message&gt;.
        /// </summary>
        string cErrorLog;
        /// <summary>
        /// Data source for albums, likes, comments, photo counts, access rows, hosts and the
        /// couple; its null or flagged results are turned into exceptions here.
        /// </summary>
        PhotoAlbumCL ocPhoto;
        /// <summary>
        /// Used only by StorePhotoAlbumImg for the grant-access-to-all step, which answers with a
        /// JSON string.
        /// </summary>
        PAXmlJson ocPhotoxml;
        /// <summary>
        /// Used only to read the user's event role in GetPhotoAlbumDetails.
        /// </summary>
        Guest.Guest ocGuest;
        /// <summary>
        /// Supplies the base URL for image links and the named folders AlbumCoverImage, AlbumImage
        /// and Temp used for file copies.
        /// </summary>
        Common.clsComman ocComm = new Common.clsComman();

        /// <summary>
        /// Called first by each public method so a flag from an earlier call can't leak into the
        /// next result.
        /// </summary>
        public void ClearErrors()
        {
            cErrorFlag = false;
            cErrorLog = String.Empty;
        }

        /// <summary>
        /// The next public call clears whatever a caller sets here.
        /// </summary>
        public bool ErrorFlag
        {
            get
            {
                return (this.cErrorFlag);
            }
            set
            {
                cErrorFlag = value;
            }
        }

        /// <summary>
        /// The JSON-returning methods put this same text in their data field on failure.
        /// </summary>
        public String ErrorLog
        {
            get
            {
                return (this.cErrorLog);
            }
            set
            {
                cErrorLog = value;
            }
        }

        /// <summary>
        /// Creates fresh helper instances; ocComm is already set by its field initializer.
        /// </summary>
        public PAWeb()
        {
            this.ocPhoto = new PhotoAlbumCL();
            this.ocPhotoxml = new PAXmlJson();
            this.ocGuest = new Guest.Guest();
        }
        /// <summary>
        /// Returns true when filePath, fully resolved, lies inside folderPath. The folder gets
        /// exactly one DirectorySeparatorChar at its end, so a prefix match can't accept a sibling:
        /// with folder Temp/ab, the file Temp/abc/x.jpg doesn't start with .../Temp/ab plus a
        /// separator and fails. Resolving also folds .. segments, so Temp/ab/../x.jpg lands outside
        /// Temp/ab and fails. The comparison ignores case.
        /// </summary>
        private static bool IsWithinFolder(String folderPath, String filePath)
        {
            // Adding "/" before GetFullPath and then trimming both separator kinds gives the same
            // result whether or not the caller passed a trailing slash.
            String lsFolder = Path.GetFullPath(folderPath + "/").TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(filePath).StartsWith(lsFolder, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Serializes with Jayrock; a Dictionary&lt;string,string&gt; comes out as a JSON object
        /// with one string member per key, e.g. success and data.
        /// </summary>
        private String giveJson(object convertme)
        {
            return JsonConvert.ExportToString(convertme);
        }

        /// <summary>
        /// Writes an Albums XML file at pfilepath: a RoleId element with the user's event role,
        /// then one Album per row of the event's album table with ids, names, an image URL and
        /// like, comment and photo counts. Each album costs three more data calls for its counts.
        /// Returns false, with the error log set, if any fetch, cast or the save fails.
        /// </summary>
        public bool GetPhotoAlbumDetails(int vEventId, int vUserId, string pfilepath)
        {
            try
            {
                this.ClearErrors();
                // A null table is the failure signal; an empty table is valid and yields an Albums
                // element holding only RoleId.
                DataTable dtAlbums = ocPhoto.GetPhotoAlbumDetails(vEventId, vUserId);
                if (dtAlbums == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }
                //get user eventrole 
                int liRoleId = ocGuest.GetUserEventRole(vUserId, vEventId);
                // A role of 0 is written as-is unless ocGuest also reports an error, so a user
                // with no role still gets the album list.
                if (liRoleId == 0)
                {
                    if (ocGuest.ErrorFlag)
                    {
                        throw (new System.Exception(ocGuest.ErrorLog));
                    }
                }

                //create xml document
                XmlDocument xmldoc = new XmlDocument();
                // Save writes the file with the utf-8 encoding named in this declaration.
                XmlDeclaration xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldoc.AppendChild(xmldecl);
                XmlElement node = xmldoc.CreateElement("Albums");
                xmldoc.AppendChild(node);

                //role id 
                XmlElement nodeRoleId = xmldoc.CreateElement("RoleId");
                // RoleId is appended before any Album, so it is always the first child of Albums.
                nodeRoleId.InnerText = liRoleId.ToString();
                node.AppendChild(nodeRoleId);

                //add albums
                foreach (DataRow dr in dtAlbums.Rows)
                {
                    XmlElement nodeAlbum = xmldoc.CreateElement("Album");
                    node.AppendChild(nodeAlbum);

                    //album id 
                    XmlElement nodeAlbumId = xmldoc.CreateElement("AlbumId");
                    // Convert.ToString turns a DBNull cell into an empty string, so null text
                    // columns become empty elements instead of errors.
                    nodeAlbumId.InnerText = Convert.ToString(dr["AlbumId"]);
                    nodeAlbum.AppendChild(nodeAlbumId);

                    //album details
                    XmlElement nodeAlbumName = xmldoc.CreateElement("AlbumName");
                    nodeAlbumName.InnerText = Convert.ToString(dr["AlbumName"]);
                    nodeAlbum.AppendChild(nodeAlbumName);
                    XmlElement nodeOccId = xmldoc.CreateElement("OccId");
                    nodeOccId.InnerText = Convert.ToString(dr["OccId"]);
                    nodeAlbum.AppendChild(nodeOccId);
                    XmlElement nodeOccName = xmldoc.CreateElement("OccName");
                    nodeOccName.InnerText = Convert.ToString(dr["OccName"]);
                    nodeAlbum.AppendChild(nodeOccName);
                    XmlElement nodeEventId = xmldoc.CreateElement("EventId");
                    nodeEventId.InnerText = Convert.ToString(dr["EventId"]);
                    nodeAlbum.AppendChild(nodeEventId);
                    XmlElement nodeEventName = xmldoc.CreateElement("EventName");
                    nodeEventName.InnerText = Convert.ToString(dr["EventName"]);
                    nodeAlbum.AppendChild(nodeEventName);
                    XmlElement nodeOccImage = xmldoc.CreateElement("OccImage");
                    nodeOccImage.InnerText = Convert.ToString(dr["OccImage"]);
                    nodeAlbum.AppendChild(nodeOccImage);
                    //Image path && details
                    int vAlbumId = Convert.ToInt32(dr["AlbumId"]);
                    int vOccId = Convert.ToInt32(dr["OccId"]);
                    String lsFileName = Convert.ToString(dr["OccImage"]);
                    String lsFile = string.Empty;
                    // An empty OccImage leaves the URL empty. Example: OccId 12 and OccImage
                    // party.jpg give GetURL() + Eventimage//12//party.jpg, with the doubled
                    // slashes kept as written.
                    if (lsFileName != "")
                    {
                        lsFile = ocComm.GetURL() + "Eventimage//" + vOccId + "//" + lsFileName;
                    }

                    // The element is appended now and its text may be replaced below; changing the
                    // text still changes the appended node.
                    XmlElement nodeImageURL = xmldoc.CreateElement("ImageURL");
                    nodeImageURL.InnerText = lsFile;
                    nodeAlbum.AppendChild(nodeImageURL);

                    //Album cover image
                    String AlbumCoverImg = Convert.ToString(dr["CoverImage"]);
                    String PhotoPath = string.Empty;
                    // A cover image, when present, wins over the occasion image: AlbumId 7 with
                    // cover c.jpg sets ImageURL to GetURL() + //AlbumCoverImage//7//c.jpg.
                    if (AlbumCoverImg != "")
                    {
                        PhotoPath = ocComm.GetURL() + "//AlbumCoverImage//" + vAlbumId + "//" + AlbumCoverImg;
                    }
                    if (PhotoPath != "")
                    {
                        nodeImageURL.InnerText = PhotoPath;
                    }

                    //like details
                    int likecnt = ocPhoto.GetAlbuLikeCount(vAlbumId);
                    // Zero likes is a valid count; it counts as failure only when ocPhoto's
                    // ErrorFlag is also set.
                    if (likecnt == 0)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw (new System.Exception(ocPhoto.ErrorLog));
                        }
                    }


                    // Only the number of returned comment rows is used; a null table means the
                    // fetch failed.
                    DataTable dtComments = ocPhoto.GetAlbumComment(vAlbumId);
                    if (dtComments == null)
                    {
                        throw (new System.Exception(ocPhoto.ErrorLog));
                    }
                    int commentcnt = dtComments.Rows.Count;

                    //count of photo
                    int photocnt = ocPhoto.GetAlbumPhotoCount(vAlbumId);
                    // Same rule as the like count: zero photos is valid unless ocPhoto flags an
                    // error.
                    if (photocnt == 0)
                    {
                        if (ocPhoto.ErrorFlag)
                        {
                            throw (new System.Exception(ocPhoto.ErrorLog));
                        }
                    }

                    // LikeCount, CommentCount and PhotoCount follow ImageURL in each Album, in
                    // that order.
                    XmlElement nodelikecnt = xmldoc.CreateElement("LikeCount");
                    nodelikecnt.InnerText = Convert.ToString(likecnt);
                    nodeAlbum.AppendChild(nodelikecnt);

                    XmlElement nodecommentcnt = xmldoc.CreateElement("CommentCount");
                    nodecommentcnt.InnerText = Convert.ToString(commentcnt);
                    nodeAlbum.AppendChild(nodecommentcnt);

                    XmlElement nodephotocnt = xmldoc.CreateElement("PhotoCount");
                    nodephotocnt.InnerText = Convert.ToString(photocnt);
                    nodeAlbum.AppendChild(nodephotocnt);



                }

                //save the file
                xmldoc.Save(pfilepath);
                // Reached only after the file was written; Save above overwrites any existing file
                // at pfilepath.
                return true;
            }
            catch (System.Exception ex)
            {
                // Any exception from a data call, a column cast or the save lands here; failures
                // before the save leave the file at pfilepath untouched.
                cErrorFlag = true;
                cErrorLog = "GetPhotoAlbumDetails :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Writes a UserAccess XML with one Group per group returned for vUserId in the event. Each
        /// Group holds GroupId, GroupName and GuestCount, the number of album access rows in that
        /// group. The access table is fetched with an empty search string. Groups found only in the
        /// access table are not listed, and a listed group with no access rows gets GuestCount 0.
        /// </summary>
        public bool GetAlbumUserAccessCount(int vAlbumId, int vEventId, int vUserId, string pfilepath)
        {
            try
            {
                this.ClearErrors();

                DataTable dtAlbumuserAccess = ocPhoto.GetAlbumUserAccess(vAlbumId, vEventId, "");
                if (dtAlbumuserAccess == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }

                //get all user group in event
                DataTable dtUserGroup = ocPhoto.GetUserGroupAccess(vUserId, vEventId);
                // The groups to list come from this table, not from the access rows.
                if (dtUserGroup == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }
                //create xml document
                XmlDocument xmldoc = new XmlDocument();
                XmlDeclaration xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldoc.AppendChild(xmldecl);
                XmlElement node = xmldoc.CreateElement("UserAccess");
                xmldoc.AppendChild(node);

                //add group and group count
                foreach (DataRow drUserGroup in dtUserGroup.Rows)
                {
                    int vGroupId = Convert.ToInt32(drUserGroup["GroupId"]);
                    String vGroupName = Convert.ToString(drUserGroup["GroupName"]);


                    // The element is named Group; nodeAlbum is only the variable name.
                    XmlElement nodeAlbum = xmldoc.CreateElement("Group");
                    node.AppendChild(nodeAlbum);

                    //group id 
                    XmlElement nodeGroupId = xmldoc.CreateElement("GroupId");
                    nodeGroupId.InnerText = Convert.ToString(vGroupId);
                    nodeAlbum.AppendChild(nodeGroupId);

                    //group name
                    XmlElement nodeGroupName = xmldoc.CreateElement("GroupName");
                    nodeGroupName.InnerText = vGroupName;
                    nodeAlbum.AppendChild(nodeGroupName);

                    //filter the datatable
                    DataRow[] drSel = dtAlbumuserAccess.Select("GroupId='" + vGroupId + "'");
                    // The filter above is a DataTable expression such as GroupId='5'; its match
                    // count becomes GuestCount, e.g. 3 access rows with GroupId 5 give GuestCount
                    // 3.
                    int liCount = drSel.Length;

                    XmlElement nodeguestCount = xmldoc.CreateElement("GuestCount");
                    nodeguestCount.InnerText = Convert.ToString(liCount);
                    nodeAlbum.AppendChild(nodeguestCount);


                }

                //save the file
                xmldoc.Save(pfilepath);
                return true;
            }
            catch (System.Exception ex)
            {
                // The label in front of the message tells which method failed.
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserAccessCount :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Writes a UserAccess XML listing only the users of group vGroupId among the album's
        /// access rows, narrowed by vSearchStr, with their like, comment and upload flags and an
        /// OwnerFlag. Each user gets its own element named Group, with no group id or name inside.
        /// When no row matches, the file is still written with an empty UserAccess root.
        /// </summary>
        public bool GetAlbumUserAccessGroup(int vAlbumId, int vEventId, string vSearchStr, int vGroupId, string pfilepath)
        {
            try
            {
                this.ClearErrors();
                DataTable dtAlbumuserAccess = ocPhoto.GetAlbumUserAccess(vAlbumId, vEventId, vSearchStr);
                if (dtAlbumuserAccess == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }

                // Host and couple tables are fetched once and searched per user to set OwnerFlag.
                DataTable dtHost = ocPhoto.GetEventHost(vEventId);
                if (dtHost == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }

                DataTable dtBrideGroom = ocPhoto.GetEventBrideGroom(vEventId);
                if (dtBrideGroom == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }
                //create xml document
                XmlDocument xmldoc = new XmlDocument();
                XmlDeclaration xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldoc.AppendChild(xmldecl);
                XmlElement node = xmldoc.CreateElement("UserAccess");
                xmldoc.AppendChild(node);
                //filter the datatable
                DataRow[] drSel = dtAlbumuserAccess.Select("GroupId='" + vGroupId + "'");
                // for each user in the group

                if (drSel.Length != 0)
                {
                    foreach (DataRow drsel in drSel)
                    {
                        // Convert.ToInt32 on the id and flag columns throws for DBNull, which
                        // fails the whole call.
                        int vUserId = Convert.ToInt32(drsel["UserId"]);
                        String vUserName = Convert.ToString(drsel["UserName"]);
                        int vLikeFlag = Convert.ToInt32(drsel["LikeFlag"]);
                        int vCommentFlag = Convert.ToInt32(drsel["CommentFlag"]);
                        int vUploadFlag = Convert.ToInt32(drsel["UploadFlag"]);
                        XmlElement nodeAlbum = xmldoc.CreateElement("Group");
                        node.AppendChild(nodeAlbum);

                        //user id 
                        XmlElement nodeUserId = xmldoc.CreateElement("UserId");
                        nodeUserId.InnerText = Convert.ToString(vUserId);
                        nodeAlbum.AppendChild(nodeUserId);

                        //user name
                        XmlElement nodeUserName = xmldoc.CreateElement("UserName");
                        nodeUserName.InnerText = vUserName;
                        nodeAlbum.AppendChild(nodeUserName);

                        //like flag
                        XmlElement nodeLikeFlag = xmldoc.CreateElement("LikeFlag");
                        nodeLikeFlag.InnerText = Convert.ToString(vLikeFlag);
                        nodeAlbum.AppendChild(nodeLikeFlag);

                        //comment flag 
                        XmlElement nodeCommentFlag = xmldoc.CreateElement("CommentFlag");
                        nodeCommentFlag.InnerText = Convert.ToString(vCommentFlag);
                        nodeAlbum.AppendChild(nodeCommentFlag);

                        //Upload flag
                        XmlElement nodeUploadFlag = xmldoc.CreateElement("UploadFlag");
                        nodeUploadFlag.InnerText = Convert.ToString(vUploadFlag);
                        nodeAlbum.AppendChild(nodeUploadFlag);

                        //check user is the host or couple
                        int liFlag = 0;
                        // OwnerFlag is 1 when the user id appears in the host table, the couple
                        // table or both, else 0; e.g. a user found only among the hosts gets 1.
                        DataRow[] drSelHostChk = dtHost.Select("UserId='" + vUserId + "'");
                        if (drSelHostChk.Length != 0)
                        {
                            liFlag = 1;
                        }
                        DataRow[] drSelBrideGroomChk = dtBrideGroom.Select("UserId='" + vUserId + "'");
                        if (drSelBrideGroomChk.Length != 0)
                        {
                            liFlag = 1;
                        }
                        // OwnerFlag is the last child of each user's element.
                        XmlElement nodeOwnerFlag = xmldoc.CreateElement("OwnerFlag");
                        nodeOwnerFlag.InnerText = Convert.ToString(liFlag);
                        nodeAlbum.AppendChild(nodeOwnerFlag);

                    }

                }

                //save the file
                xmldoc.Save(pfilepath);
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserAccessGroup :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Writes a UserAccess XML with one flat Group element per access row of the album,
        /// narrowed by vSearchStr and visited group by group, then one AccessCount element. Each
        /// element repeats the group id and name beside the user's id, name, three flags and
        /// OwnerFlag. AccessCount counts users outside the event's Couple group whose like, comment
        /// and upload flags are all nonzero.
        /// </summary>
        public bool GetAlbumUserAccess(int vAlbumId, int vEventId, string pfilepath, string vSearchStr)
        {
            try
            {
                this.ClearErrors();
                DataTable dtAlbumuserAccess = ocPhoto.GetAlbumUserAccess(vAlbumId, vEventId, vSearchStr);
                if (dtAlbumuserAccess == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }
                // The Couple group's id is looked up by name; 0 without an ErrorFlag means none
                // was found, and then only rows with GroupId 0 are left out of the count.
                int vCoupleGroupId = ocPhoto.GetEventGroupIdByGroupName(vEventId, "Couple");
                if (vCoupleGroupId == 0)
                {
                    if (ocPhoto.ErrorFlag)
                    {
                        throw (new System.Exception(ocPhoto.ErrorLog));
                    }
                }
                DataTable dtHost = ocPhoto.GetEventHost(vEventId);
                if (dtHost == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }

                DataTable dtBrideGroom = ocPhoto.GetEventBrideGroom(vEventId);
                if (dtBrideGroom == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }
                //create xml document
                XmlDocument xmldoc = new XmlDocument();
                XmlDeclaration xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldoc.AppendChild(xmldecl);
                XmlElement node = xmldoc.CreateElement("UserAccess");
                xmldoc.AppendChild(node);

                //get distinct group
                DataTable dtGroupName = dtAlbumuserAccess.DefaultView.ToTable(true, "GroupId", "GroupName");

                //for each group 
                int liUserTotalCount = 0;
                // Groups come from ToTable(true, GroupId, GroupName), one row per distinct pair in
                // view order; each pair's users are then selected by GroupId alone.
                foreach (DataRow drGroupName in dtGroupName.Rows)
                {
                    int vGroupId = Convert.ToInt32(drGroupName["GroupId"]);
                    String vGroupName = Convert.ToString(drGroupName["GroupName"]);
                    int liCnt = 0;
                    //filter the datatable
                    DataRow[] drSel = dtAlbumuserAccess.Select("GroupId='" + vGroupId + "'");

                    // for each user in the group
                    if (drSel.Length != 0)
                    {
                        foreach (DataRow drsel in drSel)
                        {
                            int vUserId = Convert.ToInt32(drsel["UserId"]);
                            String vUserName = Convert.ToString(drsel["UserName"]);
                            int vLikeFlag = Convert.ToInt32(drsel["LikeFlag"]);
                            int vCommentFlag = Convert.ToInt32(drsel["CommentFlag"]);
                            int vUploadFlag = Convert.ToInt32(drsel["UploadFlag"]);
                            // Example: Couple id 3; a user in group 7 with flags 1,1,1 adds one,
                            // the same user with 1,0,1 adds none, and a Couple user with 1,1,1
                            // adds none. The & evaluates all three comparisons, which gives the
                            // same result as && here.
                            if (vCoupleGroupId != vGroupId)
                            {
                                if (vLikeFlag != 0 & vCommentFlag != 0 & vUploadFlag != 0)
                                {
                                    liUserTotalCount++;
                                }
                            }
                            // Rows are written flat under UserAccess in group order, not nested
                            // per group.
                            XmlElement nodeAlbum = xmldoc.CreateElement("Group");
                            node.AppendChild(nodeAlbum);

                            //group id 
                            XmlElement nodeGroupId = xmldoc.CreateElement("GroupId");
                            nodeGroupId.InnerText = Convert.ToString(vGroupId);
                            nodeAlbum.AppendChild(nodeGroupId);

                            XmlElement nodeGroupName = xmldoc.CreateElement("GroupName");
                            nodeGroupName.InnerText = vGroupName;
                            nodeAlbum.AppendChild(nodeGroupName);

                            //user id 
                            XmlElement nodeUserId = xmldoc.CreateElement("UserId");
                            nodeUserId.InnerText = Convert.ToString(vUserId);
                            nodeAlbum.AppendChild(nodeUserId);

                            //user name
                            XmlElement nodeUserName = xmldoc.CreateElement("UserName");
                            nodeUserName.InnerText = vUserName;
                            nodeAlbum.AppendChild(nodeUserName);

                            //like flag
                            XmlElement nodeLikeFlag = xmldoc.CreateElement("LikeFlag");
                            nodeLikeFlag.InnerText = Convert.ToString(vLikeFlag);
                            nodeAlbum.AppendChild(nodeLikeFlag);

                            //comment flag 
                            XmlElement nodeCommentFlag = xmldoc.CreateElement("CommentFlag");
                            nodeCommentFlag.InnerText = Convert.ToString(vCommentFlag);
                            nodeAlbum.AppendChild(nodeCommentFlag);

                            //Upload flag
                            XmlElement nodeUploadFlag = xmldoc.CreateElement("UploadFlag");
                            nodeUploadFlag.InnerText = Convert.ToString(vUploadFlag);
                            nodeAlbum.AppendChild(nodeUploadFlag);

                            //check user is the host or couple
                            int liFlag = 0;
                            // Same owner test as the other access reports: a match in either the
                            // host or the couple table sets 1.
                            DataRow[] drSelHostChk = dtHost.Select("UserId='" + vUserId + "'");
                            if (drSelHostChk.Length != 0)
                            {
                                liFlag = 1;
                            }
                            DataRow[] drSelBrideGroomChk = dtBrideGroom.Select("UserId='" + vUserId + "'");
                            if (drSelBrideGroomChk.Length != 0)
                            {
                                liFlag = 1;
                            }
                            XmlElement nodeOwnerFlag = xmldoc.CreateElement("OwnerFlag");
                            nodeOwnerFlag.InnerText = Convert.ToString(liFlag);
                            nodeAlbum.AppendChild(nodeOwnerFlag);
                            liCnt++;
                        }
                    }
                }

                //Add the total count of users outside the couple group that have like, comment and upload access
                XmlElement nodeTotalUser = xmldoc.CreateElement("AccessCount");
                // AccessCount is appended after every Group, so it is the last child of
                // UserAccess.
                nodeTotalUser.InnerText = Convert.ToString(liUserTotalCount);
                node.AppendChild(nodeTotalUser);

                //save the file
                xmldoc.Save(pfilepath);
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumUserAccess :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Creates an album, optionally copies a cover image from the session's temp folder and
        /// records it, grants access to every host and bride/groom user, then asks ocPhotoxml to
        /// grant access to all. Returns JSON with success "1" and the new album id as data, or
        /// success "0" and the error text. Earlier steps are not undone when a later one throws, so
        /// the stored album and any copied cover stay in place.
        /// </summary>
        public String StorePhotoAlbumImg(String AlbumName, int OccId, int EventId, int UserId, String sessionId, String vPhotoName)
        {
            try
            {
                this.ClearErrors();
                // Zero is the failure signal for the new album id; every later step uses this id.
                int vAlbumId = ocPhoto.StorePhotoAlbum(AlbumName, OccId, EventId, UserId);
                if (vAlbumId == 0)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }
                //store album Cover image
                if (vPhotoName != "")
                {
                    // The file is read from Temp/<sessionId>/<vPhotoName> and written to
                    // AlbumCoverImage/<albumId>/<vPhotoName>, with folder roots from
                    // ocComm.GetFilePath; an empty cover name skips the copy and the cover record.
                    String FOLDER_NAME = string.Empty;
                    String TempFolderPath = string.Empty;
                    FOLDER_NAME = ocComm.GetFilePath("AlbumCoverImage");
                    String TempRootPath = ocComm.GetFilePath("Temp");
                    TempFolderPath = TempRootPath + "/" + sessionId;
                    String AlbumFolderPath = FOLDER_NAME + "/" + Convert.ToString(vAlbumId);
                    // The album folder is created before the path check below, so it exists even
                    // when the name is then rejected.
                    if (!System.IO.Directory.Exists(AlbumFolderPath))
                    {
                        System.IO.Directory.CreateDirectory(AlbumFolderPath);
                    }

                    String sPath = AlbumFolderPath + "/" + vPhotoName;
                    String Tempname = TempFolderPath + "/" + vPhotoName;
                    // Three checks: the temp file stays under the Temp root and under this
                    // session's folder, and the target stays under this album's folder. A name
                    // like ../other/x.jpg resolves outside them and is rejected before any copy.
                    if (!IsWithinFolder(TempRootPath, Tempname) || !IsWithinFolder(TempFolderPath, Tempname) || !IsWithinFolder(AlbumFolderPath, sPath))
                    {
                        throw (new System.Exception("Invalid file name."));
                    }
                    // A file with the same name already in the album folder is kept, but the cover
                    // record is still stored.
                    if (!File.Exists(sPath))
                    {
                        File.Copy(Tempname, sPath, true);
                    }

                    //Store images in Album cover image
                    bool bflag = ocPhoto.StoreAlbumCoverImage(vAlbumId, vPhotoName, UserId);
                    // StoreAlbumCoverImage reports failure by returning false.
                    if (!bflag)
                    {
                        throw (new System.Exception(ocPhoto.ErrorLog));
                    }
                }
                //give access to host
                DataTable dtHost = ocPhoto.GetEventHost(EventId);
                if (dtHost == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }

                // Each host gets an access row for the new album, recorded with UserId as the
                // granting user; the first false result stops the loop and the call.
                foreach (DataRow dr in dtHost.Rows)
                {
                    int vuserId = Convert.ToInt32(dr["UserId"]);
                    bool bflag = ocPhoto.StoreAlbumAccess(vAlbumId, vuserId, EventId, UserId);
                    if (!bflag)
                    {
                        throw (new System.Exception(ocPhoto.ErrorLog));
                    }
                }
                //give access to bride and grrom
                DataTable dtBrideGroom = ocPhoto.GetEventBrideGroom(EventId);
                if (dtBrideGroom == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }
                // Bride and groom users get access the same way; a user who is both a host and in
                // this table gets StoreAlbumAccess called twice.
                foreach (DataRow dr in dtBrideGroom.Rows)
                {
                    int vuserId = Convert.ToInt32(dr["UserId"]);
                    bool bflag = ocPhoto.StoreAlbumAccess(vAlbumId, vuserId, EventId, UserId);
                    if (!bflag)
                    {
                        throw (new System.Exception(ocPhoto.ErrorLog));
                    }
                }


                //give grant access to all 

                String lsJson = ocPhotoxml.StoreAlbumAccessAll_New(vAlbumId, EventId, UserId, "", 0,"");
                // An empty reply means the grant-to-all step failed, and ocPhotoxml's ErrorLog
                // becomes the message.
                if (lsJson == String.Empty)
                {
                    throw (new System.Exception(ocPhotoxml.ErrorLog));
                }
                //Read the result and convert it to json object
                String success = string.Empty;
                String data = string.Empty;
                // The reply is parsed as a JSON object; text that isn't one makes Import throw,
                // which is caught below.
                JsonObject reader = JsonConvert.Import<JsonObject>(lsJson);
                // A missing success key leaves success empty, which isn't "0", so the step is
                // taken as successful.
                if (reader.Contains("success"))
                {
                    success = Convert.ToString(reader["success"]);
                }
                if (reader.Contains("data"))
                {
                    data = Convert.ToString(reader["data"]);
                }
                // Only the exact text "0" counts as failure; the reply's data text becomes the
                // error message.
                if (success == "0")
                {
                    throw (new System.Exception(data));
                }

                //return json string
                Dictionary<string, string> convertme = new Dictionary<string, string>();
                // On success data holds the new album id as text, e.g. success "1" and data "42".
                convertme.Add("success", "1");
                convertme.Add("data", Convert.ToString(vAlbumId));
                return giveJson(convertme);

            }
            catch (System.Exception ex)
            {
                // The log and the returned data both carry the StorePhotoAlbumWithOutImg label, so
                // callers reading either see that text.
                cErrorFlag = true;
                cErrorLog = "StorePhotoAlbumWithOutImg :" + ex.Message;
                Dictionary<string, string> convertme1 = new Dictionary<string, string>();
                convertme1.Add("success", "0");
                convertme1.Add("data", "StorePhotoAlbumWithOutImg :" + ex.Message);
                return giveJson(convertme1);



            }
        }
        /// <summary>
        /// Writes a nested UserAccess XML: one Group per group returned for vLUserId, each with
        /// GroupId, GroupName, GroupCount and a Users element holding one User per album access row
        /// in that group. Each User repeats the group id and name, adds the user's id, name, three
        /// flags and OwnerFlag, and ends with GuestCount, the same value as its group's GroupCount.
        /// The access table is not narrowed by a search string.
        /// </summary>
        public bool GetAlbumAllUserAccessXML(int vAlbumId, int vEventId, int vLUserId, string pFilepath)
        {
            try
            {
                this.ClearErrors();
                
                DataTable dtAlbumuserAccess = ocPhoto.GetAlbumUserAccess(vAlbumId, vEventId, "");
                if (dtAlbumuserAccess == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }

                //get all user group in event
                DataTable dtUserGroup = ocPhoto.GetUserGroupAccess(vLUserId, vEventId);
                if (dtUserGroup == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }
                // Host and couple tables feed OwnerFlag for each listed user.
                DataTable dtHost = ocPhoto.GetEventHost(vEventId);
                if (dtHost == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }

                DataTable dtBrideGroom = ocPhoto.GetEventBrideGroom(vEventId);
                if (dtBrideGroom == null)
                {
                    throw (new System.Exception(ocPhoto.ErrorLog));
                }
                //create xml document
                XmlDocument xmldoc = new XmlDocument();
                XmlDeclaration xmldecl = xmldoc.CreateXmlDeclaration("1.0", "utf-8", null);
                xmldoc.AppendChild(xmldecl);
                XmlElement node = xmldoc.CreateElement("UserAccess");
                xmldoc.AppendChild(node);

                //add group and group count
                foreach (DataRow drUserGroup in dtUserGroup.Rows)
                {
                    int vGroupId = Convert.ToInt32(drUserGroup["GroupId"]);
                    String vGroupName = Convert.ToString(drUserGroup["GroupName"]);

                    //filter the datatable
                    DataRow[] drSel = dtAlbumuserAccess.Select("GroupId='" + vGroupId + "'");
                    // GroupCount is the number of access rows with a matching GroupId, e.g. 4 rows
                    // give 4; a group with none gets 0 and an empty Users element.
                    int liCount = drSel.Length;


                    XmlElement nodeGroup = xmldoc.CreateElement("Group");
                    node.AppendChild(nodeGroup);

                    //group id 
                    XmlElement nodeGroupId = xmldoc.CreateElement("GroupId");
                    nodeGroupId.InnerText = Convert.ToString(vGroupId);
                    nodeGroup.AppendChild(nodeGroupId);

                    //group name
                    XmlElement nodeGroupName = xmldoc.CreateElement("GroupName");
                    nodeGroupName.InnerText = vGroupName;
                    nodeGroup.AppendChild(nodeGroupName);

                    //gropu count
                    XmlElement nodeguestCount = xmldoc.CreateElement("GroupCount");
                    nodeguestCount.InnerText = Convert.ToString(liCount);
                    nodeGroup.AppendChild(nodeguestCount);

                    // Users is added even when the group has no members, so every Group has the
                    // same four children.
                    XmlElement nodeUsers = xmldoc.CreateElement("Users");
                    nodeGroup.AppendChild(nodeUsers);

                    // for each user in the group
                    if (drSel.Length != 0)
                    {
                        foreach (DataRow drsel in drSel)
                        {
                            XmlElement nodeUser = xmldoc.CreateElement("User");
                            nodeUsers.AppendChild(nodeUser);
                            // Convert.ToInt32 on a DBNull id or flag throws and fails the whole
                            // report.
                            int vUserId = Convert.ToInt32(drsel["UserId"]);
                            String vUserName = Convert.ToString(drsel["UserName"]);
                            int vLikeFlag = Convert.ToInt32(drsel["LikeFlag"]);
                            int vCommentFlag = Convert.ToInt32(drsel["CommentFlag"]);
                            int vUploadFlag = Convert.ToInt32(drsel["UploadFlag"]);

                            //group id 
                            XmlElement nodeUserGroupId = xmldoc.CreateElement("GroupId");
                            nodeUserGroupId.InnerText = Convert.ToString(vGroupId);
                            nodeUser.AppendChild(nodeUserGroupId);

                            //group name
                            XmlElement nodeUserGroupName = xmldoc.CreateElement("GroupName");
                            nodeUserGroupName.InnerText = vGroupName;
                            nodeUser.AppendChild(nodeUserGroupName);

                            //user id 
                            XmlElement nodeUserId = xmldoc.CreateElement("UserId");
                            nodeUserId.InnerText = Convert.ToString(vUserId);
                            nodeUser.AppendChild(nodeUserId);

                            //user name
                            XmlElement nodeUserName = xmldoc.CreateElement("UserName");
                            nodeUserName.InnerText = vUserName;
                            nodeUser.AppendChild(nodeUserName);

                            //like flag
                            XmlElement nodeLikeFlag = xmldoc.CreateElement("LikeFlag");
                            nodeLikeFlag.InnerText = Convert.ToString(vLikeFlag);
                            nodeUser.AppendChild(nodeLikeFlag);

                            //comment flag 
                            XmlElement nodeCommentFlag = xmldoc.CreateElement("CommentFlag");
                            nodeCommentFlag.InnerText = Convert.ToString(vCommentFlag);
                            nodeUser.AppendChild(nodeCommentFlag);

                            //Upload flag
                            XmlElement nodeUploadFlag = xmldoc.CreateElement("UploadFlag");
                            nodeUploadFlag.InnerText = Convert.ToString(vUploadFlag);
                            nodeUser.AppendChild(nodeUploadFlag);

                            //check user is the host or couple
                            int liFlag = 0;
                            // OwnerFlag is 1 when the user is in the host table or the bride/groom
                            // table.
                            DataRow[] drSelHostChk = dtHost.Select("UserId='" + vUserId + "'");
                            if (drSelHostChk.Length != 0)
                            {
                                liFlag = 1;
                            }
                            DataRow[] drSelBrideGroomChk = dtBrideGroom.Select("UserId='" + vUserId + "'");
                            if (drSelBrideGroomChk.Length != 0)
                            {
                                liFlag = 1;
                            }
                            XmlElement nodeOwnerFlag = xmldoc.CreateElement("OwnerFlag");
                            nodeOwnerFlag.InnerText = Convert.ToString(liFlag);
                            nodeUser.AppendChild(nodeOwnerFlag);

                            //gropu count
                            XmlElement nodeguestCount1 = xmldoc.CreateElement("GuestCount");
                            // GuestCount repeats the group's GroupCount on every user of that
                            // group.
                            nodeguestCount1.InnerText = Convert.ToString(liCount);
                            nodeUser.AppendChild(nodeguestCount1);

                        }
                    }
                }

                //save the file
                xmldoc.Save(pFilepath);
                return true;
            }
            catch (System.Exception ex)
            {
                cErrorFlag = true;
                cErrorLog = "GetAlbumAllUserAccessXML :" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Copies an uploaded photo from the session's temp folder into the album's image folder
        /// and records it with StoreAlbumPhotos. An empty ImgName skips both steps and still
        /// returns success "1" with empty data. Failure returns success "0" with the message, also
        /// kept in ErrorLog.
        /// </summary>
        public String UploadAlbumPhotos(int vAlbumId, String ImgName, int vUserId, String sessionId)
        {
            try
            {
                this.ClearErrors();
               
                if (ImgName != string.Empty)
                {
                    //Get the PhotoFolder using the 'key'.
                    String FOLDER_NAME = string.Empty;
                    String TempFolderPath = string.Empty;
                    // Source is Temp/<sessionId>/<ImgName> and target is
                    // AlbumImage/<vAlbumId>/<ImgName>; the album folder is made if absent, before
                    // the name is checked.
                    FOLDER_NAME = ocComm.GetFilePath("AlbumImage");
                    String TempRootPath = ocComm.GetFilePath("Temp");
                    TempFolderPath = TempRootPath + "/" + sessionId;
                    String AlbumFolderPath = FOLDER_NAME + "/" + Convert.ToString(vAlbumId);
                    if (!System.IO.Directory.Exists(AlbumFolderPath))
                    {
                        System.IO.Directory.CreateDirectory(AlbumFolderPath);
                    }

                    String sPath = AlbumFolderPath + "/" + ImgName;
                    String Tempname = TempFolderPath + "/" + ImgName;
                    // Same three containment checks as the cover upload; a name that resolves
                    // outside the session folder or the album folder stops the call with Invalid
                    // file name.
                    if (!IsWithinFolder(TempRootPath, Tempname) || !IsWithinFolder(TempFolderPath, Tempname) || !IsWithinFolder(AlbumFolderPath, sPath))
                    {
                        throw (new System.Exception("Invalid file name."));
                    }
                    // A photo already present under that name is not replaced, but a new photo row
                    // is still stored for it.
                    if (!File.Exists(sPath))
                    {
                        File.Copy(Tempname, sPath, true);
                    }

                    //Store image in album photos
                    int liAlbumPhotoId = ocPhoto.StoreAlbumPhotos(vAlbumId, ImgName, vUserId);
                    // The call returns the new photo's id, and 0 is taken to mean the photo row
                    // was not stored.
                    if (liAlbumPhotoId == 0)
                    {
                        throw (new System.Exception(ocPhoto.ErrorLog));
                    }
                }
                //return json string
                Dictionary<string, string> convertme = new Dictionary<string, string>();
                convertme.Add("success", "1");
                convertme.Add("data", "");
                // The data field stays empty on success; the new photo id is not returned.
                return giveJson(convertme);

            }
            catch (System.Exception ex)
            {
                // The same message goes into ErrorLog and into the data field, labeled
                // UploadAlbumPhotos.
                cErrorFlag = true;
                cErrorLog = "UploadAlbumPhotos :" + ex.Message;
                Dictionary<string, string> convertme = new Dictionary<string, string>();
                convertme.Add("success", "0");
                convertme.Add("data", "UploadAlbumPhotos :" + ex.Message);
                return giveJson(convertme);



            }
        }
       
    }
}
