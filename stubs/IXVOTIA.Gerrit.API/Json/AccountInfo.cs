// Stand-in for the maker's Gerrit REST client library IXVOTIA.Gerrit.API (JSON entity);
// filled by Newtonsoft.Json from the answer HttpClient fetched.
namespace IXVOTIA.Gerrit.API.Json
{
    /// <summary>Gerrit's AccountInfo entity. IXVOTIA.SCM reads none of its fields, so none are kept.</summary>
    public class AccountInfo
    {
    }
}
