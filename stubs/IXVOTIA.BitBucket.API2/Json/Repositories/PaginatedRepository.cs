// Stand-in for the maker's Bitbucket REST client library IXVOTIA.BitBucket.API2 (JSON entity);
// filled by Newtonsoft.Json from the answer HttpClient fetched.
using Newtonsoft.Json;

namespace IXVOTIA.BitBucket.API2.Json.Repositories
{
    /// <summary>A Bitbucket 2.0 repository object (the fields read from it).</summary>
    public class PaginatedRepository
    {
        [JsonProperty("type")] public string Type { get; set; }
        [JsonProperty("full_name")] public string FullName { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("slug")] public string Slug { get; set; }
    }
}
