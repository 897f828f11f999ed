/*
 * Updates the current Git branch of a workspace from a remote, and resolves or checks out branch,
 * tag and commit identities. A pull opens a repository accessor, refuses a detached HEAD, picks
 * the remote branch to follow, sets the remote URL and logs in. It then fetches with progress
 * callbacks that can cancel, and stops early if the local and target revisions already match.
 * Otherwise it stashes local edits, rebases with a forced checkout, and pops the stash. Each stage
 * raises an event through a delegate on the option, and any exception inside the try becomes a
 * GIT_OPERATION_FAIL event with a false result. The identity helpers rewrite an identity's Type
 * and Identity in place to one of three composite GIT forms: commit, branch or tag.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.Git2Sharp.Enum;
using IXVOTIA.Git2Sharp.Exceptions;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.SCM.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GitPath = IXVOTIA.Environment.IXVOTIAEnvironment.Git;

namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    internal partial class Git : SCMApi, SCM.Interface.IVersionControl
    {
        /// <summary>
        /// Returns false for a detached HEAD, a failed login, a cancelled callback or any
        /// exception. It returns true when already up to date, after a completed rebase, and also
        /// after the two untracked-branch failure events, so true alone does not mean a rebase ran.
        /// </summary>
        public bool PullBranchFromServer(ISCMBranchPullOption option)
        {
            // The using block disposes the accessor on every exit path, including the early
            // returns and the catch.
            using (var git2Accessor = CreateGit2Accessor(option))
            {
                try
                {
                    if (git2Accessor.Reference.Head.IsDetached)
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.BRANCH_IS_DETACHED, "You are not currently on a branch. When entering DETACHED mode, it is not allowed to pull the branch."));
                        return false;
                    }

                    IGit2BranchInfo git2RemoteBranch = null;

                    // Two modes. With neither remote name nor pruned branch name set, the current
                    // branch's tracking branch is followed. With either set, both are required and
                    // name the target branch.
                    string remoteName = option.GitFetchOption.RemoteName;
                    string prunedbranchName = option.GitPullOption.PrunedBranchName;
                    bool usePathSpec = true;
                    if (string.IsNullOrEmpty(remoteName) && string.IsNullOrEmpty(prunedbranchName))
                    {
                        // In tracking mode, a branch that tracks nothing raises code 600 and
                        // returns true without fetching.
                        if (!git2Accessor.Reference.Head.IsTracking)
                        {
                            EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(600, "The current branch has not tracked the remote."));
                            return true;
                        }
                        // usePathSpec false tells the later steps to take the target revision from
                        // currentBranch.Git.TrackedBranch, which is read after the fetch.
                        usePathSpec = false;
                    }
                    else
                    {
                        // Both ArgumentNullExceptions are thrown inside the try, so they reach the
                        // caller as a GIT_OPERATION_FAIL event and a false return, not as
                        // exceptions. The reported name comes from CallerUtility.
                        if (string.IsNullOrEmpty(remoteName))
                        {
                            throw new ArgumentNullException(CallerUtility.GetMemberName(() => remoteName));
                        }
                        if (string.IsNullOrEmpty(prunedbranchName))
                        {
                            throw new ArgumentNullException(CallerUtility.GetMemberName(() => prunedbranchName));
                        }

                        // A failed branch listing throws and ends in the catch.
                        if (!git2Accessor.Branch.List(out List<IGit2BranchInfo> git2Branches))
                        {
                            throw new GitGetBranchInfoFailException();
                        }
                        // The target is matched by full name. For example, remoteName "origin" and
                        // prunedbranchName "main" look up a listed branch named exactly
                        // "origin/main". The comparison is case-sensitive, so "Origin/main" would
                        // not match.
                        git2RemoteBranch = git2Branches.FirstOrDefault(b => string.Compare(b.Name, $"{remoteName}/{prunedbranchName}") == 0);
                    }

                    // This is reached both when no pair was given and when the given pair matched
                    // no listed branch. In the second case remoteName is overwritten with the
                    // tracked branch's remote, so the fetch targets that remote; with no tracked
                    // branch either, the branch lookup fails.
                    if (git2RemoteBranch == null)
                    {
                        git2RemoteBranch = git2Accessor.Reference.Head.BranchInfo.TrackedBranchInfo ?? throw new GitGetBranchInfoFailException();
                        remoteName = git2RemoteBranch.RemoteName;
                    }

                    // The URL comes from the chosen branch's remote and is stored on the option
                    // before the same option is passed to Center.Login.
                    option.URL = git2Accessor.Remote.GetUrl(git2RemoteBranch.RemoteName);

                    IRepoBranch currentBranch = RepoBranch.CreateGitBranch(new Repo(option.URL, eRepositoryType.Git, string.Empty, string.Empty), git2Accessor.Reference.Head.BranchInfo);

                    if (!Center.Login(option))
                    {
                        return false;
                    }

                    // The begin-fetch callback can stop the pull. A false result returns false
                    // before any network work.
                    if (!NotifyEventHander(
                        eSCMAction.PullBranch,
                        option.BeginFetchDelegate,
                        option.UserCanceledDelegate,
                        new SCMRepoEventArgs()
                        {
                            Repo = Center.Environment.RemoteRepo
                        }))
                    {
                        return false;
                    }

                    // The alias is remoteName, which in the fallback path was replaced by the
                    // tracked branch's remote. The credentials are read from
                    // Center.Environment.RemoteRepo after the login succeeded.
                    var fetchOption = new FetchHandler()
                    {
                        Alias = remoteName,
                        UserName = Center.Environment.RemoteRepo.UserName,
                        Password = Center.Environment.RemoteRepo.Password
                    };

                    // Each progress report is forwarded to the option's delegate. A false result
                    // from NotifyEventHander sets e.Cancel, which asks the fetch to stop.
                    fetchOption.OnProgress += (s, e) =>
                    {
                        e.Cancel = !NotifyEventHander(
                        eSCMAction.PullBranch,
                        option.GitFetchOption.ProgressDelegate,
                        option.UserCanceledDelegate,
                        new SCMGitCheckoutProgressEventArgs()
                        {
                            Progress = e.ProgressOutput
                        });
                    };
                    // Transfer counts are copied field by field into the event args, so the
                    // delegate sees objects and bytes received so far.
                    fetchOption.OnTransferProgress += (s, e) =>
                    {
                        e.Cancel = !NotifyEventHander(
                        eSCMAction.PullBranch,
                        option.GitFetchOption.TransferProgressDelegate,
                        option.UserCanceledDelegate,
                        new SCMGitCheckoutTransferProgressEventArgs()
                        {
                            TotalObjects = e.Progress.TotalObjects,
                            IndexedObjects = e.Progress.IndexedObjects,
                            ReceivedObjects = e.Progress.ReceivedObjects,
                            ReceivedBytes = e.Progress.ReceivedBytes
                        });
                    };
                    // A fetch that returns false throws, so it is reported as GIT_OPERATION_FAIL
                    // rather than as a cancellation.
                    if (!git2Accessor.Remote.Fetch(fetchOption))
                    {
                        throw new GitFetchFailException();
                    }
                    EventDelegate.NotifyEventHander(option.EndFetchDelegate, Client, new System.EventArgs());

                    // The branch is rebuilt from HEAD after the fetch, this time with the
                    // logged-in RemoteRepo, so its tracked-branch data is read from the repository
                    // after the fetched refs arrived.
                    currentBranch = RepoBranch.CreateGitBranch(Center.Environment.RemoteRepo, git2Accessor.Reference.Head.BranchInfo);

                    // Only tracking mode depends on TrackedBranch. In the other mode,
                    // git2RemoteBranch already supplies the target revision.
                    if (!usePathSpec && currentBranch.Git.TrackedBranch == null)
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.BRANCH_IS_UNTRACKING, "Unable to fetch the tracked branch information from remote."));
                        return true;
                    }

                    // The before-checkout event carries the current revision as Origin and the
                    // target as Revision. The target is git2RemoteBranch.CommitSha in path-spec
                    // mode, otherwise the tracked branch's revision.
                    if (!NotifyEventHander(
                        eSCMAction.PullBranch,
                        option.BeforeCheckoutBranchDelegate,
                        option.UserCanceledDelegate,
                        new SCMBranchSwitchEventArgs()
                        {
                            Workspace = git2Accessor.GitWorkspace,
                            Repo = Center.Environment.RemoteRepo,
                            Branch = currentBranch,
                            Origin = new SCMIdentity()
                            {
                                Type = eSCMIdentityType.GIT | eSCMIdentityType.None | eSCMIdentityType.Zero,
                                Identity = currentBranch.Revision
                            },
                            Revision = new SCMIdentity()
                            {
                                Type = eSCMIdentityType.GIT | eSCMIdentityType.None | eSCMIdentityType.Zero,
                                Identity = usePathSpec ? git2RemoteBranch.CommitSha : currentBranch.Git.TrackedBranch.Revision
                            }
                        }))
                    {
                        return false;
                    }

                    // The match ignores case, so "ABC123" and "abc123" count as equal. Equal
                    // revisions raise UpdateToDate and return true before any stash or rebase,
                    // leaving the workspace untouched.
                    if (string.Compare(currentBranch.Revision, usePathSpec ? git2RemoteBranch.CommitSha : currentBranch.Git.TrackedBranch.Revision, true) == 0)
                    {
                        EventDelegate.NotifyEventHander(option.UpdateToDateDelegate, Client, new System.EventArgs());
                        return true;
                    }

                    // A new Guid names the stash. It is kept in one variable and formatted with
                    // "X" at each use, so the stash and both pops use the same string: four hex
                    // values in braces.
                    var stashName = Guid.NewGuid();
                    // Local edits are stashed before the rebase. If BeginCheckout then cancels, the
                    // stash is popped before returning false. If the rebase throws or stops in
                    // conflict, it is not popped here, and the edits stay stashed under this name.
                    StashChanges(option, git2Accessor, stashName.ToString("X"));

                    if (!NotifyEventHander(
                        eSCMAction.PullBranch,
                        option.BeginCheckoutDelegate,
                        option.UserCanceledDelegate,
                        new SCMRepoCheckoutEventArgs()
                        {
                            Workspace = git2Accessor.GitWorkspace,
                            Repo = Center.Environment.RemoteRepo,
                            Origin = new SCMIdentity()
                            {
                                Type = eSCMIdentityType.GIT | eSCMIdentityType.None | eSCMIdentityType.Zero,
                                Identity = currentBranch.Revision
                            },
                            Revision = new SCMIdentity()
                            {
                                Type = eSCMIdentityType.GIT | eSCMIdentityType.None | eSCMIdentityType.Zero,
                                Identity = usePathSpec ? git2RemoteBranch.CommitSha : currentBranch.Git.TrackedBranch.Revision
                            }
                        }))
                    {
                        StashPopChanges(git2Accessor, stashName.ToString("X"));
                        return false;
                    }

                    // The rebase targets the remote branch's canonical name. A Force conflict
                    // strategy lets checkout overwrite files in the working tree, which is why the
                    // edits were stashed first.
                    var rebaseOption = new RebaseHandler()
                    {
                        RevisionOrBranchName = usePathSpec ? git2RemoteBranch.CanonicalName : currentBranch.Git.TrackedBranch.Git.CanonicalName,
                        FileConflictStrategy = eCheckoutFileConflictStrategy.Force
                    };

                    // When the rebase needs a committer identity, a fresh args object is filled by
                    // QueryUserIdentityDelegate. Its email, domain and user name are then copied
                    // into the git identity, including whatever defaults remain if the delegate
                    // sets nothing.
                    rebaseOption.OnQreryUserIdentity += (s, e) =>
                    {
                        var userIdentity = new SCMUserIdentityEventArgs();
                        EventDelegate.NotifyEventHander(option.QueryUserIdentityDelegate, Client, userIdentity);
                        e.GitUserIdentity.Email = userIdentity.Email;
                        e.GitUserIdentity.Domain = userIdentity.Domain;
                        e.GitUserIdentity.UserName = userIdentity.UserName;
                    };
                    // Each path the rebase checks out is turned into a file-system entry relative
                    // to the workspace. Paths that yield no entry or have Normal status are not
                    // reported, so CheckoutEntryDelegate sees only changed entries.
                    rebaseOption.OnCheckoutPath += (s, e) =>
                    {
                        var entry = FileSystemEntry.CreateFileSystemEntry(e.CheckoutPath, git2Accessor.GitWorkspace);
                        if (entry == null || entry.Status == eFileEntryStatus.Normal)
                        {
                            return;
                        }
                        EventDelegate.NotifyEventHander(option.CheckoutEntryDelegate, Client, new SCMRepoCheckoutEntryEventArgs()
                        {
                            Entry = entry,
                            Workspace = git2Accessor.GitWorkspace,
                            Repo = Center.Environment.RemoteRepo,
                            Origin = new SCMIdentity()
                            {
                                Type = eSCMIdentityType.GIT | eSCMIdentityType.None | eSCMIdentityType.Zero,
                                Identity = currentBranch.Revision
                            },
                            Revision = new SCMIdentity()
                            {
                                Type = eSCMIdentityType.GIT | eSCMIdentityType.None | eSCMIdentityType.Zero,
                                Identity = usePathSpec ? git2RemoteBranch.CommitSha : currentBranch.Git.TrackedBranch.Revision
                            }
                        });
                    };

                    // A rebase that stops in conflict throws, so it is reported as -299.
                    if (!git2Accessor.Rebase.RebaseBranch(rebaseOption))
                    {
                        throw new GitRebaseMergeFailException();
                    }
                    // After a rebase that completed, the stash is popped. The same name used to
                    // stash is passed here.
                    StashPopChanges(git2Accessor, stashName.ToString("X"));

                    // EndCheckout is raised only after the rebase completed and the stash was
                    // popped.
                    EventDelegate.NotifyEventHander(option.EndCheckoutDelegate, Client, new System.EventArgs());
                }
                catch (System.Exception exc)
                {
                    // Any exception in the try, including the ArgumentNullExceptions and the
                    // fetch, list and rebase exceptions, is reported with the exception message
                    // and returns false.
                    EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, exc.Message));
                    return false;
                }
                // Reached only after a full fetch, rebase, stash pop and EndCheckout.
                return true;
            }
        }
        /// <summary>
        /// Runs the same fetch, compare, stash, rebase and pop sequence as PullBranchFromServer,
        /// fixed to tracking mode. The option's remote and branch names are not read, and the
        /// target is always the tracked branch.
        /// </summary>
        public bool UpdateToBranchHead(ISCMBranchPullOption option)
        {
            using (var git2Accessor = CreateGit2Accessor(option))
            {
                try
                {
                    if (git2Accessor.Reference.Head.IsDetached)
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.BRANCH_IS_DETACHED, "You are not currently on a branch. When entering DETACHED mode, it is not allowed to pull the branch."));
                        return false;
                    }
                    // Tracking is required here in every case. An untracked branch raises code 600
                    // and returns true without a fetch.
                    if (!git2Accessor.Reference.Head.IsTracking)
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(600, "The current branch has not tracked the remote."));
                        return true;
                    }

                    IGit2BranchInfo currentBranchInfo = git2Accessor.Reference.Head.BranchInfo;
                    // The URL comes from the tracked branch's remote. currentBranchInfo is read
                    // only for this lookup.
                    option.URL = git2Accessor.Remote.GetUrl(currentBranchInfo.TrackedBranchInfo.RemoteName);

                    // This pre-login branch object is still used after the login: its
                    // Git.RemoteName becomes the fetch alias below.
                    IRepoBranch currentBranch = RepoBranch.CreateGitBranch(new Repo(option.URL, eRepositoryType.Git, string.Empty, string.Empty), git2Accessor.Reference.Head.BranchInfo);

                    if (!Center.Login(option))
                    {
                        return false;
                    }

                    if (!NotifyEventHander(
                        eSCMAction.PullBranch,
                        option.BeginFetchDelegate,
                        option.UserCanceledDelegate,
                        new SCMRepoEventArgs()
                        {
                            Repo = Center.Environment.RemoteRepo
                        }))
                    {
                        return false;
                    }

                    // Unlike PullBranchFromServer, the alias comes from the branch built before
                    // the login, not from a separate remoteName variable.
                    var fetchOption = new FetchHandler()
                    {
                        Alias = currentBranch.Git.RemoteName,
                        UserName = Center.Environment.RemoteRepo.UserName,
                        Password = Center.Environment.RemoteRepo.Password
                    };

                    // As in the pull, a false result from either progress callback sets e.Cancel
                    // on the fetch.
                    fetchOption.OnProgress += (s, e) =>
                    {
                        e.Cancel = !NotifyEventHander(
                        eSCMAction.PullBranch,
                        option.GitFetchOption.ProgressDelegate,
                        option.UserCanceledDelegate,
                        new SCMGitCheckoutProgressEventArgs()
                        {
                            Progress = e.ProgressOutput
                        });
                    };
                    fetchOption.OnTransferProgress += (s, e) =>
                    {
                        e.Cancel = !NotifyEventHander(
                        eSCMAction.PullBranch,
                        option.GitFetchOption.TransferProgressDelegate,
                        option.UserCanceledDelegate,
                        new SCMGitCheckoutTransferProgressEventArgs()
                        {
                            TotalObjects = e.Progress.TotalObjects,
                            IndexedObjects = e.Progress.IndexedObjects,
                            ReceivedObjects = e.Progress.ReceivedObjects,
                            ReceivedBytes = e.Progress.ReceivedBytes
                        });
                    };
                    // A fetch that returns false throws, and the catch reports it as
                    // GIT_OPERATION_FAIL.
                    if (!git2Accessor.Remote.Fetch(fetchOption))
                    {
                        throw new GitFetchFailException();
                    }
                    EventDelegate.NotifyEventHander(option.EndFetchDelegate, Client, new System.EventArgs());

                    // Rebuilt after the fetch so TrackedBranch and its revision are read again
                    // from the updated repository.
                    currentBranch = RepoBranch.CreateGitBranch(Center.Environment.RemoteRepo, git2Accessor.Reference.Head.BranchInfo);

                    // If the tracked branch cannot be resolved after the fetch, a
                    // BRANCH_IS_UNTRACKING event is raised and the method returns true.
                    if (currentBranch.Git.TrackedBranch == null)
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.BRANCH_IS_UNTRACKING, "Unable to fetch the tracked branch information from remote."));
                        return true;
                    }

                    if (!NotifyEventHander(
                        eSCMAction.PullBranch,
                        option.BeforeCheckoutBranchDelegate,
                        option.UserCanceledDelegate,
                        new SCMBranchSwitchEventArgs()
                        {
                            Workspace = git2Accessor.GitWorkspace,
                            Repo = Center.Environment.RemoteRepo,
                            Branch = currentBranch,
                            Origin = new SCMIdentity()
                            {
                                Type = eSCMIdentityType.GIT | eSCMIdentityType.None | eSCMIdentityType.Zero,
                                Identity = currentBranch.Revision
                            },
                            Revision = new SCMIdentity()
                            {
                                Type = eSCMIdentityType.GIT | eSCMIdentityType.None | eSCMIdentityType.Zero,
                                Identity = currentBranch.Git.TrackedBranch.Revision
                            }
                        }))
                    {
                        return false;
                    }

                    // A case-insensitive match of the local and tracked revisions means nothing to
                    // rebase, so it returns before stashing.
                    if (string.Compare(currentBranch.Revision, currentBranch.Git.TrackedBranch.Revision, true) == 0)
                    {
                        EventDelegate.NotifyEventHander(option.UpdateToDateDelegate, Client, new System.EventArgs());
                        return true;
                    }

                    var stashName = Guid.NewGuid();
                    // The stash is popped again when the checkout callback cancels, and left
                    // unpopped when the rebase throws or stops in conflict.
                    StashChanges(option, git2Accessor, stashName.ToString("X"));

                    if (!NotifyEventHander(
                        eSCMAction.PullBranch,
                        option.BeginCheckoutDelegate,
                        option.UserCanceledDelegate,
                        new SCMRepoCheckoutEventArgs()
                        {
                            Workspace = git2Accessor.GitWorkspace,
                            Repo = Center.Environment.RemoteRepo,
                            Origin = new SCMIdentity()
                            {
                                Type = eSCMIdentityType.GIT | eSCMIdentityType.None | eSCMIdentityType.Zero,
                                Identity = currentBranch.Revision
                            },
                            Revision = new SCMIdentity()
                            {
                                Type = eSCMIdentityType.GIT | eSCMIdentityType.None | eSCMIdentityType.Zero,
                                Identity = currentBranch.Git.TrackedBranch.Revision
                            }
                        }))
                    {
                        StashPopChanges(git2Accessor, stashName.ToString("X"));
                        return false;
                    }

                    // The rebase target is always the tracked branch's canonical name, with forced
                    // file checkout.
                    var rebaseOption = new RebaseHandler()
                    {
                        RevisionOrBranchName = currentBranch.Git.TrackedBranch.Git.CanonicalName,
                        FileConflictStrategy = eCheckoutFileConflictStrategy.Force
                    };

                    rebaseOption.OnQreryUserIdentity += (s, e) =>
                    {
                        var userIdentity = new SCMUserIdentityEventArgs();
                        EventDelegate.NotifyEventHander(option.QueryUserIdentityDelegate, Client, userIdentity);
                        e.GitUserIdentity.Email = userIdentity.Email;
                        e.GitUserIdentity.Domain = userIdentity.Domain;
                        e.GitUserIdentity.UserName = userIdentity.UserName;
                    };
                    // Reports only entries that exist and are not Normal, with the same Origin and
                    // Revision as the begin-checkout event.
                    rebaseOption.OnCheckoutPath += (s, e) =>
                    {
                        var entry = FileSystemEntry.CreateFileSystemEntry(e.CheckoutPath, git2Accessor.GitWorkspace);
                        if(entry == null || entry.Status == eFileEntryStatus.Normal)
                        {
                            return;
                        }
                        EventDelegate.NotifyEventHander(option.CheckoutEntryDelegate, Client, new SCMRepoCheckoutEntryEventArgs()
                        {
                            Entry = entry,
                            Workspace = git2Accessor.GitWorkspace,
                            Repo = Center.Environment.RemoteRepo,
                            Origin = new SCMIdentity()
                            {
                                Type = eSCMIdentityType.GIT | eSCMIdentityType.None | eSCMIdentityType.Zero,
                                Identity = currentBranch.Revision
                            },
                            Revision = new SCMIdentity()
                            {
                                Type = eSCMIdentityType.GIT | eSCMIdentityType.None | eSCMIdentityType.Zero,
                                Identity = currentBranch.Git.TrackedBranch.Revision
                            }
                        });
                    };

                    // A false result throws, so the stash pop on the next line runs only after a
                    // successful rebase.
                    if (!git2Accessor.Rebase.RebaseBranch(rebaseOption))
                    {
                        throw new GitRebaseMergeFailException();
                    }
                    StashPopChanges(git2Accessor, stashName.ToString("X"));

                    EventDelegate.NotifyEventHander(option.EndCheckoutDelegate, Client, new System.EventArgs());
                }
                catch (System.Exception exc)
                {
                    // Every exception in the try ends here as a GIT_OPERATION_FAIL event with a
                    // false return.
                    EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, exc.Message));
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Opens the repository for option.Workspace. If a file or directory named
        /// GitPath.LocalRepoDirName exists inside the workspace, it is passed as the git path.
        /// Otherwise the workspace itself is passed for both arguments. Example: for workspace W,
        /// the git path is W combined with that name when the entry exists, else W.
        /// </summary>
        private IGit2Accessor CreateGit2Accessor(ISCMOption option)
        {
            var workspace = option.Workspace;
            var gitWorkspace = FileBrowserUtility.PathCombine(option.Workspace, GitPath.LocalRepoDirName);

            // A file of that name counts as well as a directory, so either form selects the
            // combined path.
            if (!System.IO.File.Exists(gitWorkspace) && !System.IO.Directory.Exists(gitWorkspace))
            {
                return IXVOTIA.Git2Sharp.Utility.LibGit2.GetLibGit2(workspace, workspace);
            }
            return IXVOTIA.Git2Sharp.Utility.LibGit2.GetLibGit2(workspace, gitWorkspace);
        }

        /// <summary>
        /// Resolves an identity against the repository and rewrites it in place. Branches become
        /// GIT|Zero|Head with a canonical name, tags become GIT|Zero|None|Head with a canonical
        /// name, and commits become GIT|Zero|None with a hash. It returns false when nothing
        /// resolves. Already-normalized types fall into the same cases as their plain forms, so
        /// calling it twice re-runs the same lookup.
        /// </summary>
        private bool CheckIdentityType(IGit2Accessor git2Accessor, ISCMIdentity identity)
        {
            switch (identity.Type)
            {
                // A plain None type clears Identity and always succeeds.
                case eSCMIdentityType.None:
                    identity.Identity = null;
                    return true;
                // Head resolves to the HEAD commit, not a branch: the type becomes the commit
                // form. An empty HEAD revision, as in a repository with no commits, fails.
                case eSCMIdentityType.Head:
                    if (string.IsNullOrEmpty(git2Accessor.Reference.Head.Revision))
                    {
                        return false;
                    }
                    identity.Identity = git2Accessor.Reference.Head.Revision;
                    identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None;
                    return true;
                // Branch or the normalized branch form are resolved only as a branch. A tag or
                // commit of the same name is not tried here.
                case eSCMIdentityType.Branch:
                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                    if (TryToGetGitBranch(git2Accessor, identity, out IGit2BranchInfo branchInfo))
                    {
                        identity.Identity = branchInfo.CanonicalName;
                        identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.Head;
                        return true;
                    }
                    return false;
                // Revision or the normalized commit form are resolved through the log and stored
                // as the commit's hash.
                case eSCMIdentityType.Revision:
                case eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None:
                    if (TryToGetGitLog(git2Accessor, identity, out IGit2LogInfo commitInfo))
                    {
                        identity.Identity = commitInfo.HashCode;
                        identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None;
                        return true;
                    }
                    return false;
                // Tag or the normalized tag form are resolved only as a tag and stored by
                // canonical name.
                case eSCMIdentityType.Tag:
                case eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None | eSCMIdentityType.Head:
                    if (TryToGetGitTag(git2Accessor, identity, out IGit2TagInfo tagInfo))
                    {
                        identity.Identity = tagInfo.CanonicalName;
                        identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None | eSCMIdentityType.Head;
                        return true;
                    }
                    return false;
                // Working with the text "HEAD", in any letter case, maps to the current branch's
                // canonical name. Any other text is handled by the default lookup.
                case eSCMIdentityType.Working:
                    if (!string.Equals(identity.Identity, "HEAD", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        goto default;
                    }
                    identity.Identity = git2Accessor.Reference.Head.BranchInfo.CanonicalName;
                    identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.Head;
                    return true;
                // Unknown types try branch, then tag, then commit, and take the first hit. A name
                // that is both a branch and a tag therefore resolves as the branch.
                default:
                    if (TryToGetGitBranch(git2Accessor, identity, out branchInfo))
                    {
                        identity.Identity = branchInfo.CanonicalName;
                        identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.Head;
                        return true;
                    }
                    if (TryToGetGitTag(git2Accessor, identity, out tagInfo))
                    {
                        identity.Identity = tagInfo.CanonicalName;
                        identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None | eSCMIdentityType.Head;
                        return true;
                    }
                    if (TryToGetGitLog(git2Accessor, identity, out commitInfo))
                    {
                        identity.Identity = commitInfo.HashCode;
                        identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None;
                        return true;
                    }
                    return false;
            }
        }
        /// <summary>
        /// Resolves the identity as a branch and rewrites it to the branch form before any
        /// checkout. The rewrite happens even when no checkout is needed, and nothing changes when
        /// no branch matches, which returns false.
        /// </summary>
        private bool CheckoutToBranch(IGit2Accessor git2Accessor, ISCMIdentity identity)
        {
            if (TryToGetGitBranch(git2Accessor, identity, out IGit2BranchInfo branchInfo))
            {
                identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.Head;
                identity.Identity = branchInfo.CanonicalName;

                // If the branch is already the repository HEAD, the checkout is skipped and true
                // is returned.
                if (branchInfo.IsCurrentRepositoryHead)
                {
                    return true;
                }
                // Checks out by canonical branch name. The method returns true once Checkout
                // returns.
                git2Accessor.Revision.Checkout(new CommitCheckoutHandler()
                {
                    GitIdentity = branchInfo.CanonicalName
                });
                
                return true;
            }
            return false;
        }
        /// <summary>
        /// Resolves the identity through the log and rewrites it to the commit form with the full
        /// hash. It returns false, leaving the identity unchanged, when no commit matches.
        /// </summary>
        private bool CheckoutToRevision(IGit2Accessor git2Accessor, ISCMIdentity identity)
        {
            if (TryToGetGitLog(git2Accessor, identity, out IGit2LogInfo logInfo))
            {
                identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None;
                identity.Identity = logInfo.HashCode;

                // HEAD is checked for null before its revision is read. The hash match ignores
                // case, and a match skips the checkout.
                if (git2Accessor.Reference.Head != null && 
                    string.Equals(git2Accessor.Reference.Head.Revision, identity.Identity, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                // Checks out the resolved hash, not the identity's original text, so a short or
                // symbolic input is checked out as the commit it resolved to.
                git2Accessor.Revision.Checkout(new CommitCheckoutHandler()
                {
                    GitIdentity = logInfo.HashCode
                });
                return true;
            }
            return false;
        }
    }

}
