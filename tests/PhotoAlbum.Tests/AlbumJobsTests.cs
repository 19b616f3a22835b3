/*
 * Runs the album operations of PAXmlJson and PAWeb on the sample event and reads every effect back
 * through the public readers. Each test makes its own album with a fresh name from NewName or
 * Sample.NewAlbum, so no test depends on rows another test wrote. Details parses
 * GetAlbumDetByAlbumId, requires success "1" and returns the data object. ListFor parses
 * GetPhotoAlbumDetails for one user into a map keyed by album id, so a grant is checked as "this
 * id is a key for that user". Cover tests compare bytes, image format and size of the files
 * written below the AlbumCoverImage and Temp settings.
 */
using System;
using System.Collections.Generic;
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
    /// The album jobs: create, rename, cover, grants, details, the event's album lists and
    /// delete, run on the sample event as the web pages call them.
    /// </summary>
    public class AlbumJobsTests
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so this instance and its ErrorFlag and
        /// ErrorLog never carry over from one test to the next.
        /// </summary>
        private readonly PAXmlJson ocXml = new PAXmlJson();

        private static string NewName()
        {
            // The "N" format gives 32 hex digits with no hyphens, so every name is unique and a
            // lookup by name cannot match another test's album.
            return "Album " + Guid.NewGuid().ToString("N");
        }

        private JObject Details(int vAlbumId)
        {
            // Any reply other than success "1" fails the calling test here, so callers can read
            // the data object directly. For an album id with no row the data is an empty object,
            // which the delete and unknown-id tests rely on.
            JObject reply = JObject.Parse(ocXml.GetAlbumDetByAlbumId(vAlbumId));
            Assert.Equal("1", (string)reply["success"]);
            return (JObject)reply["data"];
        }

        /// <summary>
        /// The JSON album list of the user, by album id.
        /// </summary>
        private Dictionary<int, JObject> ListFor(int vUserId)
        {
            // A separate PAXmlJson is used for each read. The empty-string check comes first, so
            // an empty reply fails as an assertion rather than as a JSON parse exception.
            string lsJson = new PAXmlJson().GetPhotoAlbumDetails(Sample.EventId, vUserId);
            Assert.NotEqual("", lsJson);
            // ToDictionary throws on a repeated AlbumId, so an album listed twice for one user
            // also fails the test.
            return JObject.Parse(lsJson)["Albums"].Cast<JObject>().ToDictionary(a => (int)a["AlbumId"], a => a);
        }

        // StorePhotoAlbum creates the album and grants the host and the couple only.
        [Fact]
        public void StorePhotoAlbumCreatesTheAlbumForTheHostAndTheCouple()
        {
            string lsName = NewName();
            JObject reply = JObject.Parse(ocXml.StorePhotoAlbum(lsName, Sample.OccCeremony, Sample.EventId, Sample.HostUserId));

            Assert.Equal("1", (string)reply["success"]);
            // On success the data field holds the new album's id as a number.
            int liAlbumId = (int)reply["data"];
            Assert.Equal(lsName, (string)Details(liAlbumId)["AlbumName"]);
            // The host, bride and groom see the album at once. AliceUserId, another guest, does
            // not see it until a separate grant such as StorePhotoAlbumWithOutImgP2.
            Assert.Contains(liAlbumId, ListFor(Sample.HostUserId).Keys);
            Assert.Contains(liAlbumId, ListFor(Sample.BrideUserId).Keys);
            Assert.Contains(liAlbumId, ListFor(Sample.GroomUserId).Keys);
            Assert.DoesNotContain(liAlbumId, ListFor(Sample.AliceUserId).Keys);
        }

        // StorePhotoAlbumWithOutImg with -1 creates, with the album id renames.
        [Fact]
        public void StorePhotoAlbumWithOutImgCreatesThenRenames()
        {
            // An album id of -1 takes the create path and grants the host and couple. Any other id
            // takes the rename path, even an id with no row (see AnUnknownAlbumIdChangesNothing).
            JObject created = JObject.Parse(ocXml.StorePhotoAlbumWithOutImg(NewName(), Sample.OccReception, Sample.EventId, Sample.HostUserId, -1));
            Assert.Equal("1", (string)created["success"]);
            int liAlbumId = (int)created["data"];
            Assert.Contains(liAlbumId, ListFor(Sample.BrideUserId).Keys);

            string lsNewName = NewName();
            // The same occasion, event and host are passed, and only the name changes. The reply
            // returns the existing id rather than a new one.
            JObject renamed = JObject.Parse(ocXml.StorePhotoAlbumWithOutImg(lsNewName, Sample.OccReception, Sample.EventId, Sample.HostUserId, liAlbumId));

            Assert.Equal("1", (string)renamed["success"]);
            Assert.Equal(liAlbumId, (int)renamed["data"]);
            Assert.Equal(lsNewName, (string)Details(liAlbumId)["AlbumName"]);
            // The new name has to reach both readers, the detail reply and the per-user list.
            Assert.Equal(lsNewName, (string)ListFor(Sample.HostUserId)[liAlbumId]["AlbumName"]);
        }

        // PAWeb.StorePhotoAlbumImg copies Temp/<session>/<name> into AlbumCoverImage/<albumId>/.
        [Fact]
        public void StorePhotoAlbumImgCopiesTheCoverFromTheSessionFolder()
        {
            // Sample.NewSession puts a file with this name in a new folder below the Temp setting
            // and returns that folder's name, which StorePhotoAlbumImg takes as the session.
            string lsSession = Sample.NewSession("cover.jpg");

            JObject reply = JObject.Parse(new PAWeb().StorePhotoAlbumImg(NewName(), Sample.OccCeremony, Sample.EventId, Sample.HostUserId, lsSession, "cover.jpg"));

            Assert.Equal("1", (string)reply["success"]);
            int liAlbumId = (int)reply["data"];
            string lsCopy = Path.Combine(Sample.Setting("AlbumCoverImage"), liAlbumId.ToString(), "cover.jpg");
            // The copy below AlbumCoverImage/<new album id> must match the session file byte for
            // byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Sample.Setting("Temp"), lsSession, "cover.jpg")), File.ReadAllBytes(lsCopy));
            // The reply really spells the key "IamgeName". Reading "ImageName" would return null.
            Assert.Equal("cover.jpg", (string)Details(liAlbumId)["IamgeName"]);
            Assert.Contains(liAlbumId, ListFor(Sample.GroomUserId).Keys);
            // BenUserId is neither the host nor one of the couple, so a cover upload grants no
            // other guests.
            Assert.DoesNotContain(liAlbumId, ListFor(Sample.BenUserId).Keys);
        }

        [Fact]
        public void StorePhotoAlbumImgRefusesANameThatClimbsOutOfTheSessionFolder()
        {
            string lsSession = Sample.NewSession("inside.jpg");
            // A GUID name ensures that a file found after the call can only have come from this
            // test.
            string lsName = Guid.NewGuid().ToString("N") + ".jpg";
            // The same bytes are placed directly in Temp, one level above the session folder, so
            // "../" + lsName points at a real file.
            File.Copy(Path.Combine(Sample.Setting("Temp"), lsSession, "inside.jpg"), Path.Combine(Sample.Setting("Temp"), lsName));

            JObject reply = JObject.Parse(new PAWeb().StorePhotoAlbumImg(NewName(), Sample.OccCeremony, Sample.EventId, Sample.HostUserId, lsSession, "../" + lsName));

            // The whole call fails with success "0", and no album id is returned in data.
            Assert.Equal("0", (string)reply["success"]);
            Assert.EndsWith("Invalid file name.", (string)reply["data"]);
            // Nothing named after the outside file reaches the cover folder.
            Assert.False(File.Exists(Path.Combine(Sample.Setting("AlbumCoverImage"), lsName)));
        }

        [Fact]
        public void StorePhotoAlbumImgWithoutAPhotoNameStoresNoCover()
        {
            // An empty photo name skips the copy, so the "no-session" folder is never read and
            // need not exist.
            JObject reply = JObject.Parse(new PAWeb().StorePhotoAlbumImg(NewName(), Sample.OccCeremony, Sample.EventId, Sample.HostUserId, "no-session", ""));

            Assert.Equal("1", (string)reply["success"]);
            int liAlbumId = (int)reply["data"];
            Assert.Equal("", (string)Details(liAlbumId)["IamgeName"]);
            // No cover name is recorded and no folder for the album id is made.
            Assert.False(Directory.Exists(Path.Combine(Sample.Setting("AlbumCoverImage"), liAlbumId.ToString())));
        }

        // StorePhotoAlbumWithOutImgP2 grants the rest of the guests by occasion (1) or list (2).
        // Ben is invited to the ceremony only, Dan to the reception only; guest id = user id + 100.
        [Theory]
        [InlineData(1, "22", "", Sample.DanUserId, Sample.BenUserId)]
        [InlineData(1, "21_22", "", Sample.BenUserId, 0)]
        [InlineData(2, "", "205", Sample.BenUserId, Sample.CaraUserId)]
        [InlineData(2, "", "206_207", Sample.DanUserId, Sample.BenUserId)]
        public void StorePhotoAlbumWithOutImgP2GrantsTheChosenGuests(int vCallFlag, string vOccIds, string vGuestList, int vSeesIt, int vDoesNot)
        {
            // None of the four sample guests can see a Sample.NewAlbum album (the next test checks
            // this), so a guest who sees it here was granted by this call.
            int liAlbumId = Sample.NewAlbum();

            // Flag 1 grants the guests invited to the underscore-separated occasion ids. Flag 2
            // grants the underscore-separated guest ids. The other list is left empty in each row.
            // The reply's data echoes the album id.
            JObject reply = JObject.Parse(ocXml.StorePhotoAlbumWithOutImgP2(liAlbumId, vOccIds, Sample.EventId, Sample.HostUserId, vCallFlag, vGuestList));

            Assert.Equal("1", (string)reply["success"]);
            Assert.Equal(liAlbumId, (int)reply["data"]);
            Assert.Contains(liAlbumId, ListFor(vSeesIt).Keys);
            // Row 2 grants both occasions, so no sample guest is left out and 0 skips the negative
            // check.
            if (vDoesNot != 0)
            {
                Assert.DoesNotContain(liAlbumId, ListFor(vDoesNot).Keys);
            }
        }

        /// <summary>
        /// The rows pass empty lists with flags 1 and 2, both lists with flag 0, and a guest list
        /// that is not a number with flag 2. The first three succeed, the last fails with "0", and
        /// none of them grants any of the four guests.
        /// </summary>
        [Theory]
        [InlineData(1, "", "", "1")]
        [InlineData(2, "", "", "1")]
        [InlineData(0, "21_22", "204_205", "1")]
        [InlineData(2, "", "abc", "0")]
        public void StoreAlbumAccessAllNewGrantsNothingForAnEmptyListOrAnotherFlag(int vCallFlag, string vOccIds, string vGuestList, string vSuccess)
        {
            int liAlbumId = Sample.NewAlbum();

            // Unlike StorePhotoAlbumWithOutImgP2, this call takes the event and host before the
            // occasion list and the flag.
            JObject reply = JObject.Parse(ocXml.StoreAlbumAccessAll_New(liAlbumId, Sample.EventId, Sample.HostUserId, vOccIds, vCallFlag, vGuestList));

            Assert.Equal(vSuccess, (string)reply["success"]);
            foreach (int liUserId in new[] { Sample.AliceUserId, Sample.BenUserId, Sample.CaraUserId, Sample.DanUserId })
            {
                Assert.DoesNotContain(liAlbumId, ListFor(liUserId).Keys);
            }
        }

        // GetAlbumDetByAlbumId, with the cover's ImageUrl once there is a cover.
        [Fact]
        public void GetAlbumDetByAlbumIdGivesTheCoverUrlOnceACoverIsStored()
        {
            string lsName = NewName();
            int liAlbumId = Sample.NewAlbum(lsName);
            JObject before = Details(liAlbumId);
            Assert.Equal(liAlbumId, (int)before["AlbumId"]);
            Assert.Equal(lsName, (string)before["AlbumName"]);
            // Before a cover exists ImageUrl is present as an empty string, not left out.
            Assert.Equal("", (string)before["ImageUrl"]);

            // StoreAlbumCoverImageNew only records the name and writes no file, yet the URL is
            // still built from it.
            Assert.True(ocXml.StoreAlbumCoverImageNew(liAlbumId, "front.jpg", Sample.HostUserId));

            JObject after = Details(liAlbumId);
            Assert.Equal("front.jpg", (string)after["IamgeName"]);
            // The URL joins the configured photo base, the AlbumCoverImage folder, the album id
            // and the name with double slashes. An expectation built with single slashes would
            // fail.
            Assert.Equal("http://localhost/photos/AlbumCoverImage//" + liAlbumId + "//front.jpg", (string)after["ImageUrl"]);
        }

        // The event's albums for one user, as JSON and as the two XML files.
        [Fact]
        public void GetPhotoAlbumDetailsListsTheUsersAlbumsWithCountsAndUrls()
        {
            // The reception occasion is chosen so that OccName and the event image can be checked
            // against it.
            int liAlbumId = Sample.NewAlbum(vOccId: Sample.OccReception);
            // One photo and no likes or comments give the counts "1", "0" and "0". Counts come
            // back as strings.
            Sample.NewPhoto(liAlbumId);
            Assert.True(ocXml.StoreAlbumCoverImageNew(liAlbumId, "c.jpg", Sample.HostUserId));

            JObject album = ListFor(Sample.BrideUserId)[liAlbumId];

            Assert.Equal(Sample.OccReception, (int)album["OccId"]);
            Assert.Equal("Reception", (string)album["OccName"]);
            Assert.Equal(Sample.EventId, (int)album["EventId"]);
            // ImageURL in the JSON list is the occasion's event image, in a folder named by
            // occasion id. The album cover has its own key, CoverImageURL.
            Assert.Equal("http://localhost/photos/Eventimage//22//reception.jpg", (string)album["ImageURL"]);
            Assert.Equal("http://localhost/photos/AlbumCoverImage//" + liAlbumId + "//c.jpg", (string)album["CoverImageURL"]);
            Assert.Equal("1", (string)album["PhotoCount"]);
            Assert.Equal("0", (string)album["LikeCount"]);
            Assert.Equal("0", (string)album["CommentCount"]);
        }

        [Fact]
        public void GetPhotoAlbumDetailsXmlFilesListTheUsersAlbums()
        {
            int liAlbumId = Sample.NewAlbum();
            Sample.NewPhoto(liAlbumId);
            Assert.True(ocXml.StoreAlbumCoverImageNew(liAlbumId, "c.jpg", Sample.HostUserId));
            // Each test gets a new empty folder, and both writers write only to the paths they are
            // given.
            string lsFolder = Sample.NewFolder();
            string lsXmlFile = Path.Combine(lsFolder, "json-twin.xml");
            string lsWebFile = Path.Combine(lsFolder, "web.xml");

            // GetPhotoAlbumDetailsXML takes the file path before the user id, while
            // PAWeb.GetPhotoAlbumDetails takes it last. Both return true on success.
            Assert.True(ocXml.GetPhotoAlbumDetailsXML(Sample.EventId, lsXmlFile, Sample.GroomUserId));
            Assert.True(new PAWeb().GetPhotoAlbumDetails(Sample.EventId, Sample.GroomUserId, lsWebFile));

            foreach (string lsFile in new[] { lsXmlFile, lsWebFile })
            {
                XElement root = XDocument.Load(lsFile).Root;
                // Both files give RoleId "3" for GroomUserId. CaraUserId gets "4" in the next
                // test.
                Assert.Equal("3", (string)root.Element("RoleId"));
                // Single fails if the album appears twice or not at all.
                XElement album = root.Elements("Album").Single(a => (int)a.Element("AlbumId") == liAlbumId);
                Assert.Equal("Ceremony", (string)album.Element("OccName"));
                Assert.Equal("1", (string)album.Element("PhotoCount"));
                Assert.Equal("0", (string)album.Element("LikeCount"));
            }
            // Only the PAWeb file is checked for ImageURL. There it holds the album cover URL,
            // whereas the JSON list uses that key for the event image.
            XElement webAlbum = XDocument.Load(lsWebFile).Root.Elements("Album").Single(a => (int)a.Element("AlbumId") == liAlbumId);
            Assert.StartsWith("http://localhost/photos/", (string)webAlbum.Element("ImageURL"));
            Assert.EndsWith("/AlbumCoverImage//" + liAlbumId + "//c.jpg", (string)webAlbum.Element("ImageURL"));
        }

        [Fact]
        public void GetPhotoAlbumDetailsXmlFilesLeaveOutAlbumsTheUserWasNotGranted()
        {
            int liAlbumId = Sample.NewAlbum();
            string lsFolder = Sample.NewFolder();
            string lsWebFile = Path.Combine(lsFolder, "web.xml");

            // The file is still written, and true returned, for a user who is granted nothing.
            Assert.True(new PAWeb().GetPhotoAlbumDetails(Sample.EventId, Sample.CaraUserId, lsWebFile));

            XElement root = XDocument.Load(lsWebFile).Root;
            Assert.Equal("4", (string)root.Element("RoleId"));
            Assert.DoesNotContain(root.Elements("Album"), a => (int)a.Element("AlbumId") == liAlbumId);
        }

        // StoreAlbumCoverImage in one part and in several.
        [Fact]
        public void StoreAlbumCoverImageInOnePartSavesTheJpegInTheAlbumFolder()
        {
            int liAlbumId = Sample.NewAlbum();
            string lsFolder = Sample.NewFolder();

            // The part string "1_1" means part 1 of 1, so the data is written at once. The id
            // string names the upload, and lsFolder is the base under which a folder named by the
            // album id is created.
            JObject reply = JObject.Parse(ocXml.StoreAlbumCoverImage(liAlbumId, "one.jpg", Guid.NewGuid().ToString("N"), "1_1", Sample.JpegBase64(), lsFolder, Sample.HostUserId));

            // This reply spells "Success" with a capital S, unlike the others, so reading
            // "success" would return null.
            Assert.Equal("1", (string)reply["Success"]);
            using (Image img = Image.FromFile(Path.Combine(lsFolder, liAlbumId.ToString(), "one.jpg")))
            {
                // A JPEG RawFormat shows that the base64 text was decoded before it was written.
                Assert.Equal(ImageFormat.Jpeg, img.RawFormat);
            }
            Assert.Equal("one.jpg", (string)Details(liAlbumId)["IamgeName"]);
        }

        [Fact]
        public void StoreAlbumCoverImageInSeveralPartsJoinsThemInTheAlbumFolder()
        {
            int liAlbumId = Sample.NewAlbum();
            string lsFolder = Sample.NewFolder();
            string lsIdString = Guid.NewGuid().ToString("N");
            string lsBase64 = Sample.JpegBase64(40, 30);
            // With length L the parts are L/3, L/3 and the rest, so the last part takes the
            // remainder. For example, L = 1000 gives 333, 333 and 334 characters.
            int liPart = lsBase64.Length / 3;
            string[] parts = { lsBase64.Substring(0, liPart), lsBase64.Substring(liPart, liPart), lsBase64.Substring(2 * liPart) };

            for (int i = 0; i < 2; i++)
            {
                // Parts 1 and 2 of 3 are only kept. Each adds one row under the id string, as
                // GetTampImgData shows.
                JObject kept = JObject.Parse(ocXml.StoreAlbumCoverImage(liAlbumId, "multi.jpg", lsIdString, (i + 1) + "_3", parts[i], lsFolder, Sample.HostUserId));
                Assert.Equal("1", (string)kept["Success"]);
                Assert.Equal(i + 1, new PhotoAlbumCL().GetTampImgData(lsIdString).Rows.Count);
            }
            // No cover name is recorded until the last part arrives.
            Assert.Equal("", (string)Details(liAlbumId)["IamgeName"]);
            // The third part completes the set, so the kept parts and this one are joined, decoded
            // and written.
            JObject reply = JObject.Parse(ocXml.StoreAlbumCoverImage(liAlbumId, "multi.jpg", lsIdString, "3_3", parts[2], lsFolder, Sample.HostUserId));

            Assert.Equal("1", (string)reply["Success"]);
            using (Image img = Image.FromFile(Path.Combine(lsFolder, liAlbumId.ToString(), "multi.jpg")))
            {
                Assert.Equal(ImageFormat.Jpeg, img.RawFormat);
                // The 40 by 30 size shows the parts were joined in the right order into one valid
                // image.
                Assert.Equal(new Size(40, 30), img.Size);
            }
            // The base folder holds only the album-id folder, so no temporary file is left beside
            // it.
            Assert.Equal(new[] { Path.Combine(lsFolder, liAlbumId.ToString()) }, Directory.GetFileSystemEntries(lsFolder));
            // The kept rows for the id string are removed once the image is written.
            Assert.Empty(new PhotoAlbumCL().GetTampImgData(lsIdString).Rows.Cast<object>());
            Assert.Equal("multi.jpg", (string)Details(liAlbumId)["IamgeName"]);
        }

        [Theory]
        [InlineData("../out.jpg")]
        [InlineData("sub/out.jpg")]
        public void StoreAlbumCoverImageRefusesANameWithAFolderAndDropsTheChunks(string vCoverName)
        {
            int liAlbumId = Sample.NewAlbum();
            string lsFolder = Sample.NewFolder();
            string lsIdString = Guid.NewGuid().ToString("N");
            // Part 1 of 2 is kept under a valid name, so refusing part 2 must also discard the
            // part already kept.
            ocXml.StoreAlbumCoverImage(liAlbumId, "ok.jpg", lsIdString, "1_2", Sample.JpegBase64(), lsFolder, Sample.HostUserId);

            // The final part carries the folder-bearing name and no data.
            JObject reply = JObject.Parse(ocXml.StoreAlbumCoverImage(liAlbumId, vCoverName, lsIdString, "2_2", "", lsFolder, Sample.HostUserId));

            Assert.Equal("0", (string)reply["Success"]);
            Assert.EndsWith("Invalid cover image name", (string)reply["data"]);
            // Not one file exists anywhere below the base folder, not even in an album folder.
            Assert.Empty(Directory.GetFiles(lsFolder, "*", SearchOption.AllDirectories));
            Assert.Empty(new PhotoAlbumCL().GetTampImgData(lsIdString).Rows.Cast<object>());
            Assert.Equal("", (string)Details(liAlbumId)["IamgeName"]);
        }

        // The two calls that only record a cover name.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void StoreAlbumCoverImageNewAndUpdateAlbumDetRecordTheCoverName(bool vThroughCL)
        {
            int liAlbumId = Sample.NewAlbum();
            string lsCover = Guid.NewGuid().ToString("N") + ".jpg";

            // True calls PhotoAlbumCL.UpdateAlbumDet directly, false goes through PAXmlJson. Both
            // take the album id, the name and the user, and both return a bool.
            bool lbDone = vThroughCL
                ? new PhotoAlbumCL().UpdateAlbumDet(liAlbumId, lsCover, Sample.HostUserId)
                : ocXml.StoreAlbumCoverImageNew(liAlbumId, lsCover, Sample.HostUserId);

            Assert.True(lbDone);
            Assert.Equal(lsCover, (string)Details(liAlbumId)["IamgeName"]);
            // The list's CoverImageURL is built the same way as the detail reply's ImageUrl.
            Assert.Equal("http://localhost/photos/AlbumCoverImage//" + liAlbumId + "//" + lsCover, (string)ListFor(Sample.HostUserId)[liAlbumId]["CoverImageURL"]);
        }

        // DeleteAlbumWeb removes the album from the lists and the details.
        [Fact]
        public void DeleteAlbumWebRemovesTheAlbumFromTheLists()
        {
            int liAlbumId = Sample.NewAlbum();
            Sample.NewPhoto(liAlbumId);
            // Flag 1 with occasion "21" grants the guests of that occasion, AliceUserId among
            // them, so the delete must also drop a guest grant.
            ocXml.StorePhotoAlbumWithOutImgP2(liAlbumId, "21", Sample.EventId, Sample.HostUserId, 1, "");
            Assert.Contains(liAlbumId, ListFor(Sample.AliceUserId).Keys);

            JObject reply = JObject.Parse(ocXml.DeleteAlbumWeb(liAlbumId, Sample.OccCeremony, Sample.EventId, Sample.HostUserId));

            Assert.Equal("1", (string)reply["success"]);
            Assert.DoesNotContain(liAlbumId, ListFor(Sample.HostUserId).Keys);
            Assert.DoesNotContain(liAlbumId, ListFor(Sample.AliceUserId).Keys);
            // Details of a deleted album still succeed, but with an empty data object.
            Assert.Empty(Details(liAlbumId).Properties());
            // The album's photos are removed along with it.
            Assert.Equal(0, new PhotoAlbumCL().GetAlbumPhotos(liAlbumId).Rows.Count);
        }

        // An unknown album id is harmless: rename, details and delete succeed and touch nothing.
        [Fact]
        public void AnUnknownAlbumIdChangesNothing()
        {
            // int.MaxValue is taken as an id that no album has.
            const int liUnknown = int.MaxValue;
            string lsName = NewName();

            // With a real id this call would rename. Here it succeeds and changes nothing.
            JObject renamed = JObject.Parse(ocXml.StorePhotoAlbumWithOutImg(lsName, Sample.OccCeremony, Sample.EventId, Sample.HostUserId, liUnknown));
            JObject deleted = JObject.Parse(ocXml.DeleteAlbumWeb(liUnknown, Sample.OccCeremony, Sample.EventId, Sample.HostUserId));

            Assert.Equal("1", (string)renamed["success"]);
            Assert.Equal("1", (string)deleted["success"]);
            Assert.Empty(Details(liUnknown).Properties());
            // No album carries the new name, so the rename path did not fall back to creating an
            // album.
            Assert.DoesNotContain(ListFor(Sample.HostUserId).Values, a => (string)a["AlbumName"] == lsName);
        }
    }
}
