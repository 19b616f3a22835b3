// Stand-in for Jayrock.Json's JsonObject (Jayrock is not served by NuGet): a JSON object as a
// dictionary of its members, with the members that PhotoAlbum calls.
using System.Collections.Generic;

namespace Jayrock.Json
{
    public class JsonObject : Dictionary<string, object>
    {
        public bool Contains(string name)
        {
            return ContainsKey(name);
        }
    }
}
