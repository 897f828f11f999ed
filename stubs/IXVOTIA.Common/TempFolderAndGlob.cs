// Stand-in for the maker's IXVOTIA.Common library (IXVOTIA.Common.Utility.Random.RandomTempFolder
// and IXVOTIA.Common.Utility.Glob.GlobRules), which it replaces. It hands the work on to plain .NET:
// System.IO for the temp folder and System.Text.RegularExpressions for the glob patterns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IXVOTIA.Common.Utility.Random
{
    /// <summary>
    /// A uniquely named work folder, deleted with all its contents on Dispose. The constructor only
    /// chooses the name; callers create the folder.
    /// </summary>
    public sealed class RandomTempFolder : IDisposable
    {
        private bool disposed;

        /// <summary>A folder under the per-user temp folder.</summary>
        public RandomTempFolder() : this(string.Empty) { }

        /// <summary>A folder under parent; empty or null means the per-user temp folder.</summary>
        public RandomTempFolder(string parent)
        {
            string root = string.IsNullOrEmpty(parent) ? FileBrowserUtility.GetAppDataLocalTempPath() : parent;
            do
                Folder = Path.Combine(root, "ixv-" + RandomUtility.GetRandomString(12));
            while (Folder.IsSysObjExist());
        }

        /// <summary>Full path of the folder.</summary>
        public string Folder { get; }

        /// <summary>Deletes the folder and its contents; a missing folder is fine. Never throws.</summary>
        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            try
            {
                Folder.DeleteDirectory(true);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }
    }
}

namespace IXVOTIA.Common.Utility.Glob
{
    /// <summary>
    /// A set of gitignore-style patterns matched against relative paths ('/' or '\'). A pattern
    /// without '/' matches a name at any depth ("*.ifc"); one with '/' is anchored to the root.
    /// "*" and "?" stay within a part, "**" spans parts, a match on a folder covers all below it, and
    /// "!" re-includes. Blank lines and lines starting with '#' are ignored.
    /// </summary>
    public class GlobRules
    {
        private readonly List<KeyValuePair<Regex, bool>> rules = new List<KeyValuePair<Regex, bool>>();

        public GlobRules(string[] patterns)
        {
            var options = RegexOptions.CultureInvariant | (OperatingSystem.IsWindows() ? RegexOptions.IgnoreCase : RegexOptions.None);
            foreach (var raw in patterns ?? new string[0])
            {
                string pattern = (raw ?? string.Empty).Trim().Replace('\\', '/');
                if (pattern.Length == 0 || pattern.StartsWith("#", StringComparison.Ordinal))
                    continue;
                bool negate = pattern.StartsWith("!", StringComparison.Ordinal);
                if (negate)
                    pattern = pattern.Substring(1);
                pattern = pattern.TrimEnd('/');
                bool anchored = pattern.Contains('/');
                pattern = pattern.TrimStart('/');
                if (pattern.Length == 0)
                    continue;
                string regex = (anchored ? "^" : "^(?:.*/)?") + Translate(pattern) + "(?:/.*)?$";
                rules.Add(new KeyValuePair<Regex, bool>(new Regex(regex, options), negate));
            }
        }

        /// <summary>True when the last pattern that matches relativePath is not a "!" pattern.</summary>
        public bool IsMatch(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
                return false;
            string path = relativePath.Replace('\\', '/').Trim('/');
            while (path.StartsWith("./", StringComparison.Ordinal))
                path = path.Substring(2);

            bool matched = false;
            foreach (var rule in rules)
                if (rule.Key.IsMatch(path))
                    matched = !rule.Value;
            return matched;
        }

        private static string Translate(string pattern)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == '*' && i + 1 < pattern.Length && pattern[i + 1] == '*')
                {
                    bool slashAfter = i + 2 < pattern.Length && pattern[i + 2] == '/';
                    sb.Append(slashAfter ? "(?:.*/)?" : ".*");
                    i += slashAfter ? 2 : 1;
                }
                else if (c == '*')
                    sb.Append("[^/]*");
                else if (c == '?')
                    sb.Append("[^/]");
                else if (c == '[' && pattern.IndexOf(']', i + 1) > i + 1)
                {
                    int end = pattern.IndexOf(']', i + 1);
                    string set = pattern.Substring(i + 1, end - i - 1);
                    sb.Append('[').Append(set.StartsWith("!", StringComparison.Ordinal) ? "^" + set.Substring(1) : set).Append(']');
                    i = end;
                }
                else
                    sb.Append(Regex.Escape(c.ToString()));
            }
            return sb.ToString();
        }
    }
}
