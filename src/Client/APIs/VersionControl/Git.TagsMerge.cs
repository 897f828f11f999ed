/*
 * Lists repository tags and drives merge and rebase work on a Git working copy. It can start a
 * merge or rebase onto another branch, continue or abort one that stopped, and report which
 * operation is in progress. Each public method opens its own Git2 accessor from the option and
 * disposes it on exit. Any exception becomes a GIT_OPERATION_FAIL report through
 * option.FailDelegate followed by a false return, so false can mean failure, cancellation or a
 * stop on conflicts. Progress goes out through the option's list, Begin, End and conflict
 * delegates, and a Begin or list handler can cancel. A rebase started by MergeBranch stashes local
 * edits under a fresh GUID string, and neither MergeContinue nor MergeAbort pops that stash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVOTIA.Common.Utility;
using IXVOTIA.Environment.Extension;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.SCM.Client.APIs.Options;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.SCM.Settings;
using IXVOTIA.Git2Sharp;
using IXVOTIA.Git2Sharp.Enum;
using IXVOTIA.Git2Sharp.Exceptions;
using IXVOTIA.Git2Sharp.Unit.GitStruct;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.Git2Sharp.Interface;




namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
	internal partial class Git
		: SCMApi, 
        IVersionControl
	{
        /// <summary>
        /// Fills tags with the repository's tags, or with only those matching option.SpecifiedTag,
        /// and raises ListTagsDelegate once for each kept tag. Returns false when the identity is
        /// invalid, listing fails or a handler cancels.
        /// </summary>
        public bool GetTags(ISCMTagListOption option, out IReadOnlyCollection<IRepoTag> tags)
		{

            List<IRepoTag> temp;

            using (var accessor = this.CreateGit2Accessor(option))
            {
                temp = new List<IRepoTag>();

                // tags refers to the same list that is filled below. After a cancel or an
                // exception the caller still receives the tags gathered up to that point, and
                // after an invalid identity the list is empty.
                tags = temp;

                try
                {
                    // The requested identity is checked before any listing. Type None lists
                    // without needing an identity. Tag, or exactly the combined value in the
                    // second label, goes on only with a non-blank Identity. Every other type is
                    // rejected with INVALID_IDENTITY_TYPE.
                    switch (option.SpecifiedTag.Type)
                    {
                        case eSCMIdentityType.None:
                            break;
                        case eSCMIdentityType.Tag:
                        // A case label compares for equality, so this matches only when Type is
                        // exactly this flag combination, not when it merely contains one of these
                        // flags.
                        case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                            if (!string.IsNullOrWhiteSpace(option.SpecifiedTag.Identity))
                            {
                                break;
                            }
                            else
                            {
                                // A blank identity for an accepted type is reported as
                                // GIT_IDENTIFIER_NOT_FOUND and ends the call before the repository
                                // is listed.
                                EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(
                                     ErrorCode.GIT_IDENTIFIER_NOT_FOUND,
                                     $"Ambiguous argument '{option.SpecifiedTag.GetIdentifier()}': unknown tag not in the working tree."));

                                return false;
                            }
                        default:

                            EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(
                                 ErrorCode.INVALID_IDENTITY_TYPE,
                                 $"Specify an invalid identifiers for tag identity ({option.SpecifiedTag.GetIdentifier()})."));

                            return false;
                    }
                    

                    List<IGit2TagInfo> results;

                    // Lists all tags in one call. A false result is turned into an exception so
                    // that the catch below reports it like any other failure.
                    if (!accessor.Tag.List(new Git2Sharp.Unit.GitStruct.Handler.TagListHandler(), out results))
                    {
                        throw new GitGetTagsFailException();
                    }
                    
                    // List.ForEach cannot be left early, so after a handler cancels, this flag
                    // makes every remaining iteration return at once.
                    bool cancel = false;

                    results.ForEach(t =>
                    {
                        // Tags with a blank name are skipped: they are neither stored nor
                        // announced.
                        if (cancel ||
                            string.IsNullOrWhiteSpace(t.Name))
                        {
                            return;
                        }
                        // For a tag identity the match is case-insensitive against either the
                        // short Name or the CanonicalName, so a request for "v1.0" keeps a tag
                        // named "V1.0". When neither flag test holds, every named tag is kept.
                        if (option.SpecifiedTag.Type.HasFlag(eSCMIdentityType.Tag) ||
                            option.SpecifiedTag.Type.HasFlag(eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.None | eSCMIdentityType.Zero))
                        {
                            if (!t.Name.Equals(option.SpecifiedTag.Identity, StringComparison.InvariantCultureIgnoreCase) &&
                                !string.Equals(t.CanonicalName, option.SpecifiedTag.Identity, StringComparison.InvariantCultureIgnoreCase))
                            {
                                return;
                            }
                        }

                        // Each kept tag is wrapped against the environment's local repo before it
                        // is stored and announced.
                        var tag = RepoTag.CreateGitTag(Center.Environment.LocalRepo, t);

                        temp.Add(tag);

                        // NotifyEventHander returning false is taken as cancellation. The tag that
                        // triggered it has already been added to the list.
                        cancel = !NotifyEventHander(eSCMAction.ListTag, option.ListTagsDelegate, option.UserCanceledDelegate, new SCMTagEventArgs()
                        {
                            Tag = tag,
                        });

                    });

                    // Cancellation returns false without a FailDelegate report.
                    if (cancel)
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    // Any exception, including the listing failure above, is reported with the
                    // exception's own message.
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(
                        ErrorCode.GIT_OPERATION_FAIL,
                        e.Message));
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// True only while an operation other than None is under way and the index still holds
        /// unresolved conflicts. With nothing in progress it returns false without looking at
        /// conflicts.
        /// </summary>
        public Boolean IsConflicting(ISCMOption option)
        {
            using (var accessor = this.CreateGit2Accessor(option))
            {
                try
                {
                    return accessor.Info.CurrentOperation != eRepoCurrentOperation.None && !accessor.Info.Conflict.IsFullyMerged;
                }
                catch (Exception e)
                {
                    // Errors also yield false here, so a caller can tell "not conflicting" from
                    // "could not check" only through FailDelegate.
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(
                        ErrorCode.GIT_OPERATION_FAIL,
                        e.Message));
                    return false;
                }
            }
        }
        /// <summary>
        /// Matches RebaseMerge only. An interactive rebase, which MergeContinue does handle, gives
        /// false here.
        /// </summary>
        public Boolean IsRebaseMerging(ISCMOption option)
        {
            using (var accessor = this.CreateGit2Accessor(option))
            {
                try
                {
                    return accessor.Info.CurrentOperation == eRepoCurrentOperation.RebaseMerge;
                }
                catch (Exception e)
                {
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(
                        ErrorCode.GIT_OPERATION_FAIL,
                        e.Message));
                    return false;
                }
            }
        }
        /// <summary>
        /// True only while a revert is in progress. An error is reported and also gives false.
        /// </summary>
        public Boolean IsCommitReverting(ISCMOption option)
        {
            using (var accessor = this.CreateGit2Accessor(option))
            {
                try
                {
                    return accessor.Info.CurrentOperation == eRepoCurrentOperation.Revert;
                }
                catch (Exception e)
                {
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(
                        ErrorCode.GIT_OPERATION_FAIL,
                        e.Message));
                    return false;
                }
            }
        }
        /// <summary>
        /// True only for a merge in progress, not for either kind of rebase.
        /// </summary>
        public Boolean IsMerging(ISCMOption option)
        {
            using (var accessor = this.CreateGit2Accessor(option))
            {
                try
                {
                    return accessor.Info.CurrentOperation == eRepoCurrentOperation.Merge;
                }
                catch (Exception e)
                {
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(
                        ErrorCode.GIT_OPERATION_FAIL,
                        e.Message));
                    return false;
                }
            }
        }
        /// <summary>
        /// Aborts whichever is in progress, a merge or a non-interactive rebase, as read from a
        /// freshly fetched Git state. Returns true when the abort succeeds.
        /// </summary>
        public Boolean MergeAbort(ISCMOption option)
        {
            using (var accessor = this.CreateGit2Accessor(option))
            {
                try
                {
                    Git2State state;

                    // State is read here through GetGitState rather than
                    // accessor.Info.CurrentOperation. A failed read becomes an exception for the
                    // catch.
                    if (!accessor.Info.Conflict.GetGitState(out state))
                    {
                        throw new GitGetProcessStateFailException();
                    }

                    switch (state.CurrentOperation)
                    {
                        case eRepoCurrentOperation.Merge:
                            {
                                if (!accessor.Info.Conflict.MergeAbort(new Git2Sharp.Unit.GitStruct.Handler.MergeHandler()))
                                {
                                    throw new GitMergeAbortFailException();
                                }
                            }
                            break;
                        case eRepoCurrentOperation.RebaseMerge:
                            {
                                // No stash is popped on abort, so edits stashed by MergeBranch
                                // before its rebase are not restored by this method.
                                if (!accessor.Info.Conflict.RebaseAbort(new Git2Sharp.Unit.GitStruct.Handler.RebaseHandler()))
                                {
                                    throw new GitRebaseAbortFailException();
                                }
                            }
                            break;
                        // Any other state, including nothing in progress, a revert and an
                        // interactive rebase, returns false without a FailDelegate report.
                        default:
                            return false;
                    }
                }
                catch (Exception e)
                {
                    // A failed state read or a failed abort lands here as GIT_OPERATION_FAIL with
                    // the exception's message.
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(
                        ErrorCode.GIT_OPERATION_FAIL,
                        e.Message));
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Merges or rebases the current branch with option.Branch. For a rebase, local changes are
        /// stashed first and popped again unless the rebase stops in conflict. On conflicts, the
        /// stash is left in place and its name is handed to MergeConflictionOccurDelegate as
        /// AutoStashGuid.
        /// </summary>
        public Boolean MergeBranch(ISCMMergeOption option)
        {
            using (var accessor = this.CreateGit2Accessor(option))
            {
                try
                {
                    // A null strategy defaults to rebase, so a caller that sets nothing gets the
                    // stash-and-rebase path.
                    var strategy = option.GitMergeStrategy.MergeStrategy ?? eGitMergeStrategy.RebaseMerge;

                    // Starting while any operation is pending is refused. That state is left to
                    // MergeContinue or MergeAbort.
                    if (accessor.Info.CurrentOperation != eRepoCurrentOperation.None)
                    {
                        throw new GitIsOnProgressException();
                    }

                    IGit2BranchInfo branchInfo;

                    // The target branch must resolve to non-null branch info, otherwise the call
                    // fails before the working copy is touched.
                    if (!TryToGetGitBranch(accessor, option.Branch, out branchInfo) || branchInfo == null)
                    {
                        throw new GitGetBranchInfoFailException();
                    }

                    // A forced call first does a mixed reset to HEAD's revision, which in Git
                    // clears staged changes from the index while keeping working-tree edits.
                    if (option.IsForce)
                    {
                        if (!accessor.Commit.Reset(new CommitResetHandler
                        {
                            ResetMode = Git2Sharp.Enum.eResetMode.Mixed,
                            GitIdentity = accessor.Reference.Head.Revision
                        }))
                        {
                            throw new GitResetFailException();
                        }
                    }

                    // A single GUID names the stash, formatted as braced 0x-prefixed hex
                    // groups. The same string is used for stashing, popping and the conflict
                    // report, so they must all keep the "X" format.
                    Guid guid = Guid.NewGuid();

                    // Only a rebase stashes. A merge runs on the working copy as it is. The stash
                    // is taken before the Begin event, which is why the cancel path below pops it.
                    if (strategy == eGitMergeStrategy.RebaseMerge)
                    {
                        this.StashChanges(option, accessor, guid.ToString("X"));
                    }

                    // Both branch objects are built against the environment's local repo and
                    // reused unchanged in the Begin, conflict and End events.
                    var 
                    originalBranch = RepoBranch.CreateGitBranch(Center.Environment.LocalRepo, accessor.Reference.Head.BranchInfo);

                    RepoBranch ontoBranch = RepoBranch.CreateGitBranch(Center.Environment.LocalRepo, branchInfo);

                    // A handler returning false cancels before any merge work starts. For a
                    // rebase, the stash taken above is popped again.
                    if (!NotifyEventHander(eSCMAction.RebaseMergeBranch, option.BeginMergeBranchesDelegate, option.UserCanceledDelegate, new SCMMergeBranchEventArgs()
                    {
                        Workspace = accessor.GitWorkspace,
                        IsRebasing = strategy == eGitMergeStrategy.RebaseMerge,
                        IsMerging = strategy == eGitMergeStrategy.Merge,
                        OriginalBranch = originalBranch,
                        OntoBranch = ontoBranch,
                    }))
                    {
                        // The cancel path restores only the stash. With IsForce the mixed reset
                        // has already happened and is not undone.
                        if (strategy == eGitMergeStrategy.RebaseMerge)
                        {
                            this.StashPopChanges(accessor, guid.ToString("X"));
                        }
                        return false;
                    }

                    bool success = false;

                    switch (strategy)
                    {
                        case eGitMergeStrategy.Merge:
                            {
                                // The merge is set not to fast-forward and not to commit on
                                // success, and to resolve file conflicts with Theirs plus
                                // RemoveUnmerged. The rebase handler below uses the same file
                                // strategy.
                                var mergeHandler = new BranchMergeHandler()
                                {
                                    BranchName = ontoBranch.Name,
                                    IsFastForward = false,
                                    CommitOnSuccess = false,
                                    FileConflictStrategy = eCheckoutFileConflictStrategy.Theirs | eCheckoutFileConflictStrategy.RemoveUnmerged,
                                };

                                // The library raises this when it needs an author identity. Each
                                // call asks QueryUserIdentityDelegate with a fresh argument object
                                // and copies its Email, Domain and UserName, so fields the handler
                                // leaves unset pass on the object's defaults.
                                mergeHandler.OnQreryUserIdentity += delegate(Object s, UserIdentityEventArgs e)
                                {
                                    var args = new SCMUserIdentityEventArgs();

                                    EventDelegate.NotifyEventHander(option.QueryUserIdentityDelegate, this.Client, args);

                                    e.GitUserIdentity.Email = args.Email;
                                    e.GitUserIdentity.Domain = args.Domain;
                                    e.GitUserIdentity.UserName = args.UserName;
                                };

                                success = accessor.Branch.Merge(mergeHandler);
                            }
                            break;
                        case eGitMergeStrategy.RebaseMerge:
                            {
                                var rebaseHandler = new RebaseHandler()
                                {
                                    RevisionOrBranchName = ontoBranch.Name,
                                    FileConflictStrategy = eCheckoutFileConflictStrategy.Theirs | eCheckoutFileConflictStrategy.RemoveUnmerged,
                                };

                                // Same identity bridge as for the merge above, asked afresh on
                                // each request.
                                rebaseHandler.OnQreryUserIdentity += delegate(Object s, UserIdentityEventArgs e)
                                {
                                    var args = new SCMUserIdentityEventArgs();

                                    EventDelegate.NotifyEventHander(option.QueryUserIdentityDelegate, this.Client, args);

                                    e.GitUserIdentity.Email = args.Email;
                                    e.GitUserIdentity.Domain = args.Domain;
                                    e.GitUserIdentity.UserName = args.UserName;
                                };

                                success = accessor.Rebase.RebaseBranch(rebaseHandler);
                            }
                            break;
                    }

                    // A false result is split by the index state. Unresolved conflicts are a
                    // normal stop reported to MergeConflictionOccurDelegate, while a failure with
                    // nothing left to resolve becomes an exception for the catch.
                    if (!success)
                    {
                        if (!accessor.Info.Conflict.IsFullyMerged)
                        {
                            IReadOnlyCollection<IFileSystemEntry> results;

                            // The status of the whole workspace is read so that only the
                            // conflicting entries are passed on. If the status itself cannot be
                            // read, a GitGetStatusFailException replaces the conflict report.
                            if (!this.Client.GetLocalStatus(new SCMStatusOption
                            {
                                Workspace = accessor.GitWorkspace,
                            }, out results))
                            {
                                throw new GitGetStatusFailException();
                            }

                            EventDelegate.NotifyEventHander(option.MergeConflictionOccurDelegate, this.Client, new SCMMergeBranchConflictEventArgs
                            {
                                Workspace = accessor.GitWorkspace,
                                OriginalBranch = originalBranch,
                                OntoBranch = ontoBranch,
                                IsRebasing = strategy == eGitMergeStrategy.RebaseMerge,
                                IsMerging = strategy == eGitMergeStrategy.Merge,
                                AutoStashGuid = guid.ToString("X"),
                                Entries = FileSystemEntry.GetConflicts(results).ToArray()
                            });

                            // Returns false with neither a FailDelegate nor an
                            // EndMergeBranchesDelegate call.
                            return false;
                        }
                        else //fully merged
                        {
                            if (strategy == eGitMergeStrategy.RebaseMerge)
                            {
                                // The local edits stashed for the rebase are restored first.
                                this.StashPopChanges(accessor, guid.ToString("X"));
                                throw new GitRebaseMergeFailException();
                            }
                            else if (strategy == eGitMergeStrategy.Merge)
                            {
                                // A failed merge has no stash to restore, so it only throws.
                                throw new GitMergeFailException();
                            }
                        }
                    }

                    // Reached only after the merge or rebase call reported success.
                    if (strategy == eGitMergeStrategy.RebaseMerge)
                    {
                        // After a successful rebase, the user's local edits reappear on top of
                        // the rebased branch.
                        this.StashPopChanges(accessor, guid.ToString("X"));
                    }

                    // The End event is raised only on success, after the rebase's stash pop.
                    EventDelegate.NotifyEventHander(option.EndMergeBranchesDelegate, this.Client, new SCMMergeBranchEventArgs()
                    {
                        Workspace = accessor.GitWorkspace,
                        OriginalBranch = originalBranch,
                        OntoBranch = ontoBranch,
                        IsRebasing = strategy == eGitMergeStrategy.RebaseMerge,
                        IsMerging = strategy == eGitMergeStrategy.Merge
                    });

                }
                catch (Exception e)
                {
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(
                        ErrorCode.GIT_OPERATION_FAIL,
                        e.Message));

                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Resumes a stopped merge or rebase, plain or interactive, after first checking that its
        /// conflicts have been resolved. Returns false on remaining conflicts, cancellation, a
        /// state with nothing to continue, or failure.
        /// </summary>
        public Boolean MergeContinue(ISCMMergeOption option)
        {
            using (var accessor = this.CreateGit2Accessor(option))
            {
                try
                {
                    Git2State state;

                    // As in MergeAbort, a fresh state decides which operation is continued, and a
                    // failed read is reported as an exception.
                    if (!accessor.Info.Conflict.GetGitState(out state))
                    {
                        throw new GitGetProcessStateFailException();
                    }

                    Boolean success = false;

                    Boolean isRebasing = false, isMerging = false;

                    switch (state.CurrentOperation)
                    {
                        case eRepoCurrentOperation.Merge:
                            {
                                isMerging = true;

                                // Unlike MergeBranch, branch objects here are built against
                                // Repo.CreateGitLocalRepo(). The onto branch is looked up from the
                                // state's MergeHead.
                                var originalBranch = RepoBranch.CreateGitBranch(Repo.CreateGitLocalRepo(), accessor.Reference.Head.BranchInfo);

                                var ontoBranch = RepoBranch.CreateGitBranch(Repo.CreateGitLocalRepo(), accessor.Branch.GetBranchInfo(state.Merge.MergeHead));

                                // While conflicts remain unresolved, no continuation is attempted.
                                // The current conflicts are reported again and false is returned,
                                // leaving the operation where it was.
                                if (!accessor.Info.Conflict.IsFullyMerged)
                                {
                                    IReadOnlyCollection<IFileSystemEntry> results;

                                    if (!this.Client.GetLocalStatus(new SCMStatusOption
                                    {
                                        Workspace = accessor.GitWorkspace,
                                    }, out results))
                                    {
                                        throw new GitGetStatusFailException();
                                    }

                                    EventDelegate.NotifyEventHander(option.MergeConflictionOccurDelegate, this.Client, new SCMMergeBranchConflictEventArgs
                                    {
                                        Workspace = accessor.GitWorkspace,
                                        OriginalBranch = originalBranch,
                                        OntoBranch = ontoBranch,
                                        IsMerging = isMerging,
                                        Entries = FileSystemEntry.GetConflicts(results).ToArray()
                                    });

                                    return false;
                                }
                                else
                                {
                                    // The Begin event is raised only once all conflicts are
                                    // resolved. A handler returning false stops the call with
                                    // nothing changed.
                                    if (!NotifyEventHander(eSCMAction.RebaseMergeBranch, option.BeginMergeBranchesDelegate, option.UserCanceledDelegate, new SCMMergeBranchEventArgs()
                                    {
                                        Workspace = accessor.GitWorkspace,
                                        IsMerging = true,
                                        OriginalBranch = originalBranch,
                                        OntoBranch = ontoBranch,
                                    }))
                                    {
                                        return false;
                                    }
                                }

                                // Only CommitOnSuccess is set, unlike the handler in MergeBranch,
                                // which also names the branch, fast-forward and file conflict
                                // strategy.
                                var mergeHandler = new BranchMergeHandler()
                                {
                                    CommitOnSuccess = false,
                                };

                                mergeHandler.OnQreryUserIdentity += delegate(Object s, UserIdentityEventArgs e)
                                {
                                    var args = new SCMUserIdentityEventArgs();

                                    EventDelegate.NotifyEventHander(option.QueryUserIdentityDelegate, this.Client, args);

                                    e.GitUserIdentity.Email = args.Email;
                                    e.GitUserIdentity.Domain = args.Domain;
                                    e.GitUserIdentity.UserName = args.UserName;
                                };

                                success = accessor.Info.Conflict.MergeContinue(mergeHandler);
                            }
                            break;
                        case eRepoCurrentOperation.RebaseMerge:
                        case eRepoCurrentOperation.RebaseInteractive:
                            {
                                isRebasing = true;

                                var originalBranch = RepoBranch.CreateGitBranch(Repo.CreateGitLocalRepo(), accessor.Reference.Head.BranchInfo);

                                // The onto name comes from whichever rebase state block matches
                                // the current operation, so interactive and non-interactive
                                // rebases share this path.
                                var name = state.CurrentOperation == eRepoCurrentOperation.RebaseMerge ? state.RebaseMerge.OntoName : state.RebaseInteractive.OntoName;

                                var ontoBranch = RepoBranch.CreateGitBranch(Repo.CreateGitLocalRepo(), accessor.Branch.GetBranchInfo(name));

                                if (!accessor.Info.Conflict.IsFullyMerged)
                                {
                                    IReadOnlyCollection<IFileSystemEntry> results;

                                    if (!this.Client.GetLocalStatus(new SCMStatusOption
                                    {
                                        Workspace = accessor.GitWorkspace,
                                    }, out results))
                                    {
                                        throw new GitGetStatusFailException();
                                    }

                                    EventDelegate.NotifyEventHander(option.MergeConflictionOccurDelegate, this.Client, new SCMMergeBranchConflictEventArgs
                                    {
                                        Workspace = accessor.GitWorkspace,
                                        OriginalBranch = originalBranch,
                                        OntoBranch = ontoBranch,
                                        IsRebasing = isRebasing,
                                        Entries = FileSystemEntry.GetConflicts(results).ToArray()
                                    });

                                    return false;
                                }
                                else
                                {
                                    if (!NotifyEventHander(eSCMAction.RebaseMergeBranch, option.BeginMergeBranchesDelegate, option.UserCanceledDelegate, new SCMMergeBranchEventArgs()
                                    {
                                        Workspace = accessor.GitWorkspace,
                                        IsRebasing = true,
                                        OriginalBranch = originalBranch,
                                        OntoBranch = ontoBranch,
                                    }))
                                    {
                                        return false;
                                    }
                                }

                                // The rebase handler gets no options beyond the identity callback
                                // below.
                                var rebaseHandler = new RebaseHandler();

                                rebaseHandler.OnQreryUserIdentity += delegate(Object s, UserIdentityEventArgs e)
                                {
                                    var args = new SCMUserIdentityEventArgs();

                                    EventDelegate.NotifyEventHander(option.QueryUserIdentityDelegate, this.Client, args);

                                    e.GitUserIdentity.Email = args.Email;
                                    e.GitUserIdentity.Domain = args.Domain;
                                    e.GitUserIdentity.UserName = args.UserName;
                                };

                                success = accessor.Info.Conflict.RebaseContinue(rebaseHandler);
                            }
                            break;
                        // Nothing in progress, or a revert, returns false without a FailDelegate
                        // report.
                        default:
                            return false;

                    }

                    // A continuation can stop on a new conflict, for example at a later rebase
                    // step. This report, unlike the two earlier ones, carries no branch
                    // information.
                    if (!success)
                    {
                        if (!accessor.Info.Conflict.IsFullyMerged)
                        {
                            IReadOnlyCollection<IFileSystemEntry> results;

                            if (!this.Client.GetLocalStatus(new SCMStatusOption
                            {
                                Workspace = accessor.GitWorkspace,
                            }, out results))
                            {
                                throw new GitGetStatusFailException();
                            }

                            EventDelegate.NotifyEventHander(option.MergeConflictionOccurDelegate, this.Client, new SCMMergeBranchConflictEventArgs
                            {
                                Workspace = accessor.GitWorkspace,
                                IsRebasing = isRebasing,
                                IsMerging = isMerging,
                                Entries = FileSystemEntry.GetConflicts(results).ToArray()
                            });

                            return false;
                        }
                        else
                        {
                            // With no conflicts left, a failed continuation becomes an exception
                            // for the catch. No stash is popped here, unlike MergeBranch.
                            if (isRebasing)
                            {
                                throw new GitRebaseMergeFailException();
                            }
                            else if (isMerging)
                            {
                                throw new GitMergeFailException();
                            }
                        }
                    }

                    // On success the End event carries only the workspace and the operation kind,
                    // not the branches.
                    EventDelegate.NotifyEventHander(option.EndMergeBranchesDelegate, this.Client, new SCMMergeBranchEventArgs()
                    {
                        Workspace = accessor.GitWorkspace,
                        IsRebasing = isRebasing,
                        IsMerging = isMerging,
                    });

                }
                catch (Exception e)
                {
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(
                        ErrorCode.GIT_OPERATION_FAIL,
                        e.Message));

                    return false;
                }

                return true;
            }
        }
    }
}
