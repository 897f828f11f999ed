// Stand-in for the maker's Bitbucket REST client library IXVOTIA.BitBucket.API2 (JSON entity);
// filled by Newtonsoft.Json from the answer HttpClient fetched.
namespace IXVOTIA.BitBucket.API2.Json.Repositories
{
    /// <summary>A Bitbucket 2.0 repository object. IXVOTIA.SCM reads none of its fields, so none are kept.</summary>
    public class PaginatedRepository
    {
    }
}
