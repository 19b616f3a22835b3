/*
 * Drives the photo publish approval flow. A guest uploads a photo and asks for it to be published,
 * the pending request keeps the photo out of the album, and a host approves, declines or removes
 * it. NewRequestedPhoto makes each request through PAXmlJson, HostList reads the hosts' grouped
 * list for one status, and Requests flattens its groups into a map from photo id to request.
 * ApprovalId looks up the request's own id, which UpdatePhotoPubApprStatus and
 * DeletePhotoPublishApprovalById need in place of the photo id. AlbumPhotoIds reads the photos the
 * album shows, which is how each test sees whether a photo is published.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using PhotoAlbum;
using Xunit;

namespace PhotoAlbum.Tests
{
    /// <summary>
    /// Photo publish approvals: requests, decisions, the hosts' and a guest's lists, and removal.
    /// </summary>
    public class ApprovalJobsTests
    {
        /// <summary>
        /// Request statuses as the lists and the decision list take them. All (4) lists every
        /// status.
        /// </summary>
        const int Pending = 0, Approve = 1, Decline = 2, All = 4;

        // A photo of the album uploaded by vUserId, with a pending publish request asked for by the same user.
        private static int NewRequestedPhoto(int vAlbumId, int vUserId)
        {
            // The request is made with the uploader's user id, but the lists report CreatedBy as
            // that user's guest id.
            int vPhotoId = Sample.NewPhoto(vAlbumId, vUserId);
            PAXmlJson ocXml = new PAXmlJson();
            // ErrorLog is passed as the assertion message, so a failure shows the reason the call
            // gave.
            Assert.True(ocXml.StorePhotoPublishAppr(vPhotoId, Pending, vUserId, Sample.EventId), ocXml.ErrorLog);
            return vPhotoId;
        }

        // The hosts' list of the album's requests with that status, as its JSON reply.
        private static JObject HostList(int vAlbumId, int vReqStatus, int vFlag = 0)
        {
            // The arguments go status, flag, album, user, event. Flag 0 groups requests by day and
            // 1 by uploader, as the grouping test shows.
            JObject reply = JObject.Parse(new PAXmlJson().GetPhotoPublishAppData(vReqStatus, vFlag, vAlbumId, Sample.HostUserId, Sample.EventId));
            Assert.Equal("1", (string)reply["success"]);
            return reply;
        }

        // The requests of a list reply, group by group: AlbumPhotosId -> the request.
        private static Dictionary<int, JObject> Requests(JObject vReply)
        {
            // Each group holds its requests under "Data". ToDictionary throws if a photo has two
            // requests, which fails the test.
            return vReply["data"].SelectMany(g => g["Data"]).Cast<JObject>().ToDictionary(r => (int)r["AlbumPhotosId"]);
        }

        private static int ApprovalId(int vAlbumId, int vPhotoId)
        {
            // Reading with All finds the request whatever its status.
            return (int)Requests(HostList(vAlbumId, All))[vPhotoId]["PhotoPubAppId"];
        }

        private static List<int> AlbumPhotoIds(int vAlbumId)
        {
            // Only published photos are returned. Convert.ToInt32 accepts whatever numeric type
            // the column holds.
            return new PhotoAlbumCL().GetAlbumPhotos(vAlbumId).Rows.Cast<DataRow>().Select(dr => Convert.ToInt32(dr["AlbumPhotoId"])).ToList();
        }

        private static string Success(string vJson)
        {
            return (string)JObject.Parse(vJson)["success"];
        }

        [Fact]
        public void StorePhotoPublishApprStoresPendingRequestsThatHideThePhotos()
        {
            int vAlbumId = Sample.NewAlbum();
            int vAlicePhoto = NewRequestedPhoto(vAlbumId, Sample.AliceUserId);
            int vBenPhoto = NewRequestedPhoto(vAlbumId, Sample.BenUserId);
            // This photo has no request, so it is published at once.
            int vFreePhoto = Sample.NewPhoto(vAlbumId, Sample.AliceUserId);

            Dictionary<int, JObject> pending = Requests(HostList(vAlbumId, Pending));
            // The order of dictionary keys is not guaranteed, so they are sorted before comparing.
            Assert.Equal(new[] { vAlicePhoto, vBenPhoto }, pending.Keys.OrderBy(k => k));
            Assert.Equal(0, (int)pending[vAlicePhoto]["ReqStatus"]);
            // CreatedBy is the guest id, not the user id the request was stored with.
            Assert.Equal(Sample.GuestId(Sample.AliceUserId), (int)pending[vAlicePhoto]["CreatedBy"]);
            Assert.Equal("Alice Archer", (string)pending[vAlicePhoto]["CreatedName"]);
            Assert.Equal(Sample.GuestId(Sample.BenUserId), (int)pending[vBenPhoto]["CreatedBy"]);
            Assert.StartsWith("http://localhost/photos/AlbumImage//" + vAlbumId + "//", (string)pending[vBenPhoto]["ImageUrl"]);
            // Only the photo without a request shows in the album.
            Assert.Equal(new List<int> { vFreePhoto }, AlbumPhotoIds(vAlbumId));
        }

        [Fact]
        public void UpdatePhotoPubApprStatusApprovesAndDeclinesEachListedRequest()
        {
            int vAlbumId = Sample.NewAlbum();
            int vPhoto1 = NewRequestedPhoto(vAlbumId, Sample.AliceUserId);
            int vPhoto2 = NewRequestedPhoto(vAlbumId, Sample.BenUserId);
            int vPhoto3 = NewRequestedPhoto(vAlbumId, Sample.CaraUserId);

            // Items are "<approval id>_<status>" joined by commas. For example, approval ids 7 and
            // 8 give "7_1,8_2".
            string lsList = ApprovalId(vAlbumId, vPhoto1) + "_" + Approve + "," + ApprovalId(vAlbumId, vPhoto2) + "_" + Decline;
            Assert.Equal("1", Success(new PAXmlJson().UpdatePhotoPubApprStatus(lsList, Sample.HostUserId, Sample.EventId, 1)));

            Assert.Equal(new[] { vPhoto1 }, Requests(HostList(vAlbumId, Approve)).Keys);
            Assert.Equal(new[] { vPhoto2 }, Requests(HostList(vAlbumId, Decline)).Keys);
            Assert.Equal(new[] { vPhoto3 }, Requests(HostList(vAlbumId, Pending)).Keys);
            // Only the approved photo becomes visible. The declined one stays hidden like the
            // pending one.
            Assert.Equal(new List<int> { vPhoto1 }, AlbumPhotoIds(vAlbumId));
        }

        [Fact]
        public void GetPhotoPublishAppDataGroupsByUploaderWithFlag1AndOtherwiseByDayNewestFirst()
        {
            int vAlbumId = Sample.NewAlbum();
            PhotoAlbumCL ocPhoto = new PhotoAlbumCL();
            int vAliceOld = Sample.NewPhoto(vAlbumId, Sample.AliceUserId);
            int vBenOld = Sample.NewPhoto(vAlbumId, Sample.BenUserId);
            int vAliceNew = Sample.NewPhoto(vAlbumId, Sample.AliceUserId);
            // Days above 12, which a month-first culture cannot read as dd-MM-yyyy.
            Assert.True(ocPhoto.StorePhotoPublishAppr(vAliceOld, Pending, Sample.GuestId(Sample.AliceUserId), new DateTime(2024, 11, 13, 9, 0, 0)) > 0);
            Assert.True(ocPhoto.StorePhotoPublishAppr(vBenOld, Pending, Sample.GuestId(Sample.BenUserId), new DateTime(2024, 11, 13, 10, 0, 0)) > 0);
            Assert.True(ocPhoto.StorePhotoPublishAppr(vAliceNew, Pending, Sample.GuestId(Sample.AliceUserId), new DateTime(2024, 11, 25, 8, 0, 0)) > 0);

            // Flag 0 with All groups by the request's day, newest day first. Within a day the
            // later request comes first, so the second request of the older day is listed ahead of
            // the first.
            JArray byDay = (JArray)HostList(vAlbumId, All)["data"];
            // A day group's CreatedOn is written as dd-MM-yyyy.
            Assert.Equal(new[] { "25-11-2024", "13-11-2024" }, byDay.Select(g => (string)g["CreatedOn"]));
            Assert.Equal(new[] { vAliceNew }, byDay[0]["Data"].Select(r => (int)r["AlbumPhotosId"]));
            Assert.Equal(new[] { vBenOld, vAliceOld }, byDay[1]["Data"].Select(r => (int)r["AlbumPhotosId"]));
            // Sample.InCulture runs the call under another current culture. The day keys must come
            // out the same, so the output does not depend on the culture.
            JArray byDayUS = (JArray)Sample.InCulture("en-US", () => HostList(vAlbumId, All))["data"];
            Assert.Equal(new[] { "25-11-2024", "13-11-2024" }, byDayUS.Select(g => (string)g["CreatedOn"]));

            // Flag 1 groups by uploader, and each group carries CreatedBy and CreatedName. Within
            // a group requests are newest first, and each request keeps its own dd-MM-yyyy
            // CreatedOn.
            JArray byUploader = (JArray)HostList(vAlbumId, Pending, 1)["data"];
            Assert.Equal(new[] { "Alice Archer", "Ben Baker" }, byUploader.Select(g => (string)g["CreatedName"]));
            Assert.Equal(Sample.GuestId(Sample.AliceUserId), (int)byUploader[0]["CreatedBy"]);
            Assert.Equal(new[] { vAliceNew, vAliceOld }, byUploader[0]["Data"].Select(r => (int)r["AlbumPhotosId"]));
            Assert.Equal(new[] { "25-11-2024", "13-11-2024" }, byUploader[0]["Data"].Select(r => (string)r["CreatedOn"]));
        }

        [Theory]
        [InlineData(Sample.BrideUserId, "1")]
        [InlineData(Sample.AliceUserId, "0")]
        public void GetGuestPhotoPublAppDataListsOnlyThatGuestsRequestsByDayWithTheUploadFlag(int vUserId, string vUploadFlag)
        {
            int vAlbumId = Sample.NewAlbum();
            int vOwnPhoto = NewRequestedPhoto(vAlbumId, vUserId);
            NewRequestedPhoto(vAlbumId, Sample.BenUserId);

            // The argument order differs from the hosts' list: status, user, event, album.
            JObject reply = JObject.Parse(new PAXmlJson().GetGuestPhotoPublAppData(All, vUserId, Sample.EventId, vAlbumId));

            Assert.Equal("1", (string)reply["success"]);
            // UploadFlag is "1" for BrideUserId and "0" for AliceUserId.
            Assert.Equal(vUploadFlag, (string)reply["UploadFlag"]);
            JObject day = (JObject)((JArray)reply["data"]).Single();
            // The guest list's day key is yyyy-MM-dd, unlike the hosts' dd-MM-yyyy.
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), (string)day["CreatedOn"]);
            // Only the caller's own request is listed, even though BenUserId has one in the same
            // album.
            JObject request = (JObject)((JArray)day["Data"]).Single();
            Assert.Equal(vOwnPhoto, (int)request["AlbumPhotosId"]);
            Assert.Equal(Sample.GuestId(vUserId), (int)request["CreatedBy"]);
        }

        [Fact]
        public void DeletePhotoPubApprStatusDeletesTheListedPhotosWithTheirRequests()
        {
            int vAlbumId = Sample.NewAlbum();
            int vPhoto1 = NewRequestedPhoto(vAlbumId, Sample.AliceUserId);
            int vPhoto2 = NewRequestedPhoto(vAlbumId, Sample.AliceUserId);
            int vPhoto3 = NewRequestedPhoto(vAlbumId, Sample.AliceUserId);

            // The list holds the photos' ids (AlbumPhotosId of the lists).
            string lsJson = new PAXmlJson().DeletePhotoPubApprStatus(vPhoto1 + "," + vPhoto2, Sample.HostUserId, Sample.EventId, 1, vAlbumId);

            Assert.Equal("1", Success(lsJson));
            Assert.Equal(new[] { vPhoto3 }, Requests(HostList(vAlbumId, All)).Keys);
            // Only the third photo remains for the uploader, so the photos themselves are deleted,
            // not just their requests.
            Assert.Equal(1, new PhotoAlbumCL().GetAlbumUserPhotoCount(vAlbumId, Sample.AliceUserId));
        }

        [Fact]
        public void DeletePhotoPublishApprovalByIdAndByAlbumPhotosIdRemoveTheRequestsAndPublishThePhotos()
        {
            int vAlbumId = Sample.NewAlbum();
            PhotoAlbumCL ocPhoto = new PhotoAlbumCL();
            int vPhoto1 = NewRequestedPhoto(vAlbumId, Sample.AliceUserId);
            int vPhoto2 = NewRequestedPhoto(vAlbumId, Sample.BenUserId);
            int vPhoto3 = NewRequestedPhoto(vAlbumId, Sample.CaraUserId);
            string lsDecline = ApprovalId(vAlbumId, vPhoto2) + "_" + Decline;
            Assert.Equal("1", Success(new PAXmlJson().UpdatePhotoPubApprStatus(lsDecline, Sample.HostUserId, Sample.EventId, 1)));

            // This removes by the request's own id.
            Assert.True(ocPhoto.DeletePhotoPublishApprovalById(ApprovalId(vAlbumId, vPhoto1), Sample.HostUserId));
            // This removes by photo id, here on a declined request, so a declined status does not
            // block removal.
            Assert.True(ocPhoto.DeletePhPubApprByAlbumPhotosId(vPhoto2, Sample.HostUserId));

            Assert.Equal(new[] { vPhoto3 }, Requests(HostList(vAlbumId, All)).Keys);
            // A photo without a request shows at once.
            Assert.Equal(new List<int> { vPhoto1, vPhoto2 }, AlbumPhotoIds(vAlbumId));
        }

        [Fact]
        public void StorePhotoPublishApprFailsForAnUnknownPhoto()
        {
            PAXmlJson ocXml = new PAXmlJson();

            // Photo id 0 has no row. The call returns false, sets ErrorFlag and writes an ErrorLog
            // that starts with the method name and a colon.
            Assert.False(ocXml.StorePhotoPublishAppr(0, Pending, Sample.AliceUserId, Sample.EventId));
            Assert.True(ocXml.ErrorFlag);
            Assert.StartsWith("StorePhotoPublishAppr :", ocXml.ErrorLog);
        }

        /// <summary>
        /// An empty list succeeds and does nothing. "abc" is not a number, "{0}" becomes the bare
        /// approval id with no status, and "0_1" names no request, so each of these gives "0".
        /// </summary>
        [Theory]
        [InlineData("", "1")]
        [InlineData("abc", "0")]
        [InlineData("{0}", "0")]
        [InlineData("0_1", "0")]
        public void UpdatePhotoPubApprStatusTakesAnEmptyListAndRejectsMalformedOrUnknownItems(string vListFormat, string vSuccess)
        {
            int vAlbumId = Sample.NewAlbum();
            int vPhotoId = NewRequestedPhoto(vAlbumId, Sample.AliceUserId);
            string lsList = string.Format(vListFormat, ApprovalId(vAlbumId, vPhotoId));

            JObject reply = JObject.Parse(new PAXmlJson().UpdatePhotoPubApprStatus(lsList, Sample.HostUserId, Sample.EventId, 1));

            Assert.Equal(vSuccess, (string)reply["success"]);
            // The request stays pending in every row.
            Assert.Equal(0, (int)Requests(HostList(vAlbumId, All))[vPhotoId]["ReqStatus"]);
        }

        [Theory]
        [InlineData("", "1")]
        [InlineData("x", "0")]
        [InlineData("other", "1")]
        public void DeletePhotoPubApprStatusKeepsRequestsForAnEmptyMalformedOrOtherAlbumsList(string vList, string vSuccess)
        {
            int vAlbumId = Sample.NewAlbum();
            int vPhotoId = NewRequestedPhoto(vAlbumId, Sample.AliceUserId);
            // For "other" the list holds a photo of a second album. Deleting it under vAlbumId
            // still reports success and removes nothing here.
            if (vList == "other")
            {
                vList = NewRequestedPhoto(Sample.NewAlbum(), Sample.AliceUserId).ToString();
            }

            string lsJson = new PAXmlJson().DeletePhotoPubApprStatus(vList, Sample.HostUserId, Sample.EventId, 1, vAlbumId);

            Assert.Equal(vSuccess, Success(lsJson));
            // The request of this album survives every row.
            Assert.Equal(new[] { vPhotoId }, Requests(HostList(vAlbumId, All)).Keys);
        }

        [Fact]
        public void ApprovalListsAreEmptyForAnotherEventOrAlbum()
        {
            int vAlbumId = Sample.NewAlbum();
            NewRequestedPhoto(vAlbumId, Sample.AliceUserId);
            PAXmlJson ocXml = new PAXmlJson();

            // An event with no such album gives success and no groups, not an error.
            JObject reply = JObject.Parse(ocXml.GetPhotoPublishAppData(All, 0, vAlbumId, Sample.HostUserId, Sample.EventId + 1));
            Assert.Equal("1", (string)reply["success"]);
            Assert.Empty(reply["data"]);
            // A fresh album with no requests also lists nothing for the guest.
            reply = JObject.Parse(ocXml.GetGuestPhotoPublAppData(All, Sample.AliceUserId, Sample.EventId, Sample.NewAlbum()));
            Assert.Equal("1", (string)reply["success"]);
            Assert.Empty(reply["data"]);
        }
    }
}
