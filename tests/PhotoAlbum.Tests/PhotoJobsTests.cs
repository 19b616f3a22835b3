/*
 * Exercises the photo upload, listing, approval and delete paths of PAXmlJson, PAWeb and
 * PhotoAlbumCL, checking each JSON reply, the XML files written, the files left on disk and the
 * rows read back. Every test makes its own album, folder and session ids through Sample, so tests
 * share no rows or files. Two helpers read state back: ListedNames shows what GetAlbumPhotos
 * lists, and ApprovalOf finds a photo's publish approval row. The reply key is "Success" for
 * StoreAlbumPhoto and StoreAlbumImage but "success" for the session uploads and deletes, so each
 * assertion uses the casing of the method it calls.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using PhotoAlbum;
using Xunit;

namespace PhotoAlbum.Tests
{
    /// <summary>
    /// Photo jobs: uploads (base64 in parts, records with publish approval, files from the session's
    /// temp folder), the album's photo lists, deletes and Base64ToImage.
    /// </summary>
    public class PhotoJobsTests
    {
        /// <summary>
        /// Returns the names in the order the reply lists them. Callers compare against ordered
        /// arrays, so a change in listing order fails those tests.
        /// </summary>
        private static string[] ListedNames(int vAlbumId)
        {
            JObject reply = JObject.Parse(new PAXmlJson().GetAlbumPhotos(vAlbumId));
            return reply["AlbumPhotos"].Select(p => (string)p["PhotoName"]).ToArray();
        }

        /// <summary>
        /// Matches rows on the Image column. SingleOrDefault gives null when the photo has no
        /// approval row, which tests use to show none was made or that a delete removed it. It
        /// throws if two rows share the name.
        /// </summary>
        private static DataRow ApprovalOf(int vAlbumId, string vPhotoName)
        {
            DataTable dt = new PhotoAlbumCL().GetPhotoPublishAppData(4, 0, Sample.EventId, vAlbumId);
            return dt.Rows.Cast<DataRow>().SingleOrDefault(dr => (string)dr["Image"] == vPhotoName);
        }

        /// <summary>
        /// Runs the same upload whole and split into three parts.
        /// </summary>
        [Theory]
        [InlineData(1)]
        [InlineData(3)]
        public void StoreAlbumPhotoLeavesTheJpegInTheAlbumFolderFromOneOrSeveralParts(int vParts)
        {
            int liAlbumId = Sample.NewAlbum();
            string lsImgPath = Sample.NewFolder();
            string lsName = Guid.NewGuid().ToString("N") + ".jpg";
            string lsIdString = Guid.NewGuid().ToString("N");
            string lsBase64 = Sample.JpegBase64(20, 10);
            // The last part takes the remainder, so no characters are lost. For example, a length
            // of 100 with three parts gives liLen 33 and parts covering 0–33, 33–66 and 66–100,
            // the last being 34 characters long.
            int liLen = lsBase64.Length / vParts;
            PAXmlJson ocJson = new PAXmlJson();
            string lsJson = null;
            for (int i = 1; i <= vParts; i++)
            {
                // Parts are labelled "index_count", e.g. "2_3"; the call with index equal to count
                // is treated as the last.
                string lsPart = i < vParts ? lsBase64.Substring((i - 1) * liLen, liLen) : lsBase64.Substring((i - 1) * liLen);
                lsJson = ocJson.StoreAlbumPhoto(liAlbumId, lsName, lsIdString, i + "_" + vParts, lsPart, lsImgPath, Sample.AliceUserId);
                // Each part but the last is kept as a chunk until the last joins them.
                Assert.Equal(i < vParts ? i : 0, new PhotoAlbumCL().GetTampImgData(lsIdString).Rows.Count);
            }

            // Only the reply to the final part is checked, since that call joins the chunks and
            // writes the file.
            Assert.Equal("1", (string)JObject.Parse(lsJson)["Success"]);
            string lsFile = Path.Combine(lsImgPath, liAlbumId.ToString(), lsName);
            using (Image img = Image.FromFile(lsFile))
            {
                Assert.Equal(ImageFormat.Jpeg.Guid, img.RawFormat.Guid);
                Assert.Equal(20, img.Width);
            }
            // The whole folder tree holds only the album's file, so joining leaves no chunk or
            // temporary file on disk.
            Assert.Equal(new[] { lsFile }, Directory.GetFiles(lsImgPath, "*", SearchOption.AllDirectories));
            Assert.Equal(new[] { lsName }, ListedNames(liAlbumId));
        }

        /// <summary>
        /// One case has a path-climbing name with a valid image; the other has a valid name with
        /// text that is not base64.
        /// </summary>
        [Theory]
        [InlineData("../x.jpg", true, "Invalid photo name")]
        [InlineData("x.jpg", false, "Base-64")]
        public void StoreAlbumPhotoRefusesABadNameOrImageAndDropsTheChunks(string vName, bool vValidImage, string vMessage)
        {
            int liAlbumId = Sample.NewAlbum();
            string lsImgPath = Sample.NewFolder();
            string lsIdString = Guid.NewGuid().ToString("N");
            string lsBase64 = Sample.JpegBase64();
            PAXmlJson ocJson = new PAXmlJson();
            // The first part goes in under a valid name, so the bad name or bad data only appears
            // on the final part and is caught when the chunks are joined.
            ocJson.StoreAlbumPhoto(liAlbumId, "x.jpg", lsIdString, "1_2", lsBase64.Substring(0, 40), lsImgPath, Sample.HostUserId);
            Assert.Equal(1, new PhotoAlbumCL().GetTampImgData(lsIdString).Rows.Count);

            string lsLast = vValidImage ? lsBase64.Substring(40) : "not base64!";
            JObject reply = JObject.Parse(ocJson.StoreAlbumPhoto(liAlbumId, vName, lsIdString, "2_2", lsLast, lsImgPath, Sample.HostUserId));

            Assert.Equal("0", (string)reply["Success"]);
            Assert.Contains(vMessage, (string)reply["data"]);
            Assert.True(ocJson.ErrorFlag);
            // The stored chunk is removed even though the join failed, so a retry with the same id
            // starts clean.
            Assert.Equal(0, new PhotoAlbumCL().GetTampImgData(lsIdString).Rows.Count);
            Assert.Empty(Directory.GetFiles(lsImgPath, "*", SearchOption.AllDirectories));
            Assert.Empty(ListedNames(liAlbumId));
        }

        [Fact]
        public void StoreAlbumImageAndStoreAlbumPhotosRecordThePhotos()
        {
            int liAlbumId = Sample.NewAlbum();
            PAXmlJson ocJson = new PAXmlJson();

            Assert.Equal("1", (string)JObject.Parse(ocJson.StoreAlbumImage(liAlbumId, "host.jpg", Sample.HostUserId, Sample.EventId))["Success"]);
            Assert.Equal("1", (string)JObject.Parse(ocJson.StoreAlbumImage(liAlbumId, "alice.jpg", Sample.AliceUserId, Sample.EventId))["Success"]);
            Assert.True(ocJson.StoreAlbumPhotos(liAlbumId, "plain.jpg", Sample.BenUserId));

            Assert.Equal(new[] { "host.jpg", "plain.jpg" }, ListedNames(liAlbumId));
            Assert.Equal(1, Convert.ToInt32(ApprovalOf(liAlbumId, "host.jpg")["ReqStatus"]));
            // CreatedBy holds Alice's guest id from Sample.GuestId, not her user id.
            Assert.Equal(Sample.GuestId(Sample.AliceUserId), Convert.ToInt32(ApprovalOf(liAlbumId, "alice.jpg")["CreatedBy"]));
            Assert.Null(ApprovalOf(liAlbumId, "plain.jpg"));
        }

        /// <summary>
        /// Only the host gets ReqStatus 1. The bride, Cara and an outsider all get 0, so none of
        /// their photos is listed yet.
        /// </summary>
        [Theory]
        [InlineData(Sample.HostUserId, 1)]
        [InlineData(Sample.BrideUserId, 0)]
        [InlineData(Sample.CaraUserId, 0)]
        [InlineData(Sample.OutsiderUserId, 0)]
        public void StoreAlbumImageApprovesOnlyAHostsPhotoAtOnce(int vUserId, int vReqStatus)
        {
            int liAlbumId = Sample.NewAlbum();

            JObject reply = JObject.Parse(new PAXmlJson().StoreAlbumImage(liAlbumId, "p.jpg", vUserId, Sample.EventId));

            Assert.Equal("1", (string)reply["Success"]);
            Assert.Equal(vReqStatus, Convert.ToInt32(ApprovalOf(liAlbumId, "p.jpg")["ReqStatus"]));
            // A photo is listed exactly when its approval status is 1.
            Assert.Equal(vReqStatus == 1, ListedNames(liAlbumId).Contains("p.jpg"));
        }

        /// <summary>
        /// Setting status 1 lists the waiting photo and counts it; setting status 2 leaves it
        /// unlisted and uncounted.
        /// </summary>
        [Theory]
        [InlineData(1, true)]
        [InlineData(2, false)]
        public void APhotoAwaitingApprovalIsListedOnlyOnceApproved(int vReqStatus, bool vListed)
        {
            int liAlbumId = Sample.NewAlbum();
            PAXmlJson ocJson = new PAXmlJson();
            ocJson.StoreAlbumImage(liAlbumId, "p.jpg", Sample.AliceUserId, Sample.EventId);
            int liApprId = Convert.ToInt32(ApprovalOf(liAlbumId, "p.jpg")["PhotoPubAppId"]);

            // The first argument packs the approval id and the new status as "id_status", e.g.
            // "57_2".
            ocJson.UpdatePhotoPubApprStatus(liApprId + "_" + vReqStatus, Sample.HostUserId, Sample.EventId, 1);

            Assert.Equal(vListed, ListedNames(liAlbumId).Contains("p.jpg"));
            Assert.Equal(vListed ? 1 : 0, new PhotoAlbumCL().GetAlbumPhotoCount(liAlbumId));
        }

        [Fact]
        public void UploadAlbumPhotosCopiesTheSessionsFilesIntoTheAlbumFolder()
        {
            int liAlbumId = Sample.NewAlbum();
            // The session's temp folder is made holding a.jpg and b.jpg.
            string lsSession = Sample.NewSession("a.jpg", "b.jpg");
            PAWeb ocWeb = new PAWeb();

            Assert.Equal("1", (string)JObject.Parse(ocWeb.UploadAlbumPhotos(liAlbumId, "a.jpg", Sample.BenUserId, lsSession))["success"]);
            Assert.Equal("1", (string)JObject.Parse(ocWeb.UploadAlbumPhotos(liAlbumId, "b.jpg", Sample.BenUserId, lsSession))["success"]);
            // A call with an empty name still reports success and adds nothing, so only a and b
            // end up listed.
            Assert.Equal("1", (string)JObject.Parse(ocWeb.UploadAlbumPhotos(liAlbumId, "", Sample.BenUserId, lsSession))["success"]);

            string lsAlbumFolder = Path.Combine(Sample.Setting("AlbumImage"), liAlbumId.ToString());
            // OrderBy is needed because Directory.GetFiles returns files in no guaranteed order.
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, Directory.GetFiles(lsAlbumFolder).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, ListedNames(liAlbumId));
        }

        [Fact]
        public void StoreAlbumPhotosWebCopiesTheSessionsFilesIntoTheAlbumFolder()
        {
            int liAlbumId = Sample.NewAlbum();
            string lsSession = Sample.NewSession("a.jpg", "b.jpg");
            PAXmlJson ocJson = new PAXmlJson();

            Assert.Equal("1", (string)JObject.Parse(ocJson.StoreAlbumPhotosWeb(liAlbumId, Sample.EventId, Sample.CaraUserId, lsSession, "a.jpg"))["success"]);
            Assert.Equal("1", (string)JObject.Parse(ocJson.StoreAlbumPhotosWeb(liAlbumId, Sample.EventId, Sample.CaraUserId, lsSession, "b.jpg"))["success"]);

            string lsAlbumFolder = Path.Combine(Sample.Setting("AlbumImage"), liAlbumId.ToString());
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, Directory.GetFiles(lsAlbumFolder).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, ListedNames(liAlbumId));
        }

        /// <summary>
        /// PAWeb gives the same "Invalid file name." for a bad name and for a bad session, while
        /// the Web variant of PAXmlJson gives separate messages. A file missing from the session is
        /// reported by its name.
        /// </summary>
        [Theory]
        [InlineData(false, "../a.jpg", false, "Invalid file name.")]
        [InlineData(false, "a.jpg", true, "Invalid file name.")]
        [InlineData(true, "../a.jpg", false, "Invalid photo name")]
        [InlineData(true, "a.jpg", true, "Invalid session id")]
        [InlineData(true, "missing.jpg", false, "missing.jpg")]
        public void SessionUploadsRefuseBadNamesAndSessions(bool vWeb, string vName, bool vBadSession, string vMessage)
        {
            int liAlbumId = Sample.NewAlbum();
            // ".." stands as a session id that climbs out of the temp folder.
            string lsSession = vBadSession ? ".." : Sample.NewSession("a.jpg");
            string lsJson = vWeb
                ? new PAXmlJson().StoreAlbumPhotosWeb(liAlbumId, Sample.EventId, Sample.CaraUserId, lsSession, vName)
                : new PAWeb().UploadAlbumPhotos(liAlbumId, vName, Sample.CaraUserId, lsSession);

            JObject reply = JObject.Parse(lsJson);
            Assert.Equal("0", (string)reply["success"]);
            Assert.Contains(vMessage, (string)reply["data"]);
            // No refused upload leaves a listed photo.
            Assert.Empty(ListedNames(liAlbumId));
        }

        [Fact]
        public void GetAlbumPhotosListsTheAlbumsPhotosWithTheirUrls()
        {
            int liAlbumId = Sample.NewAlbum();
            int liFirst = Sample.NewPhoto(liAlbumId);
            int liSecond = Sample.NewPhoto(liAlbumId, Sample.AliceUserId);

            JArray photos = (JArray)JObject.Parse(new PAXmlJson().GetAlbumPhotos(liAlbumId))["AlbumPhotos"];

            // Photos are listed in the order they were added.
            Assert.Equal(new[] { liFirst, liSecond }, photos.Select(p => (int)p["AlbumPhotoId"]));
            // ImageURL ends with the album id and the photo name, each after a doubled slash.
            Assert.Equal("http://localhost/photos/AlbumImage//" + liAlbumId + "//" + (string)photos[1]["PhotoName"], (string)photos[1]["ImageURL"]);
            // An unknown album gives an empty AlbumPhotos array rather than an error.
            Assert.Empty(JObject.Parse(new PAXmlJson().GetAlbumPhotos(int.MaxValue))["AlbumPhotos"]);
        }

        [Fact]
        public void GetAlbumPhotosWithLimitAndItsXmlTwinPageWithoutOverlap()
        {
            int liAlbumId = Sample.NewAlbum();
            int[] photoIds = Enumerable.Range(0, 3).Select(i => Sample.NewPhoto(liAlbumId)).ToArray();
            PAXmlJson ocJson = new PAXmlJson();
            string lsFolder = Sample.NewFolder();

            for (int liPage = 1; liPage <= 3; liPage++)
            {
                // With page size 2 and three photos, page 1 holds the first two ids, page 2 the
                // third, and page 3 none, so the pages never overlap.
                int[] expected = photoIds.Skip((liPage - 1) * 2).Take(2).ToArray();
                JObject reply = JObject.Parse(ocJson.GetAlbumPhotosWithLimit(liAlbumId, liPage, 2, Sample.HostUserId, Sample.EventId));
                Assert.Equal(expected, reply["AlbumPhotos"].Select(p => (int)p["AlbumPhotoId"]));

                string lsFile = Path.Combine(lsFolder, liPage + ".xml");
                // The XML twin writes its page to the given file and returns true; the file's
                // AlbumPhoto elements must match the JSON page.
                Assert.True(ocJson.GetAlbumPhotosWithLimitXML(liAlbumId, liPage, 2, Sample.HostUserId, lsFile, Sample.EventId));
                Assert.Equal(expected, XDocument.Load(lsFile).Descendants("AlbumPhoto").Select(p => (int)p.Element("AlbumPhotoId")));
            }
        }

        /// <summary>
        /// The host gets every flag; the bride may like, comment and upload but has neither
        /// LikeFlag nor DeleteFlag; Ben and an outsider get no flags.
        /// </summary>
        [Theory]
        [InlineData(Sample.HostUserId, "1", "1", "1")]
        [InlineData(Sample.BrideUserId, "0", "0", "1")]
        [InlineData(Sample.BenUserId, "0", "0", "0")]
        [InlineData(Sample.OutsiderUserId, "0", "0", "0")]
        public void GetAlbumPhotosWithLimitAndItsXmlTwinGiveTheUsersFlags(int vUserId, string vLikeFlag, string vDeleteFlag, string vAccessFlag)
        {
            int liAlbumId = Sample.NewAlbum();
            int liPhotoId = Sample.NewPhoto(liAlbumId);
            PAXmlJson ocJson = new PAXmlJson();
            // The host likes the photo and comments on it, so LikeFlag shows whether the viewer is
            // that liker and DeleteFlag whether the viewer may delete that comment.
            ocJson.StoreAlbumLikeComment(liAlbumId, Sample.HostUserId, 1, liPhotoId, Sample.EventId);
            ocJson.StoreAlbumComment(liAlbumId, Sample.HostUserId, "Lovely", liPhotoId, Sample.EventId);

            JObject reply = JObject.Parse(ocJson.GetAlbumPhotosWithLimit(liAlbumId, 1, 10, vUserId, Sample.EventId));
            string lsFile = Path.Combine(Sample.NewFolder(), "photos.xml");
            Assert.True(ocJson.GetAlbumPhotosWithLimitXML(liAlbumId, 1, 10, vUserId, lsFile, Sample.EventId));
            XElement xml = XDocument.Load(lsFile).Root;

            JToken photo = reply["AlbumPhotos"][0];
            XElement xmlPhoto = xml.Descendants("AlbumPhoto").Single();
            Assert.Equal("1", (string)photo["TotalLike"]);
            Assert.Equal("1", (string)xmlPhoto.Element("TotalComment"));
            Assert.Equal(vLikeFlag, (string)photo["LikeFlag"]);
            Assert.Equal(vLikeFlag, (string)xmlPhoto.Element("LikeFlag"));
            Assert.Equal(vDeleteFlag, (string)photo["Comments"][0]["DeleteFlag"]);
            // The like was just made, so its Days text must match Sample.JustNow.
            Assert.Matches(Sample.JustNow, (string)photo["Likes"][0]["Days"]);
            Assert.Equal(vDeleteFlag, (string)xmlPhoto.Descendants("DeleteFlag").Single());
            // The three album-level flags always carry the same value, in JSON and XML alike.
            foreach (string lsFlag in new[] { "LikeFlag", "CommentFlag", "UploadFlag" })
            {
                Assert.Equal(vAccessFlag, (string)reply[lsFlag]);
                Assert.Equal(vAccessFlag, (string)xml.Element(lsFlag));
            }
        }

        /// <summary>
        /// Runs once through DeleteAlbumImage and once through DeleteAlbumPhotosWeb.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DeletingAPhotoTakesItsLikesCommentsAndApprovalWithIt(bool vWeb)
        {
            int liAlbumId = Sample.NewAlbum();
            int liKeptId = Sample.NewPhoto(liAlbumId);
            PAXmlJson ocJson = new PAXmlJson();
            ocJson.StoreAlbumImage(liAlbumId, "gone.jpg", Sample.HostUserId, Sample.EventId);
            // The new photo's id is read from the AlbumPhotosId of its approval row.
            int liPhotoId = Convert.ToInt32(ApprovalOf(liAlbumId, "gone.jpg")["AlbumPhotosId"]);
            ocJson.StoreAlbumLikeComment(liAlbumId, Sample.BrideUserId, 1, liPhotoId, Sample.EventId);
            ocJson.StoreAlbumComment(liAlbumId, Sample.BrideUserId, "Lovely", liPhotoId, Sample.EventId);
            PhotoAlbumCL ocPhoto = new PhotoAlbumCL();
            // Confirms the like exists first, so the later count of 0 shows that the delete
            // removed it.
            Assert.Equal(1, ocPhoto.GetPhotoLikes(liAlbumId, liPhotoId).Rows.Count);

            string lsJson = vWeb
                ? ocJson.DeleteAlbumPhotosWeb(liAlbumId, liPhotoId, Sample.HostUserId)
                : ocJson.DeleteAlbumImage(liAlbumId, liPhotoId, Sample.HostUserId, Sample.EventId, 1);

            Assert.Equal("1", (string)JObject.Parse(lsJson)["success"]);
            JArray photos = (JArray)JObject.Parse(ocJson.GetAlbumPhotos(liAlbumId))["AlbumPhotos"];
            Assert.Equal(new[] { liKeptId }, photos.Select(p => (int)p["AlbumPhotoId"]));
            Assert.Equal(0, ocPhoto.GetPhotoLikes(liAlbumId, liPhotoId).Rows.Count);
            Assert.Equal(0, ocPhoto.GetPhotoTop2Comments(liAlbumId, liPhotoId).Rows.Count);
            Assert.Null(ApprovalOf(liAlbumId, "gone.jpg"));
        }

        [Fact]
        public void DeletingAnUnknownPhotoReportsSuccessAndKeepsTheAlbum()
        {
            int liAlbumId = Sample.NewAlbum();
            int liPhotoId = Sample.NewPhoto(liAlbumId);
            PAXmlJson ocJson = new PAXmlJson();

            // An id that matches no photo still reports success.
            Assert.Equal("1", (string)JObject.Parse(ocJson.DeleteAlbumImage(liAlbumId, int.MaxValue, Sample.HostUserId, Sample.EventId, 1))["success"]);
            // The right photo under the wrong album id also reports success and leaves the photo
            // in place.
            Assert.Equal("1", (string)JObject.Parse(ocJson.DeleteAlbumPhotosWeb(liAlbumId + 1, liPhotoId, Sample.HostUserId))["success"]);

            Assert.Equal(1, new PhotoAlbumCL().GetAlbumPhotos(liAlbumId).Rows.Count);
        }

        [Fact]
        public void Base64ToImageReturnsTheImageTheBytesHold()
        {
            // Width 31 and height 2 differ, so swapped dimensions would fail the size check.
            using (Image img = new PAXmlJson().Base64ToImage(Sample.JpegBase64(31, 2)))
            {
                Assert.Equal(ImageFormat.Jpeg.Guid, img.RawFormat.Guid);
                Assert.Equal(new Size(31, 2), img.Size);
            }
        }
    }
}
