// Stand-in for the maker's Gerrit REST client library IXVOTIA.Gerrit.API (JSON entity);
// filled by Newtonsoft.Json from the answer HttpClient fetched.
using Newtonsoft.Json;

namespace IXVOTIA.Gerrit.API.Json
{
    /// <summary>Gerrit's AccountInfo entity.</summary>
    public class AccountInfo
    {
        [JsonProperty("_account_id")] public int AccountId { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("email")] public string Email { get; set; }
        [JsonProperty("username")] public string Username { get; set; }
    }
}
