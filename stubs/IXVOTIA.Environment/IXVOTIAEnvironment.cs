// Stand-in for the maker's IXVOTIA.Environment library (IXVOTIA.Environment.IXVOTIAEnvironment: Git
// names and the local Git caches), which it replaces. It hands the work on to plain .NET (System.IO,
// SHA-256 of the URL for folder names) and keeps each cache record as a JSON file (Newtonsoft.Json)
// under the user's local application data, or under IXVOTIA_SCM_CACHE_ROOT when that is set.
using IXVOTIA.Common.Utility;
using IXVOTIA.Environment.Extension.Struct;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace IXVOTIA.Environment
{
    /// <summary>
    /// Names and places shared by the maker's tools. Caches live under the cache root:
    /// the IXVOTIA_SCM_CACHE_ROOT environment variable when set, otherwise
    /// LocalApplicationData/IXVOTIA (the temp folder when there is none).
    /// </summary>
    public static class IXVOTIAEnvironment
    {
        private const string CacheRootVariable = "IXVOTIA_SCM_CACHE_ROOT";
        private const string CacheFileName = "cache.json";
        private static readonly object cacheLock = new object();

        private static string CacheRoot
        {
            get
            {
                string root = global::System.Environment.GetEnvironmentVariable(CacheRootVariable);
                if (string.IsNullOrWhiteSpace(root))
                {
                    string local = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.LocalApplicationData);
                    root = Path.Combine(string.IsNullOrEmpty(local) ? Path.GetTempPath() : local, "IXVOTIA");
                }
                return Path.GetFullPath(root);
            }
        }

        private static FeatureCache ReadCache(string folder)
        {
            string file = Path.Combine(folder, CacheFileName);
            lock (cacheLock)
            {
                if (!File.Exists(file))
                    return null;
                try
                {
                    return JsonConvert.DeserializeObject<FeatureCache>(File.ReadAllText(file, Encoding.UTF8));
                }
                catch (JsonException)
                {
                    return null;
                }
            }
        }

        private static void WriteCache(string folder, FeatureCache cache)
        {
            if (cache == null)
                throw new ArgumentNullException(nameof(cache));
            string file = Path.Combine(folder, CacheFileName);
            string json = JsonConvert.SerializeObject(cache, Formatting.Indented,
                new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            lock (cacheLock)
            {
                Directory.CreateDirectory(folder);
                string temp = file + ".tmp";
                File.WriteAllText(temp, json, new UTF8Encoding(false));
                File.Move(temp, file, true);
            }
        }

        /// <summary>Git names.</summary>
        public static class Git
        {
            /// <summary>The Git folder inside a working copy.</summary>
            public const string LocalRepoDirName = ".git";

            /// <summary>The folder of the bare repository inside a cache folder.</summary>
            public const string LocalBareRepoDirName = "repo.git";

            public const string DefaultRemoteName = "origin";

            public const string MasterBranchName = "master";

            public const string HeadRevisionName = "HEAD";

            /// <summary>
            /// A remote name that is neither in used (compared without case) nor DefaultRemoteName:
            /// prefix itself when free, else prefix (or "remote") followed by the first free number.
            /// </summary>
            public static string GetAutoRemoteName(IEnumerable<string> used, string prefix)
            {
                var taken = new HashSet<string>(used ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase) { DefaultRemoteName };
                if (!string.IsNullOrEmpty(prefix) && !taken.Contains(prefix))
                    return prefix;
                string stem = string.IsNullOrEmpty(prefix) ? "remote" : prefix;
                for (int n = 1; ; n++)
                    if (!taken.Contains(stem + n))
                        return stem + n;
            }
        }

        /// <summary>
        /// Per-URL repository caches: one folder per URL under &lt;root&gt;/SCM/Repositories, holding
        /// the bare clone (Git.LocalBareRepoDirName) and the cache record.
        /// </summary>
        public static class SCM
        {
            /// <summary>
            /// Looks for a saved feature cache whose remotes include every URL in urls (same URL after
            /// normalising); the one with the fewest remotes wins. Gives its bare repository, its folder
            /// and its record; all null when there is none.
            /// </summary>
            public static bool GetFeatureCache(IEnumerable<string> urls, out string bareRoot, out string folder, out FeatureCache cache)
            {
                bareRoot = folder = null;
                cache = null;
                var wanted = (urls ?? Enumerable.Empty<string>()).Where(u => !string.IsNullOrWhiteSpace(u)).ToList();
                string featuresRoot = PFCM.FeaturesRoot;
                if (wanted.Count == 0 || !Directory.Exists(featuresRoot))
                    return false;

                foreach (var candidate in Directory.EnumerateDirectories(featuresRoot).OrderBy(d => d, StringComparer.Ordinal))
                {
                    var record = ReadCache(candidate);
                    if (record?.Remotes == null)
                        continue;
                    if (!wanted.All(u => record.Remotes.Any(r => UrlUtility.IsSameUri(r.URL, u))))
                        continue;
                    if (cache == null || record.Remotes.Length < cache.Remotes.Length)
                    {
                        cache = record;
                        folder = candidate;
                    }
                }
                if (cache == null)
                    return false;
                bareRoot = Path.Combine(folder, Git.LocalBareRepoDirName);
                return true;
            }

            /// <summary>
            /// True when a repository cache was saved for url; then fills in its bare repository, its
            /// folder and its record. Leaves them unchanged otherwise.
            /// </summary>
            public static bool GetRepositoryCache(string url, ref string bareRoot, ref string folder, ref FeatureCache cache)
            {
                if (string.IsNullOrWhiteSpace(url))
                    return false;
                string path = GetRepositoryTempFolderPath(url);
                var record = ReadCache(path);
                if (record == null)
                    return false;
                folder = path;
                bareRoot = Path.Combine(path, Git.LocalBareRepoDirName);
                cache = record;
                return true;
            }

            /// <summary>
            /// The cache folder for url: always the same for the same normalised URL.
            /// </summary>
            public static string GetRepositoryTempFolderPath(string url)
            {
                if (string.IsNullOrWhiteSpace(url))
                    throw new ArgumentNullException(nameof(url));
                string key = UrlUtility.CorrectUri(url);
                byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                return Path.Combine(CacheRoot, "SCM", "Repositories", Convert.ToHexString(hash, 0, 10).ToLowerInvariant());
            }

            /// <summary>Saves the record of url's repository cache, so GetRepositoryCache finds it.</summary>
            public static void SaveRepositoryCache(string url, FeatureCache cache)
            {
                WriteCache(GetRepositoryTempFolderPath(url), cache);
            }
        }

        /// <summary>
        /// Named feature caches: one folder per feature name under &lt;root&gt;/PFCM/Features.
        /// </summary>
        public static class PFCM
        {
            internal static string FeaturesRoot => Path.Combine(CacheRoot, "PFCM", "Features");

            /// <summary>Saves the record of the named feature cache.</summary>
            public static void SaveFeatureCache(string featureName, FeatureCache cache)
            {
                WriteCache(GetFeaturesCacheFolderPath(featureName), cache);
            }

            /// <summary>
            /// The folder of the named feature cache. Characters a file name cannot hold become '_'.
            /// </summary>
            public static string GetFeaturesCacheFolderPath(string featureName)
            {
                if (string.IsNullOrWhiteSpace(featureName))
                    throw new ArgumentNullException(nameof(featureName));
                var invalid = Path.GetInvalidFileNameChars();
                string safe = new string(featureName.Trim().Select(c => invalid.Contains(c) || c == '\\' || c == '/' ? '_' : c).ToArray());
                if (safe == "." || safe == "..")
                    safe = safe.Replace('.', '_');
                return Path.Combine(FeaturesRoot, safe);
            }
        }
    }
}
