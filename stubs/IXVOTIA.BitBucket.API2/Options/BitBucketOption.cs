// Stand-in for the maker's Bitbucket REST client library IXVOTIA.BitBucket.API2 (request options);
// the request itself is handed on to HttpClient by BitBucketApi.
using System;

namespace IXVOTIA.BitBucket.API2.Options
{
    /// <summary>Options of a repository request: the repository URL and a timeout.</summary>
    public class BitBucketOption
    {
        public BitBucketOption(string url) { Uri = new Uri(url.Trim(), UriKind.Absolute); }

        /// <summary>The repository URL given to the constructor.</summary>
        public Uri Uri { get; }

        /// <summary>Request timeout in milliseconds.</summary>
        public int Timeout { get; set; } = 10000;

        /// <summary>
        /// Maps an http(s) URL <c>{scheme}://{authority}/{workspace}/{slug}[.git][/…]</c> to its 2.0 repository
        /// endpoint: <c>https://api.bitbucket.org/2.0/repositories/{workspace}/{slug}</c> for bitbucket.org
        /// (<paramref name="cloud"/>), else <c>{scheme}://{authority}/2.0/repositories/{workspace}/{slug}</c>.
        /// </summary>
        internal static bool TryGetApiUri(string url, out Uri api, out bool cloud)
        {
            api = null; cloud = false;
            if (string.IsNullOrWhiteSpace(url) || !Uri.TryCreate(url.Trim(), UriKind.Absolute, out var u)
                || !(u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps)) return false;
            var segments = u.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length < 2) return false;
            var slug = segments[1].EndsWith(".git", StringComparison.OrdinalIgnoreCase) ? segments[1][..^4] : segments[1];
            if (slug.Length == 0) return false;
            cloud = u.Host.Equals("bitbucket.org", StringComparison.OrdinalIgnoreCase) || u.Host.Equals("www.bitbucket.org", StringComparison.OrdinalIgnoreCase);
            api = new Uri($"{(cloud ? "https://api.bitbucket.org" : $"{u.Scheme}://{u.Authority}")}/2.0/repositories/{segments[0]}/{slug}");
            return true;
        }
    }
}
