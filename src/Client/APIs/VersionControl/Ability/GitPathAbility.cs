/*
 * Answers, for one path inside a Git working copy, which version-control actions are available,
 * and overrides the all-false defaults inherited from NonePathAbility. The constructor starts
 * three background tasks that read tags, working-copy status and branches through libgit2 and
 * store the results in private fields. Each ability getter first blocks, under a shared lock, on
 * the task whose data it needs. It then decides from the cached entry status, its combined child
 * status, or the cached lists. Repository-wide actions are offered only when the path is the
 * workspace root itself, and Dispose releases the tasks and clears the cached results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using IXVOTIA.Common.Utility;
using IXVOTIA.Git2Sharp.Enum;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.Git2Sharp.Utility;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.SCM.Settings;

namespace IXVOTIA.SCM.Client.APIs.VersionControl.Ability
{
    /// <summary>
    /// Git操作能力
    /// </summary>
    internal class GitPathAbility : NonePathAbility
    {
        /// <summary>
        /// The base constructor runs first and sets Workspace. fullpath is stored before the tasks
        /// start because GetGitStatus reads it from a worker thread. All three tasks run
        /// concurrently, each opening its own libgit2 handle, so construction returns without
        /// waiting for any Git data.
        /// </summary>
        internal GitPathAbility(string workspace, string fullpath) : base(workspace, fullpath)
        {
            this.fullpath = fullpath;

            RepositoryType = IXVOTIA.SCM.Enum.eRepositoryType.Git;

            gitGetTagsTask = GetGitTags();
            gitGetStatusTask = GetGitStatus();
            gitGetBranchesTask = GetGitBranches();
        }



        /// <summary>
        /// Dispose(false) returns at once, so tasks and cached data are released only by an
        /// explicit Dispose call.
        /// </summary>
        ~GitPathAbility()
        {
            this.Dispose(false);
        }


        #region 实现抽象接口

        /// <summary>
        /// Returns the entry built by the status task, not the one the base constructor made. It is
        /// null when status reading failed or when the path matched no status record.
        /// </summary>
        public override IFileSystemEntry Entry
        {
            get
            {
                WaitUntilGetStatusTaskStop();

                return entry;
            }
        }


        public override bool HasLocalRepo
        {
            get
            {
                return true;
            }
        }


        public override bool ApplyPatch
        {
            get
            {
                return true;
            }
        }



        /// <summary>
        /// Staging is offered for a non-ignored path whose own status shows an unstaged or
        /// conflicting change, or, for a directory, whose children's combined status does.
        /// Index-only flags such as Added or Staged do not make this true.
        /// </summary>
        public override bool AddToIndex
        {
            get
            {
                WaitUntilGetStatusTaskStop();
                if (entry != null && entry.IsIgnored)
                {
                    return false;
                }

                if (entry != null 
                    &&
                    (
                    entry.Status.HasFlag(eFileEntryStatus.Untracked)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.Modified)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.Missing)

                    // 在工作区文件类型变更
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.TypeChangeInWorkdir)

                    // 在工作区文件名称变更
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.RenamedInWorkdir)

                    // 冲突
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.Conflicted)
                    )
                    )
                {
                    return true;
                }

                // Folder example: a directory whose own status is Normal but which holds one
                // untracked file has the Untracked bit in ChildStatus, so this branch returns
                // true. A missing ChildStatus is read as Normal, which matches none of the tested
                // flags.
                if (entry != null && entry.IsDirectory)
                {
                    var childStatus = entry.ChildStatus.GetValueOrDefault(eFileEntryStatus.Normal);
                    if (childStatus.HasFlag(eFileEntryStatus.Untracked)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.Modified)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.Missing)

                        // 冲突
                        ||
                        childStatus.HasFlag(eFileEntryStatus.Conflicted)
                        )
                    {
                        return true;
                    }
                }

                return false;
            }
        }



        /// <summary>
        /// Remote management is a repository-wide action, so it is enabled only for the workspace
        /// root.
        /// </summary>
        public override bool AddRemote
        {
            get
            {
                return IsWorkingCopy();
            }
        }



        /// <summary>
        /// Looks at the whole repository's change list rather than this entry. Any non-ignored path
        /// in a repository with at least one changed or untracked file may start a commit. If the
        /// status task failed, gitStatus is the empty list assigned before the libgit2 call, so
        /// this returns false.
        /// </summary>
        public override bool CreateNewCommit
        {
            get
            {
                WaitUntilGetStatusTaskStop();
                if (entry != null && entry.IsIgnored)
                {
                    return false;
                }

                return gitStatus != null && gitStatus.Count > 0;
            }
        }



        /// <summary>
        /// Shares every rule with GetDiff, so a patch can be made exactly when a diff exists.
        /// </summary>
        public override bool CreatePatch
        {
            get
            {
                return GetDiff;
            }
        }



        /// <summary>
        /// True for any entry the status task produced unless it is marked deleted. A null entry,
        /// from an unreadable or unmatched path, gives false.
        /// </summary>
        public override bool DeleteFromIndex
        {
            get
            {
                WaitUntilGetStatusTaskStop();
                return entry != null && !entry.IsDeleted;
            }
        }



        public override bool DeleteRemote
        {
            get
            {
                return IsWorkingCopy();
            }
        }



        /// <summary>
        /// Ignore-list editing is tied to two places: the workspace root directory itself, and an
        /// entry whose relative path equals .gitignore.
        /// </summary>
        public override bool EditLocalIgnoreList
        {
            get
            {
                WaitUntilGetStatusTaskStop();

                if (entry != null)
                {
                    // 工作副本根目录
                    if ((FileBrowserUtility.IsSameDirectory(Workspace, entry.FullPath)

                        // .gitignore本身
                        || FileBrowserUtility.IsSamePath(".gitignore", entry.RelPath)
                        ))
                    {
                        return true;
                    }
                }

                return false;
            }
        }



        /// <summary>
        /// Export needs content Git already tracks, so untracked entries, ignored entries and paths
        /// with no status entry are excluded.
        /// </summary>
        public override bool ExportToWorkspace
        {
            get
            {
                WaitUntilGetStatusTaskStop();

                if (entry == null)
                {
                    return false;
                }

                return !entry.IsUntracked && !entry.IsIgnored;
            }
        }



        public override bool FetchRemotes
        {
            get
            {
                return IsWorkingCopy();
            }
        }



        public override bool GetBranches
        {
            get
            {
                return IsWorkingCopy();
            }
        }



        /// <summary>
        /// Unlike AddToIndex, this also accepts index-side changes (Added, Staged, Deleted, and
        /// renamed, copied or retyped in the index). It rejects untracked entries outright, because
        /// an untracked file has no recorded version to compare against.
        /// </summary>
        public override bool GetDiff
        {
            get
            {
                WaitUntilGetStatusTaskStop();
                if (entry == null || entry.IsIgnored || entry.IsUntracked)
                {
                    return false;
                }

                if (entry.Status.HasFlag(eFileEntryStatus.Added)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.Staged)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.Deleted)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.RenamedInIndex)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.CopiedInIndex)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.TypeChangeInIndex)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.Modified)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.Missing)

                    // 在工作区文件类型变更
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.TypeChangeInWorkdir)

                    // 在工作区文件名称变更
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.RenamedInWorkdir)

                    // 冲突
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.Conflicted)
                    )
                {
                    return true;
                }

                // The children's OR-combined status is tested against the same flags, so a folder
                // containing one staged file reports a diff even when the folder itself is Normal.
                // The early return already guarantees entry is non-null here.
                if (entry != null && entry.IsDirectory)
                {
                    var childStatus = entry.ChildStatus.GetValueOrDefault(eFileEntryStatus.Normal);
                    if (childStatus.HasFlag(eFileEntryStatus.Added)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.Staged)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.Deleted)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.RenamedInIndex)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.CopiedInIndex)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.TypeChangeInIndex)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.Modified)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.Missing)

                        // 在工作区文件类型变更
                        ||
                        childStatus.HasFlag(eFileEntryStatus.TypeChangeInWorkdir)

                        // 在工作区文件名称变更
                        ||
                        childStatus.HasFlag(eFileEntryStatus.RenamedInWorkdir)

                        // 冲突
                        ||
                        childStatus.HasFlag(eFileEntryStatus.Conflicted)
                        )
                    {
                        return true;
                    }
                }

                return false;
            }
        }



        /// <summary>
        /// Delegates to GetDiff, so changes are listed under the same conditions.
        /// </summary>
        public override bool GetDiffChanges
        {
            get
            {
                return GetDiff;
            }
        }



        public override bool GetLocalStatus
        {
            get
            {
                return true;
            }
        }



        /// <summary>
        /// History is available for anything Git tracks: every non-null entry that is neither
        /// ignored nor untracked.
        /// </summary>
        public override bool GetLogs
        {
            get
            {
                WaitUntilGetStatusTaskStop();
                return !(entry == null || entry.IsIgnored || entry.IsUntracked);
            }
        }



        public override bool GetRemotes
        {
            get
            {
                return IsWorkingCopy();
            }
        }



        public override bool GetTags
        {
            get
            {
                return IsWorkingCopy();
            }
        }


        /// <summary>
        /// Reset counts only index-side flags and conflicts. A file changed only in the working
        /// directory (Modified or Missing) returns false here, although GetDiff returns true for
        /// it.
        /// </summary>
        public override bool ResetLocalRepo
        {
            get
            {
                WaitUntilGetStatusTaskStop();

                if (entry == null || entry.IsIgnored || entry.IsUntracked)
                {
                    return false;
                }

                if (entry.Status.HasFlag(eFileEntryStatus.Added)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.Staged)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.Deleted)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.RenamedInIndex)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.CopiedInIndex)
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.TypeChangeInIndex)

                    // 冲突
                    ||
                    entry.Status.HasFlag(eFileEntryStatus.Conflicted)
                    )
                {
                    return true;
                }

                if (entry.IsDirectory)
                {
                    var childStatus = entry.ChildStatus.GetValueOrDefault(eFileEntryStatus.Normal);
                    if (childStatus.HasFlag(eFileEntryStatus.Added)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.Staged)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.Deleted)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.RenamedInIndex)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.CopiedInIndex)
                        ||
                        childStatus.HasFlag(eFileEntryStatus.TypeChangeInIndex)

                        // 冲突
                        ||
                        childStatus.HasFlag(eFileEntryStatus.Conflicted)
                        )
                    {
                        return true;
                    }
                }

                return false;
            }
        }



        /// <summary>
        /// Follows GetDiff, so untracked files cannot be reverted through this ability.
        /// </summary>
        public override bool RevertLocalChanges
        {
            get
            {
                return GetDiff;
            }
        }



        public override bool RunGC
        {
            get
            {
                return IsWorkingCopy();
            }
        }



        public override bool SetTrackBranch
        {
            get
            {
                return IsWorkingCopy();
            }
        }



        public override bool SwitchToSpecifiedRevision
        {
            get
            {
                return IsWorkingCopy();
            }
        }



        /// <summary>
        /// Checks the root condition before waiting, so non-root paths never block on the branch
        /// task. Returns true once at least one named branch was read; a failed listing leaves the
        /// empty list and gives false.
        /// </summary>
        public override bool SwitchToBranch
        {
            get
            {
                if (!IsWorkingCopy())
                {
                    return false;
                }

                WaitUntilGetBranchesTaskStop();

                return gitBranches != null && gitBranches.Count > 0;
            }
        }



        /// <summary>
        /// Same pattern as SwitchToBranch, using the tag list. Tags with blank names were skipped
        /// while loading and do not count.
        /// </summary>
        public override bool SwitchToTag
        {
            get
            {
                if (!IsWorkingCopy())
                {
                    return false;
                }

                WaitUntilGetTagsTaskStop();

                return gitTags != null && gitTags.Count > 0;
            }
        }



        /// <summary>
        /// Waits on the commit-stack task and offers push only when the unpushed-commit list holds
        /// at least one commit. When that task or list is null, the result is false.
        /// </summary>
        public override bool PushCommitsToServer
        {
            get
            {
                WaitUntilGetCommitStackTaskStop();

                return unpushedCommits != null && unpushedCommits.Count > 0;
            }
        }


        public override bool UpdateToBranchHead
        {
            get
            {
                return IsWorkingCopy();
            }
        }

        #endregion



        /// <summary>
        /// Runs the base step first, which marks the object disposed. Then, under the same lock the
        /// wait helpers use, it disposes the tasks and drops cached results, so no getter can be
        /// mid-wait while the fields are cleared. Task.Dispose throws for a task that has not
        /// finished, and the empty catch absorbs that. Afterwards getters see null tasks, skip
        /// waiting, and return false for entry-based abilities.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            base.Dispose(disposing);

            lock (taskLock)
            {
                try
                {
                    gitGetTagsTask?.Dispose();
                    gitGetStatusTask?.Dispose();
                    gitGetBranchesTask?.Dispose();
                    gitGetCommitStackTask?.Dispose();
                }
                catch { }

                gitGetTagsTask = null;
                gitGetStatusTask = null;
                gitGetBranchesTask = null;
                gitGetCommitStackTask = null;

                entry = null;
                gitTags = null;
                gitBranches = null;
                gitStatus = null;
                unpushedCommits = null;
            }
        }



        /// <summary>
        /// Opens its own libgit2 handle on Workspace and its .git folder and publishes an empty tag
        /// list before listing, so a failed listing leaves an empty rather than null collection.
        /// Tags with blank names are skipped, and each remaining tag is wrapped with a
        /// local-repository descriptor. A failure is thrown as GitGetTagsFailException inside the
        /// task and swallowed by WaitUntilGetTagsTaskStop.
        /// </summary>
        private Task GetGitTags()
        {
            return Task.Run(() =>
            {
                using (var libGit2 = LibGit2.GetLibGit2(Workspace, FileBrowserUtility.PathCombine(Workspace, ".git")))
                {
                    var tags = new List<IRepoTag>();
                    gitTags = tags;

                    if (!libGit2.Tag.List(new IXVOTIA.Git2Sharp.Unit.GitStruct.Handler.TagListHandler(), out var git2Tags))
                    {
                        throw new GitGetTagsFailException();
                    }
                    git2Tags.ForEach(t =>
                    {
                        if (string.IsNullOrWhiteSpace(t.Name))
                        {
                            return;
                        }

                        tags.Add(IXVOTIA.SCM.Settings.RepoTag.CreateGitTag(IXVOTIA.SCM.Settings.Repo.CreateGitLocalRepo(), t));
                    });
                }
            });
        }



        /// <summary>
        /// Reads working-copy status in two stages. The first ShortStatus call collects every
        /// changed or untracked file in the repository into gitStatus, skipping unmodified and
        /// ignored ones. The second stage depends on the path: the workspace root gets a synthetic
        /// directory entry, and any other path is queried again on its own.
        /// </summary>
        private Task GetGitStatus()
        {
            return Task.Run(() =>
            {
                using (var git2Accessor = LibGit2.GetLibGit2(Workspace, FileBrowserUtility.PathCombine(Workspace, ".git")))
                {
                    var entries = new List<IFileSystemEntry>();

                    // 先清空git工作区状态，防止因异常导致界面未刷新
                    gitStatus = entries;


                    var statusHandler = new IXVOTIA.Git2Sharp.Unit.GitStruct.Handler.StatusHandler()
                                {
                                    IncludeUnaltered = false
                                    , IncludeIgnored = false
                                    , UnTrackedFilesMode = IXVOTIA.Git2Sharp.Enum.eUnTrackedFilesMode.AllUnTrackedFiles
                                };

                    // Runs once per status record during ShortStatus, turning each record into an
                    // entry relative to the accessor's workspace.
                    statusHandler.OnGetStatus += (s, e) =>
                    {
                        entries.Add(FileSystemEntry.CreateFileSystemEntry(e.Info, git2Accessor.GitWorkspace));
                    };

                    if (!git2Accessor.Status.ShortStatus(statusHandler, out _))
                    {
                        throw new GitGetStatusFailException();
                    }
                    else
                    {
                        // Root case: the directory entry's ChildStatus is the OR of all collected
                        // statuses, starting from Normal. Example: one Modified and one Untracked
                        // file give Normal|Modified|Untracked, which makes AddToIndex and
                        // CreateNewCommit true.
                        if (IsWorkingCopy())
                        {
                            var de = FileSystemEntry.CreateNormalEntry(git2Accessor.GitWorkspace, git2Accessor.GitWorkspace);
                            entry = de;

                            var childEntryStatus = eFileEntryStatus.Normal;
                            foreach (var item in entries)
                            {
                                childEntryStatus |= item.Status;
                            }

                            de.ChildStatus = childEntryStatus;
                            de.EntryMode = eTreeEntryTargetMode.Directory;
                        }
                        else
                        {
                            // Non-root case: a second query limited to this path's relative path
                            // includes unmodified, ignored and untracked records. A clean tracked
                            // file therefore still yields a record, and an ignored or untracked
                            // one is reported as such.
                            var currentEntryStatus = new IXVOTIA.Git2Sharp.Unit.GitStruct.Handler.StatusHandler()
                            {
                                PathSpec = new[] { FileBrowserUtility.GetRelativePath(Workspace, fullpath) }
                                , IncludeUnaltered = true
                                , IncludeIgnored = true
                                , UnTrackedFilesMode = eUnTrackedFilesMode.AllUnTrackedFiles
                            };

                            if (!git2Accessor.Status.ShortStatus(currentEntryStatus, out var status))
                            {
                                throw new GitGetStatusFailException();
                            }

                            // More than one record, or one record for another path, means the path
                            // spec matched files below it, so the path is treated as a directory.
                            // It is marked Missing if it no longer exists on disk, or Untracked if
                            // every record is untracked, and its children's statuses are
                            // OR-combined into ChildStatus. The casts compare library status
                            // values with eFileEntryStatus numerically, which relies on both enums
                            // sharing bit values.
                            if (status.Count > 1
                                || (status.Count == 1 && !FileBrowserUtility.IsSamePath(FileBrowserUtility.PathCombine(git2Accessor.GitWorkspace, status.Infos.First().SourcePath), fullpath)))
                            {
                                var de = FileSystemEntry.CreateNormalEntry(git2Accessor.GitWorkspace, fullpath);
                                entry = de;

                                if (!Directory.Exists(fullpath))
                                {
                                    de.Status = eFileEntryStatus.Missing;
                                }
                                else if (status.Infos.All(i => (int)i.Status == (int)eFileEntryStatus.Untracked))
                                {
                                    de.Status = eFileEntryStatus.Untracked;
                                }

                                var childEntryStatus = eFileEntryStatus.Normal;
                                foreach (var item in status.Infos)
                                {
                                    childEntryStatus |= (eFileEntryStatus)item.Status;
                                }

                                de.ChildStatus = childEntryStatus;
                                de.EntryMode = eTreeEntryTargetMode.Directory;
                            }
                            else if (status.Count == 1)
                            {
                                // Exactly one record for this path is used directly as its entry.
                                // With zero records, entry stays null and every entry-based ability
                                // reports false.
                                entry = FileSystemEntry.CreateFileSystemEntry(status.Infos.First(), git2Accessor.GitWorkspace);
                            }
                        }
                    }
                }
            });
        }



        /// <summary>
        /// Lists remotes first so each named branch can be paired with the remote whose name equals
        /// the branch's RemoteName; FirstOrDefault yields null for a branch with no such remote.
        /// Like the other loaders, it publishes an empty list before the libgit2 calls and skips
        /// blank-named branches.
        /// </summary>
        private Task GetGitBranches()
        {
            return Task.Run(() =>
            {
                using (var git2Accessor = LibGit2.GetLibGit2(Workspace, FileBrowserUtility.PathCombine(Workspace, ".git")))
                {
                    var branches = new List<IRepoBranch>();
                    gitBranches = branches;

                    if (!git2Accessor.Remote.List(out var git2Remotes))
                    {
                        throw new GitGetRemotesFailException();
                    }

                    if (!git2Accessor.Branch.List(out var git2Branches))
                    {
                        throw new GitGetBranchesFailException();
                    }
                    git2Branches.ForEach(b =>
                    {
                        if (string.IsNullOrWhiteSpace(b.Name))
                        {
                            return;
                        }

                        branches.Add(IXVOTIA.SCM.Settings.RepoBranch.CreateGitBranch(IXVOTIA.SCM.Settings.Repo.CreateGitRepo(git2Remotes.FirstOrDefault(r => r.Name == b.RemoteName)), b));
                    });
                }
            });
        }


        /// <summary>
        /// All four wait helpers hold taskLock while blocking, so waits run one at a time and
        /// cannot overlap Dispose. An AggregateException from a failed or cancelled task is caught
        /// and not rethrown, leaving the getter to decide from whatever the task stored before it
        /// stopped.
        /// </summary>
        private void WaitUntilGetTagsTaskStop()
        {
            lock (taskLock)
            {
                try
                {
                    gitGetTagsTask?.Wait();
                }
                catch (AggregateException ae)
                {
                    if (ae.InnerException != null)
                    {
                        var operationCanceledException = ae.InnerException as GitOperationCanceledException;
                    }
                }
            }
        }


        /// <summary>
        /// Used by every status-based getter. The same swallowing applies, so a status failure
        /// shows up as a null entry or an empty gitStatus rather than an exception.
        /// </summary>
        private void WaitUntilGetStatusTaskStop()
        {
            lock (taskLock)
            {
                try
                {
                    gitGetStatusTask?.Wait();
                }
                catch (AggregateException ae)
                {
                    if (ae.InnerException != null)
                    {
                        var operationCanceledException = ae.InnerException as GitOperationCanceledException;
                    }
                }
            }
        }


        private void WaitUntilGetBranchesTaskStop()
        {
            lock (taskLock)
            {
                try
                {
                    gitGetBranchesTask?.Wait();
                }
                catch (AggregateException ae)
                {
                    if (ae.InnerException != null)
                    {
                        var operationCanceledException = ae.InnerException as GitOperationCanceledException;
                    }
                }
            }
        }


        private void WaitUntilGetCommitStackTaskStop()
        {
            lock (taskLock)
            {
                try
                {
                    gitGetCommitStackTask?.Wait();
                }
                catch (AggregateException ae)
                {
                    if (ae.InnerException != null)
                    {
                        var operationCanceledException = ae.InnerException as GitOperationCanceledException;
                    }
                }
            }
        }


        /// <summary>
        /// Compares the constructor's full path with Workspace. It is true only for the
        /// working-copy root, which gates every repository-wide ability.
        /// </summary>
        private bool IsWorkingCopy()
        {
            return FileBrowserUtility.IsSamePath(Workspace, fullpath);
        }

        /// <summary>
        /// Background loader tasks that the ability getters wait on; Dispose sets them to null.
        /// </summary>
        private Task gitGetTagsTask;
        private Task gitGetStatusTask;
        private Task gitGetBranchesTask;
        private Task gitGetCommitStackTask;

        /// <summary>
        /// Results written by the tasks. Getters read them only after the matching wait, so they
        /// see completed values.
        /// </summary>
        private IFileSystemEntry entry;
        private IReadOnlyCollection<IRepoTag> gitTags;
        private IReadOnlyCollection<IRepoBranch> gitBranches;
        private IReadOnlyCollection<IFileSystemEntry> gitStatus;
        private IReadOnlyCollection<ICommitLog> unpushedCommits;

        /// <summary>
        /// Guards both the waits and Dispose.
        /// </summary>
        private object taskLock = new object();

        /// <summary>
        /// Kept here because the base class does not expose the path it was given.
        /// </summary>
        private string fullpath;
    }
}
