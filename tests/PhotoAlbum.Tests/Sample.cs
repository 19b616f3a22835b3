using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using PhotoAlbum;

namespace PhotoAlbum.Tests
{
    /// <summary>
    /// The sample event of db/sample-data.sql, and what the database tests share: a new album of
    /// their own, a small JPEG and the folders of the test config.
    /// </summary>
    static class Sample
    {
        public const int EventId = 11;
        public const int OccCeremony = 21;
        public const int OccReception = 22;
        public const int GroupCouple = 31;
        public const int GroupFamily = 32;
        public const int GroupFriends = 33;
        // Users; their guest ids in the event are the user id + 100.
        public const int HostUserId = 101;
        public const int BrideUserId = 102;
        public const int GroomUserId = 103;
        public const int AliceUserId = 104;
        public const int BenUserId = 105;
        public const int CaraUserId = 106;
        public const int DanUserId = 107;
        public const int OutsiderUserId = 108;

        /// <summary>What RelativeDatetime gives for a like or comment made a moment ago.</summary>
        public const string JustNow = @"^(one second|\d+ seconds) ago$";

        /// <summary>
        /// The image and session folders of the test config start empty on each run, since album
        /// ids start over with a fresh database.
        /// </summary>
        static Sample()
        {
            foreach (string lsKey in new[] { "AlbumImage", "AlbumCoverImage", "Temp" })
            {
                if (Directory.Exists(Setting(lsKey)))
                {
                    Directory.Delete(Setting(lsKey), true);
                }
            }
        }

        public static int GuestId(int vUserId)
        {
            return vUserId + 100;
        }

        /// <summary>
        /// Creates an album through PAXmlJson.StorePhotoAlbum, as the host, and returns its id.
        /// </summary>
        public static int NewAlbum(string vName = null, int vOccId = OccCeremony)
        {
            string lsJson = new PAXmlJson().StorePhotoAlbum(vName ?? "Album " + Guid.NewGuid().ToString("N"), vOccId, EventId, HostUserId);
            JObject reply = JObject.Parse(lsJson);
            if ((string)reply["success"] != "1")
            {
                throw new Exception(lsJson);
            }
            return (int)reply["data"];
        }

        /// <summary>
        /// Uploads a small JPEG into the album in one part through PAXmlJson.StoreAlbumPhoto and
        /// returns the new photo's id.
        /// </summary>
        public static int NewPhoto(int vAlbumId, int vUserId = HostUserId)
        {
            string lsName = Guid.NewGuid().ToString("N") + ".jpg";
            string lsJson = new PAXmlJson().StoreAlbumPhoto(vAlbumId, lsName, Guid.NewGuid().ToString("N"), "1_1", JpegBase64(), Setting("AlbumImage"), vUserId);
            foreach (System.Data.DataRow dr in new PhotoAlbumCL().GetAlbumPhotos(vAlbumId).Rows)
            {
                if ((string)dr["PhotoName"] == lsName)
                {
                    return Convert.ToInt32(dr["AlbumPhotoId"]);
                }
            }
            throw new Exception(lsJson);
        }

        public static string JpegBase64(int vWidth = 8, int vHeight = 6)
        {
            using (Bitmap bmp = new Bitmap(vWidth, vHeight))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.SteelBlue);
                }
                bmp.Save(ms, ImageFormat.Jpeg);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// A new empty folder under the system's temp folder, for XML files and images.
        /// </summary>
        public static string NewFolder()
        {
            string lsPath = Path.Combine(Path.GetTempPath(), "photoalbum-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(lsPath);
            return lsPath;
        }

        /// <summary>
        /// A new session folder under the Temp setting holding a JPEG under each name, as the
        /// upload page leaves it; returns the session id.
        /// </summary>
        public static string NewSession(params string[] vFileNames)
        {
            string lsSession = "s" + Guid.NewGuid().ToString("N");
            string lsPath = Path.Combine(Setting("Temp"), lsSession);
            Directory.CreateDirectory(lsPath);
            foreach (string lsName in vFileNames)
            {
                File.WriteAllBytes(Path.Combine(lsPath, lsName), Convert.FromBase64String(JpegBase64()));
            }
            return lsSession;
        }

        /// <summary>
        /// Runs the job under the named culture, as on a server set to it, and gives its result.
        /// </summary>
        public static T InCulture<T>(string vCulture, Func<T> vJob)
        {
            CultureInfo ocCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(vCulture);
            try
            {
                return vJob();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = ocCulture;
            }
        }

        public static string Setting(string vKey)
        {
            return new Common.clsComman().GetFilePath(vKey);
        }
    }
}
