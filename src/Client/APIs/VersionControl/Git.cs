/*
 * Implements the version-control interface for Git on top of a Git2Sharp accessor: applying patch
 * files, staging paths, adding remotes, cloning directly or through a feature cache, and creating
 * commits. Each operation takes an option object and reports through its delegates: begin and end
 * events, per-path or progress events that can cancel, and a fail event. Most failures inside the
 * operations are caught, reported through NotifyFail or the option's FailDelegate, and turned into
 * a false return. Methods that work on an existing repository open an accessor with
 * CreateGit2Accessor in a using block, so it is disposed when the method returns.
 */
using System.Linq;
using IXVOTIA.SCM.Interface;

namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    /// <summary>Class Git.</summary>
    /// <seealso cref="SCMClient.APIs.SCMApi" />
    /// <seealso cref="IVersionControl" />
    internal partial class Git : SCMApi, IVersionControl
    {
        /// <summary>The workspace.</summary>
        private string workspace = null;

        /// <summary>The git dir.</summary>
        private string gitDir = null;

        /// <summary>Initializes a new instance of the <see cref="Git"/> class.</summary>
        /// <param name="client">SCM client.</param>
        /// <param name="center">SCM client center.</param>
        public Git(SCMClient client, SCM.Unit.SCMCenter center) : base(client, center)
        {
            // The workspace path is copied once at construction, so a later change to the
            // environment's workspace does not update this field.
            this.workspace = this.Center.Environment.Workspace;
            // The .git path is derived from the cached workspace at the same moment.
            this.gitDir = IXVOTIA.Common.Utility.FileBrowserUtility.PathCombine(this.workspace, ".git");
        }

        #region IVersionControl Members

        /// <summary>Gets the ability.</summary>
        /// <value>The ability.</value>
        public IXVOTIA.SCM.Interface.IVersionControlAbility Ability
        {
            get
            {
                // A new ability object is built on every read, from the environment's current
                // workspace rather than the cached field, and that value is passed for both
                // arguments.
                return new IXVOTIA.SCM.Client.APIs.VersionControl.Ability.GitAbility(this.Center.Environment.Workspace, this.Center.Environment.Workspace);
            }
        }

        /// <summary>Applies the patch.</summary>
        /// <param name="option">The option.</param>
        /// <returns><c>true</c> if apply changes of the patch file successfully, <c>false</c> otherwise.</returns>
        public bool ApplyPatch(IXVOTIA.SCM.Interface.Option.ISCMApplyPatchOption option)
        {
            // Stays true unless some section fails to apply, so a patch whose sections all apply,
            // or one with no recognised sections, reports success.
            bool applied = true;
            // Each split section is written as its own file under this random temporary folder,
            // which is scoped to the using block.
            using (var temp = new Common.Utility.Random.RandomTempFolder(""))
            {
                // The folder is created explicitly before any section file is written into it.
                IXVOTIA.Common.Utility.FileBrowserUtility.CreateDirectory(temp.Folder, System.IO.FileAttributes.Directory);
                var data = System.IO.File.ReadAllBytes(option.PatchPath);
                // An empty patch file counts as success; returning here still disposes the
                // temporary folder.
                if (data.Length == 0)
                    return true;

                // Each byte becomes one char with the same code, with no text decoding, so the
                // cast back to byte when writing restores the exact bytes; for example 0xC3 0xA9
                // becomes two chars and is written back as 0xC3 0xA9.
                var str = new string(new System.Collections.Generic.List<char>(from b in data select (char)b).ToArray());

                // Finds the start of each file section: "diff", whitespace, any run of characters
                // other than '@', then the first hunk header made only of whitespace, '-', '+',
                // digits and commas, as in "diff --git a/x b/x ... @@ -1,3 +1,4 @@". Text before
                // the hunk header may not contain '@', or that section start is not matched.
                var matchs = System.Text.RegularExpressions.Regex.Matches(str, @"diff\s[^@]+@@(\s|\-|[0-9]|\+|,)+@@", System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
                for (int i = 0; i < matchs.Count; i++)
                {
                    // Section files are named by index, temp0.patch, temp1.patch and so on.
                    var tempPath = IXVOTIA.Common.Utility.FileBrowserUtility.PathCombine(temp.Folder, "temp" + i + ".patch");
                    // A section runs from its match to the next match, and the last one runs to
                    // the end; with matches at 0 and 120 in a 300-char string the lengths are 120
                    // and 180. Text before the first match is never written or applied.
                    var length = (i == matchs.Count - 1) ?
                        str.Length - matchs[i].Index :
                        matchs[i + 1].Index - matchs[i].Index;
                    var s = str.Substring(matchs[i].Index, length);

                    // FileMode.Create overwrites any file left at that path.
                    using (var f = new System.IO.FileStream(tempPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
                    {
                        foreach (var b in from c in s.ToCharArray() select (byte)c)
                            f.WriteByte(b);
                        f.Flush();
                        f.Close();
                    }
                    bool? isBinary = option.Binary;
                    // When the caller does not force binary mode, the flag is taken from the
                    // content of this one section. Otherwise it stays true and binary mode is forced.
                    if (!(option.Binary == true))
                        isBinary = IXVOTIA.Common.Utility.FileBrowserUtility.IsBinaryFile(tempPath);
                    // A fresh patcher is used for each section and disposed after it, whether or
                    // not the apply succeeds.
                    using (var patch = new IXVOTIA.Git2Sharp.Unit.Patch())
                    {
                        try
                        {
                            // Sections are applied against the option's workspace, not the
                            // workspace cached by this class, one at a time in file order.
                            patch.Apply(option.Workspace,
                                        tempPath,
                                        new IXVOTIA.Git2Sharp.Unit.Struct.PatchArgs
                                        {
                                            Backup = option.Backup,
                                            BackupIfMismatch = option.BackupIfMismatch,
                                            Prefix = option.Prefix,
                                            Binary = isBinary,
                                            IgnoreWhitespace = option.IgnoreWhitespace,
                                            Merge = option.Merge,
                                            Strip = option.Strip,
                                            Posix = option.Posix
                                        });
                        }
                        catch (System.Exception ex)
                        {
                            // The failure is reported with the literal code 500, not a named error
                            // code.
                            this.NotifyFail(option, 500, ex);
                            // A section that fails to apply is reported and skipped, so the
                            // remaining sections are still tried. The method then returns false at
                            // the end.
                            applied = false;
                            continue;
                        }
                    }
                }
            }
            return applied;
        }

        /// <summary>Adds the index.</summary>
        /// <param name="option">The option.</param>
        /// <returns>Indicates whether this action was user canceled.</returns>
        public bool AddToIndex(SCM.Interface.Option.ISCMPathOption option)
        {
            using (var accessor = this.CreateGit2Accessor(option))
            {
                // The incoming paths are copied and sorted, so staging and the path specs follow
                // that sorted order rather than the caller's order.
                var paths = option.Paths.ToList();
                var pspec = new System.Collections.Generic.List<string>();
                paths.Sort();
                // Rooted paths inside the Git workspace become relative, rooted paths outside it
                // become null and are filtered out, and relative paths pass unchanged; with
                // workspace C:\w, "C:\w\src\a.cs" becomes "src\a.cs", "D:\x.cs" is dropped and
                // "b.cs" is kept.
                foreach (var p in from p in (from p in paths
                                             select System.IO.Path.IsPathRooted(p) ?
                                             (IXVOTIA.Common.Utility.FileBrowserUtility.IsInside(accessor.GitWorkspace, p) ?
                                             IXVOTIA.Common.Utility.FileBrowserUtility.GetRelativePath(accessor.GitWorkspace, p) : null) : p)
                                  where p != null select p) pspec.Add(p);

                try
                {
                    IXVOTIA.Git2Sharp.Interface.IGit2StatusCollection initial;
                    // The same status options are used for the snapshots before and after staging,
                    // so the two results can be compared; unaltered and ignored files are left out
                    // of both.
                    var statusOpt = new IXVOTIA.Git2Sharp.Unit.GitStruct.Handler.StatusHandler
                    {
                        PathSpec = pspec.ToArray(),
                        IncludeUnaltered = false,
                        IncludeIgnored = false,
                        UnTrackedFilesMode = Git2Sharp.Enum.eUnTrackedFilesMode.Default,
                    };
                    // This first snapshot is the baseline for deciding which entries the staging
                    // changed.
                    var ret = accessor.Status.ShortStatus(statusOpt, out initial);
                    if (!ret)
                        throw new Client.CanceledException.GitGetStatusFailException();

                    // Staging uses the filtered path specs, so rooted paths are staged by their
                    // relative path and those outside the workspace are dropped.
                    foreach (var p in pspec)
                    {
                        // Each path spec is added with its own call, and the caller's force flag
                        // is passed to every one.
                        var addOpt = new IXVOTIA.Git2Sharp.Unit.GitStruct.Handler.FileHandler
                        {
                            PathSpec = p,
                            IsForce = option.IsForce
                        };
                        // The first failed add throws, and paths staged before it stay staged; the
                        // exception is reported by the catch below.
                        if (!accessor.File.Add(addOpt))
                            throw new IXVOTIA.SCM.Client.CanceledException.GitAddIndexFailException();
                    }

                    IXVOTIA.Git2Sharp.Interface.IGit2StatusCollection final;
                    // The second snapshot shows the state after staging.
                    ret = accessor.Status.ShortStatus(statusOpt, out final);
                    if (!ret)
                        throw new Client.CanceledException.GitGetStatusFailException();

                    // An entry is reported if it was absent from the first snapshot or its status
                    // changed; for example a file that was untracked before and is now staged is
                    // reported, while one whose status did not change is not.
                    var stats = from s in final.Infos
                                let f = initial.GetInfo(s.SourcePath)
                                where f == null || f.Status != s.Status
                                select s;
                    // The total count is sent before any per-path event; counting runs the query
                    // once and the loop below runs it again.
                    IXVOTIA.Common.Utility.EventDelegate.NotifyEventHander(option.TotalPathActionsDelegate, this.Client, stats.Count());
                    // When the handler signals cancellation, the loop stops and false is returned,
                    // but the paths already staged remain staged.
                    foreach (var s in stats)
                        if (!this.NotifyEventHander(SCM.Enum.eSCMAction.AddIndex, option.PathActionDelegate, option.UserCanceledDelegate, new SCM.Client.APIs.EventArgs.SCMPathActionEventArgs
                        {
                            Action = SCM.Enum.eSCMAction.AddIndex,
                            Workspace = accessor.GitWorkspace,
                            Entry = FileSystemEntry.CreateFileSystemEntry(s, accessor.GitWorkspace)
                        }))
                            return false;
                }
                catch (System.Exception ex)
                {
                    // Status failures, add failures and other exceptions all end here with the
                    // same general error code.
                    this.NotifyFail(option, ErrorCode.GIT_OPERATION_FAIL, ex);
                    return false;
                }

                return true;
            }
        }

        /// <summary>Adds the remote.</summary>
        /// <param name="option">The option.</param>
        /// <returns>Indicates whether this action was user canceled.</returns>
        public bool AddRemote(IXVOTIA.SCM.Interface.Option.ISCMRemoteOption option)
        {
            using (var accessor = this.CreateGit2Accessor(option))
            {
                try
                {
                    // A false result from the library is turned into an exception so that it goes
                    // through the same reporting path as thrown errors.
                    if (!accessor.Remote.Add(option.RemoteName, option.URL, false))
                        throw new IXVOTIA.SCM.Client.CanceledException.GitAddRemoteFailException();
                }
                catch (System.Exception ex)
                {
                    this.NotifyFail(option, ErrorCode.GIT_OPERATION_FAIL, ex);
                    return false;
                }
                return true;
            }
        }

        /// <summary>Clones to workspace.</summary>
        /// <param name="option">The option.</param>
        /// <returns><c>true</c> if success, otherwise <c>false</c>.</returns>
        public bool CloneToWorkspace(IXVOTIA.SCM.Interface.Option.ISCMCloneOption option)
        {
            // The caller must be logged in before anything touches the disk; a failed login
            // returns false at once.
            if (!this.Center.Login(option))
                return false;

            // The target workspace is created when missing, since the clone writes into it
            // directly.
            if (!System.IO.Directory.Exists(option.Workspace))
                IXVOTIA.Common.Utility.FileBrowserUtility.CreateDirectory(option.Workspace, System.IO.FileAttributes.Directory);

            // The begin event can cancel before any network work; the download location reported
            // is the workspace itself.
            if (!this.NotifyEventHander(IXVOTIA.SCM.Enum.eSCMAction.CloneRepo,
                option.BeginCloneDelegate,
                option.UserCanceledDelegate,
                new IXVOTIA.SCM.Client.APIs.EventArgs.SCMRepoCloneEventArgs
                {
                    Repo = this.Center.Environment.RemoteRepo,
                    Workspace = option.Workspace,
                    DownloadTemp = option.Workspace,
                    Revision = option.Identity
                }))
                return false;

            // URL and credentials come from the environment's remote repository, not from the
            // option; an unset bare flag means a normal working-tree clone.
            var cloneOpt = new Git2Sharp.Unit.GitStruct.Handler.CloneHandler
            {
                Url = this.Center.Environment.RemoteRepo.URL,
                UserName = this.Center.Environment.RemoteRepo.UserName,
                Password = this.Center.Environment.RemoteRepo.Password,
                IsBare = option.GitCloneOption.IsBare == null ? false : option.GitCloneOption.IsBare.Value
            };

            // Checkout notifications are ignored until the clone reports it has started, and only
            // entries with a path produce an event; every entry is reported as an added
            // non-executable file, and a handler returning false sets Cancel to stop the clone.
            cloneOpt.OnClone += (object s, Git2Sharp.Unit.GitStruct.Handler.CloneEventArgs e) =>
            {
                if (!e.Started)
                    return;

                if (!string.IsNullOrEmpty(e.PathSpec))
                    e.Cancel = !this.NotifyEventHander(Enum.eSCMAction.CloneRepo,
                        option.CheckoutEntryDelegate,
                        option.UserCanceledDelegate,
                        new Client.APIs.EventArgs.SCMRepoCheckoutEntryEventArgs()
                        {
                            Revision = option.Identity,
                            Repo = this.Center.Environment.RemoteRepo,
                            Workspace = option.Workspace,
                            Entry = FileSystemEntry.CreateAddedEntry(option.Workspace, IXVOTIA.Common.Utility.FileBrowserUtility.PathCombine(option.Workspace, e.PathSpec), false, IXVOTIA.SCM.Enum.eTreeEntryTargetMode.NonExecutableFile)
                        });
            };

            // Text progress from the remote is forwarded, and the handler's result can cancel the
            // clone.
            cloneOpt.OnProgress += (object s, Git2Sharp.Unit.GitStruct.Handler.FetchEventArgs e) =>
            {
                e.Cancel = !this.NotifyEventHander(Enum.eSCMAction.CloneRepo, option.GitCloneOption.ProgressDelegate,
                    option.UserCanceledDelegate, new Client.APIs.EventArgs.SCMGitCheckoutProgressEventArgs
                    {
                        Progress = e.ProgressOutput
                    });
            };

            // Object and byte counts are forwarded the same way, and can also cancel the clone.
            cloneOpt.OnTransferProgress += (object s, Git2Sharp.Unit.GitStruct.Handler.FetchEventArgs e) =>
            {
                e.Cancel = !this.NotifyEventHander(Enum.eSCMAction.CloneRepo,
                    option.GitCloneOption.TransferProgressDelegate,
                    option.UserCanceledDelegate,
                    new Client.APIs.EventArgs.SCMGitCheckoutTransferProgressEventArgs
                    {
                        TotalObjects = e.Progress.TotalObjects,
                        IndexedObjects = e.Progress.IndexedObjects,
                        ReceivedObjects = e.Progress.ReceivedObjects,
                        ReceivedBytes = e.Progress.ReceivedBytes
                    });
            };

            try
            {
                // The accessor returned by the clone is disposed at the end of this block, before
                // the end event is sent.
                using (var accessor = Git2Sharp.Utility.LibGit2.Clone(option.Workspace, cloneOpt))
                {
                    // The available checkout targets are listed before any checkout; a false
                    // result stops the method without a further fail event.
                    if (!this.ListAvailableCheckoutTargets(accessor, this.Center.Environment.RemoteRepo, option, option.Identity))
                        return false;

                    #region <==Checkout==>
                    // Cases match whole flag values only, so for example Revision without the GIT
                    // flag is not one of these cases and goes to the explicit checkout below.
                    switch (option.Identity.Type)
                    {
                        case SCM.Enum.eSCMIdentityType.None:
                        case SCM.Enum.eSCMIdentityType.BranchDate:
                        case SCM.Enum.eSCMIdentityType.BranchVersion:
                        case SCM.Enum.eSCMIdentityType.Head:
                        case SCM.Enum.eSCMIdentityType.Head | SCM.Enum.eSCMIdentityType.GIT:
                        case SCM.Enum.eSCMIdentityType.Revision | SCM.Enum.eSCMIdentityType.GIT:
                        case SCM.Enum.eSCMIdentityType.RevisionPrefix | SCM.Enum.eSCMIdentityType.GIT:
                        case SCM.Enum.eSCMIdentityType.RevisionPrefix | SCM.Enum.eSCMIdentityType.GIT | SCM.Enum.eSCMIdentityType.ShortenedID:
                            // For these types no extra checkout is done; the identifier is cleared
                            // on the caller's option, so the clone's own checked-out state stands.
                            option.Identity.Identity = null;
                            break;

                        // Any other identity type, a branch or a tag among them, needs an
                        // explicit checkout after the clone. When that checkout fails, the clone
                        // stays on disk and false is returned.
                        default:
                            if (!this.CheckoutToIdentity(accessor, option.Identity))
                            {
                                // The message names the identifier the caller asked for.
                                this.NotifyFail(option, ErrorCode.GIT_IDENTIFIER_NOT_FOUND,
                                    "Ambiguous argument '{0}': unknown revision or path not in the working tree.", option.Identity.GetIdentifier());
                                return false;
                            }
                            break;
                    }
                    #endregion
                }
            }
            catch (System.Exception ex)
            {
                // A cancellation raised through the clone callbacks returns false without sending
                // a fail event.
                if (ex is Git2Sharp.Exceptions.GitCancelCloneException)
                    return false;

                // Any other error, from the clone or the checkout, is sent to the fail delegate
                // with its message.
                IXVOTIA.Common.Utility.EventDelegate.NotifyEventHander(
                    option.FailDelegate, this.Client,
                    new IXVOTIA.SCM.Client.APIs.EventArgs.SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                return false;
            }

            // The end event is sent only after a clone, and any checkout, that succeeded.
            IXVOTIA.Common.Utility.EventDelegate.NotifyEventHander(option.EndCloneDelegate, this.Client, new IXVOTIA.SCM.Client.APIs.EventArgs.SCMRepoCloneEventArgs
            {
                Repo = this.Center.Environment.RemoteRepo,
                Workspace = option.Workspace,
                DownloadTemp = option.Workspace,
                Revision = option.Identity
            });
            return true;
        }

        /// <summary>Clones the with feature cache.</summary>
        /// <param name="option">The option.</param>
        /// <param name="repositoriesDict">The repository dictionary.</param>
        /// <returns><c>true</c> if success, otherwise <c>false</c>.</returns>
        public bool CloneWithFeatureCache(IXVOTIA.SCM.Interface.Option.ISCMCloneOption option, System.Collections.Generic.IReadOnlyDictionary<
            IXVOTIA.SCM.Interface.IRepoBase, IXVOTIA.Environment.Extension.Struct.FeatureListCache.FeatureRepository> repositoriesDict)
        {
            // Login, workspace creation and the begin event follow the same order and cancellation
            // rules as a direct clone.
            if (!this.Center.Login(option))
                return false;

            if (!System.IO.Directory.Exists(option.Workspace))
                IXVOTIA.Common.Utility.FileBrowserUtility.CreateDirectory(option.Workspace, System.IO.FileAttributes.Directory);

            if (!this.NotifyEventHander(IXVOTIA.SCM.Enum.eSCMAction.CloneRepo,
                option.BeginCloneDelegate,
                option.UserCanceledDelegate, new IXVOTIA.SCM.Client.APIs.EventArgs.SCMRepoCloneEventArgs
                {
                    Repo = this.Center.Environment.RemoteRepo,
                    Workspace = option.Workspace,
                    DownloadTemp = option.Workspace,
                    Revision = option.Identity
                }))
                return false;

            IXVOTIA.Environment.Extension.Struct.FeatureCache cache;
            string localLfs;
            // With no repository map, the cache is built from the option's URL alone; an empty URL
            // throws here, outside any try block, so the caller receives the exception.
            if (repositoriesDict == null || repositoriesDict.Count() == 0)
            {
                if (string.IsNullOrEmpty(option.URL))
                    throw new System.ArgumentNullException(IXVOTIA.Common.Utility.CallerUtility.GetMemberName(() => option.URL));
                this.ProduceValidCache(option, new SCM.Settings.RepoBase(option.URL, IXVOTIA.SCM.Enum.eRepositoryType.Git), out localLfs, out cache);
            }
            else
                this.ProduceValidCache(repositoriesDict, out localLfs, out cache);

            // Remotes are first fetched into the local cache and then cloned from it into the
            // workspace; if either step returns false, the method returns false with no end event.
            if (!this.FetchRepoRemotesToCache(option, localLfs, cache)
            || !this.CloneToTempFolder(option, option.Workspace, localLfs, false, true, true))
                return false;

            // The repository is opened at the workspace with the environment's local repository
            // directory name.
            using (var accessor = Git2Sharp.Utility.LibGit2.GetLibGit2(
                        option.Workspace,
                        Common.Utility.FileBrowserUtility.PathCombine(option.Workspace, IXVOTIA.Environment.IXVOTIAEnvironment.Git.LocalRepoDirName)))
            {
                try
                {
                    // Remotes are synced from the cache before fetching, so the fetch below uses
                    // the cached remote list.
                    this.SyncRemotesByCacheFile(accessor, cache);

                    // These two settings are written onto the caller's option object and remain
                    // set after the call.
                    option.GitFetchOption.OriginFirst = true;
                    option.GitFetchOption.FetchTags = true;
                    if (!this.FetchRemotes(accessor, option))
                        throw new Client.CanceledException.GitFetchFailException();

                    // Head is re-pointed to track a remote branch before the identity is resolved,
                    // since resolving a None identity reads head's tracking state.
                    this.ReTrackingHeadToRemoteMasterOrFirst(accessor);
                    if (option.Identity.Type == SCM.Enum.eSCMIdentityType.None)
                    {
                        // With no requested identity, the target is head's tracked branch when
                        // head is tracking, otherwise head's own branch name.
                        var identity = accessor.Reference.Head.IsTracking ?
                            accessor.Reference.Head.BranchInfo.TrackedBranchInfo.Name : accessor.Reference.Head.BranchName;
                        // The resolved name and the Revision type are written back to the caller's
                        // option, so the end event and the caller see the concrete target.
                        option.Identity.Identity = identity;
                        option.Identity.Type = IXVOTIA.SCM.Enum.eSCMIdentityType.Revision;
                        // A hard reset moves the working tree and index to the resolved target,
                        // which discards any local changes in the workspace.
                        var resetOpt = new Git2Sharp.Unit.GitStruct.Handler.CommitResetHandler
                        {
                            GitIdentity = identity,
                            ResetMode = Git2Sharp.Enum.eResetMode.Hard
                        };
                        if (!accessor.Revision.ResetTo(resetOpt))
                            throw new Client.CanceledException.GitResetFailException();
                    }
                    else if (!this.CheckoutToIdentity(accessor, option.Identity))
                        throw new Client.CanceledException.GitCheckoutToRevisionFailException();
                }
                catch (System.Exception ex)
                {
                    // As in the direct clone, cancellation returns false quietly, while other
                    // failures, sync and fetch among them, go to the fail delegate.
                    if (ex is Git2Sharp.Exceptions.GitCancelCloneException)
                        return false;
                    IXVOTIA.Common.Utility.EventDelegate.NotifyEventHander(
                        option.FailDelegate, this.Client,
                        new IXVOTIA.SCM.Client.APIs.EventArgs.SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                    return false;
                }
            }

            IXVOTIA.Common.Utility.EventDelegate.NotifyEventHander(option.EndCloneDelegate, this.Client, new IXVOTIA.SCM.Client.APIs.EventArgs.SCMRepoCloneEventArgs
            {
                Repo = this.Center.Environment.RemoteRepo,
                Workspace = option.Workspace,
                DownloadTemp = option.Workspace,
                Revision = option.Identity
            });
            return true;
        }

        /// <summary>Creates the new commit.</summary>
        /// <param name="option">The option.</param>
        /// <returns>Indicates whether this action was user canceled.</returns>
        public bool CreateNewCommit(IXVOTIA.SCM.Interface.Option.ISCMCommitOption option)
        {
            // An empty message is allowed only when empty commits are allowed; otherwise this
            // throws outside the try block, so the caller gets the exception.
            if (string.IsNullOrEmpty(option.CommitMessage) && !option.GitCommitOption.AllowEmptyCommit)
                throw new System.ArgumentNullException(IXVOTIA.Common.Utility.CallerUtility.GetMemberName(() => option.CommitMessage));

            using (var accessor = this.CreateGit2Accessor(option))
            {
                try
                {
                    // Login retry is turned off on the caller's option before the commit runs, and
                    // the setting is not restored.
                    option.TryToLogin = false;
                    // The begin event is sent before the commit is attempted and cannot cancel it.
                    IXVOTIA.Common.Utility.EventDelegate.NotifyEventHander(option.BeginCommitDelegate, this.Client, new System.EventArgs());
                    var commitOpt = new Git2Sharp.Unit.GitStruct.Handler.CommitCreateHandler
                    {
                        AllowEmptyCommit = option.GitCommitOption.AllowEmptyCommit,
                        AmendPreviousCommit = option.GitCommitOption.AmendPreviousCommit,
                        CommitMessage = option.CommitMessage,
                        IsForce = option.IsForce
                    };
                    // When the library asks for an author identity, the caller's delegate fills a
                    // fresh event object and its three values are copied into the library's
                    // identity as they are, including any left unset.
                    commitOpt.OnQreryUserIdentity += (object s, Git2Sharp.Unit.GitStruct.Handler.UserIdentityEventArgs e) =>
                    {
                        var evnt = new IXVOTIA.SCM.Client.APIs.EventArgs.SCMUserIdentityEventArgs();
                        IXVOTIA.Common.Utility.EventDelegate.NotifyEventHander(option.QueryUserIdentityDelegate, this.Client, evnt);
                        e.GitUserIdentity.Email = evnt.Email;
                        e.GitUserIdentity.Domain = evnt.Domain;
                        e.GitUserIdentity.UserName = evnt.UserName;
                    };
                    // A false result is turned into an exception so that it reaches the fail
                    // delegate like any other error.
                    if (!accessor.Commit.Commit(commitOpt))
                        throw new Client.CanceledException.GitCreateCommitFailException();
                    // The end event is sent only after a successful commit.
                    IXVOTIA.Common.Utility.EventDelegate.NotifyEventHander(option.EndCommitDelegate, this.Client, new System.EventArgs());
                }
                catch (System.Exception ex)
                {
                    IXVOTIA.Common.Utility.EventDelegate.NotifyEventHander(
                        option.FailDelegate, this.Client,
                        new IXVOTIA.SCM.Client.APIs.EventArgs.SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                    return false;
                }

                return true;
            }
        }

        #endregion
    }
}
