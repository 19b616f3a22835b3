// Stand-in for Jayrock.Json's JsonConvert (Jayrock is not served by NuGet): writes and reads
// JSON text through Newtonsoft.Json.
namespace Jayrock.Json.Conversion
{
    public static class JsonConvert
    {
        public static string ExportToString(object value)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }

        public static T Import<T>(string text)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(text);
        }
    }
}
