// Stand-in for the maker's Bitbucket REST client library IXVOTIA.BitBucket.API2 (class BitBucketApi, API 2.0).
// It hands the HTTP work on to System.Net.Http.HttpClient and the JSON to Newtonsoft.Json.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using IXVOTIA.BitBucket.API2.Exceptions;
using IXVOTIA.BitBucket.API2.Json.Repositories;
using IXVOTIA.BitBucket.API2.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IXVOTIA.BitBucket.API2
{
    /// <summary>Bitbucket 2.0 REST client: server detection and the repository endpoint.</summary>
    public sealed class BitBucketApi : IDisposable
    {
        const int DetectTimeout = 2000;
        readonly HttpClient http = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

        public BitBucketApi() { Repositories = new RepositoriesApi(this); }

        /// <summary>Account sent as HTTP Basic; null sends no credentials.</summary>
        public NetworkCredential Credential { get; set; }

        /// <summary>The repositories endpoints: <c>Repositories.Get.GetRepository</c>.</summary>
        public RepositoriesApi Repositories { get; }

        /// <summary>
        /// True for an http(s) URL <c>…/{workspace}/{slug}</c> on bitbucket.org (no request), or whose server
        /// answers the unauthenticated probe <c>GET {scheme}://{authority}/2.0/repositories/{workspace}/{slug}</c>
        /// with 200, 401 or 403 and a JSON object carrying a "type". Other URLs are false without any request;
        /// a host that does not answer within 2 s is false. Never throws.
        /// </summary>
        public bool IsBitBucketUri(string url)
        {
            try
            {
                if (!BitBucketOption.TryGetApiUri(url, out var api, out var cloud)) return false;
                if (cloud) return true;
                var (status, body) = Send(api, null, DetectTimeout);
                return (status == HttpStatusCode.OK || status == HttpStatusCode.Unauthorized || status == HttpStatusCode.Forbidden)
                    && JToken.Parse(body) is JObject o && o["type"]?.Type == JTokenType.String;
            }
            catch { return false; }
        }

        public void Dispose() => http.Dispose();

        /// <summary>One GET, with HTTP Basic when <paramref name="credential"/> is set, bounded by <paramref name="timeout"/> ms.</summary>
        internal (HttpStatusCode Status, string Body) Send(Uri uri, NetworkCredential credential, int timeout)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, uri);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (credential != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.UserName + ":" + credential.Password)));
            using var cts = new CancellationTokenSource(timeout > 0 ? timeout : 100000);
            using var response = http.Send(request, cts.Token);
            using var reader = new StreamReader(response.Content.ReadAsStream(cts.Token));
            return (response.StatusCode, reader.ReadToEnd());
        }

        /// <summary>Holder of <see cref="Get"/>.</summary>
        public sealed class RepositoriesApi
        {
            internal RepositoriesApi(BitBucketApi api) { Get = new RepositoriesGetApi(api); }
            public RepositoriesGetApi Get { get; }
        }

        /// <summary>The GET calls of the repositories endpoints.</summary>
        public sealed class RepositoriesGetApi
        {
            readonly BitBucketApi api;
            internal RepositoriesGetApi(BitBucketApi api) { this.api = api; }

            /// <summary>
            /// <c>GET {api base}/2.0/repositories/{workspace}/{slug}</c> with HTTP Basic (<see cref="Credential"/>).
            /// Throws for 401/403; false for a URL that names no repository or any other non-200 answer.
            /// </summary>
            public bool GetRepository(BitBucketOption option, out PaginatedRepository repository)
            {
                repository = null;
                if (!BitBucketOption.TryGetApiUri(option.Uri.OriginalString, out var target, out _)) return false;
                var (status, body) = api.Send(target, api.Credential, option.Timeout);
                if (status == HttpStatusCode.Unauthorized) throw new BitBucketUnauthorizedAccessException($"{target}: 401 Unauthorized");
                if (status == HttpStatusCode.Forbidden) throw new BitBucketForbiddenException($"{target}: 403 Forbidden");
                if (status != HttpStatusCode.OK) return false;
                repository = JsonConvert.DeserializeObject<PaginatedRepository>(body);
                return repository != null;
            }
        }
    }
}
