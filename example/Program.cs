using System;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using PhotoAlbum;

namespace PhotoAlbum.Example
{
    /// <summary>
    /// What an event's web pages do with the library, on the sample event of db/sample-data.sql
    /// (event 11, occasion 21; user 101 is the host, user 104 a guest): the host makes an album,
    /// shares it with the occasion's guests and uploads a photo; the guest likes it and comments.
    /// </summary>
    class Program
    {
        const int EventId = 11, OccId = 21, HostUserId = 101, GuestUserId = 104;

        static int Main()
        {
            PAXmlJson ocPhotoxml = new PAXmlJson();
            JsonObject reply = JsonConvert.Import<JsonObject>(ocPhotoxml.StorePhotoAlbum("Wedding day " + DateTime.Now.ToString("HH:mm:ss"), OccId, EventId, HostUserId));
            if (Convert.ToString(reply["success"]) != "1")
            {
                Console.WriteLine("Could not create the album: " + reply["data"]);
                return 1;
            }
            int vAlbumId = Convert.ToInt32(reply["data"]);
            Console.WriteLine("Album " + vAlbumId + " created.");
            Console.WriteLine(ocPhotoxml.StorePhotoAlbumWithOutImgP2(vAlbumId, OccId.ToString(), EventId, HostUserId, 1, ""));

            string lsImagePath = ConfigurationManager.AppSettings["AlbumImage"];
            Console.WriteLine(ocPhotoxml.StoreAlbumPhoto(vAlbumId, "first-dance.jpg", Guid.NewGuid().ToString("N"), "1_1", SmallJpeg(), lsImagePath, HostUserId));
            DataTable dtPhotos = new PhotoAlbumCL().GetAlbumPhotos(vAlbumId);
            if (dtPhotos == null || dtPhotos.Rows.Count == 0)
            {
                Console.WriteLine("The photo was not stored.");
                return 1;
            }
            int vPhotoId = Convert.ToInt32(dtPhotos.Rows[0]["AlbumPhotoId"]);

            Console.WriteLine(ocPhotoxml.StoreAlbumLikeComment(vAlbumId, GuestUserId, 1, vPhotoId, EventId));
            Console.WriteLine(ocPhotoxml.StoreAlbumComment(vAlbumId, GuestUserId, "What a lovely first dance!", vPhotoId, EventId));

            Console.WriteLine("The event's albums:");
            Console.WriteLine(ocPhotoxml.GetPhotoAlbumDetails(EventId, GuestUserId));
            Console.WriteLine("The photo's comments:");
            Console.WriteLine(ocPhotoxml.GetPhotoComment(vAlbumId, vPhotoId, 1, 10, GuestUserId));
            return 0;
        }

        /// <summary>
        /// A small JPEG as base64, as the upload page sends it.
        /// </summary>
        static string SmallJpeg()
        {
            using (Bitmap bmp = new Bitmap(64, 48))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Goldenrod);
                }
                bmp.Save(ms, ImageFormat.Jpeg);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
