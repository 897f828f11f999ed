// Stand-in for the maker's IXVOTIA.Svn.Extensions (not available): ExtendSvnClient, an SvnClient
// that probes a URL's permissions and its trunk/branch/tag layout. Like the SharpSvn stand-in it
// hands the work on to Debian's `svn` command-line client (svn info --xml). svn has no permission
// query: a readable URL grants the read permissions, write permissions are assumed, and T means the
// repository root holds a trunk folder.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using IXVOTIA.Svn.Extensions.Enum;
using SharpSvn;

namespace IXVOTIA.Svn.Extensions
{
    /// <summary>SvnClient with permission probes and branch/tag lookup over the trunk, branch(es) and tag(s) folders.</summary>
    public class ExtendSvnClient : SvnClient
    {
        const eEntryPermission Read = eEntryPermission.List | eEntryPermission.ViewEntry | eEntryPermission.ReadOnly | eEntryPermission.Diff | eEntryPermission.HideChildEntry;
        const eEntryPermission Write = eEntryPermission.Modify | eEntryPermission.Create | eEntryPermission.ReadWrite | eEntryPermission.Lock;
        /// <summary>Longest a TryToGetEntryPermissions probe may take before the URL counts as unreachable.</summary>
        static readonly TimeSpan ProbeTime = TimeSpan.FromSeconds(15);

        eEntryPermission granted;
        ePossiblePermissionError? lastError;
        Exception failure;
        Uri branchFolder, tagFolder;
        DateTime? deadline;
        bool timedOut;

        /// <summary>The repository root of the last probed URL.</summary>
        public SvnIdentity Root { get; private set; }
        /// <summary>The last probed URL.</summary>
        public SvnIdentity TargetIdentity { get; private set; }
        /// <summary>ROOT/trunk (any case), or null.</summary>
        public SvnIdentity Trunk { get; private set; }

        /// <summary>Uses these credentials from now on; empty user or password means anonymous.</summary>
        public void SetUserPassword(string user, string password) =>
            Authentication.DefaultCredentials = string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password) ? null : new NetworkCredential(user, password);

        /// <summary>Probes target (and its root's layout); false when the URL cannot be read, with the cause kept for
        /// GetPossiblePermissionError. Takes at most about 15 s.</summary>
        public bool TryToGetEntryPermissions(Uri target, eEntryPermission permission) => Probe(target, true);

        /// <summary>Probes target and throws unless the permissions are there.</summary>
        public void CheckEntryPermissions(Uri target, eEntryPermission permission = eEntryPermission.List)
        {
            if (!Probe(target, false))
                throw (Exception)(failure as SvnException) ?? new UnauthorizedAccessException($"Cannot read '{target}': {lastError}.", failure);
            if (!HasEntryPermissions(permission))
                throw new UnauthorizedAccessException($"Missing permission {permission & ~granted} on '{target}'.");
        }

        /// <summary>Whether the last probe granted every bit of permission.</summary>
        public bool HasEntryPermissions(eEntryPermission permission) => (granted & permission) == permission;

        /// <summary>Why the last probe failed; null when it succeeded.</summary>
        public ePossiblePermissionError? GetPossiblePermissionError(eEntryPermission permission) => lastError;

        /// <summary>The probed URL's identity when the last probe granted permission, else null.</summary>
        public SvnIdentity GetSvnIdentity(eEntryPermission permission) => HasEntryPermissions(permission) ? TargetIdentity : null;

        /// <summary>Trunk (when present) and the folders under ROOT/branch(es); false when there are none to list.</summary>
        public bool GetAvailableBranches(out IReadOnlyCollection<SvnIdentity> branches)
        {
            var list = new List<SvnIdentity>();
            if (Trunk != null) list.Add(Trunk);
            bool listed = TryChildren(branchFolder, list);
            branches = list;
            return listed || Trunk != null;
        }

        /// <summary>The folders under ROOT/tag(s); false when there is no such folder or it cannot be listed.</summary>
        public bool GetAvailableTags(out IReadOnlyCollection<SvnIdentity> tags)
        {
            var list = new List<SvnIdentity>();
            bool listed = TryChildren(tagFolder, list);
            tags = list;
            return listed;
        }

        /// <summary>Finds a branch (or trunk) by its name or its path under the root ("dev", "branches/dev", "trunk"), ignoring case.</summary>
        public bool SearchBranchNodeByIdentity(string name, out SvnIdentity node, out ePossiblePermissionError? error)
        {
            error = null;
            var list = new List<SvnIdentity>();
            if (Trunk != null) list.Add(Trunk);
            if (Root == null || (branchFolder != null && !TryChildren(branchFolder, list))) error = ePossiblePermissionError.List;
            node = list.FirstOrDefault(i => Matches(i, name));
            return node != null;
        }

        /// <summary>Finds a tag by its name or its path under the root, ignoring case; node and error are left alone unless there is something to report.</summary>
        public bool SearchTagNodeByIdentity(string name, ref SvnIdentity node, ref ePossiblePermissionError? error)
        {
            var list = new List<SvnIdentity>();
            if (Root == null || (tagFolder != null && !TryChildren(tagFolder, list))) error = ePossiblePermissionError.List;
            SvnIdentity found = list.FirstOrDefault(i => Matches(i, name));
            if (found == null) return false;
            node = found;
            return true;
        }

        /// <summary>Whether the target's URL exists at revision (`svn info URL@REV`); identity becomes that node at that revision.</summary>
        public bool IsRevisionBelongTarget(SvnUriTarget target, long revision, ref SvnIdentity identity)
        {
            if (target == null || revision < 0) return false;
            try
            {
                GetInfo(new SvnUriTarget(target.Uri, revision), out SvnInfoEventArgs info);
                if (info == null) return false;
                identity = new SvnIdentity { Uri = info.Uri, Revision = revision, Info = info };
                return true;
            }
            catch (SvnException ex) when (ex is not SvnOperationCanceledException)
            {
                return false;
            }
        }

        /// <summary>A probe running under a deadline counts as canceled once it has passed.</summary>
        protected override void OnCancel(SvnCancelEventArgs e)
        {
            base.OnCancel(e);
            if (deadline.HasValue && DateTime.UtcNow > deadline.Value) { timedOut = true; e.Cancel = true; }
        }

        /// <summary>`svn info URL` for the target, then `svn info --depth immediates ROOT` for root, trunk, branch and tag folders.</summary>
        bool Probe(Uri target, bool limited)
        {
            granted = 0; lastError = null; failure = null; timedOut = false;
            Root = TargetIdentity = Trunk = null; branchFolder = tagFolder = null;
            deadline = limited ? DateTime.UtcNow + ProbeTime : (DateTime?)null;
            try
            {
                GetInfo(target, out SvnInfoEventArgs info);
                if (info == null) throw new SvnException($"No information for '{target}'.");
                TargetIdentity = SvnIdentity.From(info);
                Root = new SvnIdentity { Uri = info.RepositoryRoot, Revision = info.Revision };
                granted = Read | Write;
                try
                {
                    GetInfo(info.RepositoryRoot, new SvnInfoArgs { Depth = SvnDepth.Children }, out Collection<SvnInfoEventArgs> top);
                    Root = SvnIdentity.From(top[0]);
                    SvnInfoEventArgs Folder(params string[] names) => names.Select(n => top.Skip(1).FirstOrDefault(e =>
                        e.NodeKind == SvnNodeKind.Directory && string.Equals(e.Path, n, StringComparison.OrdinalIgnoreCase))).FirstOrDefault(e => e != null);
                    SvnInfoEventArgs trunk = Folder("trunk");
                    if (trunk != null) { Trunk = SvnIdentity.From(trunk); granted |= eEntryPermission.T; }
                    branchFolder = Folder("branch", "branches")?.Uri;
                    tagFolder = Folder("tag", "tags")?.Uri;
                }
                catch (SvnException)
                {
                    // The root is not readable (or the probe ran out of time): no layout.
                }
                return true;
            }
            catch (Exception ex)
            {
                failure = ex;
                lastError = Classify(ex, timedOut);
                return false;
            }
            finally
            {
                deadline = null;
            }
        }

        /// <summary>Maps svn's error chain to a permission error: auth → AuthenticationFailed, 403/authz → NoPermisson,
        /// timed out → Timeout, no repository at the URL (or no answer) → Unreachable, else Unkown.</summary>
        static ePossiblePermissionError Classify(Exception ex, bool timedOut)
        {
            if (timedOut) return ePossiblePermissionError.Unreachable;
            var codes = new List<int>();
            string text = "";
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e is SvnException s) codes.Add((int)s.SvnErrorCode);
                text += e.Message + "\n";
            }
            if (codes.Any(c => c == 170001 || c / 5000 == 215000 / 5000)) return ePossiblePermissionError.AuthenticationFailed;
            if (codes.Any(c => c == 175013 || c / 5000 == 220000 / 5000)) return ePossiblePermissionError.NoPermisson;
            if (codes.Contains(110) || text.Contains("timed out", StringComparison.OrdinalIgnoreCase)) return ePossiblePermissionError.Timeout;
            if (codes.Any(c => c == 170013 || c == 180001 || c == 670002 || c == 670008 || c == 111 || c == 113)
                || text.Contains("Unrecognized URL scheme", StringComparison.Ordinal))
                return ePossiblePermissionError.Unreachable;
            return ePossiblePermissionError.Unkown;
        }

        /// <summary>Adds the child folders of folder (one `svn info --depth immediates`); false when folder is null or unreadable.</summary>
        bool TryChildren(Uri folder, List<SvnIdentity> list)
        {
            if (folder == null) return false;
            try
            {
                GetInfo(folder, new SvnInfoArgs { Depth = SvnDepth.Children }, out Collection<SvnInfoEventArgs> all);
                list.AddRange(all.Skip(1).Where(e => e.NodeKind == SvnNodeKind.Directory).Select(SvnIdentity.From));
                return true;
            }
            catch (SvnException ex) when (ex is not SvnOperationCanceledException)
            {
                return false;
            }
        }

        /// <summary>Name matches the node's leaf name or its path under the root, ignoring case and outer slashes.</summary>
        bool Matches(SvnIdentity node, string name)
        {
            if (string.IsNullOrWhiteSpace(name) || node?.Uri == null) return false;
            string n = name.Trim().Trim('/');
            string url = Uri.UnescapeDataString(node.Uri.AbsoluteUri).TrimEnd('/');
            string leaf = url.Substring(url.LastIndexOf('/') + 1);
            string root = Root?.Uri == null ? null : Uri.UnescapeDataString(Root.Uri.AbsoluteUri).TrimEnd('/') + "/";
            string rel = root != null && url.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? url.Substring(root.Length) : null;
            return string.Equals(n, leaf, StringComparison.OrdinalIgnoreCase) || string.Equals(n, rel, StringComparison.OrdinalIgnoreCase);
        }
    }
}
