/*
 * Provides three Git operations for the SCM client: exporting a repository into the workspace,
 * fetching remotes, and listing branches, all through an IGit2Accessor. Export checks the zip
 * options and logs in if needed. It then clones the remote repository into a random temp folder,
 * or opens the local workspace repository. After checking the head and the requested identity, it
 * hands off to a path export or a whole-repository export. Fetch filters and orders the remotes,
 * then logs in and fetches each one. Branch listing validates the requested identity, then filters
 * branches by mode, remote name and identity. Failures go to FailDelegate and the method returns
 * false; a handler that reports false sets e.Cancel.
 */
namespace IXVOTIA.SCM.Client.APIs.VersionControl {
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using IXVOTIA.Common.Utility;
    using IXVOTIA.Common.Utility.Random;
    using IXVOTIA.Environment.Extension;
    using IXVOTIA.Git2Sharp;
    using IXVOTIA.Git2Sharp.Exceptions;
    using IXVOTIA.Git2Sharp.Interface;
    using IXVOTIA.Git2Sharp.Unit.GitStruct;
    using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
    using IXVOTIA.Git2Sharp.Utility;
    using IXVOTIA.SCM.Client;
    using IXVOTIA.SCM.Client.APIs.EventArgs;
    using IXVOTIA.SCM.Client.CanceledException;
    using IXVOTIA.SCM.Enum;
    using IXVOTIA.SCM.Interface;
    using IXVOTIA.SCM.Interface.Option;
    using IXVOTIA.SCM.Interface.Repo;

    #endregion using directives

    /// <summary>
    /// Definition of the Git supporting.
    /// </summary>
    internal partial class Git : SCMApi, IVersionControl {
        #region APIs

        #region Export

        /// <summary>
        /// Export the specified remote repository to the workspace.
        /// </summary>
        /// <param name="option"> The option of the export command. </param>
        /// <returns> True if the operation is successful otherwise false. </returns>
        public bool ExportToWorkspace(ISCMExportOption option) {
            // Only checked when zipping is requested: a blank filename, or one containing invalid
            // path characters, fails before any login or download. For example, Zip=true with
            // Filename "   " fails here, while Zip=false skips the filename check entirely.
            if (option.Zip.Zip == true) if (String.IsNullOrWhiteSpace(option.Zip.Filename) || option.Zip.Filename.HasInvalidPathChars()) {
                    // !! EVENT !! [Begin]
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(ErrorCode.INVALID_FILE_NAME_FOR_EXPORT_ZIP_FILE, "Must specify the valid filename for the zip file."), null);
                    // !! EVENT !! [End]

                    return false;               // Error!
                }

            // Login happens only when a URL is given and no repository is set up yet. If a remote
            // or local repository already exists, that environment is reused as it stands. A
            // failed login returns false without raising FailDelegate from this method.
            if (!String.IsNullOrEmpty(option.URL) && Center.Environment.RemoteRepo == null && Center.Environment.LocalRepo == null)
                if (!Center.Login(option))
                    return false;

            // Create the downloading temp folder.
            using (RandomTempFolder tempFolder = new RandomTempFolder("")) {
                // The clone target is created before LibGit2.Clone writes into it. The same folder
                // is reported to listeners as both Workspace and DownloadTemp.
                FileBrowserUtility.CreateDirectory(tempFolder.Folder, FileAttributes.Directory);

                // Both are set by whichever branch below runs, remote clone or local open. The
                // later code relies on libGit2 being non-null, so every other branch returns
                // before reaching it.
                IRepo repo = null;
                // The accessor chosen here is disposed by the later using block once the identity
                // check and export have run.
                IGit2Accessor libGit2 = null;

                // A remote repository wins over a local one. If neither is set, there is nothing
                // to export from, and the export fails with -300.
                if (Center.Environment.RemoteRepo != null) {
                    // En: This is a downloading process. This is NOT a checkout process when using Git client -- in order to distinguish with BMC client flows.
                    // To download the Git version control sources from the specified paths. to the sandbox.
                    // !! EVENT !! [Try Notify And Check User Canceled]
                    if (!this.NotifyEventHander(eSCMAction.ExportRepo,
                                                option.BeginCloneDelegate,
                                                option.UserCanceledDelegate,
                                                new SCMRepoCloneEventArgs {
                                                    Repo = Center.Environment.RemoteRepo,
                                                    Workspace = tempFolder.Folder,
                                                    DownloadTemp = tempFolder.Folder,
                                                    Revision = option.Identity
                                                }
                        ))
                        return false;

                    // Git2Sharp clones.
                    CloneHandler remote = new CloneHandler {
                        Url = Center.Environment.RemoteRepo.URL,
                        UserName = Center.Environment.RemoteRepo.UserName,
                        Password = Center.Environment.RemoteRepo.Password,
                        IsBare = option.GitCloneOption.IsBare ?? true,
                    };
                    // Setup new event handler.
                    remote.OnClone += (s, e) => {
                        // Clone notifications that have not started are ignored, so listeners only
                        // see entries that are actually being written.
                        if (!e.Started) return;

                        // !! EVENT !! [Try Notify And Check User Canceled]
                        // Notify caller user now is processing the checkout task.
                        if (!String.IsNullOrEmpty(e.PathSpec)) {
                            // Each checked-out path is reported as an added, non-executable file
                            // entry under the temp folder. A listener that returns false, or
                            // reports a user cancel, sets e.Cancel and so stops the clone.
                            SCMRepoCheckoutEntryEventArgs checkoutEntryEventArgs = new SCMRepoCheckoutEntryEventArgs {
                                Revision = option.Identity,
                                Repo = Center.Environment.RemoteRepo,
                                Workspace = tempFolder.Folder,
                                Entry = FileSystemEntry.CreateAddedEntry(
                                    tempFolder.Folder,
                                    tempFolder.Folder.PathCombine(e.PathSpec),
                                    false,
                                    eTreeEntryTargetMode.NonExecutableFile
                                )
                            };
                            // Notify the Client:
                            e.Cancel = !this.NotifyEventHander(eSCMAction.ExportRepo, option.CheckoutEntryDelegate, option.UserCanceledDelegate, checkoutEntryEventArgs);
                        }
                    };
                    // Progress text from the clone goes to ProgressDelegate. A false result from
                    // the notification cancels the clone, and that cancel then surfaces in the
                    // catch below.
                    remote.OnProgress += (s, e) => {
                        // !! EVENT !! [Try Notify And Check User Canceled]
                        e.Cancel = !this.NotifyEventHander(eSCMAction.ExportRepo,
                                                           option.GitCloneOption.ProgressDelegate,
                                                           option.UserCanceledDelegate,
                                                           new SCMGitCheckoutProgressEventArgs {
                                                               Progress = e.ProgressOutput
                                                           });
                    };
                    // Object and byte counters are copied one by one into the event args. As with
                    // progress, a false notification result requests cancellation of the clone.
                    remote.OnTransferProgress += (s, e) => {
                        // !! EVENT !! [Try Notify And Check User Canceled]
                        e.Cancel = !this.NotifyEventHander(eSCMAction.ExportRepo,
                                                           option.GitCloneOption.TransferProgressDelegate,
                                                           option.UserCanceledDelegate,
                                                           new SCMGitCheckoutTransferProgressEventArgs {
                                                               TotalObjects = e.Progress.TotalObjects,
                                                               IndexedObjects = e.Progress.IndexedObjects,
                                                               ReceivedObjects = e.Progress.ReceivedObjects,
                                                               ReceivedBytes = e.Progress.ReceivedBytes
                                                           });
                    };
                    // repo is assigned before the clone, so it already refers to the remote
                    // repository even if the clone throws. On that path the method returns before
                    // repo is used.
                    try {
                        // Treat this repository is download.
                        repo = Center.Environment.RemoteRepo;
                        libGit2 = LibGit2.Clone(tempFolder.Folder, remote);
                    } catch (Exception ex) {
                        // A cancel coming from one of the handlers above is treated as a user
                        // choice. It returns false without a FailDelegate notification.
                        if (ex is GitCancelCloneException)
                            return false;

                        // Any other clone error, such as a network or authentication failure, is
                        // reported as GIT_OPERATION_FAIL with the exception message.
                        EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message), null);

                        return false;
                    }

                    // End-of-clone notification is sent directly rather than through the
                    // cancel-checking helper, so listeners cannot cancel at this point. Its
                    // Workspace and DownloadTemp are Center.Environment.Workspace, not the temp
                    // folder used for the clone.
                    EventDelegate.NotifyEventHander(option.EndCloneDelegate,
                        this.Client,
                        new SCMRepoCloneEventArgs {
                                                      Repo = Center.Environment.RemoteRepo,
                                                      Workspace = Center.Environment.Workspace,
                                                      DownloadTemp = Center.Environment.Workspace,
                                                      Revision = option.Identity
                                                  },
                        null
                        );
                } else if (Center.Environment.LocalRepo != null) {
                    // Treat this repository is download.
                    repo = Center.Environment.LocalRepo;
                    // With no remote repository, the existing workspace is opened directly, using
                    // its .git folder as the repository directory.
                    libGit2 = LibGit2.GetLibGit2(Center.Environment.Workspace, Center.Environment.Workspace.PathCombine(".git"));
                } else {
                    // Reached only when neither a remote nor a local repository exists, even after
                    // the optional login above.
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(ErrorCode.NO_URL_SPECIFIED_TO_EXPORT, "No URL specified to export."), null);

                    return false;               // Error!
                }

                // Both early-return checks below return false directly, so result only changes
                // through one of the two export calls.
                bool result = true;
                // Disposing the accessor here covers both the early returns and the normal path.
                // The temp folder's own using is still open at this point.
                using (libGit2) {
                    // An empty head revision means the repository has no commits, so there is
                    // nothing to resolve an identity against.
                    if (String.IsNullOrEmpty(libGit2.Reference.Head.Revision)) {
                        // !! EVENT !! [Begin]
                        EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(ErrorCode.GIT_COMMITS_IS_EMPTY, "No commits in the GIT working tree."), null);
                        // !! EVENT !! [End]

                        return false;               // Error!
                    }

                    // Validate the identifier and revision.
                    if (!this.CheckExportIdentityType(libGit2, option.Identity)) {
                        // !! EVENT !! [Begin]
                        EventDelegate.NotifyEventHander(option.FailDelegate,
                                                        this.Client,
                                                        new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND,
                                                                             $"Ambiguous argument '{option.Identity.GetIdentifier()}': unknown revision or path not in the working tree."
                                                                            ),
                                                        null);
                        // !! EVENT !! [End]

                        return false;               // Error!
                    }

                    // A non-empty Paths list limits the export to those paths. A null or empty
                    // list exports the whole repository.
                    if (option.Paths != null && option.Paths.Count > 0)
                        result = this.ExportPathsToWorkspace(libGit2, repo, option);
                    else
                        result = this.ExportRepoToWorkspace(libGit2, repo, option);
                }

                // The export result is returned from inside the temp folder's using, so the folder
                // is disposed right after.
                return result;
            }
        }

        #endregion Export

        #region Fetch

        /// <summary>
        /// Fetch the remote.
        /// </summary>
        /// <param name="option"> The option of the fetch. </param>
        /// <returns> True if the operation is successful otherwise false. </returns>
        public bool FetchRemotes(ISCMFetchOption option) {
            // The try sits inside the using, so any exception is turned into a FailDelegate event
            // and the accessor is still disposed.
            using (IGit2Accessor libGit2 = this.CreateGit2Accessor(option)) {
                try {
                    List<IGit2RemoteInfo> remotes;
                    // A failed remote listing is thrown and caught below, and reported as
                    // GIT_OPERATION_FAIL.
                    if (!libGit2.Remote.List(out remotes)) throw new GitGetRemotesFailException();

                    List<IGit2RemoteInfo> remoteList;
                    // A blank RemoteName selects every remote. Otherwise the name must match
                    // exactly and case-sensitively. An unknown name leaves an empty list, and the
                    // method returns true without fetching anything.
                    remoteList = String.IsNullOrWhiteSpace(option.GitFetchOption.RemoteName) ? remotes : remotes.Where(r => r.Name == option.GitFetchOption.RemoteName).ToList();
                    // OriginFirst null is treated as true. "origin" sorts before all others and
                    // the rest go in current-culture name order. For example {"b","origin","a"}
                    // becomes {"origin","a","b"}.
                    if (option.GitFetchOption.OriginFirst ?? true)
                        remoteList.Sort((x, y) => x.Name == "origin" ? -1 : (y.Name == "origin" ? 1 : x.Name.CompareTo(y.Name)));

                    // Remotes are handled in order. One without a fetch URL is reported and
                    // skipped, and the loop goes on. A login failure, a cancel or a fetch error
                    // stops the whole loop.
                    foreach (IGit2RemoteInfo remote in remoteList) {
                        if (String.IsNullOrEmpty(remote.FetchUrl)) {
                            // !! EVENT !! [Begin]
                            EventDelegate.NotifyEventHander(option.FailDelegate,
                                                            this.Client,
                                                            new SCMFailEventArgs(201,
                                                                                 $"GIT remote ('{remote.Name}') doesn't have fetch URL."
                                                                                ),
                                                            null);
                            // !! EVENT !! [End]
                        } else {
                            // option.URL is overwritten for each remote so that Center.Login
                            // targets that remote. After the call, option.URL holds the URL of the
                            // last remote that was logged into.
                            option.URL = remote.FetchUrl;
                            // A login failure returns false without a FailDelegate event from this
                            // method. Any remotes not yet fetched are left untouched.
                            if (!Center.Login(option))
                                return false;

                            // !! EVENT !! [Try Notify And Check User Canceled]
                            if (!this.NotifyEventHander(eSCMAction.FetchRemote,
                                                       option.BeginFetchDelegate,
                                                       option.UserCanceledDelegate,
                                                       new SCMRepoEventArgs { Repo = Center.Environment.RemoteRepo }))
                                return false;

                            // Credentials come from the option's Username and Password, not from
                            // Center.Environment. The remote is addressed by its alias name rather
                            // than by its URL.
                            FetchHandler fetch = new FetchHandler {
                                Alias = remote.Name,
                                UserName = option.Username,
                                Password = option.Password,
                                FetchTags = option.GitFetchOption.FetchTags
                            };
                            // Setup new event handler.
                            fetch.OnProgress += (s, e) => {
                                // !! EVENT !! [Try Notify And Check User Canceled]
                                e.Cancel = !this.NotifyEventHander(eSCMAction.FetchRemote,
                                                                   option.GitFetchOption.ProgressDelegate,
                                                                   option.UserCanceledDelegate,
                                                                   new SCMGitCheckoutProgressEventArgs { Progress = e.ProgressOutput });
                            };
                            // Transfer counters go to TransferProgressDelegate. A false
                            // notification result cancels the fetch, and Fetch then returns false.
                            fetch.OnTransferProgress += (s, e) => {
                                // !! EVENT !! [Try Notify And Check User Canceled]
                                e.Cancel = !this.NotifyEventHander(eSCMAction.FetchRemote,
                                                                   option.GitFetchOption.TransferProgressDelegate,
                                                                   option.UserCanceledDelegate,
                                                                   new SCMGitCheckoutTransferProgressEventArgs {
                                                                       TotalObjects = e.Progress.TotalObjects,
                                                                       IndexedObjects = e.Progress.IndexedObjects,
                                                                       ReceivedObjects = e.Progress.ReceivedObjects,
                                                                       ReceivedBytes = e.Progress.ReceivedBytes
                                                                   });
                            };

                            // A failed or cancelled fetch throws. The catch below reports it as
                            // GIT_OPERATION_FAIL and stops the remaining remotes.
                            if (!libGit2.Remote.Fetch(fetch)) throw new GitFetchFailException();

                            // Tags are synchronized only for the first remote in the filtered,
                            // ordered list, which is "origin" when OriginFirst applies and it is
                            // present. KeepLocalTagsOnSync=false makes the remote's tags win over
                            // local ones.
                            if (option.GitFetchOption.FetchTags == true && remote.Name == remoteList.First().Name)
                                if (!libGit2.Tag.SyncFromRepository(new TagFetchHandler {
                                    Alias = remote.Name,
                                    UserName = option.Username,
                                    Password = option.Password,
                                    KeepLocalTagsOnSync = false                 // Synchronous the tag from remote.
                                })) throw new GitFetchTagsFailException();

                            // Sent once for each remote that was fetched. It carries empty
                            // EventArgs and cannot cancel the remaining remotes.
                            EventDelegate.NotifyEventHander(option.EndFetchDelegate, this.Client, new System.EventArgs(), null);
                        }
                    }
                } catch (Exception ex) {
                    // !! EVENT !! [Begin]
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message), null);
                    // !! EVENT !! [End]

                    return false;                   // Error!
                }

                // Returns true even if some remotes were skipped for lacking a fetch URL. Those
                // remotes were only reported through FailDelegate.
                return true;
            }
        }

        #endregion Fetch

        #region List(IBranch)

        /// <summary>
        /// List the branch. (Using Git2Sharp)
        /// </summary>
        /// <param name="option"> The option of listing sandbox. </param>
        /// <param name="branches"> The collection of the listed branches. </param>
        /// <returns> True if the operation is successful otherwise False. </returns>
        public bool GetBranches(ISCMBranchListOption option, out IReadOnlyCollection<IRepoBranch> branches) {
            // The output is set to this list at once, so the caller never receives null. After a
            // failure or cancel, it holds whatever branches were added so far.
            var temp = new List<IRepoBranch>();
            branches = temp;

            // Any exception inside the try becomes a GIT_OPERATION_FAIL event, and the accessor is
            // still disposed.
            using (IGit2Accessor libGit2 = this.CreateGit2Accessor(option)) {
                try {
                    // This first switch only validates the identity. Revision-like and branch-like
                    // types need a non-blank Identity, None means no filter, and any other type or
                    // flag combination is rejected.
                    switch (option.SpecifiedBranch.Type) {
                        case eSCMIdentityType.Revision:         // a Git revision(zero and None).
                        case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                            // break means the identity is usable. A blank identity falls through
                            // to the failure event and return below.
                            if (!String.IsNullOrWhiteSpace(option.SpecifiedBranch.Identity)) break;

                            // !! EVENT !! [Begin]
                            EventDelegate.NotifyEventHander(option.FailDelegate,
                                                            this.Client,
                                                            new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND,
                                                                                 $"Ambiguous argument '{option.SpecifiedBranch.GetIdentifier()}': unknown revision not in the working tree."
                                                                                ),
                                                            null);
                            // !! EVENT !! [End]
                            return false;               // Error!
                        // Branch-like identities are later matched against a branch's Name or
                        // CanonicalName, so a blank value could never match.
                        case eSCMIdentityType.Branch:           // A branch.
                        case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:      // A Git 'Head' (zero and None).
                            if (!String.IsNullOrWhiteSpace(option.SpecifiedBranch.Identity)) break;

                            // !! EVENT !! [Begin]
                            EventDelegate.NotifyEventHander(option.FailDelegate,
                                                            this.Client,
                                                            new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND,
                                                                                 $"Ambiguous argument '{option.SpecifiedBranch.GetIdentifier()}': unknown branch not in the working tree."
                                                                                ),
                                                            null);
                            // !! EVENT !! [End]
                            return false;               // Error!
                        // Plain None needs no identity. The second switch has no case for it, so
                        // no identity filter is applied.
                        case eSCMIdentityType.None:
                            break;
                        // Catches every other value, including flag combinations that differ from
                        // the two combined labels above.
                        default:
                            // !! EVENT !! [Begin]
                            EventDelegate.NotifyEventHander(option.FailDelegate,
                                                            this.Client,
                                                            new SCMFailEventArgs(ErrorCode.INVALID_IDENTITY_TYPE,
                                                                                 $"Specify an invalid identifiers for branch identity ({option.SpecifiedBranch.GetIdentifier()})."
                                                                                ),
                                                            null);
                            // !! EVENT !! [End]

                            return false;                       // Error!
                    }

                    // Remotes are listed so each branch can later be tied to the remote whose name
                    // matches its RemoteName.
                    List<IGit2RemoteInfo> remotes;
                    if (!libGit2.Remote.List(out remotes)) throw new GitGetRemotesFailException();

                    List<IGit2BranchInfo> branchInfos;
                    // A failed listing throws, and the catch reports it as GIT_OPERATION_FAIL.
                    if (!libGit2.Branch.List(out branchInfos)) throw new GitGetBranchesFailException();

                    // Detached state?
                    if (libGit2.Reference.Head.IsDetached) {
                        // This head is not a branch.
                        if (option.ListMode.GetValueOrDefault(eBranchListMode.All).HasFlag(eBranchListMode.Local)) {
                            // A detached head is added as a pseudo-branch of a local repository,
                            // whenever the list mode includes Local. A null ListMode counts as
                            // All. This entry skips the remote-name and identity filters applied
                            // to the real branches below.
                            IRepoBranch detachedHead = Settings.RepoBranch.CreateGitBranch(Settings.Repo.CreateGitLocalRepo(), libGit2.Reference.Head.BranchInfo);
                            temp.Add(detachedHead);
                            // Use the delegate:
                            if (!this.NotifyEventHander(eSCMAction.ListBranch,
                                    option.ListBranchesDelegate,
                                    option.UserCanceledDelegate,
                                    new SCMBranchEventArgs {
                                        Branch = detachedHead
                                    })
                            ) {
                                // A cancel here returns before any real branch is listed, leaving
                                // only the detached head in the output.
                                return false;
                            }
                        }
                    }

                    // List.ForEach cannot break, so this flag makes the remaining callbacks return
                    // early once a listener cancels.
                    bool cancel = false;
                    branchInfos.ForEach((b) => {
                        if (cancel) return;
                        // Branches with blank names are never listed or reported.
                        if (String.IsNullOrWhiteSpace(b.Name)) return;
                        // Local branches need the Local flag, remote branches need the Remote
                        // flag, and the default mode All includes both.
                        if (b.IsLocal) {
                            // List local branches.
                            if (!option.ListMode.GetValueOrDefault(eBranchListMode.All).HasFlag(eBranchListMode.Local)) return;
                        }
                        if (!b.IsLocal) {
                            // List remote branches.
                            if (!option.ListMode.GetValueOrDefault(eBranchListMode.All).HasFlag(eBranchListMode.Remote)) return;
                        }
                        // A branch whose RemoteName differs, ignoring case, is dropped only when
                        // the mode includes Remote. With the default All and RemoteName "origin",
                        // a branch of "upstream" is skipped. With Local only, nothing is filtered
                        // by remote name.
                        if (!String.IsNullOrWhiteSpace(option.GitBranchListOption.RemoteName))
                            if (!String.Equals(b.RemoteName, option.GitBranchListOption.RemoteName, StringComparison.InvariantCultureIgnoreCase)) {
                                if (option.ListMode.GetValueOrDefault(eBranchListMode.All).HasFlag(eBranchListMode.Remote)) return;
                            }
                        // Branch-like identities match Name or CanonicalName, ignoring case.
                        // Revision-like identities match a commit SHA prefix, so Identity "a1b2"
                        // matches a CommitSha starting "A1B2".
                        switch (option.SpecifiedBranch.Type) {
                            case eSCMIdentityType.Branch:           // A branch.
                            case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:      // A Git 'Head' (zero and None).
                                // Is it the specified identifier?
                                if (!String.Equals(b.Name, option.SpecifiedBranch.Identity, StringComparison.InvariantCultureIgnoreCase) &&
                                    !String.Equals(b.CanonicalName, option.SpecifiedBranch.Identity, StringComparison.InvariantCultureIgnoreCase)
                                ) return;
                                break;
                            case eSCMIdentityType.Revision:         // a Git revision(zero and None).
                            case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                // Commit SHA may be the short SHA.
                                if (String.IsNullOrWhiteSpace(b.CommitSha) ||
                                    !b.CommitSha.StartsWith(option.SpecifiedBranch.Identity, StringComparison.InvariantCultureIgnoreCase)) return;
                                break;
                        }

                        // The repository is built from the remote named by the branch's
                        // RemoteName. When no remote has that name, FirstOrDefault passes null to
                        // CreateGitRepo.
                        IRepoBranch branch = Settings.RepoBranch.CreateGitBranch(Settings.Repo.CreateGitRepo(remotes.FirstOrDefault(r => r.Name == b.RemoteName)), b);
                        temp.Add(branch);
                        // Each branch is added to the output before the listener sees it. So a
                        // cancel keeps the branch that triggered it in the output.
                        cancel = !this.NotifyEventHander(eSCMAction.ListBranch,
                                                          option.ListBranchesDelegate,
                                                          option.UserCanceledDelegate,
                                                          new SCMBranchEventArgs {
                                                              Branch = branch
                                                          }
                        );
                    });

                    // A listener cancel returns false without a FailDelegate event. The output
                    // keeps every branch added up to that point.
                    if (cancel) return false;
                } catch (Exception ex) {
                    // !! EVENT !! [Begin]
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message), null);
                    // !! EVENT !! [End]

                    return false;                               // Error!
                }

                // Reaching here means validation passed and no listener cancelled, even if no
                // branch matched the filters.
                return true;
            }            // using
        }
        #endregion List(IBranch)

        #endregion APIs
    }
}
