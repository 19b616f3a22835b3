/*
 * Exercises likes, comments and the per-guest activity views of PAXmlJson on the sample event.
 * Every write goes through Like and Comment, which both require success. Comment waits just over a
 * second after each write so that newest-first order is fixed. The tests read back through the
 * JSON, web and XML readers and check that they agree, including which id each reader carries:
 * likes and activity lists give guest ids, while comment lists give raw user ids. XML readers
 * write to a path in a new folder from NewXmlPath, and a path in a folder that does not exist
 * makes them return false.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using PhotoAlbum;
using Xunit;

namespace PhotoAlbum.Tests
{
    /// <summary>
    /// Likes, comments, an album's activity per guest and one guest's view of an album, run
    /// through PAXmlJson on the sample event as the web pages call them.
    /// </summary>
    public class LikeCommentJobsTests
    {
        /// <summary>
        /// These are constants, so they can be used inside InlineData attributes as well as in
        /// calls.
        /// </summary>
        const int Ev = Sample.EventId;
        const int Alice = Sample.AliceUserId;
        const int Ben = Sample.BenUserId;
        const int Cara = Sample.CaraUserId;

        static string Like(int vAlbumId, int vUserId, int vLike, int vPhotoId)
        {
            // vLike 1 likes and 0 unlikes. The reply's LikeCount is the photo's count after the
            // change, as a string.
            JObject reply = JObject.Parse(new PAXmlJson().StoreAlbumLikeComment(vAlbumId, vUserId, vLike, vPhotoId, Ev));
            Assert.Equal("1", (string)reply["success"]);
            return (string)reply["LikeCount"];
        }

        static void Comment(int vAlbumId, int vUserId, string vComment, int vPhotoId)
        {
            JObject reply = JObject.Parse(new PAXmlJson().StoreAlbumComment(vAlbumId, vUserId, vComment, vPhotoId, Ev));
            Assert.Equal("1", (string)reply["success"]);
            // Comments are listed newest first: keep their times a second apart.
            Thread.Sleep(1100);
        }

        static string NewXmlPath()
        {
            // A new folder on every call, so XML outputs never overwrite each other.
            return Path.Combine(Sample.NewFolder(), "out.xml");
        }

        [Fact]
        public void StoreAlbumLikeCommentCountsEachGuestsLikeOnce()
        {
            int liAlbum = Sample.NewAlbum();
            int liPhoto = Sample.NewPhoto(liAlbum);

            // A repeated like is not counted twice, and a repeated unlike does not subtract again.
            // For example, with AliceUserId and BenUserId both liking the count is 2, AliceUserId
            // unliking leaves 1, and a repeat still leaves 1.
            Assert.Equal("1", Like(liAlbum, Alice, 1, liPhoto));
            Assert.Equal("2", Like(liAlbum, Ben, 1, liPhoto));
            Assert.Equal("2", Like(liAlbum, Ben, 1, liPhoto));
            Assert.Equal("1", Like(liAlbum, Alice, 0, liPhoto));
            Assert.Equal("1", Like(liAlbum, Alice, 0, liPhoto));
        }

        [Fact]
        public void PhotoLikeReadersListWhoLikedNewestFirst()
        {
            int liAlbum = Sample.NewAlbum();
            int liPhoto = Sample.NewPhoto(liAlbum);
            int liOther = Sample.NewPhoto(liAlbum);
            Like(liAlbum, Alice, 1, liPhoto);
            // The pause makes the BenUserId like strictly newer, so newest-first order is
            // determined.
            Thread.Sleep(1100);
            Like(liAlbum, Ben, 1, liPhoto);
            // A like on another photo must not appear in this photo's list.
            Like(liAlbum, Cara, 1, liOther);
            PAXmlJson px = new PAXmlJson();

            JArray likes = (JArray)JObject.Parse(px.GetPhotoLikes(liAlbum, liPhoto))["Likes"];
            Assert.Equal(new[] { "Ben Baker", "Alice Archer" }, likes.Select(l => (string)l["UserName"]));
            // UserId here is a guest id string, not the raw user id.
            Assert.Equal(new[] { "205", "204" }, likes.Select(l => (string)l["UserId"]));
            Assert.Equal("1", (string)likes[0]["LikeFlag"]);
            // LikeOn begins with today's date written as dd-MM-yyyy.
            Assert.StartsWith(DateTime.Now.ToString("dd-MM-yyyy"), (string)likes[0]["LikeOn"]);
            // Sample.JustNow is the pattern that the Days text of a like made moments ago must
            // match.
            Assert.All(likes, l => Assert.Matches(Sample.JustNow, (string)l["Days"]));

            JArray likesWeb = (JArray)JObject.Parse(px.GetPhotoLikesWeb(liAlbum, liPhoto))["Likes"];
            Assert.Equal(new[] { "205", "204" }, likesWeb.Select(l => (string)l["UserId"]));
            // The web reader lists the same likes in the same order, down to LikeId.
            Assert.Equal(likes.Select(l => (string)l["LikeId"]), likesWeb.Select(l => (string)l["LikeId"]));

            string lsPath = NewXmlPath();
            // Page 1 with size 10 covers every like. AliceUserId is passed as the viewer.
            Assert.True(px.GetLikesXML(liAlbum, liPhoto, 1, 10, Alice, lsPath));
            XElement[] xLikes = XDocument.Load(lsPath).Root.Elements("Like").ToArray();
            Assert.Equal(new[] { "Ben Baker", "Alice Archer" }, xLikes.Select(x => (string)x.Element("UserName")));
            Assert.Equal(new[] { "205", "204" }, xLikes.Select(x => (string)x.Element("UserId")));
        }

        [Fact]
        public void GetPhotoCommentPagesTheCommentsNewestFirst()
        {
            int liAlbum = Sample.NewAlbum();
            int liPhoto = Sample.NewPhoto(liAlbum);
            Comment(liAlbum, Alice, "Lovely", liPhoto);
            Comment(liAlbum, Ben, "Nice one", liPhoto);
            Comment(liAlbum, Cara, "Great", liPhoto);
            PAXmlJson px = new PAXmlJson();

            // With page size 2, three comments give pages of 2, 1 and 0 comments, newest first.
            JObject page1 = JObject.Parse(px.GetPhotoComment(liAlbum, liPhoto, 1, 2, Ben));
            JObject page2 = JObject.Parse(px.GetPhotoComment(liAlbum, liPhoto, 2, 2, Ben));
            JObject page3 = JObject.Parse(px.GetPhotoComment(liAlbum, liPhoto, 3, 2, Ben));

            Assert.Equal(new[] { "Great", "Nice one" }, page1["Comments"].Select(c => (string)c["Comment"]));
            Assert.Equal(new[] { "Lovely" }, page2["Comments"].Select(c => (string)c["Comment"]));
            Assert.Empty(page3["Comments"]);
            // TotalComment counts all comments of the photo, whatever page is read.
            Assert.Equal("3", (string)page1["TotalComment"]);
            Assert.Equal("3", (string)page3["TotalComment"]);
            JToken lovely = page2["Comments"][0];
            Assert.Equal("Alice Archer", (string)lovely["UserName"]);
            // Unlike the likes list, a comment's UserId is the raw user id.
            Assert.Equal(Alice.ToString(), (string)lovely["UserId"]);
            // A comment this recent has its Days text in seconds.
            Assert.EndsWith("seconds ago", (string)lovely["Days"]);
            Assert.StartsWith(DateTime.Now.ToString("dd-MM-yyyy"), (string)lovely["CommentOn"]);
        }

        /// <summary>
        /// Comments are stored under the guest id; each reader marks the ones of the user whose raw
        /// user id it is given, and only those.
        /// </summary>
        [Theory]
        [InlineData("GetPhotoComment")]
        [InlineData("GetPhotoCommentXML")]
        [InlineData("GetPhotoCommentWeb")]
        public void CommentReadersMarkOnlyTheUsersOwnCommentsDeletable(string vReader)
        {
            int liAlbum = Sample.NewAlbum();
            int liPhoto = Sample.NewPhoto(liAlbum);
            Comment(liAlbum, Alice, "First", liPhoto);
            Comment(liAlbum, Ben, "Second", liPhoto);
            Comment(liAlbum, Alice, "Third", liPhoto);
            PAXmlJson px = new PAXmlJson();

            string[] flags;
            if (vReader == "GetPhotoCommentXML")
            {
                string lsPath = NewXmlPath();
                Assert.True(px.GetPhotoCommentXML(liAlbum, liPhoto, 1, 10, Alice, lsPath));
                flags = XDocument.Load(lsPath).Root.Elements("Comment").Select(x => (string)x.Element("DeleteFlag")).ToArray();
            }
            else
            {
                // GetPhotoCommentWeb takes no page arguments and returns every comment.
                string lsJson = vReader == "GetPhotoComment" ? px.GetPhotoComment(liAlbum, liPhoto, 1, 10, Alice) : px.GetPhotoCommentWeb(liAlbum, liPhoto, Alice);
                flags = JObject.Parse(lsJson)["Comments"].Select(c => (string)c["DeleteFlag"]).ToArray();
            }
            // Newest first the order is Third (own), Second (BenUserId), First (own), so the flags
            // are 1, 0, 1.
            Assert.Equal(new[] { "1", "0", "1" }, flags);
        }

        [Fact]
        public void DeleteCommentRemovesTheComment()
        {
            int liAlbum = Sample.NewAlbum();
            int liPhoto = Sample.NewPhoto(liAlbum);
            Comment(liAlbum, Alice, "Keep", liPhoto);
            Comment(liAlbum, Ben, "Drop", liPhoto);
            PAXmlJson px = new PAXmlJson();
            // Newest first, so index 0 is the comment written last.
            JToken drop = JObject.Parse(px.GetPhotoCommentWeb(liAlbum, liPhoto, Ben))["Comments"][0];
            Assert.Equal("Drop", (string)drop["Comment"]);

            // DeleteComment takes only the album and the comment id, with no user.
            JObject reply = JObject.Parse(px.DeleteComment(liAlbum, (int)drop["CommentId"]));

            Assert.Equal("1", (string)reply["success"]);
            JObject after = JObject.Parse(px.GetPhotoComment(liAlbum, liPhoto, 1, 10, Ben));
            Assert.Equal(new[] { "Keep" }, after["Comments"].Select(c => (string)c["Comment"]));
            Assert.Equal("1", (string)after["TotalComment"]);
        }

        /// <summary>
        /// A user who is not a guest of the event, or a photo that does not exist: nothing is stored.
        /// </summary>
        [Theory]
        [InlineData("like", Sample.OutsiderUserId, false)]
        [InlineData("comment", Sample.OutsiderUserId, false)]
        [InlineData("like", Sample.AliceUserId, true)]
        [InlineData("comment", Sample.AliceUserId, true)]
        public void LikeOrCommentWithoutAGuestOrPhotoFails(string vKind, int vUserId, bool vUnknownPhoto)
        {
            int liAlbum = Sample.NewAlbum();
            int liPhoto = Sample.NewPhoto(liAlbum);
            // int.MaxValue is taken as an id that no photo has.
            int liTarget = vUnknownPhoto ? int.MaxValue : liPhoto;
            PAXmlJson px = new PAXmlJson();

            string lsJson = vKind == "like"
                ? px.StoreAlbumLikeComment(liAlbum, vUserId, 1, liTarget, Ev)
                : px.StoreAlbumComment(liAlbum, vUserId, "Hello", liTarget, Ev);

            // Each case fails with "0" and sets ErrorFlag, and the real photo gains no like or
            // comment.
            Assert.Equal("0", (string)JObject.Parse(lsJson)["success"]);
            Assert.True(px.ErrorFlag);
            Assert.Empty(JObject.Parse(px.GetPhotoLikes(liAlbum, liPhoto))["Likes"]);
            Assert.Empty(JObject.Parse(px.GetPhotoCommentWeb(liAlbum, liPhoto, vUserId))["Comments"]);
        }

        /// <summary>
        /// Host photo, Alice uploads, likes and comments twice, Ben likes, Cara only uploads. The JSON
        /// lists guest ids and leaves the host's uploads out; the XML lists the host as well.
        /// </summary>
        [Fact]
        public void AlbumActivityListsEachGuestOnceWithTheirCounts()
        {
            int liAlbum = Sample.NewAlbum();
            int liHostPhoto = Sample.NewPhoto(liAlbum);
            Sample.NewPhoto(liAlbum, Alice);
            Sample.NewPhoto(liAlbum, Cara);
            Like(liAlbum, Alice, 1, liHostPhoto);
            Like(liAlbum, Ben, 1, liHostPhoto);
            Comment(liAlbum, Alice, "One", liHostPhoto);
            Comment(liAlbum, Alice, "Two", liHostPhoto);
            PAXmlJson px = new PAXmlJson();
            // Each entry is guest id:likes:comments:photos. BenUserId has a like but no photo, and
            // CaraUserId has only a photo.
            string[] lsExpected = { "204:1:2:1", "205:1:0:0", "206:0:0:1" };

            JObject json = JObject.Parse(px.GetAlbumUserLikeCommentCount(liAlbum, Ev, Sample.HostUserId));
            Assert.Equal(liAlbum.ToString(), (string)json["AlbumId"]);
            // The order of users is not asserted, so the entries are sorted first.
            Assert.Equal(lsExpected, json["Users"].Select(u => u["UserId"] + ":" + u["LikeCount"] + ":" + u["CommentCount"] + ":" + u["PhotoCount"]).OrderBy(s => s));
            Assert.Equal("Alice Archer", (string)json["Users"].First(u => (string)u["UserId"] == "204")["UserName"]);

            string lsPath = NewXmlPath();
            // This writer takes the path before the viewing user.
            Assert.True(px.GetAlbumUserLikeCommentCountWeb(liAlbum, Ev, lsPath, Sample.HostUserId));
            XElement root = XDocument.Load(lsPath).Root;
            Assert.Equal(liAlbum.ToString(), (string)root.Element("AlbumId"));
            // The XML adds a "201" entry with one photo and no likes or comments, so unlike the
            // JSON it lists the host.
            Assert.Equal(new[] { "201:0:0:1" }.Concat(lsExpected),
                root.Element("Users").Elements("User").Select(u => (string)u.Element("UserId") + ":" + (string)u.Element("LikeCount") + ":" + (string)u.Element("CommentCount") + ":" + (string)u.Element("PhotoCount")).OrderBy(s => s));
        }

        /// <summary>
        /// With no likes or comments the JSON lists uploaders only, without the viewer; an album
        /// with nothing at all gives no users.
        /// </summary>
        [Fact]
        public void AlbumActivityWithOnlyUploadsLeavesOutTheViewer()
        {
            int liAlbum = Sample.NewAlbum();
            PAXmlJson px = new PAXmlJson();
            // An album with no photos, likes or comments lists no users.
            Assert.Empty(JObject.Parse(px.GetAlbumUserLikeCommentCount(liAlbum, Ev, Alice))["Users"]);
            Sample.NewPhoto(liAlbum, Alice);
            Sample.NewPhoto(liAlbum, Cara);

            JObject asAlice = JObject.Parse(px.GetAlbumUserLikeCommentCount(liAlbum, Ev, Alice));
            JObject asBen = JObject.Parse(px.GetAlbumUserLikeCommentCount(liAlbum, Ev, Ben));

            // Viewed by AliceUserId, only the other uploader is listed. Viewed by BenUserId, who
            // uploaded nothing, both uploaders are listed, each with PhotoCount "1".
            Assert.Equal(new[] { "206" }, asAlice["Users"].Select(u => (string)u["UserId"]));
            Assert.Equal(new[] { "204", "206" }, asBen["Users"].Select(u => (string)u["UserId"]).OrderBy(s => s));
            Assert.All(asBen["Users"], u => Assert.Equal("1", (string)u["PhotoCount"]));
        }

        static int AliceActivity(out int vLiked, out int vCommented, out int vOwn)
        {
            // Builds a fixed history for AliceUserId. First come three photos (the host's,
            // BenUserId's and her own). After a pause she likes the host photo, and after another
            // pause she comments on the BenUserId photo. The pauses put the upload, the like and
            // the comment in distinct seconds, so their date order is fixed.
            int liAlbum = Sample.NewAlbum();
            vLiked = Sample.NewPhoto(liAlbum);
            vCommented = Sample.NewPhoto(liAlbum, Ben);
            vOwn = Sample.NewPhoto(liAlbum, Alice);
            Thread.Sleep(1100);
            Like(liAlbum, Alice, 1, vLiked);
            Thread.Sleep(1100);
            Comment(liAlbum, Alice, "Mine", vCommented);
            // Activity by another guest on both photos, which must not appear in the AliceUserId
            // views.
            Like(liAlbum, Ben, 1, vCommented);
            Comment(liAlbum, Ben, "Not hers", vLiked);
            return liAlbum;
        }

        [Fact]
        public void GetAlbumUserViewListsTheGuestsLikesAndCommentsPerPhoto()
        {
            int liLiked, liCommented, liOwn;
            int liAlbum = AliceActivity(out liLiked, out liCommented, out liOwn);

            // GetAlbumUserView takes the raw user id.
            JObject json = JObject.Parse(new PAXmlJson().GetAlbumUserView(liAlbum, Ev, Alice));

            Assert.Equal("Alice Archer", (string)json["UserName"]);
            JToken[] photos = json["LikeComment"].ToArray();
            // Only the photos she liked or commented on are listed. Her own upload with neither is
            // left out.
            Assert.Equal(new[] { liLiked.ToString(), liCommented.ToString() }, photos.Select(p => (string)p["PhotoId"]));
            Assert.Equal(new[] { "1" }, photos[0]["PhotoLike"].Select(l => (string)l["Like"]));
            Assert.Empty(photos[0]["PhotoComment"]);
            Assert.Empty(photos[1]["PhotoLike"]);
            Assert.Equal(new[] { "Mine" }, photos[1]["PhotoComment"].Select(c => (string)c["Comment"]));
            Assert.Matches(Sample.JustNow, (string)photos[1]["PhotoComment"][0]["Days"]);
            // ImageURL ends with the album image folder, the album id and the photo name.
            Assert.EndsWith("/AlbumImage//" + liAlbum + "//" + (string)photos[0]["PhotoName"], (string)photos[0]["ImageURL"]);
        }

        /// <summary>
        /// GetAlbumUserViewNew takes the user id; GetAlbumUserViewActivityLog the guest id that
        /// GetAlbumUserLikeCommentCount lists. Both give the upload (Flag 2), the like and the
        /// comment (Flag 1) in date order.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UserViewNewAndActivityLogListUploadsLikesAndCommentsInDateOrder(bool vActivityLog)
        {
            int liLiked, liCommented, liOwn;
            int liAlbum = AliceActivity(out liLiked, out liCommented, out liOwn);
            PAXmlJson px = new PAXmlJson();

            // The activity log takes the guest id and the New view takes the user id. Both must
            // give the same reply.
            Func<string> job = () => vActivityLog
                ? px.GetAlbumUserViewActivityLog(liAlbum, Ev, Sample.GuestId(Alice))
                : px.GetAlbumUserViewNew(liAlbum, Ev, Alice);
            JObject json = JObject.Parse(job());

            Assert.Equal("Alice Archer", (string)json["UserName"]);
            // PhotoCount counts her own uploads.
            Assert.Equal("1", (string)json["PhotoCount"]);
            // Each entry is photo:Flag:LikeCount:Comment, oldest first. The upload has Flag 2 with
            // an empty like count and comment, the like has Flag 1 and count 1, and the comment
            // has Flag 1, count 0 and the text Mine.
            Assert.Equal(new[] { liOwn + ":2::", liLiked + ":1:1:", liCommented + ":1:0:Mine" },
                json["LikeComment"].Select(e => e["PhotoId"] + ":" + e["Flag"] + ":" + e["LikeCount"] + ":" + e["Comment"]));
            JToken upload = json["LikeComment"][0];
            // On the upload entry CreatedBy is the raw user id.
            Assert.Equal(Alice.ToString(), (string)upload["CreatedBy"]);
            Assert.Equal("Alice Archer", (string)upload["UserName"]);
            Assert.All(json["LikeComment"], e => Assert.EndsWith("seconds ago", (string)e["Days"]));
            // A month-first server gives the same dd-MM-yyyy times in the same order.
            JObject jsonUS = JObject.Parse(Sample.InCulture("en-US", job));
            Assert.Equal(json["LikeComment"].Select(e => (string)e["CreatedOn"]), jsonUS["LikeComment"].Select(e => (string)e["CreatedOn"]));
        }

        [Fact]
        public void GetAlbumUserViewWebWritesTheUsersActivityFile()
        {
            int liLiked, liCommented, liOwn;
            int liAlbum = AliceActivity(out liLiked, out liCommented, out liOwn);
            string lsPath = NewXmlPath();

            Assert.True(new PAXmlJson().GetAlbumUserViewWeb(liAlbum, Ev, Alice, lsPath));

            XElement root = XDocument.Load(lsPath).Root;
            Assert.Equal("Alice Archer", (string)root.Element("UserName"));
            Assert.Equal("1", (string)root.Element("PhotoCount"));
            // Each entry is photo:IsPhotoCount:LikeCount. The upload has IsPhotoCount 1, the like
            // has LikeCount 1 and the comment has neither, in the same date order as the JSON
            // views.
            Assert.Equal(new[] { liOwn + ":1:0", liLiked + ":0:1", liCommented + ":0:0" },
                root.Element("LikeComments").Elements("LikeComment").Select(e => (string)e.Element("PhotoId") + ":" + (string)e.Element("IsPhotoCount") + ":" + (string)e.Element("LikeCount")));
            // The comment entry comes last and carries its text.
            Assert.Equal("Mine", (string)root.Element("LikeComments").Elements("LikeComment").Last().Element("Comment"));
        }

        /// <summary>
        /// The XML jobs write to the path they are given; one in a missing folder gives false and
        /// the error in ErrorLog.
        /// </summary>
        [Theory]
        [InlineData("GetLikesXML")]
        [InlineData("GetPhotoCommentXML")]
        [InlineData("GetAlbumUserLikeCommentCountWeb")]
        [InlineData("GetAlbumUserViewWeb")]
        public void XmlJobsReportAPathThatCannotBeWritten(string vJob)
        {
            int liAlbum = Sample.NewAlbum();
            int liPhoto = Sample.NewPhoto(liAlbum);
            // One like gives the likes and activity writers a row to write.
            Like(liAlbum, Alice, 1, liPhoto);
            // The "missing" subfolder is never created, so the write cannot succeed.
            string lsPath = Path.Combine(Sample.NewFolder(), "missing", "out.xml");
            PAXmlJson px = new PAXmlJson();

            bool lbDone;
            switch (vJob)
            {
                case "GetLikesXML": lbDone = px.GetLikesXML(liAlbum, liPhoto, 1, 10, Alice, lsPath); break;
                case "GetPhotoCommentXML": lbDone = px.GetPhotoCommentXML(liAlbum, liPhoto, 1, 10, Alice, lsPath); break;
                case "GetAlbumUserLikeCommentCountWeb": lbDone = px.GetAlbumUserLikeCommentCountWeb(liAlbum, Ev, lsPath, Alice); break;
                default: lbDone = px.GetAlbumUserViewWeb(liAlbum, Ev, Alice, lsPath); break;
            }

            // The job returns false instead of throwing, sets ErrorFlag, writes an ErrorLog that
            // mentions the missing folder, and leaves no file.
            Assert.False(lbDone);
            Assert.True(px.ErrorFlag);
            Assert.Contains("missing", px.ErrorLog);
            Assert.False(File.Exists(lsPath));
        }
    }
}
