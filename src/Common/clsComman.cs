using System.Configuration;

namespace Common
{
    /// <summary>
    /// Settings shared by the web pages, read from the calling program's appSettings: "GetURL"
    /// holds the base URL of the image site, and each folder key ("AlbumImage",
    /// "AlbumCoverImage", "Temp") holds the folder on disk.
    /// </summary>
    public class clsComman
    {
        public string GetURL()
        {
            return ConfigurationManager.AppSettings["GetURL"];
        }

        public string GetFilePath(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
