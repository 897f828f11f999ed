// Stand-in for the maker's IXVOTIA.Git2Sharp library (not available): the repository accessor.
// Every operation is handed on to LibGit2Sharp 0.32.0; repository state files (.git/MERGE_HEAD,
// .git/rebase-merge/onto_name) are read directly where LibGit2Sharp exposes no call for them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using IXVOTIA.Git2Sharp.Enum;
using IXVOTIA.Git2Sharp.Exceptions;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit.GitStruct;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler.MergeEventArgs;
using LibGit2Sharp;
using LibGit2Sharp.Handlers;

namespace IXVOTIA.Git2Sharp.Accessor
{
    /// <summary>An open LibGit2Sharp repository.</summary>
    internal sealed class Git2Accessor : IGit2Accessor
    {
        internal readonly Repository Repo;

        internal Git2Accessor(Repository repo, string workDir)
        {
            Repo = repo;
            var wd = repo.Info.WorkingDirectory;
            GitWorkspace = wd != null && !Git2Core.SamePath(wd, workDir) ? Git2Core.Full(wd) : Git2Core.Full(workDir);
            GitDirectory = Git2Core.Full(repo.Info.Path);
            Reference = new Git2References(this);
            Remote = new Git2Remotes(this);
            Branch = new Git2Branches(this);
            Tag = new Git2Tags(this);
            Commit = new Git2Commits(this);
            Revision = new Git2Revisions(this);
            Status = new Git2Status(this);
            File = new Git2Files(this);
            Diff = new Git2Diffs(this);
            Info = new Git2Info(this);
            Rebase = new Git2Rebase(this);
            Stash = new Git2Stashes(this);
        }

        /// <summary>Opens workDir with its git folder (the same folder for bare repositories).</summary>
        internal static Git2Accessor Open(string workDir, string gitDir)
        {
            if (string.IsNullOrEmpty(workDir))
                throw new ArgumentNullException(nameof(workDir));
            string ws = Git2Core.Full(workDir), gd = string.IsNullOrEmpty(gitDir) ? ws : Git2Core.Full(gitDir);
            var repo = Git2Core.SamePath(ws, gd) || Git2Core.SamePath(gd, Path.Combine(ws, ".git"))
                ? new Repository(ws)
                : new Repository(gd, new RepositoryOptions { WorkingDirectoryPath = ws });
            return new Git2Accessor(repo, ws);
        }

        public string GitWorkspace { get; }
        public string GitDirectory { get; }
        public Git2References Reference { get; }
        public Git2Remotes Remote { get; }
        public Git2Branches Branch { get; }
        public Git2Tags Tag { get; }
        public Git2Commits Commit { get; }
        public Git2Revisions Revision { get; }
        public Git2Status Status { get; }
        public Git2Files File { get; }
        public Git2Diffs Diff { get; }
        public Git2Info Info { get; }
        public Git2Rebase Rebase { get; }
        public Git2Stashes Stash { get; }

        public void Dispose() => Repo.Dispose();
    }

    #region Operators

    /// <summary>Base of the operator objects.</summary>
    public abstract class Git2Operator
    {
        internal readonly Git2Accessor Owner;
        internal Git2Operator(Git2Accessor owner) { Owner = owner; }
        internal Repository Repo => Owner.Repo;
        internal string Workspace => Owner.GitWorkspace;
    }

    /// <summary>References.</summary>
    public sealed class Git2References : Git2Operator
    {
        internal Git2References(Git2Accessor owner) : base(owner) { }
        /// <summary>A fresh snapshot of HEAD (never null).</summary>
        public Git2Head Head => new Git2Head(Repo);
    }

    /// <summary>Snapshot of HEAD.</summary>
    public sealed class Git2Head
    {
        internal Git2Head(Repository repo)
        {
            var head = repo.Head;
            Revision = head.Tip?.Sha;
            IsDetached = repo.Info.IsHeadDetached;
            BranchName = head.FriendlyName;
            IsTracking = !IsDetached && head.TrackedBranch?.Tip != null;
            try { IsReadable = head.Tip?.Tree != null; }
            catch (LibGit2SharpException) { IsReadable = false; }
            BranchInfo = Git2BranchInfo.From(head, IsDetached);
        }

        /// <summary>HEAD commit id; null when HEAD is unborn.</summary>
        public string Revision { get; }
        /// <summary>Short branch name ("(no branch)" when detached).</summary>
        public string BranchName { get; }
        /// <summary>HEAD is detached.</summary>
        public bool IsDetached { get; }
        /// <summary>The HEAD branch has an upstream that exists locally.</summary>
        public bool IsTracking { get; }
        /// <summary>HEAD's commit and root tree can be read.</summary>
        public bool IsReadable { get; }
        /// <summary>HEAD as a branch record (a detached HEAD has CanonicalName "HEAD").</summary>
        public IGit2BranchInfo BranchInfo { get; }
    }

    /// <summary>Remotes, fetch and push.</summary>
    public sealed class Git2Remotes : Git2Operator
    {
        internal Git2Remotes(Git2Accessor owner) : base(owner) { }

        /// <summary>Lists the remotes into a new list.</summary>
        public bool List(out List<IGit2RemoteInfo> remotes)
        {
            remotes = Repo.Network.Remotes.Select(r => (IGit2RemoteInfo)new Git2RemoteInfo(r)).ToList();
            return true;
        }

        /// <summary>Adds a remote; an existing one is updated when overwrite is set, otherwise false is returned.</summary>
        public bool Add(string name, string url, bool overwrite)
        {
            if (Repo.Network.Remotes[name] != null)
            {
                if (!overwrite)
                    return false;
                Repo.Network.Remotes.Update(name, r => r.Url = url);
                return true;
            }
            Repo.Network.Remotes.Add(name, url);
            return true;
        }

        /// <summary>Removes a remote; false when it does not exist.</summary>
        public bool Remove(string name)
        {
            if (string.IsNullOrEmpty(name) || Repo.Network.Remotes[name] == null)
                return false;
            Repo.Network.Remotes.Remove(name);
            return true;
        }

        /// <summary>The fetch URL of a remote, or null.</summary>
        public string GetUrl(string name) => string.IsNullOrEmpty(name) ? null : Repo.Network.Remotes[name]?.Url;

        /// <summary>Changes the URL of a remote (throws when it does not exist).</summary>
        public bool SetUrl(string name, string url)
        {
            if (Repo.Network.Remotes[name] == null)
                throw new GitIdentifierNotFoundException($"Remote '{name}' not found.");
            Repo.Network.Remotes.Update(name, r => r.Url = url);
            return true;
        }

        /// <summary>Fetches one remote (or all when Alias is empty); a cancel throws GitCancelCloneException.</summary>
        public bool Fetch(FetchHandler h)
        {
            var names = string.IsNullOrWhiteSpace(h.Alias) ? Repo.Network.Remotes.Select(r => r.Name).ToList() : new List<string> { h.Alias };
            if (names.Any(n => Repo.Network.Remotes[n] == null))
                return false;
            foreach (var name in names)
            {
                var guard = new Git2Guard();
                var opts = new FetchOptions
                {
                    CredentialsProvider = Git2Core.Credentials(h.UserName, h.Password),
                    OnProgress = t => guard.Run(() => h.RaiseProgress(t)),
                    OnTransferProgress = p => guard.Run(() => h.RaiseTransfer(p)),
                };
                if (h.FetchTags.HasValue)
                    opts.TagFetchMode = h.FetchTags.Value ? TagFetchMode.All : TagFetchMode.None;
                guard.Cancellable(() => Commands.Fetch(Repo, name, new string[0], opts, null), ex => new GitCancelCloneException("The fetch was cancelled.", ex));
            }
            return true;
        }

        /// <summary>Pushes PathSpecSrc to PathSpecDst; false when the remote refused a reference.</summary>
        public bool Push(PushHandler h) => PushRefSpec(h, h.PathSpecSrc);

        internal bool PushRefSpec(PushHandler h, string src)
        {
            var remote = Repo.Network.Remotes[h.Alias] ?? throw new GitIdentifierNotFoundException($"Remote '{h.Alias}' not found.");
            if (string.IsNullOrWhiteSpace(src))
                throw new ArgumentNullException(nameof(src));
            string dst = string.IsNullOrWhiteSpace(h.PathSpecDst) ? src : h.PathSpecDst;
            bool refused = false;
            var guard = new Git2Guard();
            var opts = new PushOptions
            {
                CredentialsProvider = Git2Core.Credentials(h.UserName, h.Password),
                OnPushStatusError = e => { refused = true; guard.Run(() => h.RaiseError(e.Message)); },
                OnPushTransferProgress = (c, t, b) => guard.Run(() => { h.RaiseTransfer(); return true; }),
                OnPackBuilderProgress = (s, c, t) => guard.Run(() => { h.RaisePack(); return true; }),
                OnNegotiationCompletedBeforePush = u => guard.Run(() => { h.RaiseNegotiation(OutgoingCommits(u, remote.Name)); return true; }),
            };
            guard.Cancellable(() => Repo.Network.Push(remote, (h.IsForce ? "+" : "") + src + ":" + dst, opts), ex => new GitOperationCanceledException("The push was cancelled.", ex));
            return !refused;
        }

        /// <summary>Commits the push sends: reachable from the new tips, not from the remote's known tips.
        /// (libgit2 reports the remote's current value as "source" and the value to push as "destination".)</summary>
        private PushCommitCollection OutgoingCommits(IEnumerable<PushUpdate> updates, string remoteName)
        {
            var sources = updates.Where(u => u.DestinationObjectId != null && u.DestinationObjectId != ObjectId.Zero)
                                 .Select(u => Git2Core.Commit(Repo, u.DestinationObjectId.Sha)).Where(c => c != null).ToList();
            if (sources.Count == 0)
                return null;
            var known = Repo.Branches.Where(b => b.IsRemote && b.RemoteName == remoteName && b.Tip != null).Select(b => (object)b.Tip).ToList();
            known.AddRange(updates.Where(u => u.SourceObjectId != null && u.SourceObjectId != ObjectId.Zero)
                                  .Select(u => Git2Core.Commit(Repo, u.SourceObjectId.Sha)).Where(c => c != null));
            var filter = new CommitFilter { IncludeReachableFrom = sources, SortBy = CommitSortStrategies.Topological | CommitSortStrategies.Time };
            if (known.Count > 0)
                filter.ExcludeReachableFrom = known;
            var logs = Repo.Commits.QueryBy(filter).Select(c => (IGit2LogInfo)Git2LogInfo.From(Repo, c, true)).ToList();
            return logs.Count == 0 ? null : new PushCommitCollection { Logs = logs };
        }
    }

    /// <summary>Branches.</summary>
    public sealed class Git2Branches : Git2Operator
    {
        internal Git2Branches(Git2Accessor owner) : base(owner) { }

        /// <summary>Local and remote-tracking branches (symbolic "remote/HEAD" entries left out).</summary>
        public bool List(out List<IGit2BranchInfo> branches)
        {
            branches = Repo.Branches.Where(b => !(b.IsRemote && b.CanonicalName.EndsWith("/HEAD", StringComparison.Ordinal)))
                                    .Select(b => (IGit2BranchInfo)Git2BranchInfo.From(b, false)).ToList();
            return true;
        }

        /// <summary>A branch by name; for a revision, the branch pointing at it or a record of the bare commit.</summary>
        public IGit2BranchInfo GetBranchInfo(string name)
        {
            var branch = string.IsNullOrWhiteSpace(name) ? null : Repo.Branches[name];
            if (branch != null)
                return Git2BranchInfo.From(branch, false);
            var commit = Git2Core.Commit(Repo, name);
            if (commit == null)
                return new Git2BranchInfo { Name = name, CanonicalName = name };
            var match = Repo.Branches.Where(b => !b.CanonicalName.EndsWith("/HEAD", StringComparison.Ordinal) && b.Tip?.Sha == commit.Sha)
                                     .OrderBy(b => b.IsRemote).FirstOrDefault();
            return match != null ? Git2BranchInfo.From(match, false) : new Git2BranchInfo { Name = name, CanonicalName = name, CommitSha = commit.Sha };
        }

        /// <summary>Sets the upstream (canonical "refs/remotes/r/b") of a local branch (short or canonical name).</summary>
        public bool SetTrackingBranch(string branch, string upstream)
        {
            var local = Repo.Branches[branch];
            if (local == null || local.IsRemote)
                return false;
            Repo.Branches.Update(local, u => u.TrackedBranch = upstream);
            return true;
        }

        /// <summary>Merges a branch or revision into HEAD; false when conflicts were left.</summary>
        public bool Merge(BranchMergeHandler h)
        {
            var opts = new MergeOptions
            {
                FastForwardStrategy = h.IsFastForward ? FastForwardStrategy.Default : FastForwardStrategy.NoFastForward,
                CommitOnSuccess = h.CommitOnSuccess,
                FileConflictStrategy = Git2Core.Strategy(h.FileConflictStrategy),
            };
            var signature = Git2Core.Signature(Repo, h.IdentityQuery, h, h.CommitOnSuccess);
            var branch = string.IsNullOrWhiteSpace(h.BranchName) ? null : Repo.Branches[h.BranchName];
            var result = branch != null ? Repo.Merge(branch, signature, opts) : Repo.Merge(Git2Core.CommitOrThrow(Repo, h.BranchName), signature, opts);
            return result.Status != MergeStatus.Conflicts;
        }

        /// <summary>Checks a branch out. A remote-tracking branch goes through the local branch of the same
        /// short name (created, tracking it, when missing); when that local branch points elsewhere HEAD is detached
        /// at the remote tip.</summary>
        public bool CheckoutToBranch(BranchCheckoutHandler h)
        {
            var branch = Repo.Branches[h.BranchName] ?? throw new GitIdentifierNotFoundException($"Branch '{h.BranchName}' not found.");
            var opts = Git2Core.Checkout(h.IsForce, h.PathEvent, h);
            if (branch.IsRemote && branch.Tip != null && !string.IsNullOrEmpty(branch.RemoteName))
            {
                string shortName = branch.FriendlyName.Substring(branch.RemoteName.Length + 1);
                var local = Repo.Branches[shortName];
                if (local == null)
                {
                    local = Repo.Branches.Add(shortName, branch.Tip);
                    local = Repo.Branches.Update(local, u => u.TrackedBranch = branch.CanonicalName);
                }
                if (local.Tip?.Sha != branch.Tip.Sha)
                {
                    Commands.Checkout(Repo, branch.Tip, opts);
                    return true;
                }
                branch = local;
            }
            Commands.Checkout(Repo, branch, opts);
            return true;
        }
    }

    /// <summary>Tags.</summary>
    public sealed class Git2Tags : Git2Operator
    {
        internal Git2Tags(Git2Accessor owner) : base(owner) { }

        /// <summary>Lists the tags, filtered by the handler's glob.</summary>
        public bool List(TagListHandler h, out List<IGit2TagInfo> tags)
        {
            var glob = Git2Core.Glob(h?.SearchPattern);
            tags = Repo.Tags.Where(t => glob == null || glob.IsMatch(t.FriendlyName) || glob.IsMatch(t.CanonicalName))
                            .Select(t => (IGit2TagInfo)new Git2TagInfo(t)).ToList();
            return true;
        }

        /// <summary>Fetches all tags of a remote; unless KeepLocalTagsOnSync, local tags the remote lacks are deleted.</summary>
        public bool SyncFromRepository(TagFetchHandler h)
        {
            var remote = Repo.Network.Remotes[h.Alias];
            if (remote == null)
                return false;
            var credentials = Git2Core.Credentials(h.UserName, h.Password);
            HashSet<string> remoteTags = null;
            if (!h.KeepLocalTagsOnSync)
                remoteTags = new HashSet<string>(Repo.Network.ListReferences(remote, credentials)
                    .Select(r => r.CanonicalName).Where(n => n.StartsWith("refs/tags/", StringComparison.Ordinal))
                    .Select(n => n.EndsWith("^{}", StringComparison.Ordinal) ? n.Substring(0, n.Length - 3) : n), StringComparer.Ordinal);
            Commands.Fetch(Repo, h.Alias, new[] { "+refs/tags/*:refs/tags/*" }, new FetchOptions { CredentialsProvider = credentials, TagFetchMode = TagFetchMode.None }, null);
            if (remoteTags != null)
                foreach (var tag in Repo.Tags.Where(t => !remoteTags.Contains(t.CanonicalName)).ToList())
                    Repo.Tags.Remove(tag);
            return true;
        }

        /// <summary>Checks a tag out (detached HEAD).</summary>
        public bool CheckoutTo(TagCheckoutHandler h)
        {
            Commands.Checkout(Repo, Git2Core.CommitOrThrow(Repo, h.TagName), Git2Core.Checkout(h.IsForce, h.PathEvent, h));
            return true;
        }

        /// <summary>Pushes a tag (refSpecSrc) to the handler's destination.</summary>
        public bool Push(string refSpecSrc, PushHandler h) => Owner.Remote.PushRefSpec(h, refSpecSrc);
    }

    /// <summary>Commits.</summary>
    public sealed class Git2Commits : Git2Operator
    {
        internal Git2Commits(Git2Accessor owner) : base(owner) { }

        /// <summary>Walks the history (newest first) and raises OnGetLog per listed commit.</summary>
        public bool List(CommitLogHandler h, out List<IGit2LogInfo> logs)
        {
            logs = new List<IGit2LogInfo>();
            var filter = new CommitFilter { SortBy = CommitSortStrategies.Topological | CommitSortStrategies.Time };
            string startId = !string.IsNullOrWhiteSpace(h.StartGitIdentity) ? h.StartGitIdentity : h.ReferenceName;
            Commit start = null;
            if (!string.IsNullOrWhiteSpace(startId))
            {
                start = Git2Core.Commit(Repo, startId);
                if (start == null)
                {
                    if (h.ListAll)
                        return true;
                    throw new GitIdentifierNotFoundException($"Unknown revision '{startId}'.");
                }
                filter.IncludeReachableFrom = start;
            }
            else if (h.ListAll)
            {
                var tips = Repo.Refs.Select(r => Git2Core.Commit(Repo, r.CanonicalName)).Where(c => c != null).ToList();
                if (tips.Count == 0)
                    return true;
                filter.IncludeReachableFrom = tips;
            }
            else
            {
                if (Repo.Head.Tip == null)
                    return true;
                filter.IncludeReachableFrom = Repo.Head.Tip;
            }
            if (!string.IsNullOrWhiteSpace(h.EndGitIdentity))
            {
                var end = Git2Core.Commit(Repo, h.EndGitIdentity) ?? throw new GitIdentifierNotFoundException($"Unknown revision '{h.EndGitIdentity}'.");
                var parents = end.Parents.ToList();
                if (parents.Count > 0)
                    filter.ExcludeReachableFrom = parents;
            }

            var author = Git2Core.Pattern(h.Grep.GrepAuthor);
            var message = Git2Core.Pattern(h.Grep.GrepMessage);
            DateTime? since = Git2Core.Utc(h.Grep.Since), until = Git2Core.Utc(h.Grep.Until);
            var paths = h.QueryPathSpec?.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Replace('\\', '/').TrimEnd('/')).ToList();
            int max = h.Number.GetValueOrDefault() > 0 ? h.Number.Value : int.MaxValue;
            foreach (var c in Repo.Commits.QueryBy(filter))
            {
                if (!h.IncludeStartRevision && start != null && c.Sha == start.Sha)
                    continue;
                var when = c.Committer.When.UtcDateTime;
                if ((since.HasValue && when < since.Value) || (until.HasValue && when > until.Value))
                    continue;
                if (author != null && !author.IsMatch($"{c.Author.Name} <{c.Author.Email}>"))
                    continue;
                if (message != null && !message.IsMatch(c.Message ?? string.Empty))
                    continue;
                if (paths != null && paths.Count > 0 && !Repo.Diff.Compare<TreeChanges>(c.Parents.FirstOrDefault()?.Tree, c.Tree, paths).Any())
                    continue;
                var info = Git2LogInfo.From(Repo, c, h.NameStatus);
                logs.Add(info);
                if (!h.Raise(info))
                    throw new GitOperationCanceledException("The log walk was cancelled.");
                if (logs.Count >= max)
                    break;
            }
            return true;
        }

        /// <summary>Commits the index (identity from OnQreryUserIdentity, else git config).</summary>
        public bool Commit(CommitCreateHandler h)
        {
            var signature = Git2Core.Signature(Repo, h.IdentityQuery, h, true);
            var tip = Repo.Head.Tip;
            string message = h.CommitMessage;
            if (string.IsNullOrEmpty(message) && h.AmendPreviousCommit && tip != null)
                message = tip.Message;
            var author = h.AmendPreviousCommit && tip != null ? tip.Author : signature;
            Repo.Commit(message ?? string.Empty, author, signature, new CommitOptions { AllowEmptyCommit = h.AllowEmptyCommit, AmendPreviousCommit = h.AmendPreviousCommit });
            return true;
        }

        /// <summary>Resets HEAD (and index/working tree) to a revision.</summary>
        public bool Reset(CommitResetHandler h) => Git2Core.Reset(Repo, h);
    }

    /// <summary>Revisions.</summary>
    public sealed class Git2Revisions : Git2Operator
    {
        internal Git2Revisions(Git2Accessor owner) : base(owner) { }

        /// <summary>Checks out a revision: a local branch name keeps HEAD on the branch, anything else detaches. Throws on failure.</summary>
        public bool Checkout(CommitCheckoutHandler h)
        {
            var opts = Git2Core.Checkout(h.IsForce, h.PathEvent, h);
            var branch = string.IsNullOrWhiteSpace(h.GitIdentity) ? null : Repo.Branches[h.GitIdentity];
            if (branch != null && !branch.IsRemote)
                Commands.Checkout(Repo, branch, opts);
            else
                Commands.Checkout(Repo, Git2Core.CommitOrThrow(Repo, h.GitIdentity), opts);
            return true;
        }

        /// <summary>Resets HEAD (and index/working tree) to a revision.</summary>
        public bool ResetTo(CommitResetHandler h) => Git2Core.Reset(Repo, h);
    }

    /// <summary>Working tree status.</summary>
    public sealed class Git2Status : Git2Operator
    {
        internal Git2Status(Git2Accessor owner) : base(owner) { }

        /// <summary>Status of the working tree (no rename detection); raises OnGetStatus per record.</summary>
        public bool ShortStatus(StatusHandler h, out IGit2StatusCollection result)
        {
            var collection = new Git2StatusCollection();
            result = collection;
            var mode = h.UnTrackedFilesMode;
            var opts = new StatusOptions
            {
                IncludeUnaltered = h.IncludeUnaltered,
                IncludeIgnored = h.IncludeIgnored,
                IncludeUntracked = mode != eUnTrackedFilesMode.No,
                RecurseUntrackedDirs = mode == eUnTrackedFilesMode.All,
                DetectRenamesInIndex = false,
                DetectRenamesInWorkDir = false,
            };
            if (h.PathSpec != null && h.PathSpec.Length > 0)
            {
                var specs = h.PathSpec.Where(p => !string.IsNullOrEmpty(p)).Select(p => Git2Core.RelPath(Workspace, p, false)).Where(p => p != null).ToList();
                if (specs.Count == 0)
                    return true;
                if (!specs.Contains(string.Empty))
                    opts.PathSpec = specs.ToArray();
            }
            var headTree = Repo.Head.Tip?.Tree;
            foreach (var entry in Repo.RetrieveStatus(opts))
            {
                if (entry.State == FileStatus.Unaltered && !h.IncludeUnaltered)
                    continue;
                var info = new Git2StatusInfo
                {
                    SourcePath = entry.FilePath,
                    Status = (eFileStatus)(int)entry.State,
                    EntryMode = Git2Core.Mode(Repo, Workspace, headTree, entry.FilePath),
                };
                collection.Add(info);
                if (!h.Raise(info))
                    throw new GitOperationCanceledException("The status query was cancelled.");
            }
            return true;
        }
    }

    /// <summary>Index and file operations.</summary>
    public sealed class Git2Files : Git2Operator
    {
        internal Git2Files(Git2Accessor owner) : base(owner) { }

        /// <summary>Stages a path (ignored files too when IsForce).</summary>
        public bool Add(FileHandler h) => Stage(h.PathSpec, h.IsForce);

        /// <summary>Stages a path.</summary>
        public bool Add(string path) => Stage(path, false);

        private bool Stage(string path, bool force)
        {
            var rel = Git2Core.RelPath(Workspace, path, false);
            if (rel == null)
                return false;
            Commands.Stage(Repo, rel.Length == 0 ? "*" : rel, new StageOptions { IncludeIgnored = force });
            return true;
        }

        /// <summary>Removes a path from the index and the working tree (git rm; git rm -f with IsForce).</summary>
        public bool Remove(FileHandler h)
        {
            var rel = Git2Core.RelPath(Workspace, h.PathSpec, true).TrimEnd('/');
            if (!h.IsForce)
            {
                var tracked = IndexEntries(rel);
                if (tracked.Count == 0)
                    return false;
                Commands.Remove(Repo, tracked, true, null);
                return true;
            }
            bool removed = UnTrackPath(rel);
            var full = Git2Core.FullPath(Workspace, rel);
            if (System.IO.File.Exists(full))
                System.IO.File.Delete(full);
            else if (Directory.Exists(full))
                Directory.Delete(full, true);
            return removed;
        }

        /// <summary>Removes a path from the index only (git rm --cached).</summary>
        public bool UnTrack(FileHandler h) => UnTrackPath(Git2Core.RelPath(Workspace, h.PathSpec, true).TrimEnd('/'));

        private bool UnTrackPath(string rel)
        {
            var entries = IndexEntries(rel);
            foreach (var path in entries)
                Repo.Index.Remove(path);
            Repo.Index.Write();
            return entries.Count > 0;
        }

        private List<string> IndexEntries(string rel) =>
            Repo.Index.Select(e => e.Path).Distinct()
                .Where(p => rel.Length == 0 || p == rel || p.StartsWith(rel + "/", StringComparison.Ordinal)).ToList();

        /// <summary>Reverts a path to HEAD; a path only in the index is unstaged, an untracked or ignored one is deleted.</summary>
        public bool Revert(FileRevisionHandler h)
        {
            var rel = Git2Core.RelPath(Workspace, h.PathSpec, true).TrimEnd('/');
            var headTree = Repo.Head.Tip?.Tree;
            if (rel.Length == 0)
            {
                // The whole working tree: discard every tracked change (untracked files are kept).
                if (Repo.Head.Tip != null)
                    Repo.Reset(ResetMode.Hard, Repo.Head.Tip);
                return true;
            }
            if (headTree?[rel] != null)
            {
                Repo.CheckoutPaths("HEAD", new[] { rel }, new CheckoutOptions { CheckoutModifiers = CheckoutModifiers.Force });
                return true;
            }
            if (IndexEntries(rel).Count > 0)
                return UnTrackPath(rel);
            var full = Git2Core.FullPath(Workspace, rel);
            if (System.IO.File.Exists(full))
                System.IO.File.Delete(full);
            else if (rel.Length > 0 && Directory.Exists(full))
                Directory.Delete(full, true);
            return true;
        }

        /// <summary>Writes a path of a revision (whole tree when PathSpec is empty) below DestDir; lists the files written.</summary>
        public bool Export(FileExportHandler h, out List<string> files)
        {
            files = new List<string>();
            if (string.IsNullOrEmpty(h.DestDir))
                throw new ArgumentNullException(nameof(h.DestDir));
            var commit = Git2Core.CommitOrThrow(Repo, h.GitIdentity);
            string rel = string.IsNullOrWhiteSpace(h.PathSpec) ? string.Empty : Git2Core.RelPath(Workspace, h.PathSpec, true).TrimEnd('/');
            if (rel.Length == 0)
            {
                foreach (var entry in commit.Tree)
                    ExportEntry(entry, entry.Path, h, files);
                return true;
            }
            var target = commit.Tree[rel] ?? throw new TreeEntryNotFoundException($"Path '{rel}' does not exist in revision {commit.Sha}.");
            ExportEntry(target, rel, h, files);
            return true;
        }

        private void ExportEntry(TreeEntry entry, string rel, FileExportHandler h, List<string> files)
        {
            var dest = Git2Core.FullPath(h.DestDir, rel);
            switch (entry.TargetType)
            {
                case TreeEntryTargetType.Tree:
                    Directory.CreateDirectory(dest);
                    foreach (var child in (Tree)entry.Target)
                        ExportEntry(child, rel + "/" + child.Name, h, files);
                    break;
                case TreeEntryTargetType.GitLink:
                    Directory.CreateDirectory(dest);
                    break;
                case TreeEntryTargetType.Blob:
                    if (System.IO.File.Exists(dest) && !h.Isforce)
                        break;
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    var blob = (Blob)entry.Target;
                    using (var source = entry.Mode == Mode.SymbolicLink ? blob.GetContentStream() : blob.GetContentStream(new FilteringOptions(rel)))
                    using (var target = new FileStream(dest, FileMode.Create, FileAccess.Write))
                        source.CopyTo(target);
                    if (entry.Mode == Mode.ExecutableFile && !OperatingSystem.IsWindows())
                        System.IO.File.SetUnixFileMode(dest, System.IO.File.GetUnixFileMode(dest) | UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute);
                    files.Add(dest);
                    break;
            }
        }
    }

    /// <summary>Diffs.</summary>
    public sealed class Git2Diffs : Git2Operator
    {
        internal Git2Diffs(Git2Accessor owner) : base(owner) { }

        /// <summary>{TargetMode}: HEAD vs working tree; {Start}: commit vs first parent; {Start, End}: tree vs tree;
        /// {TargetMode, Start}: revision vs working tree. Raises OnGetChanges per record.</summary>
        public bool GetDiffChanges(DiffHandler h, out IGit2StatusCollection result)
        {
            if (h.TargetMode != eTargetMode.None)
            {
                result = WorkingTree(h, string.IsNullOrWhiteSpace(h.StartGitIdentity) ? Repo.Head.Tip?.Tree : Git2Core.CommitOrThrow(Repo, h.StartGitIdentity).Tree, false);
                return true;
            }
            var start = Git2Core.CommitOrThrow(Repo, h.StartGitIdentity);
            Tree oldTree, newTree;
            if (string.IsNullOrWhiteSpace(h.EndGitIdentity))
            {
                oldTree = start.Parents.FirstOrDefault()?.Tree;
                newTree = start.Tree;
            }
            else
            {
                oldTree = start.Tree;
                newTree = Git2Core.CommitOrThrow(Repo, h.EndGitIdentity).Tree;
            }
            var changes = Repo.Diff.Compare<TreeChanges>(oldTree, newTree, Git2Core.Compare(h.RenamedDetect));
            result = Report(h, Git2Core.Changes(changes, false));
            return true;
        }

        /// <summary>StartGitIdentity (old) against the working tree (new).</summary>
        public bool GetDiffChangesBetweenRevisionAndWorkingCopy(DiffHandler h, out IGit2StatusCollection result)
        {
            result = WorkingTree(h, Git2Core.CommitOrThrow(Repo, h.StartGitIdentity).Tree, false);
            return true;
        }

        /// <summary>The working tree (old) against StartGitIdentity (new).</summary>
        public bool GetDiffChangesBetweenWorkingCopyAndRevision(DiffHandler h, out IGit2StatusCollection result)
        {
            result = WorkingTree(h, Git2Core.CommitOrThrow(Repo, h.StartGitIdentity).Tree, true);
            return true;
        }

        private IGit2StatusCollection WorkingTree(DiffHandler h, Tree tree, bool reverse)
        {
            var changes = Repo.Diff.Compare<TreeChanges>(tree, DiffTargets.Index | DiffTargets.WorkingDirectory, null, null, Git2Core.Compare(h.RenamedDetect));
            var infos = Git2Core.Changes(changes, reverse);
            // LibGit2Sharp reports untracked files of the working tree as added; only index entries are.
            foreach (var info in infos.Where(i => i.Status == (reverse ? eFileStatus.Removed : eFileStatus.Added) && Repo.Index[i.SourcePath] == null))
                info.Status = reverse ? eFileStatus.Removed : eFileStatus.NewInWorkspace;
            var known = new HashSet<string>(infos.Select(i => i.SourcePath).Concat(infos.Select(i => i.TargetPath)).Where(p => p != null), StringComparer.Ordinal);
            var untracked = Repo.RetrieveStatus(new StatusOptions { IncludeUntracked = true, RecurseUntrackedDirs = true, IncludeIgnored = false, DetectRenamesInIndex = false, DetectRenamesInWorkDir = false });
            foreach (var entry in untracked.Untracked.Where(e => !known.Contains(e.FilePath)))
                infos.Add(new Git2StatusInfo
                {
                    SourcePath = entry.FilePath,
                    Status = reverse ? eFileStatus.Removed : eFileStatus.NewInWorkspace,
                    EntryMode = Git2Core.Mode(Repo, Workspace, null, entry.FilePath),
                });
            return Report(h, infos);
        }

        private static IGit2StatusCollection Report(DiffHandler h, List<Git2StatusInfo> infos)
        {
            var collection = new Git2StatusCollection();
            foreach (var info in infos)
            {
                collection.Add(info);
                if (!h.Raise(info))
                    throw new GitOperationCanceledException("The diff was cancelled.");
            }
            return collection;
        }
    }

    /// <summary>Repository state.</summary>
    public sealed class Git2Info : Git2Operator
    {
        internal Git2Info(Git2Accessor owner) : base(owner) { Conflict = new Git2Conflicts(owner); }
        /// <summary>Operation in progress.</summary>
        public eRepoCurrentOperation CurrentOperation => (eRepoCurrentOperation)(int)Repo.Info.CurrentOperation;
        /// <summary>Conflicts and unfinished operations.</summary>
        public Git2Conflicts Conflict { get; }
    }

    /// <summary>Conflicts and unfinished merge/rebase.</summary>
    public sealed class Git2Conflicts : Git2Operator
    {
        internal Git2Conflicts(Git2Accessor owner) : base(owner) { }

        /// <summary>The index holds no conflicts.</summary>
        public bool IsFullyMerged => Repo.Index.IsFullyMerged;

        /// <summary>Reads the operation in progress and its MERGE_HEAD / onto name from the git folder.</summary>
        public bool GetGitState(out Git2State state)
        {
            state = new Git2State { CurrentOperation = (eRepoCurrentOperation)(int)Repo.Info.CurrentOperation };
            string gitDir = Repo.Info.Path;
            state.Merge.MergeHead = Git2Core.FirstLine(Path.Combine(gitDir, "MERGE_HEAD"));
            string dir = Path.Combine(gitDir, "rebase-merge");
            if (!Directory.Exists(dir))
                dir = Path.Combine(gitDir, "rebase-apply");
            string onto = Git2Core.FirstLine(Path.Combine(dir, "onto_name")) ?? Git2Core.FirstLine(Path.Combine(dir, "onto"));
            state.RebaseMerge.OntoName = onto;
            state.RebaseInteractive.OntoName = onto;
            return true;
        }

        /// <summary>Abandons a merge: hard reset to HEAD, which also clears the merge state.</summary>
        public bool MergeAbort(MergeHandler h)
        {
            var tip = Repo.Head.Tip;
            if (tip == null)
                return false;
            Repo.Reset(ResetMode.Hard, tip);
            foreach (var name in new[] { "MERGE_HEAD", "MERGE_MSG", "MERGE_MODE" })
            {
                var path = Path.Combine(Repo.Info.Path, name);
                if (System.IO.File.Exists(path))
                    System.IO.File.Delete(path);
            }
            return Repo.Info.CurrentOperation == CurrentOperation.None;
        }

        /// <summary>Abandons a rebase.</summary>
        public bool RebaseAbort(RebaseHandler h)
        {
            Repo.Rebase.Abort();
            return true;
        }

        /// <summary>Concludes a merge once no conflict is left: commits it when CommitOnSuccess, otherwise leaves it staged.</summary>
        public bool MergeContinue(BranchMergeHandler h)
        {
            if (!Repo.Index.IsFullyMerged)
                return false;
            if (!h.CommitOnSuccess)
                return true;
            var signature = Git2Core.Signature(Repo, h.IdentityQuery, h, true);
            Repo.Commit(string.IsNullOrWhiteSpace(Repo.Info.Message) ? "Merge" : Repo.Info.Message, signature, signature, new CommitOptions { CommentaryChar = '#' });
            return true;
        }

        /// <summary>Continues a rebase once no conflict is left; true when it completed.</summary>
        public bool RebaseContinue(RebaseHandler h)
        {
            if (!Repo.Index.IsFullyMerged)
                return false;
            var signature = Git2Core.Signature(Repo, h.IdentityQuery, h, true);
            var result = Repo.Rebase.Continue(new Identity(signature.Name, signature.Email), Git2Core.Rebase(h));
            return result.Status == RebaseStatus.Complete;
        }

        /// <summary>Resolves a conflicted path with our side.</summary>
        public bool CheckoutToOurs(FileHandler h) => Resolve(h.PathSpec, true);

        /// <summary>Resolves a conflicted path with their side.</summary>
        public bool CheckoutToTheirs(FileHandler h) => Resolve(h.PathSpec, false);

        private bool Resolve(string path, bool ours)
        {
            var rel = Git2Core.RelPath(Workspace, path, true);
            var conflict = Repo.Index.Conflicts[rel];
            if (conflict == null)
                return false;
            var side = ours ? conflict.Ours : conflict.Theirs;
            var full = Git2Core.FullPath(Workspace, rel);
            if (side == null)
            {
                if (System.IO.File.Exists(full))
                    System.IO.File.Delete(full);
                Repo.Index.Remove(rel);
                Repo.Index.Write();
                return true;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            using (var source = Repo.Lookup<Blob>(side.Id).GetContentStream(new FilteringOptions(rel)))
            using (var target = new FileStream(full, FileMode.Create, FileAccess.Write))
                source.CopyTo(target);
            Commands.Stage(Repo, rel);
            return true;
        }
    }

    /// <summary>Rebase.</summary>
    public sealed class Git2Rebase : Git2Operator
    {
        internal Git2Rebase(Git2Accessor owner) : base(owner) { }

        /// <summary>Rebases HEAD onto a branch or revision; false when it stopped (conflicts).</summary>
        public bool RebaseBranch(RebaseHandler h)
        {
            var upstream = string.IsNullOrWhiteSpace(h.RevisionOrBranchName) ? null : Repo.Branches[h.RevisionOrBranchName];
            string temporary = null;
            if (upstream == null)
            {
                var commit = Git2Core.CommitOrThrow(Repo, h.RevisionOrBranchName);
                temporary = "git2sharp-onto-" + commit.Sha;
                upstream = Repo.Branches.Add(temporary, commit, true);
            }
            try
            {
                var signature = Git2Core.Signature(Repo, h.IdentityQuery, h, true);
                var result = Repo.Rebase.Start(Repo.Head, upstream, null, new Identity(signature.Name, signature.Email), Git2Core.Rebase(h));
                return result.Status == RebaseStatus.Complete;
            }
            finally
            {
                if (temporary != null && Repo.Branches[temporary] != null)
                    Repo.Branches.Remove(temporary);
            }
        }
    }

    /// <summary>Stashes.</summary>
    public sealed class Git2Stashes : Git2Operator
    {
        internal Git2Stashes(Git2Accessor owner) : base(owner) { }

        /// <summary>Stashes index and working tree changes (nothing to stash counts as success).</summary>
        public bool Push(StashHandler h)
        {
            if (Repo.Info.IsHeadUnborn)
                return true;
            var signature = Git2Core.Signature(Repo, h.IdentityQuery, h, true);
            Repo.Stashes.Add(signature, h.Message, (StashModifiers)(int)h.StashMode);
            return true;
        }

        /// <summary>The stashes, newest first.</summary>
        public bool List(out List<Git2StashInfo> stashes)
        {
            stashes = Repo.Stashes.Select(s => new Git2StashInfo { Message = s.Message }).ToList();
            return true;
        }

        /// <summary>Applies and drops the newest stash; false when none or when it left conflicts.</summary>
        public bool Pop()
        {
            if (!Repo.Stashes.Any())
                return false;
            return Repo.Stashes.Pop(0) == StashApplyStatus.Applied;
        }
    }

    /// <summary>A stash entry.</summary>
    public sealed class Git2StashInfo
    {
        /// <summary>Message ("On branch: text").</summary>
        public string Message { get; internal set; }
    }

    #endregion

    #region Info records

    internal sealed class Git2StatusInfo : IGit2StatusInfo
    {
        public string SourcePath { get; set; }
        public string TargetPath { get; set; }
        public eFileStatus Status { get; set; }
        public eTreeEntryMode EntryMode { get; set; }
    }

    internal sealed class Git2StatusCollection : IGit2StatusCollection
    {
        public List<IGit2StatusInfo> Infos { get; } = new List<IGit2StatusInfo>();
        public int Count => Infos.Count;
        public IGit2StatusInfo GetInfo(string sourcePath)
        {
            var path = sourcePath?.Replace('\\', '/');
            return Infos.FirstOrDefault(i => string.Equals(i.SourcePath, path, StringComparison.Ordinal));
        }
        public void Add(IGit2StatusInfo info) => Infos.Add(info);
    }

    internal sealed class Git2RemoteInfo : IGit2RemoteInfo
    {
        internal Git2RemoteInfo(Remote r) { Name = r.Name; FetchUrl = r.Url; PushUrl = r.PushUrl ?? r.Url; }
        public string Name { get; }
        public string FetchUrl { get; }
        public string PushUrl { get; }
    }

    internal sealed class Git2BranchInfo : IGit2BranchInfo
    {
        public string Name { get; set; }
        public string CanonicalName { get; set; }
        public string CommitSha { get; set; }
        public bool IsLocal { get; set; }
        public bool IsTracking { get; set; }
        public bool IsCurrentRepositoryHead { get; set; }
        public bool IsDetachedHEAD { get; set; }
        public string RemoteName { get; set; }
        public IGit2BranchInfo TrackedBranchInfo { get; set; }

        internal static Git2BranchInfo From(Branch b, bool detached)
        {
            var tracked = detached ? null : b.TrackedBranch;
            string remote = null;
            try { remote = b.IsRemote ? b.RemoteName : tracked?.RemoteName; }
            catch (LibGit2SharpException) { }
            return new Git2BranchInfo
            {
                Name = b.FriendlyName,
                CanonicalName = detached ? "HEAD" : b.CanonicalName,
                CommitSha = b.Tip?.Sha,
                IsLocal = !b.IsRemote,
                IsTracking = tracked?.Tip != null,
                IsCurrentRepositoryHead = detached || b.IsCurrentRepositoryHead,
                IsDetachedHEAD = detached,
                RemoteName = remote,
                TrackedBranchInfo = tracked?.Tip != null ? From(tracked, false) : null,
            };
        }
    }

    internal sealed class Git2TagInfo : IGit2TagInfo
    {
        internal Git2TagInfo(Tag t)
        {
            Name = t.FriendlyName;
            CanonicalName = t.CanonicalName;
            CommitSha = t.PeeledTarget?.Sha;
            IsAnnotated = t.IsAnnotated;
            Message = t.Annotation?.Message;
            TagAnnotationTagger = t.Annotation?.Tagger != null ? new Git2SignatureInfo(t.Annotation.Tagger) : null;
        }
        public string Name { get; }
        public string CanonicalName { get; }
        public string CommitSha { get; }
        public bool IsAnnotated { get; }
        public string Message { get; }
        public IGit2SignatureInfo TagAnnotationTagger { get; }
    }

    internal sealed class Git2SignatureInfo : IGit2SignatureInfo
    {
        internal Git2SignatureInfo(Signature s) { Name = s.Name; Email = s.Email; When = s.When; }
        public string Name { get; }
        public string Email { get; }
        public DateTimeOffset When { get; }
    }

    internal sealed class Git2LogInfo : IGit2LogInfo
    {
        public string HashCode { get; private set; }
        public IEnumerable<string> ParentsHash { get; private set; }
        public string Author { get; private set; }
        public string CommitMessage { get; private set; }
        public DateTime CommiterUTCDate { get; private set; }
        public IGit2SignatureInfo SignatureAuthor { get; private set; }
        public IGit2SignatureInfo SignatureCommitter { get; private set; }
        public IGit2StatusCollection StatusCollection { get; private set; }

        internal static Git2LogInfo From(Repository repo, Commit c, bool nameStatus)
        {
            var info = new Git2LogInfo
            {
                HashCode = c.Sha,
                ParentsHash = c.Parents.Select(p => p.Sha).ToArray(),
                Author = c.Author.Name,
                CommitMessage = c.Message,
                CommiterUTCDate = c.Committer.When.UtcDateTime,
                SignatureAuthor = new Git2SignatureInfo(c.Author),
                SignatureCommitter = new Git2SignatureInfo(c.Committer),
            };
            if (nameStatus)
            {
                var collection = new Git2StatusCollection();
                foreach (var change in Git2Core.Changes(repo.Diff.Compare<TreeChanges>(c.Parents.FirstOrDefault()?.Tree, c.Tree), false))
                    collection.Add(change);
                info.StatusCollection = collection;
            }
            return info;
        }
    }

    #endregion

    /// <summary>Runs listener code inside LibGit2Sharp callbacks: an exception cancels the operation and is rethrown afterwards.</summary>
    internal sealed class Git2Guard
    {
        private Exception error;
        private bool cancelled;

        internal bool Run(Func<bool> f)
        {
            if (error != null || cancelled)
                return false;
            try { cancelled = !f(); }
            catch (Exception e) { error = e; }
            return error == null && !cancelled;
        }

        internal void Run(Action a) => Run(() => { a(); return true; });

        /// <summary>Runs the operation; a listener cancel surfaces as the exception built by cancel.</summary>
        internal void Cancellable(Action operation, Func<Exception, Exception> cancel)
        {
            try { operation(); }
            catch (UserCancelledException ex)
            {
                if (error != null)
                    ExceptionDispatchInfo.Capture(error).Throw();
                throw cancel(ex);
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    /// <summary>Shared helpers over LibGit2Sharp.</summary>
    internal static class Git2Core
    {
        internal static string Full(string path)
        {
            var full = Path.GetFullPath(path);
            var root = Path.GetPathRoot(full);
            return full.Length > root.Length ? full.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) : full;
        }

        internal static bool SamePath(string a, string b) =>
            string.Equals(Full(a), Full(b), OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);

        /// <summary>'/'-separated path relative to workDir ("" for workDir itself); null (or PathOutofWorkspaceException) when outside.</summary>
        internal static string RelPath(string workDir, string path, bool throwOutside)
        {
            if (string.IsNullOrEmpty(path))
                return string.Empty;
            bool dir = path.EndsWith("/", StringComparison.Ordinal) || path.EndsWith("\\", StringComparison.Ordinal);
            var full = Path.GetFullPath(Path.IsPathRooted(path) ? path : Path.Combine(workDir, path));
            var rel = Path.GetRelativePath(workDir, full);
            if (rel == ".")
                return string.Empty;
            if (rel == ".." || rel.StartsWith(".." + Path.DirectorySeparatorChar, StringComparison.Ordinal) || Path.IsPathRooted(rel))
            {
                if (throwOutside)
                    throw new PathOutofWorkspaceException($"Path '{path}' is outside the workspace '{workDir}'.");
                return null;
            }
            rel = rel.Replace('\\', '/').TrimEnd('/');
            return dir ? rel + "/" : rel;
        }

        internal static string FullPath(string root, string rel) =>
            rel.Length == 0 ? root : Path.Combine(root, rel.Replace('/', Path.DirectorySeparatorChar));

        internal static string FirstLine(string file) =>
            System.IO.File.Exists(file) ? System.IO.File.ReadLines(file).Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) : null;

        /// <summary>Resolves a revision (id, short id, reference, friendly branch or tag name, "HEAD" when empty) to a commit, or null.</summary>
        internal static Commit Commit(Repository repo, string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                id = "HEAD";
            GitObject obj;
            try { obj = repo.Lookup(id); }
            catch (LibGit2SharpException) { obj = null; }
            if (obj == null)
                obj = repo.Branches[id]?.Tip;
            if (obj == null)
                return null;
            try { return obj as Commit ?? obj.Peel<Commit>(); }
            catch (LibGit2SharpException) { return null; }
        }

        internal static Commit CommitOrThrow(Repository repo, string id) =>
            Commit(repo, id) ?? throw new GitIdentifierNotFoundException($"Unknown revision '{(string.IsNullOrWhiteSpace(id) ? "HEAD" : id)}'.");

        internal static bool Reset(Repository repo, CommitResetHandler h)
        {
            var mode = h.ResetMode == 0 ? ResetMode.Mixed : (ResetMode)(int)h.ResetMode;
            if (string.IsNullOrWhiteSpace(h.GitIdentity) && repo.Info.IsHeadUnborn)
            {
                if (mode != ResetMode.Soft)
                {
                    repo.Index.Clear();
                    repo.Index.Write();
                }
                return true;
            }
            repo.Reset(mode, CommitOrThrow(repo, h.GitIdentity));
            return true;
        }

        /// <summary>The signature for a commit: the identity query's answer first, then git config; an unknown identity
        /// throws OperationCanceledException when required, otherwise a placeholder is used.</summary>
        internal static Signature Signature(Repository repo, EventHandler<UserIdentityEventArgs> query, object sender, bool required)
        {
            var now = DateTimeOffset.Now;
            if (query != null)
            {
                var args = new UserIdentityEventArgs();
                query(sender, args);
                var id = args.GitUserIdentity;
                if (!string.IsNullOrWhiteSpace(id.UserName))
                {
                    string email = !string.IsNullOrWhiteSpace(id.Email) ? id.Email
                        : id.UserName + "@" + (string.IsNullOrWhiteSpace(id.Domain) ? "localhost" : id.Domain);
                    return new Signature(id.UserName, email, now);
                }
            }
            var configured = repo.Config.BuildSignature(now);
            if (configured != null)
                return configured;
            if (required)
                throw new OperationCanceledException("No git user identity: set user.name/user.email or answer the identity query.");
            return new Signature("unknown", "unknown@localhost", now);
        }

        internal static CredentialsHandler Credentials(string user, string password) => (url, userFromUrl, types) =>
            string.IsNullOrEmpty(user) && string.IsNullOrEmpty(password)
                ? new DefaultCredentials()
                : new UsernamePasswordCredentials { Username = string.IsNullOrEmpty(user) ? userFromUrl ?? string.Empty : user, Password = password ?? string.Empty };

        internal static CheckoutFileConflictStrategy Strategy(eCheckoutFileConflictStrategy s) =>
            s.HasFlag(eCheckoutFileConflictStrategy.Theirs) ? CheckoutFileConflictStrategy.Theirs : CheckoutFileConflictStrategy.Normal;

        internal static CheckoutOptions Checkout(bool force, EventHandler<CheckoutPathEventArgs> paths, object sender)
        {
            var opts = new CheckoutOptions { CheckoutModifiers = force ? CheckoutModifiers.Force : CheckoutModifiers.None };
            if (paths != null)
            {
                opts.CheckoutNotifyFlags = CheckoutNotifyFlags.Conflict | CheckoutNotifyFlags.Dirty | CheckoutNotifyFlags.Updated;
                opts.OnCheckoutNotify = (path, flags) => { Notify(paths, sender, path, flags); return true; };
            }
            return opts;
        }

        internal static RebaseOptions Rebase(RebaseHandler h)
        {
            var opts = new RebaseOptions { FileConflictStrategy = Strategy(h.FileConflictStrategy) };
            var paths = h.PathEvent;
            if (paths != null)
            {
                opts.CheckoutNotifyFlags = CheckoutNotifyFlags.Conflict | CheckoutNotifyFlags.Dirty | CheckoutNotifyFlags.Updated;
                opts.OnCheckoutNotify = (path, flags) => { Notify(paths, h, path, flags); return true; };
            }
            return opts;
        }

        private static void Notify(EventHandler<CheckoutPathEventArgs> paths, object sender, string path, CheckoutNotifyFlags flags)
        {
            try { paths(sender, new CheckoutPathEventArgs { CheckoutPath = new MergeCheckoutNotify { PathSpec = path, NotifyFlags = (eCheckoutNotifyFlags)(int)flags } }); }
            catch (Exception) { /* a listener failure must not abort the checkout half-way */ }
        }

        internal static CompareOptions Compare(bool? renames) =>
            new CompareOptions { Similarity = renames == true ? SimilarityOptions.Renames : SimilarityOptions.None };

        /// <summary>Tree changes as records: renames/copies carry the old path in SourcePath and the new one in
        /// TargetPath; reverse swaps the sides (working tree first).</summary>
        internal static List<Git2StatusInfo> Changes(TreeChanges changes, bool reverse)
        {
            var list = new List<Git2StatusInfo>();
            foreach (var ch in changes)
            {
                eFileStatus status;
                switch (ch.Status)
                {
                    case ChangeKind.Unmodified: continue;
                    case ChangeKind.Added: status = reverse ? eFileStatus.Removed : eFileStatus.Added; break;
                    case ChangeKind.Deleted: status = reverse ? eFileStatus.Added : eFileStatus.Removed; break;
                    case ChangeKind.Renamed: status = eFileStatus.Renamed; break;
                    case ChangeKind.Copied: status = eFileStatus.Copied; break;
                    case ChangeKind.TypeChanged: status = (eFileStatus)(int)FileStatus.TypeChangeInIndex; break;
                    case ChangeKind.Untracked: status = reverse ? eFileStatus.Removed : eFileStatus.NewInWorkspace; break;
                    case ChangeKind.Ignored: status = eFileStatus.Ignored; break;
                    case ChangeKind.Conflicted: status = (eFileStatus)(int)FileStatus.Conflicted; break;
                    case ChangeKind.Unreadable: status = (eFileStatus)(int)FileStatus.Unreadable; break;
                    default: status = eFileStatus.Staged; break;
                }
                bool paired = ch.Status == ChangeKind.Renamed || ch.Status == ChangeKind.Copied;
                list.Add(new Git2StatusInfo
                {
                    SourcePath = paired ? (reverse ? ch.Path : ch.OldPath) : ch.Path,
                    TargetPath = paired ? (reverse ? ch.OldPath : ch.Path) : null,
                    Status = status,
                    EntryMode = (eTreeEntryMode)(int)(ch.Mode != LibGit2Sharp.Mode.Nonexistent ? ch.Mode : ch.OldMode),
                });
            }
            return list;
        }

        /// <summary>Mode of a path: from the index, else HEAD's tree, else the file system.</summary>
        internal static eTreeEntryMode Mode(Repository repo, string workDir, Tree headTree, string rel)
        {
            if (rel.EndsWith("/", StringComparison.Ordinal))
                return (eTreeEntryMode)(int)LibGit2Sharp.Mode.Directory;
            var indexEntry = repo.Index[rel];
            if (indexEntry != null)
                return (eTreeEntryMode)(int)indexEntry.Mode;
            var treeEntry = headTree?[rel];
            if (treeEntry != null)
                return (eTreeEntryMode)(int)treeEntry.Mode;
            var full = FullPath(workDir, rel);
            return (eTreeEntryMode)(int)(Directory.Exists(full) ? LibGit2Sharp.Mode.Directory : System.IO.File.Exists(full) ? LibGit2Sharp.Mode.NonExecutableFile : LibGit2Sharp.Mode.Nonexistent);
        }

        internal static Regex Glob(string pattern) =>
            string.IsNullOrWhiteSpace(pattern) ? null
                : new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>A case-insensitive regular expression; text that is not a valid expression is matched literally.</summary>
        internal static Regex Pattern(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            try { return new Regex(text, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant); }
            catch (ArgumentException) { return new Regex(Regex.Escape(text), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant); }
        }

        internal static DateTime? Utc(DateTime? value) =>
            value == null ? (DateTime?)null : value.Value.Kind == DateTimeKind.Local ? value.Value.ToUniversalTime() : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
    }
}
