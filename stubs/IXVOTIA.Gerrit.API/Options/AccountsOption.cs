// Stand-in for the maker's Gerrit REST client library IXVOTIA.Gerrit.API (request options);
// the request itself is handed on to HttpClient by GerritApis.
using System;

namespace IXVOTIA.Gerrit.API.Options
{
    /// <summary>Options of an accounts request: the repository's HTTP URL (authenticated or anonymous form) and a timeout.</summary>
    public class AccountsOption
    {
        public AccountsOption(Uri uri) { Uri = uri ?? throw new ArgumentNullException(nameof(uri)); }

        /// <summary>The URL given to the constructor; its <c>/a/</c> prefix selects the authenticated endpoint.</summary>
        public Uri Uri { get; }

        /// <summary>Request timeout in milliseconds.</summary>
        public int Timeout { get; set; } = 10000;
    }
}
