/*
 * Implements four workspace operations of the Git client: reverting local changes for chosen
 * paths, resolving merge conflicts file by file, setting a local branch's upstream, and checking
 * out a revision, branch or tag. Each method opens an accessor over the option's workspace with
 * CreateGit2Accessor inside a using block, so it is disposed on every return. Library failures
 * inside the try blocks are raised as specific exceptions, then caught and turned into one
 * FailDelegate call with GIT_OPERATION_FAIL and a false result. Bad identities instead report a
 * more specific error code and return false directly. Revert and switch pass UserCanceledDelegate
 * to NotifyEventHander, so a listener can stop them midway.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using IXVOTIA.Common.Utility;
using IXVOTIA.Git2Sharp.Enum;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Client.APIs.Options;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.SCM.Settings;

using GitStatusHandler = IXVOTIA.Git2Sharp.Unit.GitStruct.Handler.StatusHandler;

using Repo = IXVOTIA.SCM.Settings.Repo;

#endregion Using Directives

namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    #region Git - Version control management

    /// <summary>
    /// Version control for GIT.
    /// </summary>
    internal partial class Git : SCMApi, IVersionControl
    {
        #region Public Methods - Revert and Resolve Conflicts

        /// <summary>
        /// Revert changes for specific local workspace.
        /// </summary>
        /// <param name="option">Specify the local workspace option.</param>
        /// <returns>Returns TRUE if successful; otherwise FALSE.</returns>
        public bool RevertLocalChanges(ISCMPathOption option)
        {
            // The accessor is bound to the workspace named by the option and is disposed when the
            // using block ends, including on the early returns below.
            using (IXVOTIA.Git2Sharp.Interface.IGit2Accessor git2Accessor = CreateGit2Accessor(option))
            {
                // The paths are copied into a list so they can be sorted; the sorted order is the
                // order they enter the pathspec. These steps run before the try block, so an
                // exception here reaches the caller instead of FailDelegate.
                List<string> pathSpec = option.Paths.ToList();
                pathSpec.Sort();

                List<string> validatedPathSpec = new List<string>();
                // Relative paths are kept unchanged and are not checked against the workspace. A
                // rooted path inside the workspace is made workspace-relative, and a rooted path
                // outside it becomes null and is filtered out. Example with workspace C:\ws:
                // "C:\ws\src\a.cs" goes through GetRelativePath, "D:\other\b.txt" is dropped, and
                // "docs\readme.md" passes as is.
                foreach (string path in pathSpec.Select(p => !Path.IsPathRooted(p)
                                                            ? p
                                                            : (!FileBrowserUtility.IsInside(git2Accessor.GitWorkspace, p)
                                                                    ? (string)null
                                                                    : FileBrowserUtility.GetRelativePath(git2Accessor.GitWorkspace, p)))
                                                    .Where(p => p != null))
                {
                    validatedPathSpec.Add(path);
                }
                // When every given path was dropped there is nothing to revert: an empty filter
                // would match the whole workspace.
                if (validatedPathSpec.Count == 0 && pathSpec.Count > 0)
                {
                    // Returns success without querying status or calling any delegate. If
                    // option.Paths was empty to begin with, this check does not fire, and the
                    // empty pathspec below covers the whole workspace.
                    return true;
                }

                try
                {
                    // Status is limited to the validated pathspec. Unaltered and ignored files are
                    // left out, and untracked files are listed one by one rather than by folder.
                    GitStatusHandler statusHandler = new GitStatusHandler()
                    {
                        PathSpec = validatedPathSpec.ToArray(),
                        IncludeUnaltered = false,
                        IncludeIgnored = false,
                        UnTrackedFilesMode = eUnTrackedFilesMode.All
                    };

                    IGit2StatusCollection statuses;
                    // A false result is raised as an exception so that the catch block below
                    // reports it through FailDelegate.
                    if (!git2Accessor.Status.ShortStatus(statusHandler, out statuses))
                    {
                        throw new GitGetStatusFailException();
                    }

                    // The total is the count of every status entry returned. Entries that match
                    // none of the flags below, or that yield no FileSystemEntry, get no
                    // PathActionDelegate call, so listeners can receive fewer calls than this
                    // total.
                    EventDelegate.NotifyEventHander(option.TotalPathActionsDelegate, Client, statuses.Infos.Count);

                    // HasFlag tests single bits, so an entry whose status combines several flags
                    // is reverted when any one of the listed flags is set.
                    foreach (IGit2StatusInfo info in statuses.Infos.Where(s => s.Status.HasFlag(eFileStatus.Modified)
                                                                                || s.Status.HasFlag(eFileStatus.Staged)
                                                                                || s.Status.HasFlag(eFileStatus.Added)
                                                                                || s.Status.HasFlag(eFileStatus.Removed)
                                                                                || s.Status.HasFlag(eFileStatus.DeleteInWorkSpace)
                                                                                || s.Status.HasFlag(eFileStatus.NewInWorkspace)
                                                                                || s.Status.HasFlag(eFileStatus.Ignored)))
                    {
                        // Paths are reverted one at a time by their source path. A failure throws
                        // and ends the loop, and files already reverted stay reverted.
                        FileRevisionHandler revertHandler = new FileRevisionHandler()
                        {
                            PathSpec = info.SourcePath
                        };

                        if (!git2Accessor.File.Revert(revertHandler))
                        {
                            throw new GitRevertFileChangesFailException();
                        }

                        // The entry is built from the status info only for the notification. Its
                        // status is set to Normal to report the file's state after the revert.
                        // When no entry can be built, the revert has still happened but no
                        // listener is told.
                        FileSystemEntry entry = FileSystemEntry.CreateFileSystemEntry(info, git2Accessor.GitWorkspace);
                        if (entry != null)
                        {
                            entry.Status = eFileEntryStatus.Normal;
                            // When NotifyEventHander returns false, the method stops at once and
                            // returns false without calling FailDelegate. Paths reverted before
                            // that point are not restored.
                            if (!NotifyEventHander(eSCMAction.RevertChanges, option.PathActionDelegate, option.UserCanceledDelegate, new SCMPathActionEventArgs()
                            {
                                Entry = entry,
                                Action = eSCMAction.RevertChanges,
                                Workspace = git2Accessor.GitWorkspace
                            }))
                            {
                                return false;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Every exception from the try block ends up here, including the specific ones
                    // thrown above. Only its message is passed on, under the general operation
                    // error code.
                    EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                    return false;
                }
                // Success also covers the case where status returned no entries or none matched
                // the filter.
                return true;
            }
        }

        /// <summary>
        /// Resolve merge conflicts.
        /// </summary>
        /// <param name="option">Specify the local workspace path.</param>
        /// <returns>Returns TRUE if successful; otherwise FALSE.</returns>
        public bool ResolveConflicts(ISCMResolveConflictOption option)
        {
            using (IXVOTIA.Git2Sharp.Interface.IGit2Accessor git2Accessor = CreateGit2Accessor(option))
            {
                try
                {
                    // An index with no conflicts makes the method return true at once. No delegate
                    // is called, even when option.Action names files.
                    if (git2Accessor.Info.Conflict.IsFullyMerged)
                    {
                        return true;
                    }

                    IReadOnlyCollection<IFileSystemEntry> entries;
                    // Conflicts come from a status of the whole workspace through the client.
                    // FileSystemEntry.GetConflicts then keeps only the conflicted entries, so
                    // files in option.Action that are not in conflict are never touched.
                    if (!Client.GetLocalStatus(new SCMStatusOption()
                                                {
                                                    Workspace = git2Accessor.GitWorkspace
                                                }, out entries))
                    {
                        throw new GitGetStatusFailException();
                    }

                    foreach (IFileSystemEntry entry in FileSystemEntry.GetConflicts(entries))
                    {
                        // The elements of option.Action are KeyValuePair structs. When no key
                        // names the same file, FirstOrDefault yields a default pair whose Key is
                        // null, and the nullable wrapper is still non-null, so the Key check below
                        // is what skips conflicts with no requested action. When two keys name the
                        // same file, the first one wins.
                        KeyValuePair<string, eConflictHandleAction>? kv = option.Action.FirstOrDefault(x => FileBrowserUtility.IsSameFile(x.Key, entry.FullPath));
                        if (kv != null && kv.Value.Key != null)
                        {
                            // The listener is told before the action runs, so it sees the entry
                            // even when the following step fails. No cancellation check is made
                            // here, unlike in the revert loop.
                            EventDelegate.NotifyEventHander(option.PathActionDelegate, Client, new SCMPathActionEventArgs()
                            {
                                Workspace = git2Accessor.GitWorkspace,
                                Action = eSCMAction.ResolveConflicts,
                                Entry = entry
                            });

                            // Any action value other than the three handled cases does nothing
                            // beyond the notification above, and the file stays in conflict.
                            switch (kv.Value.Value)
                            {
                                case eConflictHandleAction.MarkResolved:
                                    // MarkResolved stages the file exactly as it is on disk,
                                    // keeping whatever merge result the user left in it.
                                    if (!git2Accessor.File.Add(entry.FullPath))
                                    {
                                        throw new GitAddIndexFailException();
                                    }
                                    break;
                                case eConflictHandleAction.ResolveByMine:
                                    // ResolveByMine takes the "ours" side of the conflict and
                                    // ResolveByTheirs takes the "theirs" side. All three branches
                                    // raise the same exception type on failure, so FailDelegate
                                    // cannot tell which step failed from the error code.
                                    if (!git2Accessor.Info.Conflict.CheckoutToOurs(new FileHandler() { PathSpec = entry.FullPath }))
                                    {
                                        throw new GitAddIndexFailException();
                                    }
                                    break;
                                case eConflictHandleAction.ResolveByTheirs:
                                    if (!git2Accessor.Info.Conflict.CheckoutToTheirs(new FileHandler() { PathSpec = entry.FullPath }))
                                    {
                                        throw new GitAddIndexFailException();
                                    }
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one file stops the loop. Files handled before it keep their
                    // resolution.
                    EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                    return false;
                }
                // True means every conflict that had a matching action was handled. Conflicts
                // without an action can remain.
                return true;
            }
        }

        #endregion Public Methods - Revert and Resolve Conflicts

        #region Public Methods - Track Branch

        /// <summary>
        /// Set the upstream tracking branch of a local branch.
        /// </summary>
        /// <returns>Returns TRUE if successfully; Otherwise FALSE.</returns>
        public bool SetTrackBranch(ISCMPushOption option)
        {
            // The null checks run before the accessor is created and outside the try block, so
            // they throw to the caller instead of reaching FailDelegate.
            if (option == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => option));
            }
            if (option.GitPushOption == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => option.GitPushOption));
            }

            using (IXVOTIA.Git2Sharp.Interface.IGit2Accessor git2Accessor = CreateGit2Accessor(option))
            {
                try
                {
                    // The identity type is compared for exact equality. Only Branch or the
                    // combined GIT|Head|Zero value is accepted; any other flag combination is
                    // rejected with INVALID_IDENTITY_TYPE.
                    if (option.GitPushOption.Source.Type != eSCMIdentityType.Branch
                        && option.GitPushOption.Source.Type != (eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero))
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.INVALID_IDENTITY_TYPE,
                                                                String.Format("Specify an invalid identifiers for source branch identity ({0}).", option.GitPushOption.Source.GetIdentifier())));
                        return false;
                    }

                    // The destination is checked the same way, before any repository lookup, so a
                    // bad type on either side fails without touching the branch list.
                    if (option.GitPushOption.Destination.Type != eSCMIdentityType.Branch
                        && option.GitPushOption.Destination.Type != (eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero))
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.INVALID_IDENTITY_TYPE,
                                                                String.Format("Specify an invalid identifiers for destination branch identity ({0}).", option.GitPushOption.Destination.GetIdentifier())));
                        return false;
                    }

                    IGit2BranchInfo git2SourceBranch = null;
                    IGit2BranchInfo git2DestinationBranch = null;

                    // If the source identity cannot be resolved to a branch, the error reports
                    // GIT_IDENTIFIER_NOT_FOUND with the identifier exactly as the caller gave it.
                    if (!TryToGetGitBranch(git2Accessor, option.GitPushOption.Source, out git2SourceBranch))
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND,
                                                                String.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.", option.GitPushOption.Source.GetIdentifier())));
                        return false;
                    }

                    // The upstream is recorded on the source branch, so the source must be a local
                    // branch.
                    if (!git2SourceBranch.IsLocal)
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_BRANCH_IS_REMOTE_AND_SET_UPSTREAM,
                                                                String.Format("Cannot set upstream for remote branch '{0}'.", git2SourceBranch.Name)));
                        return false;
                    }

                    if (!TryToGetGitBranch(git2Accessor, option.GitPushOption.Destination, out git2DestinationBranch))
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND,
                                                                String.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.", option.GitPushOption.Destination.GetIdentifier())));
                        return false;
                    }

                    // The upstream must be a branch that is not local. Passing two local branches
                    // therefore fails here, after both lookups have succeeded.
                    if (git2DestinationBranch.IsLocal)
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_BRANCH_IS_LOCAL_TO_BE_UPSTREAM,
                                                                String.Format("Cannot set local branch '{0}' as another branch upstream.", git2DestinationBranch.Name)));
                        return false;
                    }

                    // Canonical (full reference) names are passed rather than short names, so a
                    // short name cannot be read as the wrong reference.
                    if (!git2Accessor.Branch.SetTrackingBranch(git2SourceBranch.CanonicalName, git2DestinationBranch.CanonicalName))
                    {
                        throw new GitSetTrackingBranchFailException();
                    }
                }
                catch (Exception ex)
                {
                    // Reached only when a library call throws, such as the set-tracking failure
                    // above. Validation failures have already returned with their own error codes.
                    EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                    return false;
                }
                return true;
            }
        }

        #endregion Public Methods - Track Branch

        #region Public Methods - Switch

        /// <summary>
        /// Switches the working tree to a specified branch.
        /// </summary>
        /// <param name="option">Specify the switch option.</param>
        /// <returns>Returns TRUE if successful; otherwise FALSE.</returns>
        public bool SwitchToSpecifiedRevision(ISCMSwitchOption option)
        {
            // The target is resolved to one commit hash, a begin event that can cancel is raised,
            // a forced checkout reports each path as it runs, and an end event follows only on
            // success.
            using (IXVOTIA.Git2Sharp.Interface.IGit2Accessor git2Accessor = CreateGit2Accessor(option))
            {
                try
                {
                    // An empty HEAD revision means the working tree has no commits. This is
                    // checked first because HEAD's revision later becomes the origin identity.
                    if (String.IsNullOrEmpty(git2Accessor.Reference.Head.Revision))
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_COMMITS_IS_EMPTY,
                                                                "No commits in the GIT working tree."));
                        return false;
                    }

                    // The switch option's own identity wins; option.Identity is used only when
                    // that identity's type is None. The cases below overwrite Type and Identity on
                    // the chosen object itself.
                    ISCMIdentity canonicalName = (option.GitSwitchOption.CanonicalName.Type == eSCMIdentityType.None ? option.Identity : option.GitSwitchOption.CanonicalName);
                    // The target repository defaults to the local one. Only the branch case
                    // replaces it.
                    IRepo to = Center.Environment.LocalRepo;

                    // Each case resolves the identifier to a full commit hash and resets Type to
                    // GIT|Zero|None. After the switch, canonicalName.Identity therefore always
                    // holds a commit hash. The second revision label equals that normalized value,
                    // so an identity that was already resolved goes through the revision path
                    // again.
                    switch (canonicalName.Type)
                    {
                        case eSCMIdentityType.Revision:
                        case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                            {
                                List<IGit2LogInfo> commits;
                                // Asks for exactly one commit, starting at and including the given
                                // identity, across all references. Its HashCode turns an
                                // abbreviated input such as a seven-character prefix into the full
                                // hash.
                                if (!git2Accessor.Commit.List(new CommitLogHandler()
                                                               {
                                                                   Number = 1,
                                                                   StartGitIdentity = canonicalName.Identity,
                                                                   ListAll = true,
                                                                   IncludeStartRevision = true
                                                               }, out commits))
                                {
                                    throw new GitGetCommitsFailException();
                                }

                                // An empty list means the identity matched no commit, which is
                                // reported as not found rather than as a library failure.
                                if (commits.Count == 0)
                                {
                                    EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND,
                                                                            String.Format("Ambiguous argument '{0}': unknown revision not in the working tree.", canonicalName.GetIdentifier())));
                                    return false;
                                }

                                canonicalName.Type = (eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None);
                                canonicalName.Identity = commits.First().HashCode;
                                break;
                            }
                        case eSCMIdentityType.Branch:
                        case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero:
                            {
                                List<IGit2RemoteInfo> git2Remotes;
                                // Remotes are listed only to work out which remote the matched
                                // branch belongs to.
                                if (!git2Accessor.Remote.List(out git2Remotes))
                                {
                                    throw new GitGetRemotesFailException();
                                }

                                List<IGit2BranchInfo> git2Branches;
                                if (!git2Accessor.Branch.List(out git2Branches))
                                {
                                    throw new GitGetBranchesFailException();
                                }

                                // A branch matches on its short name, canonical name, full commit
                                // hash or a hash prefix, all case-insensitive, and the first match
                                // in list order wins. Because StartsWith on an empty string is
                                // true, an empty identity matches the first listed branch.
                                IGit2BranchInfo git2Branch = git2Branches.FirstOrDefault(b => b.Name.Equals(canonicalName.Identity, StringComparison.InvariantCultureIgnoreCase)
                                                                                              || b.CanonicalName.Equals(canonicalName.Identity, StringComparison.InvariantCultureIgnoreCase)
                                                                                              || b.CommitSha.Equals(canonicalName.Identity, StringComparison.InvariantCultureIgnoreCase)
                                                                                              || b.CommitSha.StartsWith(canonicalName.Identity, StringComparison.InvariantCultureIgnoreCase));
                                if (git2Branch == null)
                                {
                                    EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND,
                                                                            String.Format("Ambiguous argument '{0}': unknown branch not in the working tree.", canonicalName.GetIdentifier())));
                                    return false;
                                }

                                // The remote whose name followed by "/" begins the branch name
                                // becomes the target; for example, remote "origin" matches branch
                                // "origin/dev". A local branch such as "dev" matches no remote,
                                // and CreateGitRepo receives null.
                                to = Repo.CreateGitRepo(git2Remotes.FirstOrDefault(r => git2Branch.Name.StartsWith(String.Format("{0}/", r.Name), StringComparison.InvariantCultureIgnoreCase)));
                                canonicalName.Type = (eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None);
                                // The checkout below receives the branch's commit hash, not its
                                // name.
                                canonicalName.Identity = git2Branch.CommitSha;
                                break;
                            }
                        case eSCMIdentityType.Tag:
                        case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.None | eSCMIdentityType.Zero:
                            {
                                List<IGit2TagInfo> git2Tags = null;
                                // Tags are listed with a default handler and matched by the same
                                // four rules as branches, again taking the first match.
                                if (!git2Accessor.Tag.List(new TagListHandler(), out git2Tags))
                                {
                                    throw new GitGetTagsFailException();
                                }

                                IGit2TagInfo git2Tag = git2Tags.FirstOrDefault(t => t.Name.Equals(canonicalName.Identity, StringComparison.InvariantCultureIgnoreCase)
                                                                                    || t.CanonicalName.Equals(canonicalName.Identity, StringComparison.InvariantCultureIgnoreCase)
                                                                                    || t.CommitSha.Equals(canonicalName.Identity, StringComparison.InvariantCultureIgnoreCase)
                                                                                    || t.CommitSha.StartsWith(canonicalName.Identity, StringComparison.InvariantCultureIgnoreCase));
                                if (git2Tag == null)
                                {
                                    EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND,
                                                                            String.Format("Ambiguous argument '{0}': unknown tag not in the working tree.", canonicalName.GetIdentifier())));
                                    return false;
                                }

                                canonicalName.Type = (eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None);
                                canonicalName.Identity = git2Tag.CommitSha;
                                break;
                            }
                        default:
                            {
                                // Any other type, including flag combinations not listed above, is
                                // rejected before anything in the workspace changes.
                                EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.INVALID_IDENTITY_TYPE,
                                                                        String.Format("Specify an invalid identifiers for revision identity ({0}).", canonicalName.GetIdentifier())));
                                return false;
                            }
                    }

                    // The origin is HEAD's revision captured before the checkout. Both origin and
                    // the resolved target go to the begin event and to every per-path event.
                    ISCMIdentity origin = new SCMIdentity()
                                            {
                                                Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None,
                                                Identity = git2Accessor.Reference.Head.Revision
                                            };

                    ISCMIdentity revision = new SCMIdentity()
                                            {
                                                Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None,
                                                Identity = canonicalName.Identity
                                            };

                    // Listeners can cancel here, before any file changes. The method then returns
                    // false without calling FailDelegate.
                    if (!NotifyEventHander(eSCMAction.CheckoutBranch, option.BeginCheckoutDelegate, option.UserCanceledDelegate, new SCMRepoCheckoutEventArgs()
                                             {
                                                 Workspace = git2Accessor.GitWorkspace,
                                                 Repo = to,
                                                 Origin = origin,
                                                 Revision = revision
                                             }))
                    {
                        return false;
                    }

                    // The checkout is requested in forced mode for the resolved commit hash.
                    CommitCheckoutHandler checkoutBranchHandler = new CommitCheckoutHandler()
                                                                    {
                                                                        IsForce = true,
                                                                        GitIdentity = canonicalName.Identity
                                                                    };
                    // The handler is attached before Checkout runs, so every path the checkout
                    // reports reaches CheckoutEntryDelegate. This delegate has no way to cancel
                    // the checkout.
                    checkoutBranchHandler.OnCheckoutPath += (s, e) =>
                                                                        {
                                                                            EventDelegate.NotifyEventHander(option.CheckoutEntryDelegate, Client, new SCMRepoCheckoutEntryEventArgs()
                                                                            {
                                                                                Workspace = git2Accessor.GitWorkspace,
                                                                                Repo = to,
                                                                                Entry = FileSystemEntry.CreateFileSystemEntry(e.CheckoutPath, git2Accessor.GitWorkspace),
                                                                                Origin = origin,
                                                                                Revision = revision
                                                                            });
                                                                        };

                    // A failed checkout throws, so EndCheckoutDelegate is skipped and listeners
                    // see a begin event followed only by FailDelegate.
                    if (!git2Accessor.Revision.Checkout(checkoutBranchHandler))
                    {
                        throw new GitCheckoutToBranchFailException();
                    }

                    // The end event carries no data; it only signals that the checkout finished.
                    EventDelegate.NotifyEventHander(option.EndCheckoutDelegate, Client, new System.EventArgs());
                }
                catch (Exception ex)
                {
                    // Exceptions raised inside the per-path handler during Checkout also end up
                    // here.
                    EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));

                    return false;
                }
                return true;
            }
        }

        #endregion Public Methods - Switch
    }

    #endregion Git - Version control management
}
