// Stand-in for the maker's Gerrit REST client library IXVOTIA.Gerrit.API (class GerritApis).
// It hands the HTTP work on to System.Net.Http.HttpClient and the JSON to Newtonsoft.Json.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using IXVOTIA.Gerrit.API.Exceptions;
using IXVOTIA.Gerrit.API.Json;
using IXVOTIA.Gerrit.API.Options;
using Newtonsoft.Json;

namespace IXVOTIA.Gerrit.API
{
    /// <summary>Gerrit REST client: server detection, clone-URL mapping and the logged-in account.</summary>
    public sealed class GerritApis : IDisposable
    {
        /// <summary>Gerrit's anti-XSSI prefix in front of every JSON answer.</summary>
        internal const string Xssi = ")]}'";
        const int DetectTimeout = 2000;
        readonly HttpClient http = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

        public GerritApis() { Accounts = new AccountsApi(this); }

        /// <summary>Account for the authenticated (<c>/a/</c>) endpoints; null sends no credentials.</summary>
        public NetworkCredential Credential { get; set; }

        /// <summary>The accounts endpoints: <c>Accounts.Get.GetSelfAccount</c>.</summary>
        public AccountsApi Accounts { get; }

        /// <summary>
        /// True when an http(s) URL's server answers <c>GET {scheme}://{authority}/config/server/version</c>
        /// with 200 and the XSSI prefix. Other URLs (paths, file://, ssh, scp-like) are false without any
        /// request; a host that does not answer within 2 s is false. Never throws.
        /// </summary>
        public bool IsGerritRepository(string url)
        {
            try
            {
                if (!Split(url, out var scheme, out var authority, out _) || !(scheme == "http" || scheme == "https")) return false;
                var (status, body) = Send(new Uri($"{scheme}://{authority}/config/server/version"), null, DetectTimeout);
                return status == HttpStatusCode.OK && body.StartsWith(Xssi, StringComparison.Ordinal);
            }
            catch { return false; }
        }

        /// <summary>
        /// Authenticated HTTP clone URL <c>{scheme}://[user@]{authority}/a/{project}</c> for
        /// <c>http(s)://h/[a/]p</c>; <c>ssh://h[:port]/p</c> maps to <c>https://h/a/p</c>. No request is made.
        /// </summary>
        public Uri GetHttpUri(string url, string userName = null)
        {
            if (!Split(url, out var scheme, out var authority, out var project)) throw new UriFormatException($"Not a Gerrit repository URL: {url}");
            var user = string.IsNullOrEmpty(userName) ? "" : Uri.EscapeDataString(userName) + "@";
            return new Uri($"{scheme}://{user}{authority}/a/{project}");
        }

        /// <summary>Anonymous HTTP clone URL <c>{scheme}://{authority}/{project}</c> (no <c>/a/</c>, no user).</summary>
        public Uri GetAnonymousHttpUri(string url)
        {
            if (!Split(url, out var scheme, out var authority, out var project)) throw new UriFormatException($"Not a Gerrit repository URL: {url}");
            return new Uri($"{scheme}://{authority}/{project}");
        }

        public void Dispose() => http.Dispose();

        /// <summary>Splits an http(s) or ssh URL into the HTTP scheme, the authority and the project path (without a leading <c>a/</c>).</summary>
        static bool Split(string url, out string scheme, out string authority, out string project)
        {
            scheme = authority = project = null;
            if (string.IsNullOrWhiteSpace(url) || !Uri.TryCreate(url.Trim(), UriKind.Absolute, out var u)) return false;
            if (u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps) { scheme = u.Scheme; authority = u.Authority; }
            else if (u.Scheme == "ssh") { scheme = Uri.UriSchemeHttps; authority = u.IdnHost.Contains(':') ? $"[{u.IdnHost}]" : u.IdnHost; }
            else return false;
            project = u.AbsolutePath.TrimStart('/');
            if (project == "a" || project.StartsWith("a/", StringComparison.Ordinal)) project = project.Substring(1).TrimStart('/');
            return true;
        }

        /// <summary>One GET, with HTTP Basic when <paramref name="credential"/> is set, bounded by <paramref name="timeout"/> ms.</summary>
        internal (HttpStatusCode Status, string Body) Send(Uri uri, NetworkCredential credential, int timeout)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, uri);
            if (credential != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.UserName + ":" + credential.Password)));
            using var cts = new CancellationTokenSource(timeout > 0 ? timeout : 100000);
            using var response = http.Send(request, cts.Token);
            using var reader = new StreamReader(response.Content.ReadAsStream(cts.Token));
            return (response.StatusCode, reader.ReadToEnd());
        }

        /// <summary>Holder of <see cref="Get"/>.</summary>
        public sealed class AccountsApi
        {
            internal AccountsApi(GerritApis api) { Get = new AccountsGetApi(api); }
            public AccountsGetApi Get { get; }
        }

        /// <summary>The GET calls of the accounts endpoints.</summary>
        public sealed class AccountsGetApi
        {
            readonly GerritApis api;
            internal AccountsGetApi(GerritApis api) { this.api = api; }

            /// <summary>
            /// <c>GET {base}/a/accounts/self</c> with HTTP Basic (<see cref="Credential"/>) when <c>option.Uri</c> is the
            /// authenticated form (<c>/a/…</c>), else <c>GET {base}/accounts/self</c> without credentials.
            /// Throws for 401/403/404; false for any other non-200 answer.
            /// </summary>
            public bool GetSelfAccount(AccountsOption option, out AccountInfo info)
            {
                info = null;
                var u = option.Uri;
                var authenticated = u.AbsolutePath == "/a" || u.AbsolutePath.StartsWith("/a/", StringComparison.Ordinal);
                var target = new Uri($"{u.Scheme}://{u.Authority}/{(authenticated ? "a/" : "")}accounts/self");
                var (status, body) = api.Send(target, authenticated ? api.Credential : null, option.Timeout);
                switch (status)
                {
                    case HttpStatusCode.Unauthorized: throw new UriUnauthorizedAccessException($"{target}: 401 Unauthorized");
                    case HttpStatusCode.Forbidden: throw new UriForbiddenException($"{target}: 403 Forbidden");
                    case HttpStatusCode.NotFound: throw new UriNotFoundException($"{target}: 404 Not Found");
                }
                if (status != HttpStatusCode.OK || !body.StartsWith(Xssi, StringComparison.Ordinal)) return false;
                info = JsonConvert.DeserializeObject<AccountInfo>(body.Substring(Xssi.Length));
                return info != null;
            }
        }
    }
}
