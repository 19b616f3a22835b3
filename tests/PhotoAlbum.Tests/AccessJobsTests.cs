/*
 * Each test builds a fresh album through Sample, grants or changes access through PAXmlJson,
 * PhotoAlbumCL or PAWeb, and reads it back from the same library. Most tests check the result by
 * sorted guest id through AccessIds. The listing tests check the JSON reply or the XML file in the
 * order the library writes it. In the sample, Couple (31) holds the bride and groom, Family (32)
 * holds the host, Alice and Ben, and Friends (33) holds Cara and Dan. The expected counts below
 * follow from this membership.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using PhotoAlbum;
using Xunit;

namespace PhotoAlbum.Tests
{
    /// <summary>
    /// Album access: granting (list, web list, occasion, groups), taking back, setting rights, and
    /// the access lists in JSON and XML. Access rows hold guest ids (user id + 100 in the sample).
    /// </summary>
    public class AccessJobsTests
    {
        /// <summary>
        /// The calls take raw user ids for the acting host (Sample.HostUserId) but guest ids in
        /// their lists, so the expected lists are built from these guest ids.
        /// </summary>
        static readonly int Host = Sample.GuestId(Sample.HostUserId);
        static readonly int Bride = Sample.GuestId(Sample.BrideUserId);
        static readonly int Groom = Sample.GuestId(Sample.GroomUserId);
        static readonly int Alice = Sample.GuestId(Sample.AliceUserId);
        static readonly int Ben = Sample.GuestId(Sample.BenUserId);
        static readonly int Cara = Sample.GuestId(Sample.CaraUserId);
        static readonly int Dan = Sample.GuestId(Sample.DanUserId);

        // The guest ids with access to the album, as the library's getter reads them back.
        private static List<int> AccessIds(int vAlbumId)
        {
            DataTable dt = new PhotoAlbumCL().GetAlbumUserAccess(vAlbumId, Sample.EventId, "");
            // The ids are sorted so that the comparisons with Ids do not depend on the order in
            // which the getter returns its rows.
            return dt.Rows.Cast<DataRow>().Select(dr => Convert.ToInt32(dr["UserId"])).OrderBy(i => i).ToList();
        }

        // A new album (the host, bride and groom have access from its creation) with these guests granted.
        private static int AlbumWith(params int[] vGuestIds)
        {
            int liAlbumId = Sample.NewAlbum();
            // With no guests nothing is granted at all, because an empty list passed to
            // StoreAlbumAccess answers success 0 (see the theory near the end).
            if (vGuestIds.Length != 0)
            {
                string lsJson = new PAXmlJson().StoreAlbumAccess(liAlbumId, string.Join("_", vGuestIds), Sample.EventId, Sample.HostUserId);
                // A failing grant stops the test here rather than showing up later as a wrong
                // access list.
                Assert.Equal("1", (string)JObject.Parse(lsJson)["success"]);
            }
            return liAlbumId;
        }

        private static List<int> Ids(params int[] vIds)
        {
            // Sorted in the same way as AccessIds, so the two lists compare equal whatever order
            // the ids are given in.
            return vIds.OrderBy(i => i).ToList();
        }

        private static string NewFile()
        {
            // Each call gets a new folder, so tests never read a file another test wrote.
            return Path.Combine(Sample.NewFolder(), "access.xml");
        }

        // ---- granting and taking back -------------------------------------------------------

        [Fact]
        public void StoreAlbumAccessGrantsEachGuestOfTheList()
        {
            int liAlbumId = Sample.NewAlbum();
            // The list joins guest ids with underscores and has no trailing underscore, for
            // example "id_id" for Alice and Cara.
            string lsJson = new PAXmlJson().StoreAlbumAccess(liAlbumId, Alice + "_" + Cara, Sample.EventId, Sample.HostUserId);
            Assert.Equal("1", (string)JObject.Parse(lsJson)["success"]);
            Assert.Equal(Ids(Host, Bride, Groom, Alice, Cara), AccessIds(liAlbumId));
        }

        [Fact]
        public void StoreAlbumAccessWebGrantsEachGuestBeforeTheClosingUnderscore()
        {
            int liAlbumId = Sample.NewAlbum();
            // The web form ends the list with an underscore; an empty web list still succeeds (see
            // AnEmptyWebListGrantsNothing).
            string lsJson = new PAXmlJson().StoreAlbumAccessWeb(liAlbumId, Ben + "_" + Dan + "_", Sample.EventId, Sample.HostUserId);
            Assert.Equal("1", (string)JObject.Parse(lsJson)["success"]);
            Assert.Equal(Ids(Host, Bride, Groom, Ben, Dan), AccessIds(liAlbumId));
        }

        [Fact]
        public void StoreAlbumAccessAllGrantsEveryGuestInvitedToTheOccasion()
        {
            // Reception (22): Alice, Cara and Dan besides the owners; Ben is only at the ceremony.
            int liAlbumId = Sample.NewAlbum(null, Sample.OccReception);
            string lsJson = new PAXmlJson().StoreAlbumAccessAll(liAlbumId, Sample.EventId, Sample.HostUserId, Sample.OccReception);
            Assert.Equal("1", (string)JObject.Parse(lsJson)["success"]);
            Assert.Equal(Ids(Host, Bride, Groom, Alice, Cara, Dan), AccessIds(liAlbumId));
        }

        [Fact]
        public void StoreAlbumAccessGroupGrantsTheGroupsMembersMatchingTheSearchAndTheListedGuests()
        {
            // Friends (33) narrowed by "cara" gives Cara only; Ben comes from the guest list.
            int liAlbumId = Sample.NewAlbum();
            // The arguments are the search text ("cara"), the group ids as a string and an extra
            // guest list (Ben). Friends narrowed by the search adds only Cara, and Ben is added
            // from the list.
            string lsJson = new PAXmlJson().StoreAlbumAccessGroup(liAlbumId, Sample.EventId, "cara", Convert.ToString(Sample.GroupFriends), Sample.HostUserId, Convert.ToString(Ben));
            Assert.Equal("1", (string)JObject.Parse(lsJson)["success"]);
            Assert.Equal(Ids(Host, Bride, Groom, Ben, Cara), AccessIds(liAlbumId));

            // Two group ids are joined by a comma with an empty search, so every member of Family
            // and Friends is added. The earlier grants of Ben and Cara stay, and no row is
            // duplicated.
            lsJson = new PAXmlJson().StoreAlbumAccessGroup(liAlbumId, Sample.EventId, "", Sample.GroupFamily + "," + Sample.GroupFriends, Sample.HostUserId, "");
            Assert.Equal("1", (string)JObject.Parse(lsJson)["success"]);
            Assert.Equal(Ids(Host, Bride, Groom, Alice, Ben, Cara, Dan), AccessIds(liAlbumId));
        }

        [Fact]
        public void StoreAlbumNoAccessTakesOneGuestsAccessBack()
        {
            int liAlbumId = AlbumWith(Alice, Cara);
            PhotoAlbumCL ocPhoto = new PhotoAlbumCL();
            Assert.True(ocPhoto.StoreAlbumNoAccess(liAlbumId, Cara, Sample.EventId, Sample.HostUserId));
            Assert.Equal(Ids(Host, Bride, Groom, Alice), AccessIds(liAlbumId));
        }

        [Fact]
        public void GrantingAGuestTwiceLeavesOneAccessWithItsRights()
        {
            // Alice appears twice in the first grant, and a later web grant names her again. The
            // assertions show that one access row remains and the second grant does not reset her
            // rights.
            int liAlbumId = AlbumWith(Alice, Alice);
            PAXmlJson ocJson = new PAXmlJson();
            // The three flags are passed in the order like, comment, upload, so 0, 1, 0 leaves her
            // only the comment right; the assertion at the end reads the same order back.
            ocJson.UpdateAlbumUserAccess(liAlbumId, Alice, Sample.EventId, 0, 1, 0);
            ocJson.StoreAlbumAccessWeb(liAlbumId, Alice + "_", Sample.EventId, Sample.HostUserId);
            Assert.Equal(Ids(Host, Bride, Groom, Alice), AccessIds(liAlbumId));
            DataTable dt = new PhotoAlbumCL().GetUserAlbumAccess(liAlbumId, Alice);
            Assert.Equal(new[] { "0", "1", "0" }, new[] { dt.Rows[0]["LikeFlag"], dt.Rows[0]["CommentFlag"], dt.Rows[0]["UploadFlag"] }.Select(Convert.ToString));
        }

        // ---- rights -------------------------------------------------------------------------

        [Fact]
        public void UpdateAlbumUserAccessSetsTheRightsOfTheGuestOfTheAccessList()
        {
            int liAlbumId = AlbumWith(Alice, Ben);
            string lsJson = new PAXmlJson().UpdateAlbumUserAccess(liAlbumId, Alice, Sample.EventId, 0, 1, 0);
            Assert.Equal("1", (string)JObject.Parse(lsJson)["success"]);
            // Both Alice and Ben are in Family, so this single group listing holds both rows.
            JArray users = (JArray)JObject.Parse(new PAXmlJson().GetAlbumUserAccessGroup(liAlbumId, Sample.EventId, "", Sample.GroupFamily))["UserAccess"];
            JToken alice = users.Single(u => (int)u["UserId"] == Alice);
            JToken ben = users.Single(u => (int)u["UserId"] == Ben);
            Assert.Equal("0,1,0", alice["LikeFlag"] + "," + alice["CommentFlag"] + "," + alice["UploadFlag"]);
            // Ben was never updated, so 1,1,1 shows that a new grant starts with all three rights.
            Assert.Equal("1,1,1", ben["LikeFlag"] + "," + ben["CommentFlag"] + "," + ben["UploadFlag"]);
        }

        // ---- access lists, JSON -------------------------------------------------------------

        [Fact]
        public void GetAlbumUserAccessListsTheGuestsByGroupNamingEachGroupOnce()
        {
            int liAlbumId = AlbumWith(Alice, Cara);
            JArray users = (JArray)JObject.Parse(new PAXmlJson().GetAlbumUserAccess(liAlbumId, Sample.EventId, ""))["UserAccess"];
            // Rows come ordered by group (Couple, Family, Friends) and not by grant order, so
            // Bride and Groom come before Host, then Alice, then Cara.
            Assert.Equal(new[] { Bride, Groom, Host, Alice, Cara }, users.Select(u => (int)u["UserId"]));
            // The group name appears only on the first row of each group; later rows in the same
            // group carry an empty string.
            Assert.Equal(new[] { "Couple", "", "Family", "", "Friends" }, users.Select(u => (string)u["GroupName"]));
            // OwnerFlag is 1 for the couple and the host, who have access from the album's
            // creation, and 0 for granted guests.
            Assert.Equal(new[] { "1", "1", "1", "0", "0" }, users.Select(u => (string)u["OwnerFlag"]));

            // The search text "ca" narrows the list to Cara Cole alone, and GroupId comes back as
            // a string.
            users = (JArray)JObject.Parse(new PAXmlJson().GetAlbumUserAccess(liAlbumId, Sample.EventId, "ca"))["UserAccess"];
            Assert.Equal("Cara Cole", (string)users.Single()["UserName"]);
            Assert.Equal(Convert.ToString(Sample.GroupFriends), (string)users.Single()["GroupId"]);
        }

        [Fact]
        public void GetAlbumUserAccessGroupListsOneGroupsGuests()
        {
            int liAlbumId = AlbumWith(Cara, Dan, Alice);
            JArray users = (JArray)JObject.Parse(new PAXmlJson().GetAlbumUserAccessGroup(liAlbumId, Sample.EventId, "", Sample.GroupFriends))["UserAccess"];
            // Alice was granted too but belongs to Family, so the Friends listing holds only Cara
            // and Dan, in that order.
            Assert.Equal(new[] { Cara, Dan }, users.Select(u => (int)u["UserId"]));
            Assert.All(users, u => Assert.Equal("0", (string)u["OwnerFlag"]));
            Assert.Equal("Dan Dale", (string)users[1]["UserName"]);
        }

        [Fact]
        public void GetAlbumUserAccessCountCountsTheAccessesOfEachGroup()
        {
            int liAlbumId = AlbumWith(Alice, Cara, Dan);
            JArray groups = (JArray)JObject.Parse(new PAXmlJson().GetAlbumUserAccessCount(liAlbumId, Sample.EventId, Sample.HostUserId))["UserAccess"];
            // Counts with Alice, Cara and Dan granted: Couple has bride and groom (2), Family has
            // host and Alice (2), Friends has Cara and Dan (2).
            Assert.Equal(new[] { "Couple:2", "Family:2", "Friends:2" }, groups.Select(g => g["GroupName"] + ":" + g["GuestCount"]));
        }

        [Fact]
        public void GetAlbumAllUserAccessGivesEachGroupWithItsCountAndGuests()
        {
            int liAlbumId = AlbumWith(Ben);
            JObject reply = JObject.Parse(new PAXmlJson().GetAlbumAllUserAccess(liAlbumId, Sample.EventId, Sample.HostUserId));
            JArray groups = (JArray)reply["Groups"];
            // Only Ben is granted, so Family counts host and Ben (2), and Friends, none of whose
            // members has access, still appears with 0.
            Assert.Equal(new[] { "Couple:2", "Family:2", "Friends:0" }, groups.Select(g => g["GroupName"] + ":" + g["GroupCount"]));
            // groups[1] is Family. Ben's GuestCount of 2 matches that group's count.
            JToken ben = groups[1]["Guests"].Single(u => (int)u["UserId"] == Ben);
            Assert.Equal("Ben Baker", (string)ben["UserName"]);
            Assert.Equal("0", (string)ben["OwnerFlag"]);
            Assert.Equal("2", (string)ben["GuestCount"]);
            // Next to the groups, the reply also carries the flat UserAccess list, in the same
            // by-group order as GetAlbumUserAccess.
            Assert.Equal(new[] { Bride, Groom, Host, Ben }, ((JArray)reply["UserAccess"]).Select(u => (int)u["UserId"]));
        }

        // ---- access lists, XML --------------------------------------------------------------

        [Fact]
        public void GetAlbumUserAccessWebWritesEachGuestWithRightsAndOwnerFlag()
        {
            int liAlbumId = AlbumWith(Dan);
            string lsFile = NewFile();
            PAXmlJson ocJson = new PAXmlJson();
            ocJson.UpdateAlbumUserAccess(liAlbumId, Dan, Sample.EventId, 1, 0, 1);
            // The search "da" leaves Dan as the only User element. ErrorLog is the assertion
            // message, so a failed write shows its reason.
            Assert.True(ocJson.GetAlbumUserAccessWeb(liAlbumId, Sample.EventId, "da", lsFile), ocJson.ErrorLog);
            XElement user = XDocument.Load(lsFile).Root.Element("UserAccess").Elements("User").Single();
            Assert.Equal(Convert.ToString(Dan), (string)user.Element("UserId"));
            // The flags 1|0|1 echo the UpdateAlbumUserAccess call above in like, comment, upload
            // order, followed by OwnerFlag 0 for a granted guest.
            Assert.Equal("1|0|1|0", string.Join("|", new[] { "LikeFlag", "CommentFlag", "UploadFlag", "OwnerFlag" }.Select(n => (string)user.Element(n))));
        }

        [Fact]
        public void PAWebGetAlbumUserAccessCountWritesEachGroupsCount()
        {
            int liAlbumId = AlbumWith(Alice, Ben, Dan);
            string lsFile = NewFile();
            PAWeb ocWeb = new PAWeb();
            Assert.True(ocWeb.GetAlbumUserAccessCount(liAlbumId, Sample.EventId, Sample.HostUserId, lsFile), ocWeb.ErrorLog);
            // Family counts 3 here (host, Alice and Ben), and Friends counts only Dan.
            Assert.Equal(new[] { "Couple:2", "Family:3", "Friends:1" },
                XDocument.Load(lsFile).Root.Elements("Group").Select(g => g.Element("GroupName").Value + ":" + g.Element("GuestCount").Value));
        }

        [Fact]
        public void PAWebGetAlbumUserAccessGroupWritesOneGroupsGuests()
        {
            int liAlbumId = AlbumWith(Alice, Cara);
            string lsFile = NewFile();
            PAWeb ocWeb = new PAWeb();
            Assert.True(ocWeb.GetAlbumUserAccessGroup(liAlbumId, Sample.EventId, "", Sample.GroupFamily, lsFile), ocWeb.ErrorLog);
            List<XElement> users = XDocument.Load(lsFile).Root.Elements("Group").ToList();
            // In this file each guest is written as a Group element. The Family guests with access
            // are the host (owner 1) and Alice (owner 0).
            Assert.Equal(new[] { "Helen Host:1", "Alice Archer:0" }, users.Select(u => u.Element("UserName").Value + ":" + u.Element("OwnerFlag").Value));
        }

        [Fact]
        public void PAWebGetAlbumUserAccessCountsFullRightsOutsideTheCouple()
        {
            // Counted: Host and Ben (all three rights); not Alice (upload taken), nor the couple.
            int liAlbumId = AlbumWith(Alice, Ben);
            new PAXmlJson().UpdateAlbumUserAccess(liAlbumId, Alice, Sample.EventId, 1, 1, 0);
            string lsFile = NewFile();
            PAWeb ocWeb = new PAWeb();
            Assert.True(ocWeb.GetAlbumUserAccess(liAlbumId, Sample.EventId, lsFile, ""), ocWeb.ErrorLog);
            XElement root = XDocument.Load(lsFile).Root;
            // The list holds all five guests with access, even though only two of them are counted
            // in AccessCount.
            Assert.Equal(new[] { Bride, Groom, Host, Alice, Ben }, root.Elements("Group").Select(g => (int)g.Element("UserId")));
            Assert.Equal("2", (string)root.Element("AccessCount"));
        }

        [Fact]
        public void PAWebGetAlbumAllUserAccessXmlWritesEachGroupWithCountAndUsers()
        {
            int liAlbumId = AlbumWith(Cara);
            string lsFile = NewFile();
            PAWeb ocWeb = new PAWeb();
            Assert.True(ocWeb.GetAlbumAllUserAccessXML(liAlbumId, Sample.EventId, Sample.HostUserId, lsFile), ocWeb.ErrorLog);
            List<XElement> groups = XDocument.Load(lsFile).Root.Elements("Group").ToList();
            Assert.Equal(new[] { "Couple:2", "Family:1", "Friends:1" }, groups.Select(g => g.Element("GroupName").Value + ":" + g.Element("GroupCount").Value));
            XElement cara = groups[2].Element("Users").Elements("User").Single();
            Assert.Equal(Convert.ToString(Cara), (string)cara.Element("UserId"));
            Assert.Equal("1", (string)cara.Element("GuestCount"));
        }

        // ---- rules and error paths ----------------------------------------------------------

        [Theory]
        [InlineData(Sample.AliceUserId)]
        [InlineData(Sample.OutsiderUserId)]
        public void EveryViewerSeesAllTheEventsGroupsInJsonAndXml(int vViewerUserId)
        {
            // spGetUserGroupAccess gets a guest id from the JSON list and a raw user id from the XML
            // one; a user who is no guest of the event gets guest id 0 and the same groups.
            int liAlbumId = AlbumWith(Alice);
            PAXmlJson ocJson = new PAXmlJson();
            string lsJson = ocJson.GetAlbumAllUserAccess(liAlbumId, Sample.EventId, vViewerUserId);
            Assert.False(ocJson.ErrorFlag, ocJson.ErrorLog);
            string lsFile = NewFile();
            Assert.True(new PAWeb().GetAlbumAllUserAccessXML(liAlbumId, Sample.EventId, vViewerUserId, lsFile));
            // With only Alice granted, the counts are Couple 2, Family 2 (host and Alice) and
            // Friends 0, and they must be the same for both viewers in both formats.
            string[] expected = { "31:2", "32:2", "33:0" };
            Assert.Equal(expected, ((JArray)JObject.Parse(lsJson)["Groups"]).Select(g => g["GroupId"] + ":" + g["GroupCount"]));
            Assert.Equal(expected, XDocument.Load(lsFile).Root.Elements("Group").Select(g => g.Element("GroupId").Value + ":" + g.Element("GroupCount").Value));
        }

        [Theory]
        [InlineData("StoreAlbumAccess", "", "StoreAlbumAccess :")]
        [InlineData("StoreAlbumAccess", "999999", "StoreAlbumAccess :")]
        [InlineData("StoreAlbumAccessWeb", "204x_", "StoreAlbumAccess :")]
        [InlineData("StoreAlbumAccessGroup", "x", "StoreAlbumAccessGroup :")]
        public void AGrantWithABadListAnswersSuccessZeroAndGrantsNothingMore(string vJob, string vList, string vLogStart)
        {
            int liAlbumId = Sample.NewAlbum();
            PAXmlJson ocJson = new PAXmlJson();
            string lsJson = vJob == "StoreAlbumAccess" ? ocJson.StoreAlbumAccess(liAlbumId, vList, Sample.EventId, Sample.HostUserId)
                : vJob == "StoreAlbumAccessWeb" ? ocJson.StoreAlbumAccessWeb(liAlbumId, vList, Sample.EventId, Sample.HostUserId)
                : ocJson.StoreAlbumAccessGroup(liAlbumId, Sample.EventId, "", vList, Sample.HostUserId, "");
            JObject reply = JObject.Parse(lsJson);
            // The reply's data field carries the error log, ErrorFlag is set, and access stays at
            // the three owners the album was created with.
            Assert.Equal("0", (string)reply["success"]);
            Assert.StartsWith(vLogStart, (string)reply["data"]);
            Assert.True(ocJson.ErrorFlag);
            Assert.Equal(Ids(Host, Bride, Groom), AccessIds(liAlbumId));
        }

        [Fact]
        public void AnEmptyWebListGrantsNothing()
        {
            int liAlbumId = Sample.NewAlbum();
            // An empty web list answers success 1, unlike an empty list given to StoreAlbumAccess
            // in the theory above, which answers 0.
            Assert.Equal("1", (string)JObject.Parse(new PAXmlJson().StoreAlbumAccessWeb(liAlbumId, "", Sample.EventId, Sample.HostUserId))["success"]);
            Assert.Equal(Ids(Host, Bride, Groom), AccessIds(liAlbumId));
        }

        [Fact]
        public void AnAccessFileThatCannotBeWrittenAnswersFalseWithTheReason()
        {
            int liAlbumId = Sample.NewAlbum();
            PAWeb ocWeb = new PAWeb();
            // An empty file path makes the PAWeb job answer false, with a log that starts with the
            // job's name.
            Assert.False(ocWeb.GetAlbumUserAccessCount(liAlbumId, Sample.EventId, Sample.HostUserId, ""));
            Assert.StartsWith("GetAlbumUserAccessCount :", ocWeb.ErrorLog);
            PAXmlJson ocJson = new PAXmlJson();
            // A path inside a folder that does not exist fails in the same way for the PAXmlJson
            // job.
            Assert.False(ocJson.GetAlbumUserAccessWeb(liAlbumId, Sample.EventId, "", Path.Combine(Sample.NewFolder(), "no-such-folder", "a.xml")));
            Assert.StartsWith("GetAlbumUserAccessWeb :", ocJson.ErrorLog);
        }
    }
}
