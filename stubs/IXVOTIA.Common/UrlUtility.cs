// Stand-in for the maker's IXVOTIA.Common library (IXVOTIA.Common.Utility.UrlUtility and
// IXVOTIA.Common.Utility.Credentials.UrlCredential), which it replaces. It hands the work on to
// plain .NET: System.Uri and System.Net.NetworkCredential.
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace IXVOTIA.Common.Utility.Credentials
{
    /// <summary>
    /// An account for one URL. Handlers of the authentication events change it in place.
    /// </summary>
    public class UrlCredential
    {
        public Uri Url { get; set; }

        public NetworkCredential UrlCredentials { get; set; }
    }
}

namespace IXVOTIA.Common.Utility
{
    /// <summary>
    /// Repository URL helpers. Scheme and host compare without case, paths with case; a trailing '/'
    /// never matters. Local paths and scp-like addresses (git@host:path) are accepted where noted.
    /// </summary>
    public static class UrlUtility
    {
        private static readonly Regex SchemeUrl = new Regex(@"^([A-Za-z][A-Za-z0-9+.\-]*)://([^/?#]*)(.*)$", RegexOptions.CultureInvariant);

        /// <summary>
        /// Normalises a repository URL: trims it, lower-cases scheme and host and drops a trailing '/'.
        /// Escaping is left as it is. Local paths and scp-like addresses only lose a trailing
        /// separator. Never throws; null and blank come back unchanged.
        /// </summary>
        public static string CorrectUri(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return url;

            string text = url.Trim();
            var match = SchemeUrl.Match(text);
            if (!match.Success)
                return TrimEndSlashes(text, text.Length == 3 && text[1] == ':' ? 3 : 1);

            string scheme = match.Groups[1].Value.ToLowerInvariant();
            string authority = match.Groups[2].Value;
            int at = authority.LastIndexOf('@');
            string userInfo = at >= 0 ? authority.Substring(0, at + 1) : string.Empty;
            string host = (at >= 0 ? authority.Substring(at + 1) : authority).ToLowerInvariant();
            string rest = match.Groups[3].Value;
            if (rest.IndexOfAny(new[] { '?', '#' }) < 0)
                rest = TrimEndSlashes(rest, host.Length == 0 ? 1 : 0);
            return scheme + "://" + userInfo + host + rest;
        }

        /// <summary>
        /// baseUri + "/" + relative, each part of relative escaped, with no doubled '/'. Both '/' and
        /// '\' separate parts of relative.
        /// </summary>
        public static Uri CombineUri(string baseUri, string relative)
        {
            if (baseUri == null)
                throw new ArgumentNullException(nameof(baseUri));

            string head = baseUri.TrimEnd('/');
            string tail = string.Join("/", (relative ?? string.Empty).Replace('\\', '/')
                .Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.EscapeDataString));
            return new Uri(tail.Length == 0 ? baseUri : head + "/" + tail);
        }

        /// <summary>
        /// The path of target relative to root, unescaped, with no leading or trailing '/'.
        /// </summary>
        public static string GetRelative(Uri root, Uri target)
        {
            if (root == null) throw new ArgumentNullException(nameof(root));
            if (target == null) throw new ArgumentNullException(nameof(target));

            string[] rootParts = Segments(root), targetParts = Segments(target);
            if (StartsWith(targetParts, rootParts, PathComparison(root)))
                return string.Join("/", targetParts.Skip(rootParts.Length));

            var rootAsFolder = new Uri(root.AbsoluteUri.TrimEnd('/') + "/");
            return Uri.UnescapeDataString(rootAsFolder.MakeRelativeUri(target).OriginalString).Trim('/');
        }

        /// <summary>
        /// True when child lies strictly below parent: same scheme, host and port, and parent's path
        /// parts are a prefix of child's.
        /// </summary>
        public static bool IsUnder(Uri parent, Uri child)
        {
            if (!SameServer(parent, child))
                return false;
            string[] parentParts = Segments(parent), childParts = Segments(child);
            return childParts.Length > parentParts.Length && StartsWith(childParts, parentParts, PathComparison(parent));
        }

        /// <summary>
        /// True when both name the same place: same scheme, host and port, and the same unescaped path.
        /// </summary>
        public static bool IsSameUri(Uri uri1, Uri uri2)
        {
            if (uri1 == null || uri2 == null)
                return ReferenceEquals(uri1, uri2);
            if (!SameServer(uri1, uri2))
                return false;
            string[] parts1 = Segments(uri1), parts2 = Segments(uri2);
            return parts1.Length == parts2.Length && StartsWith(parts1, parts2, PathComparison(uri1));
        }

        /// <summary>
        /// The same for strings. Null and empty equal each other; texts that are no absolute URI
        /// (scp-like addresses) are compared after CorrectUri.
        /// </summary>
        public static bool IsSameUri(string uri1, string uri2)
        {
            if (string.IsNullOrWhiteSpace(uri1) || string.IsNullOrWhiteSpace(uri2))
                return string.IsNullOrWhiteSpace(uri1) && string.IsNullOrWhiteSpace(uri2);

            string text1 = CorrectUri(uri1), text2 = CorrectUri(uri2);
            if (Uri.TryCreate(text1, UriKind.Absolute, out var parsed1) && Uri.TryCreate(text2, UriKind.Absolute, out var parsed2))
                return IsSameUri(parsed1, parsed2);
            return string.Equals(text1.Replace('\\', '/'), text2.Replace('\\', '/'),
                OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        private static string TrimEndSlashes(string text, int keep)
        {
            int end = text.Length;
            while (end > keep && (text[end - 1] == '/' || text[end - 1] == '\\'))
                end--;
            return text.Substring(0, end);
        }

        private static bool SameServer(Uri a, Uri b)
        {
            if (a == null || b == null || !a.IsAbsoluteUri || !b.IsAbsoluteUri)
                return false;
            return string.Equals(a.Scheme, b.Scheme, StringComparison.OrdinalIgnoreCase)
                && string.Equals(a.Host, b.Host, StringComparison.OrdinalIgnoreCase)
                && a.Port == b.Port;
        }

        private static string[] Segments(Uri uri)
        {
            string path = uri.IsAbsoluteUri ? uri.AbsolutePath : uri.OriginalString;
            return Uri.UnescapeDataString(path).Split('/', StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>File URLs on Windows compare without case, like the paths they name.</summary>
        private static StringComparison PathComparison(Uri uri) =>
            uri.IsAbsoluteUri && uri.IsFile && OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

        private static bool StartsWith(string[] parts, string[] prefix, StringComparison comparison)
        {
            if (parts.Length < prefix.Length)
                return false;
            for (int i = 0; i < prefix.Length; i++)
                if (!string.Equals(parts[i], prefix[i], comparison))
                    return false;
            return true;
        }
    }
}
