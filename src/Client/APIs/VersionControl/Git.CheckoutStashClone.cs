/*
 * Clones, checks out, stashes and looks up Git refs for the client's Git API through an
 * IGit2Accessor opened by LibGit2. FetchRepoRemotesToCache drives the cache path. It calls
 * CloneToCache, which keeps a ready working copy or makes a bare clone through CloneToTempFolder.
 * That clone comes from a ready local repository cache when one is found, otherwise from the
 * remote URL. The remotes are then synced from the cache file and fetched. CloneToTempFolder
 * forwards libgit2 callbacks to the option's delegates, and a false answer from any of them
 * cancels the clone. The checkout target is chosen in the same ISCMIdentity that
 * CheckoutToIdentity later dispatches on, so that object is shared mutable state.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.Environment.Extension;
using IXVOTIA.Environment.Extension.Struct;
using IXVOTIA.Git2Sharp.Enum;
using IXVOTIA.Git2Sharp.Exceptions;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.Git2Sharp.Utility;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.SCM.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#pragma warning disable CA1031 // Do not catch general exception types
#pragma warning disable CA1303 // Do not pass literals as localized parameters
namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    internal partial class Git : SCMApi, IVersionControl
    {
        #region private
        /// <summary>
        /// Resolves the identity as a tag and rewrites it in place to the composite tag type and
        /// the tag's canonical name, so callers see the resolved form. Returns false only when no
        /// tag matches, and then leaves the identity untouched.
        /// </summary>
        private bool CheckoutToTag(IGit2Accessor git2Accessor, ISCMIdentity identity)
        {
            if (TryToGetGitTag(git2Accessor, identity, out IGit2TagInfo gitTag))
            {
                identity.Type = eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT;

                identity.Identity = gitTag.CanonicalName;

                // HEAD already on the tag's commit means no checkout is needed. The SHA compare
                // ignores case, so upper- and lower-case hex forms of the same hash match.
                if (git2Accessor.Reference.Head != null && string.Equals(git2Accessor.Reference.Head.Revision, gitTag.CommitSha, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }

                git2Accessor.Revision.Checkout(new CommitCheckoutHandler
                {
                    GitIdentity = gitTag.CanonicalName
                });
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads only the single commit at the identity, counting the start revision itself. An
        /// unknown identity surfaces as GitIdentifierNotFoundException and is turned into a false
        /// result with a null log, not an error.
        /// </summary>
        private bool TryToGetGitLog(IGit2Accessor git2Accessor, ISCMIdentity identity, out IGit2LogInfo git2Log)
        {
            git2Log = null;
            try
            {
                if (git2Accessor.Commit.List(new CommitLogHandler
                {
                    Number = 1,
                    StartGitIdentity = identity.Identity,
                    IncludeStartRevision = true
                }, out var gitLogs) && gitLogs.Count > 0)
                {
                    git2Log = gitLogs.First();
                    return true;
                }
            }
            catch (GitIdentifierNotFoundException) { }
            return false;
        }

        /// <summary>
        /// Lists every local and remote branch and takes the first one whose short or canonical
        /// name equals the identity, ignoring case. For example "main" and "refs/heads/main" both
        /// match the same branch.
        /// </summary>
        private bool TryToGetGitBranch(IGit2Accessor git2Accessor, ISCMIdentity identity, out IGit2BranchInfo git2Branch)
        {
            git2Branch = null;

            if (git2Accessor.Branch.List(out var gitBranches))
            {
                var gitBranch = gitBranches.FirstOrDefault(b => string.Equals(b.Name, identity.Identity, StringComparison.InvariantCultureIgnoreCase) || string.Equals(b.CanonicalName, identity.Identity, StringComparison.InvariantCultureIgnoreCase));

                if (gitBranch != null)
                {
                    git2Branch = gitBranch;

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SearchPattern narrows the tag listing, and the exact-match filter below still has to
        /// agree on the short or canonical name. A pattern hit like "v1.0-rc" therefore does not
        /// satisfy "v1.0".
        /// </summary>
        private bool TryToGetGitTag(IGit2Accessor git2Accessor, ISCMIdentity identity, out IGit2TagInfo git2Tag)
        {
            git2Tag = null;

            if (git2Accessor.Tag.List(new TagListHandler
            {
                SearchPattern = identity.Identity
            }, out var gitTags))
            {
                var gitTag = gitTags.FirstOrDefault(t => string.Equals(t.Name, identity.Identity, StringComparison.InvariantCultureIgnoreCase) || string.Equals(t.CanonicalName, identity.Identity, StringComparison.InvariantCultureIgnoreCase));

                if (gitTag != null)
                {
                    git2Tag = gitTag;

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true or throws, never false. The out revision is the first parent hash of the
        /// commit at gitIdentity. A commit without parents yields null.
        /// </summary>
        private bool GetPreviousRevision(IGit2Accessor git2Accessor, string gitIdentity, out string revision)
        {
            var logs = new List<IGit2LogInfo>();
            // The out argument replaces the list allocated above, so only the listing's result is
            // used.
            if (!git2Accessor.Commit.List(new CommitLogHandler
            {
                Number = 1,
                NameStatus = false,
                StartGitIdentity = gitIdentity
            }, out logs))
            {
                throw new GitGetCommitsFailException();
            }

            // Exactly one commit is required because Number = 1 asks for just the starting commit.
            // Zero results, such as an empty branch, are treated as a failed lookup.
            if (logs.Count != 1)
            {
                throw new GitGetCommitsFailException();
            }

            revision = logs.First().ParentsHash.FirstOrDefault();

            return true;
        }
        /// <summary>
        /// Pushes the working-tree changes onto the stash with stashMsg as its message, so
        /// StashPopChanges can later recognise the entry. A failed push throws
        /// GitStashFailException. Cancellation during the push returns false instead.
        /// </summary>
        private bool StashChanges(ISCMAuthenticationOption option, IGit2Accessor git2accessor, string stashMsg)
        {
            try
            {
                var handler = new StashHandler
                {
                    StashMode = IXVOTIA.Git2Sharp.Enum.eStashMode.None,
                    Message = stashMsg
                };
                // Stashing creates a commit, so the accessor asks for an author. The answer comes
                // from the option's query delegate, and its email, domain and user name are copied
                // into the Git identity.
                handler.OnQreryUserIdentity += (s, e) =>
                {
                    var query = new SCMUserIdentityEventArgs();

                    option.QueryUserIdentityDelegate.NotifyEventHander(Client, query);

                    e.GitUserIdentity.Email = query.Email;
                    e.GitUserIdentity.Domain = query.Domain;

                    e.GitUserIdentity.UserName = query.UserName;
                };

                if (false == git2accessor.Stash.Push(handler))
                {
                    throw new GitStashFailException();
                }

                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
        }
        /// <summary>
        /// Restores the stash created by StashChanges only if it is still the newest entry. Success
        /// requires both the pop and a fully merged index, so a pop that leaves conflicts returns
        /// false.
        /// </summary>
        private bool StashPopChanges(IGit2Accessor git2accessor, string stashMsg)
        {
            if (!git2accessor.Stash.List(out var stashInfos))
            {
                throw new GitStashPopFailException();
            }

            // No stash, or a top entry whose message lacks stashMsg, counts as success with
            // nothing to restore. This keeps an older, unrelated stash from being popped. The
            // Contains check is case-sensitive.
            if (stashInfos.Count == 0 || false == stashInfos.First().Message.Contains(stashMsg))
            {
                return true;
            }

            return git2accessor.Stash.Pop() && git2accessor.Info.Conflict.IsFullyMerged;
        }

        /// <summary>
        /// A repository counts as ready only when the path exists, is a working copy, and its HEAD
        /// both tracks an upstream and is readable. A missing path gives false, while a null or
        /// empty path throws.
        /// </summary>
        private bool IsRepositoryReady(string repoRoot)
        {
            if (string.IsNullOrEmpty(repoRoot)) throw new ArgumentNullException(CallerUtility.GetMemberName(() => repoRoot));

            if (!repoRoot.IsSysObjExist())
            {
                return false;
            }

            if (LibGit2.IsWorkingCopy(repoRoot))
            {
                // The accessor is disposed on leaving the block, so no handle to the repository
                // stays open after the check.
                using var accessor = LibGit2.GetLibGit2(repoRoot, repoRoot);
                if (accessor.Reference.Head.IsTracking && accessor.Reference.Head.IsReadable)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Builds a cache remote entry. With featureName "f" and isProjectFeature false,
        /// FeatureNames is ["f"] and ProjectFeatures is null. A null or empty name leaves both
        /// null.
        /// </summary>
        private Environment.Extension.Struct.FeatureCache.Remote CreateFeatureCacheRemote(string remoteName, string url, int? serverType, int? repoType, string featureName = null, bool isProjectFeature = false)
        {
            return new Environment.Extension.Struct.FeatureCache.Remote
            {
                Name = remoteName,
                URL = url,
                FeatureNames = string.IsNullOrEmpty(featureName) ? null : new[] { featureName },
                ProjectFeatures = string.IsNullOrEmpty(featureName) || false == isProjectFeature ? null : new[] { featureName },
                RepoType = repoType,
                ServerType = serverType
            };
        }
        /// <summary>
        /// Builds file entries from the commit's status infos only when the option asks for changes
        /// and the log carries a status collection. Otherwise it returns an empty list, never null.
        /// Infos that CreateFileSystemEntry maps to null are dropped.
        /// </summary>
        private ICollection<FileSystemEntry> CreateLogChanges(ISCMLogOption option, IGit2LogInfo gitLog, string workspace)
        {
            if (option.GetChanges != null && option.GetChanges.Value && gitLog.StatusCollection != null)
            {
                return new List<FileSystemEntry>(from i in gitLog.StatusCollection.Infos
                                                 select FileSystemEntry.CreateFileSystemEntry(i, workspace)
                                                     into e
                                                 where e != null
                                                 select e);
            }
            return new List<FileSystemEntry>();
        }
        /// <summary>
        /// Offers every branch and tag in the freshly cloned repository to the choose-target
        /// delegate, and writes the choice back into defaultTarget. When the option does not ask
        /// for this, it returns true and leaves defaultTarget unchanged.
        /// </summary>
        private bool ListAvailableCheckoutTargets(IGit2Accessor git2accessor, IRepo repo, ISCMCloneOption option, ISCMIdentity defaultTarget)
        {
            if (option.ListAvailableCheckoutTargets.GetValueOrDefault(false) == false)
            {
                return true;
            }

            var eventArgs = new SCMRepoChooseCheckoutTargetEventArgs { Repo = repo };

            var repoTargets = new List<IRepoTarget>();

            if (!git2accessor.Remote.List(out var remotes))
            {
                throw new GitGetRemotesFailException();
            }

            //find all remote branch target
            if (!git2accessor.Branch.List(out var branches))
            {
                throw new GitGetBranchesFailException();
            }

            // Each branch is paired with a repo built from the remote whose name matches the
            // branch's remote name. Branches are added before tags, so the fallback target below
            // is a branch whenever any branch exists.
            foreach (var repoBranch in branches.Select(b => RepoBranch.CreateGitBranch(Repo.CreateGitRepo(remotes.FirstOrDefault(r => r.Name == b.RemoteName)), b)))
            {
                repoTargets.Add(repoBranch);
                // Only branch-typed defaults, plain Branch or the composite branch type, can
                // preselect a branch. Only the first matching branch becomes the CheckoutTarget,
                // whether it matched by short or canonical name.
                if (defaultTarget.Type == eSCMIdentityType.Branch
                    || defaultTarget.Type == (eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT)
                    )
                {
                    if (eventArgs.CheckoutTarget == null)
                    {
                        if (defaultTarget.Identity == repoBranch.Name
                            || defaultTarget.Identity == repoBranch.Git.CanonicalName
                            )
                        {
                            eventArgs.RepoTargets = repoTargets;
                            eventArgs.CheckoutTarget = repoBranch;
                        }
                    }
                }
            }

            if (!git2accessor.Tag.List(new TagListHandler { }, out var tags))
            {
                throw new GitGetTagsFailException();
            }

            // Tags are all attached to the environment's remote repo rather than to a per-remote
            // repo.
            foreach (var repoTag in tags.Select(t => RepoTag.CreateGitTag(Center.Environment.RemoteRepo, t)))
            {
                repoTargets.Add(repoTag);
                // Tag-typed defaults, plain Tag or the composite tag type, preselect the first tag
                // whose short or canonical name matches, unless a branch was already chosen.
                if (defaultTarget.Type == eSCMIdentityType.Tag
                    || defaultTarget.Type == (eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT)
                    )
                {
                    if (eventArgs.CheckoutTarget == null)
                    {
                        if (defaultTarget.Identity == repoTag.Name
                              || defaultTarget.Identity == repoTag.Git.CanonicalName
                              )
                        {
                            eventArgs.RepoTargets = repoTargets;
                            eventArgs.CheckoutTarget = repoTag;
                        }
                    }
                }
            }

            if (repoTargets.Count == 0)
            {
                // An empty list usually means the clone fetched no refs. The caller is told
                // through the fail delegate with code 199, and no event is raised.
                NotifyFail(option, 199, "Cannot find a valid branch or tag in the local repo, please confirm that you have the relevant access rights to the repository.");
                return false;
            }
            // Assigned again here because RepoTargets is set inside the loops only when a match is
            // found.
            eventArgs.RepoTargets = repoTargets;

            if (eventArgs.CheckoutTarget == null)
            {
                eventArgs.CheckoutTarget = repoTargets.FirstOrDefault();
            }

            // The delegate may replace CheckoutTarget with another entry. A false result, from
            // refusal or user cancellation, aborts the clone.
            if (false == NotifyEventHander(eSCMAction.CloneRepo, option.ChooseCheckoutTargetDelegate, option.UserCanceledDelegate, eventArgs))
            {
                return false;
            }

            // The selection is written back into the shared identity with the composite branch or
            // tag type, so CheckoutToIdentity and CloneToTempFolder route it correctly. A target
            // that is neither branch nor tag changes only the name.
            defaultTarget.Identity = eventArgs.CheckoutTarget.Name;
            if (eventArgs.CheckoutTarget is IRepoBranch)
            {
                defaultTarget.Type = (eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT);
            }
            else if (eventArgs.CheckoutTarget is IRepoTag)
            {
                defaultTarget.Type = (eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT);
            }

            return true;
        }
        /// <summary>
        /// Dispatches on identity type. Each plain type and its composite equivalent reach the same
        /// handler: Head|Zero|GIT for branches, None|Zero|GIT for revisions and None|Head|Zero|GIT
        /// for tags. Any other type returns false.
        /// </summary>
        private bool CheckoutToIdentity(IGit2Accessor git2Accessor, ISCMIdentity identity)
        {
            switch (identity.Type)
            {
                case eSCMIdentityType.UnKnow:
                    {
                        // An unknown type is first resolved by CheckIdentityType, which is
                        // expected to set a concrete type. The switch is then re-entered with that
                        // type.
                        return CheckIdentityType(git2Accessor, identity) && CheckoutToIdentity(git2Accessor, identity);
                    }
                case eSCMIdentityType.Branch:
                case (eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT):
                    {
                        return CheckoutToBranch(git2Accessor, identity);
                    }
                case eSCMIdentityType.Revision:
                case (eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT):
                    {
                        return CheckoutToRevision(git2Accessor, identity);
                    }
                case eSCMIdentityType.Tag:
                case (eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT):
                    {
                        return CheckoutToTag(git2Accessor, identity);
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        /// <summary>
        /// Makes repoRoot hold a bare clone for the cache. The out cloned is true only when the
        /// data came over the network from the cache's first remote URL. Reusing a ready working
        /// copy, or cloning from the local repository cache, leaves it false.
        /// </summary>
        private bool CloneToCache(ISCMCloneOption option, string repoRoot, FeatureCache cache, out bool cloned)
        {
            cloned = false;
            string cacheRepo = default, cacheFolder = default;
            FeatureCache cachedFeature = default;

            // A ready working copy already at repoRoot is kept as is, skipping both the delete and
            // the clone events.
            if (Directory.Exists(repoRoot) && LibGit2.IsWorkingCopy(repoRoot))
            {
                using var accessor = LibGit2.GetLibGit2(repoRoot, repoRoot);
                if (accessor.Reference.Head.IsTracking && accessor.Reference.Head.IsReadable)
                {
                    cloned = false;
                    return true;
                }
            }

            // Anything else at repoRoot, such as a broken or partial clone, is removed recursively
            // before cloning afresh.
            repoRoot.DeleteDirectory(true);

            if (false == NotifyEventHander(eSCMAction.CloneRepo, option.BeginCloneRepoCacheDelegate, option.UserCanceledDelegate, new SCMRepoCloneEventArgs
            {
                Repo = Center.Environment.RemoteRepo,
                Workspace = option.Workspace,
                DownloadTemp = repoRoot,
                Revision = option.Identity
            }))
            {
                return false;
            }

            string url = cache.Remotes.FirstOrDefault().URL;

            // Asks the environment for a local repository cache matching the first remote's URL.
            // On a true result, cacheRepo and cacheFolder are filled in by reference.
            bool needUpdateCache = IXVOTIA.Environment.IXVOTIAEnvironment.SCM.GetRepositoryCache(cache.Remotes.FirstOrDefault().URL, ref cacheRepo, ref cacheFolder, ref cachedFeature);


            cloned = true;

            // The local cache is used only if it is itself a ready working copy. Otherwise the
            // clone falls back to the network URL and cloned stays true.
            if (needUpdateCache && IsRepositoryReady(cacheRepo))
            {
                url = cacheRepo;
                cloned = false;
            }

            // Bare clone with target listing and revision switching turned off, because this copy
            // only serves as the cache, not as the user's workspace.
            if (false == CloneToTempFolder(option, repoRoot, url, true, false, false))
            {
                return false;
            }

            // After cloning from the local cache, its folder is deleted, since repoRoot now holds
            // the same history.
            if (url == cacheRepo)
            {
                cacheFolder.DeleteDirectory(true);
            }

            // The end notification's result is ignored, so the clone cannot be cancelled at this
            // point.
            option.EndCloneRepoCacheDelegate.NotifyEventHander(Client, new SCMRepoCloneEventArgs
            {
                Repo = Center.Environment.RemoteRepo,
                Workspace = option.Workspace,
                DownloadTemp = repoRoot,
                Revision = option.Identity
            });

            return true;
        }
        /// <summary>
        /// Clones url into tempFolder with the remote repo's credentials. IsBare defaults to false
        /// when null, while allowListAvailable and allowSwitchRevision default to true. Returns
        /// false on cancellation, refusal or any error, and reports only non-cancel errors through
        /// FailDelegate.
        /// </summary>
        private bool CloneToTempFolder(ISCMCloneOption option, string tempFolder, string url, bool? IsBare, bool? allowSwitchRevision, bool? allowListAvailable)
        {
            var handler = new CloneHandler
            {
                Url = url,
                UserName = Center.Environment.RemoteRepo.UserName,
                Password = Center.Environment.RemoteRepo.Password,
                IsBare = IsBare.GetValueOrDefault(false),
            };
            // Each started checkout entry with a path is reported as an added non-executable file
            // under the workspace. A false answer from the entry delegate sets Cancel and stops
            // the clone.
            handler.OnClone += (s, e) =>
            {
                if (false == e.Started)
                {
                    return;
                }
                if (string.IsNullOrEmpty(e.PathSpec) == false)
                {
                    var eventArgs = new SCMRepoCheckoutEntryEventArgs
                    {
                        Revision = option.Identity,
                        Repo = Center.Environment.RemoteRepo,
                        Workspace = option.Workspace,
                        Entry = FileSystemEntry.CreateAddedEntry(option.Workspace, option.Workspace.PathCombine(e.PathSpec),
                        false, eTreeEntryTargetMode.NonExecutableFile)
                    };

                    e.Cancel = false == NotifyEventHander(eSCMAction.CloneRepo, option.CheckoutEntryDelegate, option.UserCanceledDelegate, eventArgs);
                }
            };

            // Progress and transfer callbacks are forwarded. In each, a false answer from the
            // progress delegate or the cancel delegate cancels the clone.
            handler.OnProgress += (s, e) =>
            {
                e.Cancel = false == this.NotifyEventHander(eSCMAction.CloneRepo, option.GitCloneOption.ProgressDelegate, option.UserCanceledDelegate,
                    new SCMGitCheckoutProgressEventArgs
                    {
                        Progress = e.ProgressOutput
                    });
            };

            handler.OnTransferProgress += (s, e) =>
            {
                e.Cancel = false == this.NotifyEventHander(eSCMAction.CloneRepo, option.GitCloneOption.TransferProgressDelegate, option.UserCanceledDelegate,
                    new SCMGitCheckoutTransferProgressEventArgs
                    {
                        TotalObjects = e.Progress.TotalObjects,
                        IndexedObjects = e.Progress.IndexedObjects,
                        ReceivedObjects = e.Progress.ReceivedObjects,
                        ReceivedBytes = e.Progress.ReceivedBytes
                    });
            };


            try
            {
                using (var git2accessor = LibGit2.Clone(tempFolder, handler))
                {
                    // Listing runs before the type switch, because the chosen target rewrites
                    // option.Identity's type and name.
                    if (allowListAvailable.GetValueOrDefault(true) && false == ListAvailableCheckoutTargets(git2accessor, Center.Environment.RemoteRepo, option, option.Identity))
                    {
                        return false;
                    }

                    if (allowSwitchRevision.GetValueOrDefault(true) == true)
                    {
                        // After listing, a chosen tag carries the composite tag type. That type,
                        // like the composite revision type, falls to the default case and is
                        // checked out now. A chosen branch keeps its Identity for later.
                        switch (option.Identity.Type)
                        {
                            case eSCMIdentityType.None:
                            case eSCMIdentityType.UnKnow:
                            case (eSCMIdentityType.Zero | eSCMIdentityType.GIT):
                                {
                                    // Types that name no specific target get their identifier
                                    // cleared, so later steps use the clone's default HEAD.
                                    option.Identity.Identity = null;
                                }
                                break;
                            // A branch, revision or tag keeps its Identity, so the caller can
                            // check it out once the remotes are fetched.
                            case eSCMIdentityType.Branch:
                            case eSCMIdentityType.Revision:
                            case eSCMIdentityType.Tag:
                            case (eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT):
                                break;
                            default:
                                {
                                    // Only identity types not in the lists above are resolved and
                                    // checked out here.
                                    if (false == CheckoutToIdentity(git2accessor, option.Identity))
                                    {
                                        // The failure is reported through NotifyFail with the
                                        // identifier, and the clone result is discarded by
                                        // returning false.
                                        NotifyFail(option, ErrorCode.GIT_IDENTIFIER_NOT_FOUND, "Ambiguous argument '{0}': unknown revision or path not in the working tree.", option.Identity.GetIdentifier());
                                        return false;
                                    }
                                }
                                break;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // GitCancelCloneException marks a cancelled clone, so it returns false without
                // reporting a failure.
                if (ex is GitCancelCloneException)
                {
                    return false;
                }

                option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Prepares repoRoot as a cache repository: clone or reuse it, add the cache file's
        /// remotes, fetch them all, then point HEAD at a remote master or the first remote.
        /// Failures after the clone are reported and return false. A failed clone throws
        /// GitLocalCacheNotFoundException.
        /// </summary>
        private bool FetchRepoRemotesToCache(ISCMCloneOption option, string repoRoot, FeatureCache cache)
        {
            if (false == CloneToCache(option, repoRoot, cache, out var cloned))
            {
                throw new GitLocalCacheNotFoundException();
            }

            using (var accessor = LibGit2.GetLibGit2(repoRoot, repoRoot))
            {
                try
                {
                    SyncRemotesByCacheFile(accessor, cache);

                    // Writes to the caller's fetch option so the fetch does not put origin first.
                    // The change persists on the option after this call.
                    option.GitFetchOption.OriginFirst = false;

                    // A failed fetch throws GitFetchFailException. The catch below turns it into a
                    // fail notification and a false result.
                    if (false == FetchRemotes(accessor, option))
                    {
                        throw new GitFetchFailException();
                    }

                    //switch remote
                    ReTrackingHeadToRemoteMasterOrFirst(accessor);

                    return true;
                }
                catch (Exception ex)
                {
                    if (ex is GitCancelCloneException)
                    {
                        return false;
                    }

                    option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                    return false;
                }
            }
        }
        #endregion
    }
}
#pragma warning restore CA1031 // Do not catch general exception types
#pragma warning restore CA1303 // Do not pass literals as localized parameters
