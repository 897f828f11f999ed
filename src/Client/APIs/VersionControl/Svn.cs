/*
 * Implements the Subversion side of the version-control interface on top of SharpSvn. Each
 * operation builds its own ExtendSvnClient and disposes it when the call ends. Most public methods
 * follow one route: read the working copy's info to learn its URL, log in through Center, give the
 * client the credentials, check server permissions, and turn the requested identity into a URL and
 * revision with GetCheckoutIdentity. They then act, raising option delegates that can cancel the
 * work. Patches and diffs are built by filling two temporary folders, a for the before side and b
 * for the after side, from the repository and the working copy, then diffing the two folders.
 * Failures are reported through NotifyFail with a numeric code and end as a false return.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Glob;
using IXVOTIA.Common.Utility.Random;
using static IXVOTIA.Environment.Extension.Struct.FeatureListCache;
using IXVOTIA.Git2Sharp.Unit;
using IXVOTIA.Git2Sharp.Unit.Struct;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.SCM.Settings;
using IXVOTIA.SCM.Unit;
using IXVOTIA.Svn.Extensions;
using IXVOTIA.Svn.Extensions.Enum;
using Ionic.Zip;
using Ionic.Zlib;
using SharpSvn;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Settings = IXVOTIA.SCM.Settings;

namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    /// <summary>
    /// The class keeps no fields of its own. Shared state comes from the base members Center and
    /// Client, and every call makes its own SharpSvn client, so calls share nothing at the client
    /// level beyond what Center holds between them.
    /// </summary>
    internal class Svn : SCMApi, IVersionControl
    {
        #region Constructor
        public Svn(SCMClient client, SCMCenter center) : base(client, center)
        {
        }
        #endregion

        #region IVersionControl Method
        /// <summary>
        /// A new SvnAbility is built on every read, with the workspace path passed for both
        /// constructor arguments, so a caller that keeps the result sees the workspace as it was at
        /// that read.
        /// </summary>
        public IVersionControlAbility Ability
        {
            get { return new VersionControl.Ability.SvnAbility(Center.Environment.Workspace, Center.Environment.Workspace); }
        }

        /// <summary>
        /// Splits a patch that covers many files into one temporary patch per diff section and
        /// applies each section to option.Workspace on its own, so a section that fails does not
        /// stop the ones after it. The method returns true once every section has been tried,
        /// whether or not some failed; each failure goes to NotifyFail with code 500. An empty
        /// patch file returns true before anything is split.
        /// </summary>
        public bool ApplyPatch(ISCMApplyPatchOption option)
        {
            // The temp folder holds the split pieces, named temp0.patch, temp1.patch and so on,
            // and lives only for this call.
            using (RandomTempFolder tempFolder = new RandomTempFolder(""))
            {
                FileBrowserUtility.CreateDirectory(tempFolder.Folder, FileAttributes.Directory);

                byte[] Bytes = File.ReadAllBytes(option.PatchPath);
                if (Bytes.Length == 0)
                    return true;//empty file
                string PatchContent = new string(new List<char>(Bytes.Select(b => (char)b)).ToArray());

                // A section starts at "diff" plus whitespace and runs over text without '@' up to
                // the first hunk header. The match ends after the closing "@@" of that header,
                // whose body may hold only whitespace, digits, '+', '-' and ','. Only the start
                // index of each match is used, and text before the first match is not written to
                // any piece.
                var DiffMatches = Regex.Matches(PatchContent, @"diff\s[^@]+@@(\s|\-|[0-9]|\+|,)+@@", RegexOptions.Multiline | RegexOptions.CultureInvariant);
                for (int i = 0; i < DiffMatches.Count; i++)
                {
                    #region Split patch
                    string TempPatchPath = FileBrowserUtility.PathCombine(tempFolder.Folder, $"temp{i}.patch");
                    // A piece runs from its match start to the next match start, and the last
                    // piece runs to the end of the text. Example: matches at 0 and 120 in a
                    // 300-char patch give pieces of length 120 and 180.
                    int length = (i == (DiffMatches.Count - 1)) ? PatchContent.Length - DiffMatches[i].Index : DiffMatches[i + 1].Index - DiffMatches[i].Index;
                    string SplitedContent = PatchContent.Substring(DiffMatches[i].Index, length);
                    using (var fs = new FileStream(TempPatchPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        foreach (byte b in SplitedContent.ToCharArray().Select(c => (byte)c))
                            fs.WriteByte(b);

                        fs.Flush();
                        fs.Close();
                    }
                    #endregion

                    // A Binary of true is passed on as it is. The lifted ! on a null Binary gives
                    // null, which ?? turns into true, so binary detection on the piece's own bytes
                    // runs when Binary is unset or false.
                    bool? BinaryFile = option.Binary;
                    if (!option.Binary ?? true)
                        BinaryFile = FileBrowserUtility.IsBinaryFile(TempPatchPath);

                    // A new Patch helper is made for each piece and disposed after it, so nothing
                    // carries over from one piece to the next.
                    using (IXVOTIA.Git2Sharp.Unit.Patch PatchHelper = new IXVOTIA.Git2Sharp.Unit.Patch())
                    {
                        try
                        {
                            PatchHelper.Apply(option.Workspace, TempPatchPath, new PatchArgs()
                            {
                                Backup = option.Backup,
                                BackupIfMismatch = option.BackupIfMismatch,
                                Prefix = option.Prefix,
                                Binary = BinaryFile,
                                IgnoreWhitespace = option.IgnoreWhitespace,
                                Merge = option.Merge,
                                Strip = option.Strip,
                                Posix = option.Posix
                            });
                        }
                        catch (Exception ex)
                        {
                            // The failing piece is reported and the loop moves on to the next one;
                            // pieces applied earlier stay applied.
                            NotifyFail(option, 500, ex);
                            continue;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Schedules option.Paths for addition (svn add), with their unversioned parents and
        /// children. Paths are taken relative to option.Workspace, and paths outside it are
        /// skipped. Once the add is done, TotalPathActions gets the number of entries added and
        /// PathAction is raised for each, which can stop the reporting.
        /// </summary>
        public bool AddToIndex(ISCMPathOption option)
        {
            //parse path if path is not presented.
            if (string.IsNullOrWhiteSpace(option.Workspace))
                option.Workspace = Center.Environment.Workspace;

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    List<IFileSystemEntry> added = new List<IFileSystemEntry>();
                    // Each "A" line svn prints names one entry it scheduled.
                    Client.Notify += (object s, SvnNotifyEventArgs e) =>
                    {
                        if (string.IsNullOrEmpty(e.Path))
                            return;
                        added.Add(FileSystemEntry.CreateAddedEntry(option.Workspace, e.FullPath, e.NodeKind == SvnNodeKind.Directory, eTreeEntryTargetMode.NonExecutableFile));
                    };

                    foreach (string path in option.Paths.Select(p => FileBrowserUtility.GetFullPath(option.Workspace, p)).Where(p => FileBrowserUtility.IsUnderDirectory(option.Workspace, p)))
                    {
                        // Force lets a path that is already versioned pass and adds the unversioned
                        // items under it; IsForce also adds items that the ignore lists would skip.
                        if (Client.Add(path, new SvnAddArgs()
                        {
                            Depth = SvnDepth.Infinity,
                            Force = true,
                            NoIgnore = option.IsForce,
                            AddParents = true,
                        }) == false)
                            throw new CanceledException.SvnAddIndexFailException();
                    }

                    EventDelegate.NotifyEventHander(option.TotalPathActionsDelegate, this.Client, added.Count);
                    foreach (IFileSystemEntry entry in added)
                    {
                        if (NotifyEventHander(eSCMAction.AddIndex, option.PathActionDelegate, option.UserCanceledDelegate, new SCMPathActionEventArgs()
                        {
                            Action = eSCMAction.AddIndex,
                            Workspace = option.Workspace,
                            Entry = entry
                        }) == false)
                            return false;//system Cancel
                    }
                }
                catch (Exception ex)
                {
                    if (ex is SvnOperationCanceledException)
                        return false;
                    NotifyFail(option, ErrorCode.SVN_OPERATION_FAIL, ex);
                    return false;
                }
            }
            return true;
        }

        public bool AddRemote(ISCMRemoteOption option)
        {
            throw new NotImplementedException();
        }

        public bool CleanUpLocalRepo()
        {
            throw new NotImplementedException();
        }

        public bool CloneWithFeatureCache(ISCMCloneOption option, IReadOnlyDictionary<IRepoBase, FeatureRepository> repositoriesDict)
        {
            return CloneToWorkspace(option);
        }

        /// <summary>
        /// Checks out a repository into Center.Environment.Workspace. After login and the
        /// permission check it picks the target in one of two ways: it offers branches and tags to
        /// ChooseCheckoutTargetDelegate, or it resolves option.Identity directly. It can then pin a
        /// revision, and the checkout reports each entry as it arrives. The method returns false on
        /// a failed login, a user cancel or any error. When targets are listed, option.Identity is
        /// rewritten to the chosen default's name and type before the delegate runs.
        /// </summary>
        public bool CloneToWorkspace(ISCMCloneOption option)
        {
            #region Login
            if (Center.Login(option) == false)
                return false;
            #endregion

            #region Create workspace if absent
            // The workspace folder is created when it is absent; an existing folder is used as it
            // is.
            if (Directory.Exists(Center.Environment.Workspace) == false)
                FileBrowserUtility.CreateDirectory(Center.Environment.Workspace, FileAttributes.Directory);
            #endregion

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    // Credentials are set before the permission check and every server call that
                    // follows, because all of them go through this client.
                    Client.SetUserPassword(option.Username, option.Password);

                    #region Check Permission
                    // The permission check uses the configured remote URL; any exception it raises
                    // ends in the catch below as code -599.
                    Client.CheckEntryPermissions(new Uri(Center.Environment.RemoteRepo.URL));
                    #endregion

                    #region Get Checkout Identity
                    SvnIdentity checkoutId = null;

                    // cancelCheckout is shared by the Notify and Cancel handlers added later; it
                    // is declared here so both closures capture the same variable.
                    bool cancelCheckout = false;
                    if (option.ListAvailableCheckoutTargets ?? false)
                    {
                        //list branch and find matched branch to be checkout target
                        RepoBase repo = new Settings.RepoBase(Client.Root.Uri.AbsoluteUri, eRepositoryType.Svn);
                        // These event args carry Repo, RepoTargets and CheckoutTarget to the
                        // delegate, which may replace CheckoutTarget with another of the offered
                        // keys.
                        SCMRepoChooseCheckoutTargetEventArgs SCMRepoChooseCheckoutTargetEventArgs = new SCMRepoChooseCheckoutTargetEventArgs()
                        {
                            Repo = repo
                        };
                        // Maps each offered branch or tag object back to the SvnIdentity used for
                        // checkout. After the delegate runs, its chosen CheckoutTarget is looked
                        // up here.
                        Dictionary<IRepoTarget, SvnIdentity> repoTargetsDict = new Dictionary<IRepoTarget, SvnIdentity>();
                        if (Client.GetAvailableBranches(out IReadOnlyCollection<SvnIdentity> branches))
                        {
                            foreach (SvnIdentity SvnReferenceInfo in branches)
                            {
                                // Branches that CreateSvnBranch cannot build, returning null, are
                                // not offered.
                                RepoBranch repoBranch = RepoBranch.CreateSvnBranch(repo, SvnReferenceInfo.Info);
                                if (repoBranch == null)
                                    continue;
                                // Keys is a live view of the dictionary, so the event args also
                                // see targets added after this assignment.
                                SCMRepoChooseCheckoutTargetEventArgs.RepoTargets = repoTargetsDict.Keys;
                                repoTargetsDict[repoBranch] = SvnReferenceInfo;
                                // When a listed branch has the same URL as Client.TargetIdentity,
                                // it becomes the default selection. option.Identity records it in
                                // the branch form Head|Zero|SVN, the same form GetCheckoutIdentity
                                // writes for a resolved branch.
                                if (UrlUtility.IsSameUri(SvnReferenceInfo.Uri, Client.TargetIdentity.Uri))
                                {
                                    SCMRepoChooseCheckoutTargetEventArgs.CheckoutTarget = repoBranch;

                                    checkoutId = SvnReferenceInfo;
                                    option.Identity.Type = eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                                    option.Identity.Identity = repoBranch.Name;
                                }
                            }
                        }

                        if (Client.GetAvailableTags(out IReadOnlyCollection<SvnIdentity> tags))
                        {
                            foreach (SvnIdentity SvnReferenceInfo in tags)
                            {
                                RepoTag repoTag = RepoTag.CreateSvnTag(repo, SvnReferenceInfo.Info);
                                if (repoTag == null)
                                    continue;
                                SCMRepoChooseCheckoutTargetEventArgs.RepoTargets = repoTargetsDict.Keys;
                                repoTargetsDict[repoTag] = SvnReferenceInfo;
                                // Tags are scanned after branches, so a tag with the target URL
                                // replaces a branch default. The form None|Head|Zero|SVN is the
                                // one the tag case in GetCheckoutIdentity accepts and writes.
                                if (UrlUtility.IsSameUri(SvnReferenceInfo.Uri, Client.TargetIdentity.Uri))
                                {
                                    SCMRepoChooseCheckoutTargetEventArgs.CheckoutTarget = repoTag;

                                    checkoutId = SvnReferenceInfo;
                                    option.Identity.Type = eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                                    option.Identity.Identity = repoTag.Name;
                                }
                            }
                        }

                        SCMRepoChooseCheckoutTargetEventArgs.RepoTargets = repoTargetsDict.Keys;

                        // When no branch or tag shares the target URL, for example when the URL
                        // points at a plain folder, the target itself is added as one more branch
                        // choice and made the default. This way the delegate always starts with a
                        // selection.
                        if (checkoutId == null)
                        {
                            //Target is branch folder
                            //Add a choice
                            RepoBranch targetBranch = RepoBranch.CreateSvnBranch(repo, Client.TargetIdentity.Info);
                            repoTargetsDict[targetBranch] = Client.TargetIdentity;
                            SCMRepoChooseCheckoutTargetEventArgs.CheckoutTarget = targetBranch;
                            checkoutId = Client.TargetIdentity;
                            option.Identity.Type = eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                            option.Identity.Identity = targetBranch.Name;
                        }

                        // A false result means the delegate reported a cancel. The chosen target
                        // must be one of the offered keys; otherwise the dictionary lookup on the
                        // next line throws KeyNotFoundException, which the catch reports with
                        // -599.
                        if (NotifyEventHander(eSCMAction.CloneRepo, option.ChooseCheckoutTargetDelegate, option.UserCanceledDelegate, SCMRepoChooseCheckoutTargetEventArgs) == false)
                            return false;//system Cancel

                        checkoutId = repoTargetsDict[SCMRepoChooseCheckoutTargetEventArgs.CheckoutTarget];
                    }
                    else
                    {
                        // Without listing, the identity is resolved directly. GetCheckoutIdentity
                        // reports its own failures, so only false is returned here.
                        if (GetCheckoutIdentity(option, option.Identity, Center.Environment.RemoteRepo, Client, out checkoutId) == false)
                            return false;

                        // HasFlag needs both the Head and SVN bits, which the trunk form Head|SVN
                        // and the resolved branch and tag forms all carry. When such a target
                        // resolves to the repository root itself and the client reports the T
                        // permission, Client.Trunk is checked out instead of the whole root.
                        if (option.Identity.Type.HasFlag(eSCMIdentityType.Head | eSCMIdentityType.SVN))
                        {
                            if (UrlUtility.IsSameUri(checkoutId.Uri, Client.Root.Uri))
                            {
                                if (Client.HasEntryPermissions(eEntryPermission.T))
                                    checkoutId = Client.Trunk;
                            }
                        }
                    }

                    // With CheckoutByRevision, IsRevisionBelongTarget checks that the revision
                    // lies on the target and may replace checkoutId by reference with the identity
                    // at that revision. A failed check is reported with code -500 and ends the
                    // checkout.
                    if (option.SvnCloneOption.CheckoutByRevision ?? false)
                    {
                        if (Client.IsRevisionBelongTarget(checkoutId.SvnUriTarget, option.SvnCloneOption.CheckoutRevision, ref checkoutId) == false)
                        {
                            NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Invalid revision '{option.SvnCloneOption.CheckoutRevision}': unknown revision in the repository.");
                            return false;
                        }
                    }
                    #endregion

                    // BeginCloneDelegate sees the resolved URL and can cancel before any file is
                    // fetched.
                    if (NotifyEventHander(eSCMAction.CloneRepo, option.BeginCloneDelegate, option.UserCanceledDelegate, new SCMRepoCloneEventArgs()
                    {
                        Revision = option.Identity,
                        Workspace = Center.Environment.Workspace,
                        DownloadTemp = Center.Environment.Workspace,
                        Repo = new Settings.Repo(checkoutId.Uri.AbsoluteUri, eRepositoryType.Svn, "", "")
                    }) == false)
                        return false;//system Cancel

                    #region Clone Repo
                    // Each path SharpSvn reports is passed to CheckoutEntryDelegate as an added
                    // entry, with the workspace as its root. Once a delegate call reports a
                    // cancel, cancelCheckout stays true and later notifications are skipped.
                    Client.Notify += (object s, SvnNotifyEventArgs e) =>
                    {
                        if (cancelCheckout)
                            return;
                        // Notifications without a path name no entry, so there is nothing to
                        // report for them.
                        if (string.IsNullOrEmpty(e.Path))
                            return;
                        cancelCheckout = NotifyEventHander(eSCMAction.CloneRepo, option.CheckoutEntryDelegate, option.UserCanceledDelegate, new SCMRepoCheckoutEntryEventArgs()
                        {
                            Revision = option.Identity,
                            Workspace = Center.Environment.Workspace,
                            Repo = new Settings.Repo(checkoutId.Uri.AbsoluteUri, eRepositoryType.Svn, option.Username, option.Password),
                            Entry = FileSystemEntry.CreateAddedEntry(Center.Environment.Workspace, e.FullPath, e.NodeKind == SvnNodeKind.Directory, eTreeEntryTargetMode.NonExecutableFile)
                        }) == false;
                    };

                    // SharpSvn polls Cancel while the checkout runs. Setting e.Cancel makes it
                    // stop with SvnOperationCanceledException, which the catch turns into a plain
                    // false without a failure notice.
                    Client.Cancel += (object s, SvnCancelEventArgs e) =>
                    {
                        if (cancelCheckout)
                            e.Cancel = true;
                    };

                    // IgnoreExternals defaults to false, so externals are fetched unless the
                    // option asks otherwise.
                    SvnCheckOutArgs checkoutArgs = new SvnCheckOutArgs()
                    {
                        Revision = checkoutId.Revision,
                        IgnoreExternals = option.IgnoreExternals ?? false,
                    };
                    // AllowObstructions is only set when the option gives a value; otherwise
                    // SharpSvn's default applies.
                    if (option.SvnCloneOption.AllowObstructions != null)
                        checkoutArgs.AllowObstructions = option.SvnCloneOption.AllowObstructions.Value;
                    // A false return from CheckOut becomes an exception so that the shared catch
                    // reports it with code -599.
                    if (Client.CheckOut(checkoutId.Uri, Center.Environment.Workspace, checkoutArgs) == false)
                        throw new CanceledException.SvnCheckoutRepoFailException();
                    #endregion
                }
                catch (Exception ex)
                {
                    // User cancels end quietly; every other exception is reported with -599.
                    if (ex is SvnOperationCanceledException)
                        return false;

                    NotifyFail(option, ErrorCode.SVN_OPERATION_FAIL, ex);
                    return false;
                }
            }

            // Raised only after a successful checkout and after the local client has been
            // disposed. The sender here is the base class's Client member, because the local
            // client is out of scope at this point.
            NotifyEventHander(option.EndCloneDelegate, Client, new SCMRepoCloneEventArgs()
            {
                Revision = option.Identity,
                Repo = Center.Environment.RemoteRepo,
                Workspace = Center.Environment.Workspace,
                DownloadTemp = Center.Environment.Workspace
            });
            return true;
        }

        /// <summary>
        /// Commits the local changes under option.Paths, or under the whole workspace when no path
        /// is given, with option.CommitMessage, using the working copy's account. BeginCommit is
        /// raised before the commit and EndCommit after it. A commit that finds nothing to send
        /// fails with -599, like any other error.
        /// </summary>
        public bool CreateNewCommit(ISCMCommitOption option)
        {
            //parse path if path is not presented.
            if (string.IsNullOrWhiteSpace(option.Workspace))
                option.Workspace = Center.Environment.Workspace;

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    List<string> targets = (option.Paths ?? new List<string>()).Select(p => FileBrowserUtility.GetFullPath(option.Workspace, p)).Where(p => FileBrowserUtility.IsUnderDirectory(option.Workspace, p)).ToList();
                    if (targets.Count == 0)
                        targets.Add(option.Workspace);

                    Client.SetUserPassword(Center.Environment.LocalRepo.UserName, Center.Environment.LocalRepo.Password);
                    NotifyEventHander(option.BeginCommitDelegate, this.Client, new System.EventArgs());
                    // A null result means svn found nothing to commit under the targets.
                    if (Client.Commit(targets, new SvnCommitArgs()
                    {
                        LogMessage = option.CommitMessage,
                        Depth = SvnDepth.Infinity,
                    }, out SvnCommitResult commitResult) == false || commitResult == null)
                        throw new CanceledException.SvnCommitFailException();
                    NotifyEventHander(option.EndCommitDelegate, this.Client, new System.EventArgs());
                }
                catch (Exception ex)
                {
                    if (ex is SvnOperationCanceledException)
                        return false;
                    NotifyFail(option, ErrorCode.SVN_OPERATION_FAIL, ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes a patch file for the change between StartIdentity and EndIdentity. Either side
        /// may be the working copy, a keyword that means the working copy's base (Base, Committed,
        /// Head), Previous, None, or an explicit revision, branch or tag. The outer switch picks by
        /// the end side and each inner switch by the start side, and every leaf calls one of the
        /// patch builders below. Several leaves write the resolved revision back into
        /// option.StartIdentity or option.EndIdentity as None|Zero|SVN with the number as text, so
        /// callers can see the concrete revision used.
        /// </summary>
        public bool CreatePatch(ISCMCreatePatchOption option, out string patchPath)
        {
            patchPath = null;

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    Client.SetUserPassword(option.Username, option.Password);
                    // The working copy's info supplies the URL to log in with. It also supplies
                    // the LastChangeRevision that every base-like keyword below resolves to.
                    if (Client.GetInfo(Center.Environment.Workspace, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    option.URL = info.Uri.AbsoluteUri;

                    if (Center.Login(option) == false)
                        return false;//system Cancel

                    Client.CheckEntryPermissions(info.Uri);

                    IRepo repo = Center.Environment.RemoteRepo;
                    // When a reference name is given, later lookups of start and end resolve
                    // against that branch or tag URL instead of the configured remote.
                    if (option.ReferenceName.Type != eSCMIdentityType.None)
                    {
                        if (GetCheckoutIdentity(option, option.ReferenceName, repo, Client, out SvnIdentity checkoutIdentity) == false)
                            return false;
                        repo = new Settings.Repo(checkoutIdentity.Uri.AbsoluteUri, eRepositoryType.Svn, "", "");
                    }

                    switch (option.EndIdentity.Type)
                    {
                        // End None: only the start side names something, and the patch shows the
                        // change made at that start point.
                        case eSCMIdentityType.None:
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.None:
                                    // Nothing is named on either side, so an empty patch file is
                                    // written.
                                    return CreateEmptyPatchFile(option, out patchPath);

                                case eSCMIdentityType.Working:
                                    option.StartIdentity.Identity = null;
                                    // Start Working alone means the uncommitted changes: before
                                    // images at the working copy's last change against the files
                                    // on disk.
                                    return CreateWorkingCopyPatch(option, Client, out patchPath);

                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Base | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Base | eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                    // A base-like start gives the change made in the working
                                    // copy's last changed revision, from its previous revision up
                                    // to it. Example: last change 42 and previous change of the
                                    // same node 37 give a patch from 37 to 42, with StartIdentity
                                    // recorded as 42. When no previous revision exists,
                                    // previousIdentity is null and CreateRevisionsPatch lists only
                                    // the files added in 42.
                                    option.StartIdentity.Identity = info.LastChangeRevision.ToString();
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;

                                    if (GetPreviousRevision(Client, new SvnIdentity()
                                    {
                                        Uri = info.Uri,
                                        Revision = info.LastChangeRevision
                                    }, out SvnIdentity previousIdentity) == false)
                                        return false;

                                    return CreateRevisionsPatch(option, Client, previousIdentity, new SvnIdentity()
                                    {
                                        Uri = info.Uri,
                                        Revision = info.LastChangeRevision
                                    }, out patchPath);

                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Tag:
                                    // An explicit start gives the change made at that revision,
                                    // branch or tag, measured from the previous revision on the
                                    // same node.
                                    if (GetCheckoutIdentity(option, option.StartIdentity, repo, Client, out SvnIdentity startIdentity) == false)
                                        return false;
                                    if (GetPreviousRevision(Client, startIdentity, out SvnIdentity previousStartIdentity) == false)
                                        return false;

                                    return CreateRevisionsPatch(option, Client, previousStartIdentity, startIdentity, out patchPath);

                                default:
                                    NotifyFail(option, ErrorCode.INVALID_IDENTITY_TYPE, $"Specify an invalid identifiers for start identity ({option.StartIdentity.GetIdentifier()}) and end identity ({option.EndIdentity.GetIdentifier()}).");
                                    return false;
                            }

                        // End Working: the after side is the working copy on disk.
                        case eSCMIdentityType.Working:
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.None:
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Tag:
                                    if (GetCheckoutIdentity(option, option.StartIdentity, repo, Client, out SvnIdentity checkoutIdentity) == false)
                                        return false;

                                    // From the resolved start revision up to the working copy,
                                    // uncommitted changes included.
                                    return CreatePatchBetweenRevisionAndWorkingCopy(option, Client, checkoutIdentity, out patchPath);

                                case eSCMIdentityType.Working:
                                    // Working against working has no difference, so an empty patch
                                    // file is written.
                                    return CreateEmptyPatchFile(option, out patchPath);

                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Base | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Base | eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                    // A base-like start against the working copy is again just the
                                    // uncommitted changes.
                                    option.StartIdentity.Identity = null;
                                    return CreateWorkingCopyPatch(option, Client, out patchPath);

                                case eSCMIdentityType.Previous:
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.SVN:
                                    // Previous start: the before side is the revision before the
                                    // working copy's last change. Example: last change 42 and
                                    // previous 37 give a patch from 37 to the working copy, and
                                    // StartIdentity becomes 37.
                                    if (GetPreviousRevision(Client, new SvnIdentity()
                                    {
                                        Uri = info.Uri,
                                        Revision = info.LastChangeRevision
                                    }, out SvnIdentity previousIdentity) == false)
                                        return false;
                                    option.StartIdentity.Identity = previousIdentity.Revision.ToString();
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;

                                    return CreatePatchBetweenRevisionAndWorkingCopy(option, Client, previousIdentity, out patchPath);

                                default:
                                    NotifyFail(option, ErrorCode.INVALID_IDENTITY_TYPE, $"Specify an invalid identifiers for start identity ({option.StartIdentity.GetIdentifier()}) and end identity ({option.EndIdentity.GetIdentifier()}).");
                                    return false;
                            }

                        // A base-like end is pinned to the working copy's last changed revision,
                        // which is written into EndIdentity before the start side is looked at.
                        case eSCMIdentityType.Base:
                        case eSCMIdentityType.Committed:
                        case eSCMIdentityType.Head:
                        case eSCMIdentityType.Head | eSCMIdentityType.SVN:
                        case eSCMIdentityType.Base | eSCMIdentityType.SVN:
                        case eSCMIdentityType.Base | eSCMIdentityType.Head | eSCMIdentityType.SVN:
                            option.EndIdentity.Identity = info.LastChangeRevision.ToString();
                            option.EndIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.Working:
                                    option.StartIdentity.Identity = null;
                                    // A Working start with a revision end builds the patch the
                                    // other way round, from the working copy back to that
                                    // revision.
                                    return CreatePatchBetweenWorkingCopyAndRevision(option, Client, new SvnIdentity()
                                    {
                                        Uri = info.Uri,
                                        Revision = info.LastChangeRevision
                                    }, out patchPath);

                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Base | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Base | eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                    option.StartIdentity.Identity = info.LastChangeRevision.ToString();
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                                    // The same base-like revision on both sides gives an empty
                                    // patch.
                                    return CreateEmptyPatchFile(option, out patchPath);

                                case eSCMIdentityType.Previous:
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.SVN:
                                    {
                                        SvnIdentity targetIdentity = new SvnIdentity()
                                        {
                                            Uri = info.Uri,
                                            Revision = info.LastChangeRevision
                                        };
                                        if (GetPreviousRevision(Client, targetIdentity, out SvnIdentity sourceIdentity) == false)
                                            return false;
                                        option.StartIdentity.Identity = sourceIdentity.Revision.ToString();
                                        option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;

                                        return CreateRevisionsPatch(option, Client, sourceIdentity, targetIdentity, out patchPath);
                                    }

                                // Start None with a revision end: CreateRevisionsPatch with a null
                                // start lists only the files added in that revision.
                                case eSCMIdentityType.None:
                                    option.StartIdentity.Identity = null;
                                    return CreateRevisionsPatch(option, Client, null, new SvnIdentity()
                                    {
                                        Uri = info.Uri,
                                        Revision = info.LastChangeRevision
                                    }, out patchPath);

                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Tag:
                                    {
                                        SvnIdentity targetIdentity = new SvnIdentity()
                                        {
                                            Uri = info.Uri,
                                            Revision = info.LastChangeRevision
                                        };
                                        if (GetCheckoutIdentity(option, option.StartIdentity, repo, Client, out SvnIdentity sourceIdentity) == false)
                                            return false;
                                        return CreateRevisionsPatch(option, Client, sourceIdentity, targetIdentity, out patchPath);
                                    }

                                default:
                                    NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.StartIdentity.GetIdentifier()}': unknown revision or path not in the working tree.");
                                    return false;
                            }

                        // Explicit end, including UnKnow, which GetCheckoutIdentity tries as a
                        // revision, then a branch, then a tag. The end is resolved once here and
                        // reused by every start case below.
                        case eSCMIdentityType.UnKnow:
                        case eSCMIdentityType.Revision:
                        case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                        case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                        case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                        case eSCMIdentityType.Branch:
                        case eSCMIdentityType.Tag:
                            {
                                if (GetCheckoutIdentity(option, option.EndIdentity, repo, Client, out SvnIdentity targetIdentity) == false)
                                    return false;

                                switch (option.StartIdentity.Type)
                                {
                                    case eSCMIdentityType.Working:
                                        option.StartIdentity.Identity = null;
                                        return CreatePatchBetweenWorkingCopyAndRevision(option, Client, targetIdentity, out patchPath);

                                    case eSCMIdentityType.Base:
                                    case eSCMIdentityType.Committed:
                                    case eSCMIdentityType.Head:
                                    case eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                    case eSCMIdentityType.Base | eSCMIdentityType.SVN:
                                    case eSCMIdentityType.Base | eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                        // A base-like start against an explicit end diffs the
                                        // working copy's last changed revision against the
                                        // resolved end.
                                        option.StartIdentity.Identity = info.LastChangeRevision.ToString();
                                        option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                                        return CreateRevisionsPatch(option, Client, new SvnIdentity()
                                        {
                                            Uri = info.Uri,
                                            Revision = info.LastChangeRevision
                                        }, targetIdentity, out patchPath);
                                    case eSCMIdentityType.Previous:
                                    case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.SVN:
                                        {
                                            // Previous here means the revision before the resolved
                                            // end on its own node, not the one before the working
                                            // copy's last change.
                                            if (GetPreviousRevision(Client, targetIdentity, out SvnIdentity sourceIdentity) == false)
                                                return false;

                                            option.StartIdentity.Identity = sourceIdentity.Revision.ToString();
                                            option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;

                                            return CreateRevisionsPatch(option, Client, sourceIdentity, targetIdentity, out patchPath);
                                        }
                                    case eSCMIdentityType.None:
                                        option.StartIdentity.Identity = null;

                                        return CreateRevisionsPatch(option, Client, null, targetIdentity, out patchPath);

                                    case eSCMIdentityType.UnKnow:
                                    case eSCMIdentityType.Revision:
                                    case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                    case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                    case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                    case eSCMIdentityType.Branch:
                                    case eSCMIdentityType.Tag:
                                        {
                                            if (GetCheckoutIdentity(option, option.StartIdentity, repo, Client, out SvnIdentity sourceIdentity) == false)
                                                return false;

                                            return CreateRevisionsPatch(option, Client, sourceIdentity, targetIdentity, out patchPath);
                                        }

                                    default:
                                        NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.StartIdentity.GetIdentifier()}': unknown revision or path not in the working tree.");
                                        return false;
                                }
                            }

                        default:
                            NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.EndIdentity.GetIdentifier()}': unknown revision or path not in the working tree.");
                            return false;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is reported with -599 and yields false, including failed info,
                    // log or export calls that were turned into CanceledException types.
                    NotifyFail(option, ErrorCode.SVN_OPERATION_FAIL, ex);
                    return false;
                }
            }
        }

        public bool DeleteFromIndex(ISCMPathOption option)
        {
            throw new NotImplementedException();
        }

        public bool DeleteRemote(ISCMRemoteOption option)
        {
            throw new NotImplementedException();
        }

        public bool EditLocalIgnoreList()
        {
            throw new NotImplementedException();
        }

        public bool EditLocalPropety()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Exports an unversioned copy of the resolved target, either straight into a folder or
        /// into a temporary folder that is then zipped. Target resolution mirrors CloneToWorkspace,
        /// including the optional branch and tag choice and the switch to trunk at the root. The
        /// URL can also be read from option.Workspace when the option does not give one. The method
        /// returns false on a cancel or error, and raises EndCloneDelegate only on success.
        /// </summary>
        public bool ExportToWorkspace(ISCMExportOption option)
        {
            #region Check Zip Option
            // A zip needs a usable file name before any server work starts; a blank name or one
            // with invalid path characters fails early with -301.
            if (option.Zip.Zip == true)
            {
                if (string.IsNullOrWhiteSpace(option.Zip.Filename) || FileBrowserUtility.HasInvalidPathChars(option.Zip.Filename))
                {
                    NotifyFail(option, ErrorCode.INVALID_FILE_NAME_FOR_EXPORT_ZIP_FILE, "Must specify the valid filename for the zip file.");
                    return false;
                }
            }
            #endregion

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    #region Parsing Checkout Mode Option
                    SCMIdentity checkoutIdentity = new SCMIdentity();
                    checkoutIdentity.Identity = option.Identity.Identity;
                    checkoutIdentity.Type = option.Identity.Type;
                    #endregion

                    //parse url if url is not presented.
                    if (string.IsNullOrWhiteSpace(option.URL))
                    {
                        // Without a URL, the working copy at option.Workspace supplies one, so
                        // Center.Login below has an address to log into.
                        if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                            throw new CanceledException.SvnGetInfoFailException();

                        option.URL = info.Uri.AbsoluteUri;
                    }

                    #region Login
                    if (Center.Login(option) == false)
                        return false;
                    #endregion

                    #region Create workspace if absent
                    if (Directory.Exists(Center.Environment.Workspace) == false)
                        FileBrowserUtility.CreateDirectory(Center.Environment.Workspace, FileAttributes.Directory);
                    #endregion

                    Client.SetUserPassword(option.Username, option.Password);

                    #region Check Permission
                    Client.CheckEntryPermissions(new Uri(Center.Environment.RemoteRepo.URL));
                    #endregion

                    #region Get Checkout Identity
                    SvnIdentity checkoutId = null;

                    if (option.ListAvailableCheckoutTargets ?? false)
                    {
                        //list branch and find matched branch to be checkout target
                        RepoBase repo = new Settings.RepoBase(Client.Root.Uri.AbsoluteUri, eRepositoryType.Svn);
                        SCMRepoChooseCheckoutTargetEventArgs SCMRepoChooseCheckoutTargetEventArgs = new SCMRepoChooseCheckoutTargetEventArgs()
                        {
                            Repo = repo
                        };
                        Dictionary<IRepoTarget, SvnIdentity> repoTargetsDict = new Dictionary<IRepoTarget, SvnIdentity>();
                        if (Client.GetAvailableBranches(out IReadOnlyCollection<SvnIdentity> branches))
                        {
                            foreach (SvnIdentity SvnReferenceInfo in branches)
                            {
                                RepoBranch repoBranch = RepoBranch.CreateSvnBranch(repo, SvnReferenceInfo.Info);
                                if (repoBranch == null)
                                    continue;
                                repoTargetsDict[repoBranch] = SvnReferenceInfo;
                                if (UrlUtility.IsSameUri(SvnReferenceInfo.Uri, Client.TargetIdentity.Uri))
                                {
                                    SCMRepoChooseCheckoutTargetEventArgs.CheckoutTarget = repoBranch;

                                    checkoutId = SvnReferenceInfo;
                                    option.Identity.Type = eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                                    option.Identity.Identity = repoBranch.Name;
                                }
                            }
                        }

                        if (Client.GetAvailableTags(out IReadOnlyCollection<SvnIdentity> tags))
                        {
                            foreach (SvnIdentity SvnReferenceInfo in tags)
                            {
                                RepoTag repoTag = RepoTag.CreateSvnTag(repo, SvnReferenceInfo.Info);
                                if (repoTag == null)
                                    continue;
                                repoTargetsDict[repoTag] = SvnReferenceInfo;
                                if (UrlUtility.IsSameUri(SvnReferenceInfo.Uri, Client.TargetIdentity.Uri))
                                {
                                    SCMRepoChooseCheckoutTargetEventArgs.CheckoutTarget = repoTag;

                                    checkoutId = SvnReferenceInfo;
                                    option.Identity.Type = eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                                    option.Identity.Identity = repoTag.Name;
                                }
                            }
                        }

                        SCMRepoChooseCheckoutTargetEventArgs.RepoTargets = repoTargetsDict.Keys;

                        if (checkoutId == null)
                        {
                            //Target is branch folder
                            //Add a choice
                            RepoBranch targetBranch = RepoBranch.CreateSvnBranch(repo, Client.TargetIdentity.Info);
                            repoTargetsDict[targetBranch] = Client.TargetIdentity;
                            SCMRepoChooseCheckoutTargetEventArgs.CheckoutTarget = targetBranch;
                            checkoutId = Client.TargetIdentity;
                            option.Identity.Type = eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                            option.Identity.Identity = targetBranch.Name;
                        }

                        if (NotifyEventHander(eSCMAction.CloneRepo, option.ChooseCheckoutTargetDelegate, option.UserCanceledDelegate, SCMRepoChooseCheckoutTargetEventArgs) == false)
                            return false;//system Cancel

                        checkoutId = repoTargetsDict[SCMRepoChooseCheckoutTargetEventArgs.CheckoutTarget];
                    }
                    else
                    {
                        if (GetCheckoutIdentity(option, option.Identity, Center.Environment.RemoteRepo, Client, out checkoutId) == false)
                            return false;

                        if (option.Identity.Type.HasFlag(eSCMIdentityType.Head | eSCMIdentityType.SVN))
                        {
                            if (UrlUtility.IsSameUri(checkoutId.Uri, Client.Root.Uri))
                            {
                                if (Client.HasEntryPermissions(eEntryPermission.T))
                                    checkoutId = Client.Trunk;
                            }
                        }
                    }

                    if (option.SvnCloneOption.CheckoutByRevision ?? false)
                    {
                        if (Client.IsRevisionBelongTarget(checkoutId.SvnUriTarget, option.SvnCloneOption.CheckoutRevision, ref checkoutId) == false)
                        {
                            NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Invalid revision '{option.SvnCloneOption.CheckoutRevision}': unknown revision in the repository.");
                            return false;
                        }
                    }
                    #endregion

                    if (NotifyEventHander(eSCMAction.ExportRepo, option.BeginCloneDelegate, option.UserCanceledDelegate, new SCMRepoCloneEventArgs()
                    {
                        Revision = option.Identity,
                        Workspace = Center.Environment.Workspace,
                        DownloadTemp = Center.Environment.Workspace,
                        Repo = new Settings.Repo(checkoutId.Uri.AbsoluteUri, eRepositoryType.Svn, option.Username, option.Password)
                    }) == false)
                        return false;//system Cancel

                    #region Export Repo
                    // Declared here so the Notify and Cancel handlers share it; a cancel from
                    // CheckoutEntryDelegate stops the export the same way it stops a checkout.
                    bool cancelCheckout = false;
                    Client.Notify += (object s, SvnNotifyEventArgs e) =>
                    {
                        if (cancelCheckout)
                            return;
                        if (string.IsNullOrEmpty(e.Path))
                            return;
                        cancelCheckout = NotifyEventHander(eSCMAction.ExportRepo, option.CheckoutEntryDelegate, option.UserCanceledDelegate, new SCMRepoCheckoutEntryEventArgs()
                        {
                            Revision = option.Identity,
                            Workspace = Center.Environment.Workspace,
                            Repo = new Settings.Repo(checkoutId.Uri.AbsoluteUri, eRepositoryType.Svn, option.Username, option.Password),
                            Entry = FileSystemEntry.CreateAddedEntry(Center.Environment.Workspace, e.FullPath, e.NodeKind == SvnNodeKind.Directory, eTreeEntryTargetMode.NonExecutableFile)
                        }) == false;
                    };

                    Client.Cancel += (object s, SvnCancelEventArgs e) =>
                    {
                        if (cancelCheckout)
                            e.Cancel = true;
                    };

                    // OutputDir falls back to the workspace when option.OutputDir is blank or
                    // names nothing that exists; a folder that does not exist is not created.
                    string OutputDir = Center.Environment.Workspace;
                    if (!string.IsNullOrWhiteSpace(option.OutputDir))
                    {
                        if (FileBrowserUtility.IsSysObjExist(option.OutputDir))
                            OutputDir = option.OutputDir;
                    }

                    if (option.Zip.Zip ?? false)
                    {
                        // The export for zipping goes to a temporary folder, so only the zip file
                        // ends up in OutputDir.
                        using (var tempFolder = new RandomTempFolder(""))
                        {
                            FileBrowserUtility.CreateDirectory(tempFolder.Folder, FileAttributes.Directory);
                            ExportToSpecificPath(Client, Center.Environment.RemoteRepo, option, checkoutId, tempFolder.Folder);
                            NotifyEventHander(option.Zip.ZippingDelegate, this.Client, new SCMZippingEventArgs()
                            {
                                Workspace = option.Workspace,
                                Filename = option.Zip.Filename,
                                ZippingPaths = option.Paths.ToArray(),
                                OutputDir = option.OutputDir,
                            });

                            // The zip is saved as OutputDir combined with the zip file name; for
                            // example, OutputDir out with the name src.zip gives out/src.zip.
                            string ZipPath = FileBrowserUtility.GetFullPath(OutputDir, option.Zip.Filename);
                            using (ZipFile Zip = new ZipFile())
                            {
                                // Deflate at the highest level, with Zip64 extensions used only
                                // when sizes or entry counts need them.
                                Zip.CompressionLevel = CompressionLevel.Level9;
                                Zip.CompressionMethod = CompressionMethod.Deflate;
                                Zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                                // With no paths, the whole exported folder is added. Otherwise
                                // only the listed paths are added, each resolved under the temp
                                // folder where ExportToSpecificPath placed it and stored under
                                // its own folder in the archive.
                                if (option.Paths.Count == 0)
                                    Zip.AddItem(tempFolder.Folder);
                                else
                                    foreach (string p in option.Paths)
                                        Zip.AddFile(FileBrowserUtility.GetFullPath(tempFolder.Folder, p), Path.GetDirectoryName(p));

                                Zip.Save(ZipPath);
                            }

                            // Size is a readable string with two decimals; both checksums are
                            // computed over the saved zip file.
                            NotifyEventHander(option.Zip.ZippedDelegate, this.Client, new SCMZippedEventArgs()
                            {
                                Workspace = option.Workspace,
                                ZipFilename = ZipPath,
                                Size = FileBrowserUtility.SizeSuffix(new FileInfo(ZipPath).Length, 2),
                                CRC32 = HashAlgorithmUtility.GetFileCRC32Hash(ZipPath),
                                CRC64 = HashAlgorithmUtility.GetFileCRC64Hash(ZipPath),
                            });
                        }
                    }
                    else
                    {
                        ExportToSpecificPath(Client, Center.Environment.RemoteRepo, option, checkoutId, OutputDir);
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    if (ex is SvnOperationCanceledException)
                        return false;
                    NotifyFail(option, ErrorCode.SVN_OPERATION_FAIL, ex);
                    return false;
                }
            }

            NotifyEventHander(option.EndCloneDelegate, Client, new SCMRepoCloneEventArgs()
            {
                Revision = option.Identity,
                Repo = Center.Environment.RemoteRepo,
                Workspace = Center.Environment.Workspace,
                DownloadTemp = Center.Environment.Workspace
            });
            return true;
        }

        public bool FetchRemotes(ISCMFetchOption option)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Dispatches on the kind of SpecifiedBranch. None lists branches, while a named branch or
        /// a revision searches for a single branch. A revision identity is normalised before the
        /// search; for example, "0042" becomes "42" with type None|Zero|SVN. Blank names and
        /// non-numeric revisions fail with -200, and other types fail with -303.
        /// </summary>
        public bool GetBranches(ISCMBranchListOption option, out IReadOnlyCollection<IRepoBranch> branches)
        {
            //parse path if path is not presented.
            if (string.IsNullOrEmpty(option.Workspace))
                option.Workspace = Center.Environment.Workspace;

            // branches starts as an empty list, so paths that fail still hand back a non-null
            // collection.
            List<IRepoBranch> _Branches = new List<IRepoBranch>();
            branches = _Branches;

            switch (option.SpecifiedBranch.Type)
            {
                #region None
                case eSCMIdentityType.None:
                    return GetLocalBranches(option, out branches);
                #endregion

                #region Named
                case eSCMIdentityType.Branch:
                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                    if (string.IsNullOrWhiteSpace(option.SpecifiedBranch.Identity))
                    {
                        NotifyFail(option, -200, $"Ambiguous argument '{option.SpecifiedBranch.GetIdentifier()}': unknown branch not in the working tree.");
                        return false;
                    }

                    return SearchBrancheByIdentity(option, out branches);
                #endregion

                #region Revision
                case eSCMIdentityType.Revision:
                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                    // long.TryParse accepts surrounding whitespace and leading zeros, so any
                    // spelling of the number is rewritten to its plain digits before the search.
                    if (!long.TryParse(option.SpecifiedBranch.Identity, out long revision))
                    {
                        NotifyFail(option, -200, $"Ambiguous argument '{option.SpecifiedBranch.GetIdentifier()}': unknown revision not in the working tree.");
                        return false;
                    }

                    option.SpecifiedBranch.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                    option.SpecifiedBranch.Identity = revision.ToString();

                    return SearchBrancheByIdentity(option, out branches);
                #endregion

                default:
                    NotifyFail(option, ErrorCode.INVALID_IDENTITY_TYPE, $"Specify an invalid identifiers for branch identity ({option.SpecifiedBranch.GetIdentifier()}).");
                    return false;
            }
        }

        public bool GetDiff(ISCMDiffOption option, out StreamReader sr)
        {
            //parse path if path is not presented.
            if (string.IsNullOrWhiteSpace(option.Workspace))
                option.Workspace = Center.Environment.Workspace;

            // With both sides None, the diff is the working copy against its base; every other
            // combination goes through the range diff.
            if (option.EndIdentity.Type == eSCMIdentityType.None && option.StartIdentity.Type == eSCMIdentityType.None)
                return GetDiff2WithHEAD(option, out sr);

            return GetDiff2WithRange(option, out sr);
        }

        /// <summary>
        /// Lists the entries that differ between StartIdentity and EndIdentity, with the same
        /// pairs of identities as CreatePatch and the same rewriting of base-like and previous
        /// identities into None|Zero|SVN revisions. Identities resolve against the working copy's
        /// URL, or against ReferenceName when one is given. Each entry goes to ListChangesDelegate
        /// as it is added, and a cancel returns false with the list built so far.
        /// </summary>
        public bool GetDiffChanges(ISCMDiffOption option, out IReadOnlyCollection<IFileSystemEntry> entries)
        {
            //parse path if path is not presented.
            if (string.IsNullOrWhiteSpace(option.Workspace))
                option.Workspace = Center.Environment.Workspace;

            List<IFileSystemEntry> _Entries = new List<IFileSystemEntry>();
            entries = _Entries;

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    #region Login
                    if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    option.URL = info.Uri.AbsoluteUri;

                    if (Center.Login(option) == false)
                        return false;//system Cancel

                    Client.SetUserPassword(option.Username, option.Password);
                    Client.CheckEntryPermissions(info.Uri, eEntryPermission.List);
                    #endregion

                    IRepo repo = new Settings.Repo(info.Uri.AbsoluteUri, eRepositoryType.Svn, option.Username, option.Password);
                    if (option.ReferenceName.Type != eSCMIdentityType.None)
                    {
                        if (GetCheckoutIdentity(option, option.ReferenceName, repo, Client, out SvnIdentity referenceIdentity) == false)
                            return false;
                        repo = new Settings.Repo(referenceIdentity.Uri.AbsoluteUri, eRepositoryType.Svn, "", "");
                    }

                    // The working copy's last changed revision stands for every base-like keyword.
                    SvnIdentity baseIdentity = new SvnIdentity()
                    {
                        Uri = info.Uri,
                        Revision = info.LastChangeRevision
                    };
                    SvnIdentity startIdentity;
                    SvnIdentity endIdentity;

                    switch (option.EndIdentity.Type)
                    {
                        case eSCMIdentityType.None:
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.None:
                                    // Nothing is named on either side, so nothing differs.
                                    return true;

                                case eSCMIdentityType.Working:
                                    option.StartIdentity.Identity = null;
                                    return GetWorkingCopyChanges(option, Client, _Entries);

                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Base | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Base | eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                    // The change made in the working copy's last changed revision.
                                    option.StartIdentity.Identity = info.LastChangeRevision.ToString();
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                                    if (GetPreviousRevision(Client, baseIdentity, out startIdentity) == false)
                                        return false;
                                    return GetRevisionsChanges(option, Client, startIdentity, baseIdentity, _Entries);

                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Tag:
                                    // The change made at the named revision, branch or tag.
                                    if (GetCheckoutIdentity(option, option.StartIdentity, repo, Client, out endIdentity) == false)
                                        return false;
                                    if (GetPreviousRevision(Client, endIdentity, out startIdentity) == false)
                                        return false;
                                    return GetRevisionsChanges(option, Client, startIdentity, endIdentity, _Entries);

                                default:
                                    NotifyFail(option, ErrorCode.INVALID_IDENTITY_TYPE, $"Specify an invalid identifiers for start identity ({option.StartIdentity.GetIdentifier()}) and end identity ({option.EndIdentity.GetIdentifier()}).");
                                    return false;
                            }

                        // End Working: the after side is the working copy on disk.
                        case eSCMIdentityType.Working:
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.None:
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Tag:
                                    if (GetCheckoutIdentity(option, option.StartIdentity, repo, Client, out startIdentity) == false)
                                        return false;
                                    return GetDiffSummaryChanges(option, Client, startIdentity.SvnUriTarget, option.Workspace, _Entries);

                                case eSCMIdentityType.Working:
                                    return true;

                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Base | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Base | eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                    option.StartIdentity.Identity = null;
                                    return GetWorkingCopyChanges(option, Client, _Entries);

                                case eSCMIdentityType.Previous:
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.SVN:
                                    if (GetPreviousRevision(Client, baseIdentity, out startIdentity) == false)
                                        return false;
                                    // With no earlier change, the before side is the last change
                                    // itself.
                                    startIdentity = startIdentity ?? baseIdentity;
                                    option.StartIdentity.Identity = startIdentity.Revision.ToString();
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                                    return GetDiffSummaryChanges(option, Client, startIdentity.SvnUriTarget, option.Workspace, _Entries);

                                default:
                                    NotifyFail(option, ErrorCode.INVALID_IDENTITY_TYPE, $"Specify an invalid identifiers for start identity ({option.StartIdentity.GetIdentifier()}) and end identity ({option.EndIdentity.GetIdentifier()}).");
                                    return false;
                            }

                        // A base-like end is pinned to the working copy's last changed revision;
                        // an explicit end is resolved once. Both then take the same starts.
                        case eSCMIdentityType.Base:
                        case eSCMIdentityType.Committed:
                        case eSCMIdentityType.Head:
                        case eSCMIdentityType.Head | eSCMIdentityType.SVN:
                        case eSCMIdentityType.Base | eSCMIdentityType.SVN:
                        case eSCMIdentityType.Base | eSCMIdentityType.Head | eSCMIdentityType.SVN:
                        case eSCMIdentityType.UnKnow:
                        case eSCMIdentityType.Revision:
                        case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                        case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                        case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                        case eSCMIdentityType.Branch:
                        case eSCMIdentityType.Tag:
                            bool baseEnd = option.EndIdentity.Type is eSCMIdentityType.Base or eSCMIdentityType.Committed or eSCMIdentityType.Head
                                or (eSCMIdentityType.Head | eSCMIdentityType.SVN) or (eSCMIdentityType.Base | eSCMIdentityType.SVN) or (eSCMIdentityType.Base | eSCMIdentityType.Head | eSCMIdentityType.SVN);
                            if (baseEnd)
                            {
                                option.EndIdentity.Identity = info.LastChangeRevision.ToString();
                                option.EndIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                                endIdentity = baseIdentity;
                            }
                            else if (GetCheckoutIdentity(option, option.EndIdentity, repo, Client, out endIdentity) == false)
                                return false;

                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.Working:
                                    option.StartIdentity.Identity = null;
                                    return GetDiffSummaryChanges(option, Client, option.Workspace, endIdentity.SvnUriTarget, _Entries);

                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Base | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Base | eSCMIdentityType.Head | eSCMIdentityType.SVN:
                                    option.StartIdentity.Identity = info.LastChangeRevision.ToString();
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                                    return baseEnd || GetRevisionsChanges(option, Client, baseIdentity, endIdentity, _Entries);

                                case eSCMIdentityType.Previous:
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.SVN:
                                    if (GetPreviousRevision(Client, endIdentity, out startIdentity) == false)
                                        return false;
                                    if (startIdentity != null)
                                    {
                                        option.StartIdentity.Identity = startIdentity.Revision.ToString();
                                        option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                                    }
                                    return GetRevisionsChanges(option, Client, startIdentity, endIdentity, _Entries);

                                case eSCMIdentityType.None:
                                    // No start: the entries the end revision added.
                                    option.StartIdentity.Identity = null;
                                    return GetRevisionsChanges(option, Client, null, endIdentity, _Entries);

                                case eSCMIdentityType.UnKnow:
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Tag:
                                    if (GetCheckoutIdentity(option, option.StartIdentity, repo, Client, out startIdentity) == false)
                                        return false;
                                    return GetRevisionsChanges(option, Client, startIdentity, endIdentity, _Entries);

                                default:
                                    NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.StartIdentity.GetIdentifier()}': unknown revision or path not in the working tree.");
                                    return false;
                            }

                        default:
                            NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.EndIdentity.GetIdentifier()}': unknown revision or path not in the working tree.");
                            return false;
                    }
                }
                catch (Exception ex)
                {
                    if (ex is SvnOperationCanceledException)
                        return false;
                    NotifyFail(option, ErrorCode.SVN_OPERATION_FAIL, ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// Lists the local status of the workspace, or of each of option.Paths inside it, down to
        /// option.Depth (Infinity when unset). Without RetrieveAllEntries only changed entries are
        /// listed; ignored entries come only with RetrieveIgnoredEntries, and unversioned ones
        /// unless RetrieveUnTrackedEntries is false. Each entry goes to ListStatusDelegate as it is
        /// added, and a cancel returns false with the list built so far.
        /// </summary>
        public bool GetLocalStatus(ISCMStatusOption option, out IReadOnlyCollection<IFileSystemEntry> entries)
        {
            //parse path if path is not presented.
            if (string.IsNullOrWhiteSpace(option.Workspace))
                option.Workspace = Center.Environment.Workspace;

            List<IFileSystemEntry> _Entries = new List<IFileSystemEntry>();
            entries = _Entries;

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    List<string> targets = (option.Paths ?? new List<string>()).Select(p => FileBrowserUtility.GetFullPath(option.Workspace, p)).Where(p => FileBrowserUtility.IsUnderDirectory(option.Workspace, p)).ToList();
                    if (targets.Count == 0)
                        targets.Add(option.Workspace);

                    SvnStatusArgs statusArgs = new SvnStatusArgs()
                    {
                        Depth = (option.Depth ?? eFileEntryDepth.Infinity) == eFileEntryDepth.None ? SvnDepth.Empty
                            : option.Depth == eFileEntryDepth.Files ? SvnDepth.Files
                            : option.Depth == eFileEntryDepth.Immediates ? SvnDepth.Children : SvnDepth.Infinity,
                        RetrieveAllEntries = option.RetrieveAllEntries ?? false,
                        RetrieveIgnoredEntries = option.RetrieveIgnoredEntries ?? false,
                        RetrieveRemoteStatus = false,
                        IgnoreExternals = option.IgnoreExternals ?? false,
                    };
                    foreach (string target in targets)
                    {
                        if (Client.GetStatus(target, statusArgs, out Collection<SvnStatusEventArgs> results) == false)
                            throw new CanceledException.SvnGetStatusFailException();

                        foreach (SvnStatusEventArgs args in results.Where(s => !s.LocalNodeStatus.HasFlag(SvnStatus.External)))
                        {
                            if (args.LocalNodeStatus == SvnStatus.NotVersioned && (option.RetrieveUnTrackedEntries ?? true) == false)
                                continue;
                            // A path listed under an earlier target is not listed twice.
                            if (_Entries.Any(e => FileBrowserUtility.IsSamePath(e.FullPath, args.FullPath)))
                                continue;

                            FileSystemEntry entry = FileSystemEntry.CreateFileSystemEntry(args, option.Workspace);
                            _Entries.Add(entry);
                            if (NotifyEventHander(eSCMAction.ListLoclStatus, option.ListStatusDelegate, option.UserCanceledDelegate, new SCMFileSystenEntryEventArgs()
                            {
                                Entry = entry,
                                Workspace = option.Workspace
                            }) == false)
                                return false;//system Cancel
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (ex is SvnOperationCanceledException)
                        return false;
                    NotifyFail(option, ErrorCode.SVN_OPERATION_FAIL, ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lists commit log entries for the resolved reference, or for option.Path under the
        /// working copy's URL. The revision range comes from the date limits first, then from
        /// explicit start and end revisions, and otherwise runs from the working copy's revision
        /// down to 1. Fetched entries are filtered by IsMatchedLog and turned into CommitLog
        /// objects with optional change lists. Each one is then handed to ListLogDelegate, which
        /// can stop the listing.
        /// </summary>
        public bool GetLogs(ISCMLogOption option, out IReadOnlyCollection<ICommitLog> logs)
        {
            //parse path if path is not presented.
            if (string.IsNullOrWhiteSpace(option.Workspace))
                option.Workspace = Center.Environment.Workspace;

            logs = new List<ICommitLog>();
            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    #region Login
                    if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    option.URL = info.Uri.AbsoluteUri;

                    if (Center.Login(option) == false)
                        return false;//system Cancel

                    Client.SetUserPassword(option.Username, option.Password);
                    // The permissions checked depend on the kind of reference: branches need List,
                    // Modify and T, tags need List and Create, and anything else needs List only.
                    switch (option.ReferenceName.Type)
                    {
                        case eSCMIdentityType.Branch:
                            Client.CheckEntryPermissions(info.Uri, eEntryPermission.List | eEntryPermission.Modify | eEntryPermission.T);
                            break;

                        case eSCMIdentityType.Tag:
                            Client.CheckEntryPermissions(info.Uri, eEntryPermission.List | eEntryPermission.Create);
                            break;

                        default:
                            Client.CheckEntryPermissions(info.Uri, eEntryPermission.List);
                            break;
                    }
                    #endregion

                    Settings.Repo repo = Settings.Repo.CreateSvnRepo(info);
                    if (GetCheckoutIdentity(option, option.ReferenceName, repo, Client, out SvnIdentity checkoutId) == false)
                        return false;

                    // option.Path is combined with the working copy's URL, not with the resolved
                    // reference; without a path, the resolved reference URL is used.
                    Uri svnuri = string.IsNullOrWhiteSpace(option.Path) ? checkoutId.Uri : UrlUtility.CombineUri(info.Uri.AbsoluteUri, option.Path);
                    // StrictNodeHistory stops the log at copies, so the history of a branch or tag
                    // does not run on into the source it was copied from.
                    SvnLogArgs logargs = new SvnLogArgs()
                    {
                        StrictNodeHistory = true,
                        RetrieveChangedPaths = option.GetChanges ?? false
                    };
                    if (option.MaxCount != null)
                        logargs.Limit = option.MaxCount.Value;

                    // Dates become date revisions. With SinceUTC set, the range runs from UntilUTC
                    // (or None) down to SinceUTC; with only UntilUTC, it runs from that date to
                    // None. Otherwise a revision start gives End down to Start when both are
                    // revisions, for example start 10 and end 20 give 20 down to 10, or Start to
                    // None when only the start is given. The fallback is the working copy's
                    // revision down to 1. long.Parse throws on non-numeric text, which the catch
                    // reports with 598.
                    if (option.SinceUTC != null)
                        logargs.Range = new SvnRevisionRange(option.UntilUTC == null ? SvnRevision.None : new SvnRevision(option.UntilUTC.Value), new SvnRevision(option.SinceUTC.Value));
                    else if (option.UntilUTC != null)
                        logargs.Range = new SvnRevisionRange(new SvnRevision(option.UntilUTC.Value), SvnRevision.None);
                    else if (option.StartRevision.Type == eSCMIdentityType.Revision)
                        logargs.Range = new SvnRevisionRange(option.EndRevision.Type == eSCMIdentityType.Revision ? long.Parse(option.EndRevision.Identity) : long.Parse(option.StartRevision.Identity), option.EndRevision.Type == eSCMIdentityType.Revision ? long.Parse(option.StartRevision.Identity) : SvnRevision.None);
                    else
                        logargs.Range = new SvnRevisionRange(info.Revision, SvnRevision.One);

                    List<ICommitLog> _logs = new List<ICommitLog>();
                    logs = _logs;
                    if (Client.GetLog(svnuri, logargs, out Collection<SvnLogEventArgs> svnLogs) == false)
                        throw new CanceledException.SvnGetLogFailException();

                    // The date limits are checked again for each entry in IsMatchedLog, together
                    // with the author and message patterns.
                    foreach (SvnLogEventArgs args in svnLogs.Where(s => IsMatchedLog(option, s)))
                    {
                        CommitLog CommitLog = new CommitLog(args, CreateSvnLogChanges(option, repo, info, args));
                        _logs.Add(CommitLog);
                        // Each entry is added before the delegate is asked, so a cancel returns
                        // false with logs holding everything listed so far, the current entry
                        // included.
                        if (NotifyEventHander(eSCMAction.ListLog, option.ListLogDelegate, option.UserCanceledDelegate, new SCMLogEventArgs()
                        {
                            Log = CommitLog,
                            Workspace = option.Workspace
                        }) == false)
                            return false;//system Cancel
                    }
                }
                catch (Exception ex)
                {
                    NotifyFail(option, 598, ex);
                    return false;
                }
            }
            return true;
        }

        public bool GetRemoteLogs()
        {
            throw new NotImplementedException();
        }

        public bool GetRemoteStatus()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Subversion has one remote per working copy, so the list holds a single entry built from
        /// the working copy's info. option.URL is filled in only when it is blank, and no login
        /// takes place.
        /// </summary>
        public bool GetRemotes(ISCMRemoteListOption option, out IReadOnlyCollection<IRepoRemote> remotes)
        {
            List<IRepoRemote> _Remotes = new List<IRepoRemote>();
            remotes = _Remotes;

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    #region Parsing URL
                    if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    if (string.IsNullOrWhiteSpace(option.URL))
                        option.URL = info.Uri.AbsoluteUri;
                    #endregion

                    RepoRemote repo = RepoRemote.CreateSvnRemote(info);
                    _Remotes.Add(repo);
                }
                catch (Exception ex)
                {
                    NotifyFail(option, 598, ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validates SpecifiedTag, then logs in with the working copy's URL and checks the Create
        /// permission. It then lists every available tag, passing each one to ListTagsDelegate,
        /// which can stop the listing. Tags that CreateSvnTag cannot build are skipped.
        /// </summary>
        public bool GetTags(ISCMTagListOption option, out IReadOnlyCollection<IRepoTag> tags)
        {
            using (ExtendSvnClient Client = NewClient())
            {
                List<IRepoTag> _Tags = new List<IRepoTag>();
                tags = _Tags;
                try
                {
                    // Only None and the two tag forms are accepted. A tag form with a blank name
                    // fails with -200, and any other type fails with -303.
                    switch (option.SpecifiedTag.Type)
                    {
                        case eSCMIdentityType.None:
                            break;

                        case eSCMIdentityType.Tag:
                        case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                            if (string.IsNullOrWhiteSpace(option.SpecifiedTag.Identity))
                            {
                                NotifyFail(option, -200, $"Ambiguous argument '{option.SpecifiedTag.GetIdentifier()}': unknown tag not in the working tree.");
                                return false;
                            }
                            break;

                        default:
                            NotifyFail(option, ErrorCode.INVALID_IDENTITY_TYPE, $"Specify an invalid identifiers for tag identity ({option.SpecifiedTag.GetIdentifier()}).");
                            return false;
                    }

                    #region Login
                    if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    if (string.IsNullOrWhiteSpace(option.URL))
                        option.URL = info.Uri.AbsoluteUri;

                    Settings.Repo repo = Settings.Repo.CreateSvnRepo(info);
                    if (Center.Login(option) == false)
                        return false;//system Cancel

                    Client.SetUserPassword(option.Username, option.Password);
                    Client.CheckEntryPermissions(info.Uri, eEntryPermission.Create);
                    #endregion

                    // Tags are collected and announced one at a time, so a cancel returns false
                    // with the tags listed before it.
                    if (Client.GetAvailableTags(out IReadOnlyCollection<SvnIdentity> svnReferenceInfos))
                    {
                        foreach (RepoTag tag in from i in svnReferenceInfos
                                                select RepoTag.CreateSvnTag(repo, i))
                        {
                            if (tag == null)
                                continue;
                            _Tags.Add(tag);
                            if (NotifyEventHander(eSCMAction.ListTag, option.ListTagsDelegate, option.UserCanceledDelegate, new SCMTagEventArgs()
                            {
                                Tag = tag
                            }) == false)
                                return false;//system Cancel
                        }
                    }
                }
                catch (Exception ex)
                {
                    NotifyFail(option, 598, ex);
                    return false;
                }
            }
            return true;
        }
        public bool IsConflicting(ISCMOption option)
        {
            throw new NotImplementedException();
        }

        public bool IsRebaseMerging(ISCMOption option)
        {
            throw new NotImplementedException();
        }

        public bool IsCommitReverting(ISCMOption option)
        {
            throw new NotImplementedException();
        }

        public bool IsMerging(ISCMOption option)
        {
            throw new NotImplementedException();
        }

        public bool MergeAbort(ISCMOption option)
        {
            throw new NotImplementedException();
        }

        public bool MergeBranch(ISCMMergeOption option)
        {
            throw new NotImplementedException();
        }

        public bool MergeContinue(ISCMMergeOption option)
        {
            throw new NotImplementedException();
        }

        public bool PushCommitsToServer(ISCMPushOption option)
        {
            throw new NotImplementedException();
        }

        public bool PullBranchFromServer(ISCMBranchPullOption option)
        {
            throw new NotImplementedException();
        }

        public bool ResolveConflicts(ISCMResolveConflictOption option)
        {
            throw new NotImplementedException();
        }

        public bool ResetLocalRepo(ISCMResetLocalOption option)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reverts the local changes under option.Paths (svn revert, full depth); paths are taken
        /// relative to option.Workspace, and paths outside it are skipped. TotalPathActions first
        /// gets the number of changed versioned entries found there, then PathAction is raised for
        /// each entry as svn reverts it, with its status set to Normal. A cancel from PathAction
        /// stops the revert, and the entries not reached yet keep their changes.
        /// </summary>
        public bool RevertLocalChanges(ISCMPathOption option)
        {
            //parse path if path is not presented.
            if (string.IsNullOrWhiteSpace(option.Workspace))
                option.Workspace = Center.Environment.Workspace;

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    List<string> targets = option.Paths.Select(p => FileBrowserUtility.GetFullPath(option.Workspace, p)).Where(p => FileBrowserUtility.IsUnderDirectory(option.Workspace, p)).ToList();
                    if (targets.Count == 0)
                        return true;//nothing to revert

                    // Unversioned and ignored items have nothing to revert, so they are not
                    // counted.
                    List<SvnStatusEventArgs> changes = new List<SvnStatusEventArgs>();
                    foreach (string target in targets)
                    {
                        if (Client.GetStatus(target, new SvnStatusArgs()
                        {
                            Depth = SvnDepth.Infinity,
                            IgnoreExternals = true,
                        }, out Collection<SvnStatusEventArgs> results) == false)
                            throw new CanceledException.SvnGetStatusFailException();
                        changes.AddRange(results.Where(s => s.LocalNodeStatus != SvnStatus.NotVersioned && s.LocalNodeStatus != SvnStatus.Ignored && !s.LocalNodeStatus.HasFlag(SvnStatus.External)));
                    }
                    EventDelegate.NotifyEventHander(option.TotalPathActionsDelegate, this.Client, changes.Count);

                    // cancelRevert is shared by the Notify and Cancel handlers, as in
                    // CloneToWorkspace: once PathAction reports a cancel, svn is stopped.
                    bool cancelRevert = false;
                    Client.Notify += (object s, SvnNotifyEventArgs e) =>
                    {
                        if (cancelRevert)
                            return;
                        if (string.IsNullOrEmpty(e.Path))
                            return;
                        SvnStatusEventArgs status = changes.FirstOrDefault(c => FileBrowserUtility.IsSamePath(c.FullPath, e.FullPath));
                        FileSystemEntry entry = status != null ? FileSystemEntry.CreateFileSystemEntry(status, option.Workspace)
                            : FileSystemEntry.CreateNormalEntry(option.Workspace, e.FullPath, e.NodeKind == SvnNodeKind.Directory, eTreeEntryTargetMode.NonExecutableFile);
                        entry.Status = eFileEntryStatus.Normal;
                        cancelRevert = NotifyEventHander(eSCMAction.RevertChanges, option.PathActionDelegate, option.UserCanceledDelegate, new SCMPathActionEventArgs()
                        {
                            Action = eSCMAction.RevertChanges,
                            Workspace = option.Workspace,
                            Entry = entry
                        }) == false;
                    };
                    Client.Cancel += (object s, SvnCancelEventArgs e) =>
                    {
                        if (cancelRevert)
                            e.Cancel = true;
                    };

                    if (Client.Revert(targets, new SvnRevertArgs()
                    {
                        Depth = SvnDepth.Infinity
                    }) == false)
                        throw new CanceledException.SvnRevertFailException();
                }
                catch (Exception ex)
                {
                    if (ex is SvnOperationCanceledException)
                        return false;
                    NotifyFail(option, ErrorCode.SVN_OPERATION_FAIL, ex);
                    return false;
                }
            }
            return true;
        }

        public bool RunGC()
        {
            throw new NotImplementedException();
        }

        public bool SetTrackBranch(ISCMPushOption option)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Switches option.Workspace to another branch. SvnSwitchOption.SpecifiedPath takes
        /// priority over option.Identity when its type is not None. When the resolved branch is
        /// already the working copy's head, the method returns false without raising any event.
        /// Otherwise two begin delegates may cancel, the switch runs with entry notifications, and
        /// two end delegates follow.
        /// </summary>
        public bool SwitchToBranch(ISCMBranchSwitchOption option)
        {
            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    ISCMIdentity checkoutIdentity = option.SvnSwitchOption.SpecifiedPath.Type == eSCMIdentityType.None ? option.Identity : option.SvnSwitchOption.SpecifiedPath;

                    #region Login
                    //Parsing URL
                    if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    Settings.Repo repo = Settings.Repo.CreateSvnRepo(info);

                    if (Center.Login(option) == false)
                        return false;//system Cancel

                    Client.SetUserPassword(option.Username, option.Password);
                    // A branch switch checks Modify and T on the working copy's URL.
                    Client.CheckEntryPermissions(info.Uri, eEntryPermission.Modify | eEntryPermission.T);
                    #endregion

                    if (GetCheckoutIdentity(option, checkoutIdentity, Center.Environment.RemoteRepo, Client, out SvnIdentity checkoutId) == false)
                        return false;
                    if (checkoutId == null)
                    {
                        NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{checkoutIdentity.GetIdentifier()}': unknown branch not in the working tree.");
                        return false;
                    }

                    // Passing the working copy's info as well lets the branch object tell whether
                    // it is the one already checked out.
                    IRepoBranch checkoutBranch = RepoBranch.CreateSvnBranch(repo, checkoutId.Info, info);
                    if (checkoutBranch.IsCurrentRepositoryHead)
                        return false;//branch already checkout

                    #region Switch Repo
                    if (NotifyEventHander(eSCMAction.CheckoutBranch, option.BeginCheckoutBranchDelegate, option.UserCanceledDelegate, new SCMBranchSwitchEventArgs()
                    {
                        Workspace = option.Workspace,
                        Repo = Center.Environment.LocalRepo,
                        Branch = checkoutBranch,
                        Origin = checkoutIdentity,
                        Revision = checkoutIdentity
                    }) == false)
                        return false;//system Cancel
                    if (NotifyEventHander(eSCMAction.CheckoutBranch, option.BeginCheckoutDelegate, option.UserCanceledDelegate, new SCMRepoCheckoutEventArgs()
                    {
                        Workspace = option.Workspace,
                        Repo = new Settings.Repo(repo.URL, eRepositoryType.Svn, option.Username, option.Password),
                        Origin = checkoutIdentity,
                        Revision = checkoutIdentity
                    }) == false)
                        return false;//system Cancel

                    // AllowObstructions lets the switch take over unversioned items that already
                    // sit where versioned ones arrive; IgnoreExternals defaults to false.
                    SvnSwitchArgs switchArgs = new SvnSwitchArgs()
                    {
                        IgnoreExternals = option.IgnoreExternals ?? false,
                        AllowObstructions = true
                    };

                    #region Check Out Branch
                    // Entry notifications here ignore the delegate's answer, so only the two begin
                    // delegates can cancel a switch.
                    Client.Notify += (object s, SvnNotifyEventArgs e) =>
                    {
                        if (string.IsNullOrEmpty(e.Path))
                            return;
                        NotifyEventHander(eSCMAction.CheckoutBranch, option.CheckoutEntryDelegate, option.UserCanceledDelegate, new SCMRepoCheckoutEntryEventArgs()
                        {
                            Revision = option.Identity,
                            Workspace = Center.Environment.Workspace,
                            Repo = new Settings.Repo(checkoutId.Uri.AbsoluteUri, eRepositoryType.Svn, option.Username, option.Password),
                            Entry = FileSystemEntry.CreateAddedEntry(Center.Environment.Workspace, e.FullPath, e.NodeKind == SvnNodeKind.Directory, eTreeEntryTargetMode.NonExecutableFile)
                        });
                    };
                    // A false return becomes an exception so that the catch reports it with 598.
                    if (Client.Switch(option.Workspace, checkoutId.SvnUriTarget, switchArgs, out SvnUpdateResult switchResult) == false)
                        throw new CanceledException.SvnCheckoutToBranchFailException();
                    #endregion

                    // The end events go out only after Switch has returned, and in this order:
                    // generic checkout first, then branch checkout.
                    NotifyEventHander(option.EndCheckoutDelegate, this.Client, new System.EventArgs());
                    NotifyEventHander(option.EndCheckoutBranchDelegate, this.Client, new System.EventArgs());
                    #endregion
                }
                catch (Exception ex)
                {
                    NotifyFail(option, 598, ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Works like SwitchToBranch but for any path. It checks the Create permission, builds no
        /// branch object, skips the already-checked-out test, and raises only the generic begin and
        /// end checkout events.
        /// </summary>
        public bool SwitchToSpecifiedPath(ISCMSwitchOption option)
        {
            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    ISCMIdentity checkoutIdentity = option.SvnSwitchOption.SpecifiedPath.Type == eSCMIdentityType.None ? option.Identity : option.SvnSwitchOption.SpecifiedPath;

                    #region Login
                    if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    Settings.Repo repo = Settings.Repo.CreateSvnRepo(info);

                    if (Center.Login(option) == false)
                        return false;//system Cancel

                    Client.SetUserPassword(option.Username, option.Password);
                    Client.CheckEntryPermissions(info.Uri, eEntryPermission.Create);
                    #endregion

                    if (GetCheckoutIdentity(option, checkoutIdentity, Center.Environment.RemoteRepo, Client, out SvnIdentity checkoutId) == false)
                        return false;
                    if (checkoutId == null)
                    {
                        NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{checkoutIdentity.GetIdentifier()}': unknown path not in the working tree.");
                        return false;
                    }

                    #region Switch Repo
                    if (NotifyEventHander(eSCMAction.CheckoutBranch, option.BeginCheckoutDelegate, option.UserCanceledDelegate, new SCMRepoCheckoutEventArgs()
                    {
                        Workspace = option.Workspace,
                        Repo = new Settings.Repo(repo.URL, eRepositoryType.Svn, option.Username, option.Password),
                        Origin = checkoutIdentity,
                        Revision = checkoutIdentity
                    }) == false)
                        return false;//system Cancel

                    SvnSwitchArgs switchArgs = new SvnSwitchArgs()
                    {
                        IgnoreExternals = option.IgnoreExternals ?? false,
                        AllowObstructions = true
                    };

                    #region Check Out Path
                    Client.Notify += (object s, SvnNotifyEventArgs e) =>
                    {
                        if (string.IsNullOrEmpty(e.Path))
                            return;
                        NotifyEventHander(eSCMAction.CheckoutBranch, option.CheckoutEntryDelegate, option.UserCanceledDelegate, new SCMRepoCheckoutEntryEventArgs()
                        {
                            Revision = option.Identity,
                            Workspace = Center.Environment.Workspace,
                            Repo = new Settings.Repo(checkoutId.Uri.AbsoluteUri, eRepositoryType.Svn, option.Username, option.Password),
                            Entry = FileSystemEntry.CreateAddedEntry(Center.Environment.Workspace, e.FullPath, e.NodeKind == SvnNodeKind.Directory, eTreeEntryTargetMode.NonExecutableFile)
                        });
                    };
                    if (Client.Switch(option.Workspace, checkoutId.SvnUriTarget, switchArgs, out SvnUpdateResult switchResult) == false)
                        throw new CanceledException.SvnCheckoutToBranchFailException();
                    #endregion

                    NotifyEventHander(option.EndCheckoutDelegate, this.Client, new System.EventArgs());
                    #endregion
                }
                catch (Exception ex)
                {
                    NotifyFail(option, 598, ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Works like SwitchToSpecifiedPath, but resolves the identity against the working copy's
        /// own URL, so a revision switches the working copy to that revision of the branch it is
        /// on. It fills option.URL from the working copy when that is blank, and checks the List
        /// permission.
        /// </summary>
        public bool SwitchToSpecifiedRevision(ISCMSwitchOption option)
        {
            //parse path if path is not presented.
            if (string.IsNullOrWhiteSpace(option.Workspace))
                option.Workspace = Center.Environment.Workspace;

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    ISCMIdentity checkoutIdentity = option.SvnSwitchOption.SpecifiedPath.Type == eSCMIdentityType.None ? option.Identity : option.SvnSwitchOption.SpecifiedPath;

                    #region Login
                    if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    Settings.Repo repo = new Settings.Repo(info.Uri.AbsoluteUri, eRepositoryType.Svn, option.Username, option.Password);

                    if (string.IsNullOrWhiteSpace(option.URL))
                        option.URL = info.Uri.AbsoluteUri;

                    if (Center.Login(option) == false)
                        return false;//system Cancel

                    Client.SetUserPassword(option.Username, option.Password);
                    Client.CheckEntryPermissions(info.Uri, eEntryPermission.List);
                    #endregion

                    if (GetCheckoutIdentity(option, checkoutIdentity, repo, Client, out SvnIdentity checkoutId) == false)
                        return false;

                    #region Switch Repo
                    if (NotifyEventHander(eSCMAction.CheckoutBranch, option.BeginCheckoutDelegate, option.UserCanceledDelegate, new SCMRepoCheckoutEventArgs()
                    {
                        Workspace = option.Workspace,
                        Repo = repo,
                        Origin = checkoutIdentity,
                        Revision = checkoutIdentity
                    }) == false)
                        return false;//system Cancel

                    SvnSwitchArgs switchArgs = new SvnSwitchArgs()
                    {
                        IgnoreExternals = option.IgnoreExternals ?? false,
                        AllowObstructions = true
                    };

                    #region Check Out Revision
                    Client.Notify += (object s, SvnNotifyEventArgs e) =>
                    {
                        if (string.IsNullOrEmpty(e.Path))
                            return;
                        NotifyEventHander(eSCMAction.CheckoutBranch, option.CheckoutEntryDelegate, option.UserCanceledDelegate, new SCMRepoCheckoutEntryEventArgs()
                        {
                            Revision = checkoutIdentity,
                            Workspace = option.Workspace,
                            Repo = new Settings.Repo(checkoutId.Uri.AbsoluteUri, eRepositoryType.Svn, option.Username, option.Password),
                            Entry = FileSystemEntry.CreateAddedEntry(option.Workspace, e.FullPath, e.NodeKind == SvnNodeKind.Directory, eTreeEntryTargetMode.NonExecutableFile)
                        });
                    };
                    // The switch to the identity's URL pegged at its revision is an update when
                    // the URL is the working copy's own.
                    if (Client.Switch(option.Workspace, checkoutId.SvnUriTarget, switchArgs, out SvnUpdateResult switchResult) == false)
                        throw new CanceledException.SvnCheckoutToBranchFailException();
                    #endregion

                    NotifyEventHander(option.EndCheckoutDelegate, this.Client, new System.EventArgs());
                    #endregion
                }
                catch (Exception ex)
                {
                    if (ex is SvnOperationCanceledException)
                        return false;
                    NotifyFail(option, ErrorCode.SVN_OPERATION_FAIL, ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Switches the working copy to a tag. It fills option.URL from the working copy when that
        /// is blank before logging in, and checks the Create permission. The tag begin and end
        /// events wrap the generic checkout events.
        /// </summary>
        public bool SwitchToTag(ISCMTagSwitchOption option)
        {
            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    ISCMIdentity checkoutIdentity = option.SvnSwitchOption.SpecifiedPath.Type == eSCMIdentityType.None ? option.Identity : option.SvnSwitchOption.SpecifiedPath;

                    #region Login
                    if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    Settings.Repo repo = Settings.Repo.CreateSvnRepo(info);

                    if (string.IsNullOrWhiteSpace(option.URL))
                        option.URL = info.Uri.AbsoluteUri;

                    if (Center.Login(option) == false)
                        return false;//system Cancel

                    Client.SetUserPassword(option.Username, option.Password);
                    Client.CheckEntryPermissions(info.Uri, eEntryPermission.Create);
                    #endregion

                    if (GetCheckoutIdentity(option, checkoutIdentity, Center.Environment.RemoteRepo, Client, out SvnIdentity checkoutId) == false)
                        return false;
                    if (checkoutId == null)
                    {
                        NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{checkoutIdentity.GetIdentifier()}': unknown tag not in the working tree.");
                        return false;
                    }

                    // The tag object, built from the resolved identity, is what
                    // BeginCheckoutTagDelegate receives.
                    IRepoTag tag = RepoTag.CreateSvnTag(repo, checkoutId);

                    #region Switch Repo
                    if (NotifyEventHander(eSCMAction.CheckoutTag, option.BeginCheckoutTagDelegate, option.UserCanceledDelegate, new SCMTagSwitchEventArgs()
                    {
                        Workspace = option.Workspace,
                        Repo = repo,
                        Tag = tag,
                        Origin = checkoutIdentity,
                        Revision = checkoutIdentity
                    }) == false)
                        return false;//system Cancel

                    if (NotifyEventHander(eSCMAction.CheckoutTag, option.BeginCheckoutDelegate, option.UserCanceledDelegate, new SCMRepoCheckoutEventArgs()
                    {
                        Workspace = option.Workspace,
                        Repo = repo,
                        Origin = checkoutIdentity,
                        Revision = checkoutIdentity
                    }) == false)
                        return false;//system Cancel

                    SvnSwitchArgs switchArgs = new SvnSwitchArgs()
                    {
                        IgnoreExternals = option.IgnoreExternals ?? false,
                        AllowObstructions = true
                    };

                    #region Check Out Tag
                    Client.Notify += (object s, SvnNotifyEventArgs e) =>
                    {
                        if (string.IsNullOrEmpty(e.Path))
                            return;
                        // Entries of a tag switch are reported under the CheckoutBranch action,
                        // the same action the branch and path switches use.
                        NotifyEventHander(eSCMAction.CheckoutBranch, option.CheckoutEntryDelegate, option.UserCanceledDelegate, new SCMRepoCheckoutEntryEventArgs()
                        {
                            Revision = option.Identity,
                            Workspace = Center.Environment.Workspace,
                            Repo = new Settings.Repo(checkoutId.Uri.AbsoluteUri, eRepositoryType.Svn, option.Username, option.Password),
                            Entry = FileSystemEntry.CreateAddedEntry(Center.Environment.Workspace, e.FullPath, e.NodeKind == SvnNodeKind.Directory, eTreeEntryTargetMode.NonExecutableFile)
                        });
                    };
                    if (Client.Switch(option.Workspace, checkoutId.SvnUriTarget, switchArgs, out SvnUpdateResult switchResult) == false)
                        throw new CanceledException.SvnCheckoutToBranchFailException();
                    #endregion

                    NotifyEventHander(option.EndCheckoutDelegate, this.Client, new System.EventArgs());
                    NotifyEventHander(option.EndCheckoutTagDelegate, this.Client, new System.EventArgs());
                    #endregion
                }
                catch (Exception ex)
                {
                    NotifyFail(option, 598, ex);
                    return false;
                }
            }
            return true;
        }

        public bool UpdateToBranchHead(ISCMBranchPullOption option)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region NewClient
        /// <summary>
        /// Gives each operation its own client, set to offer basic and digest HTTP authentication
        /// and to ask for compressed HTTP transfers. Both are Subversion runtime options under
        /// servers/global. The caller owns the client and disposes it.
        /// </summary>
        private ExtendSvnClient NewClient()
        {
            ExtendSvnClient Client = new ExtendSvnClient();
            Client.Configuration.SetOption("servers", "global", "http-auth-types", "basic;digest");
            Client.Configuration.SetOption("servers", "global", "http-compression", "yes");
            return Client;
        }
        #endregion

        #region GetCheckoutIdentity
        /// <summary>
        /// Resolves an identity of any supported type to an SvnIdentity holding a URL and revision,
        /// and rewrites identity in place to a canonical form. The forms are: revision
        /// None|Zero|SVN with the number as text, branch Head|Zero|SVN with the branch name, tag
        /// None|Head|Zero|SVN with the tag's path, and trunk Head|SVN with no name. Because the
        /// identity is rewritten, a second call on the same object resolves the canonical form.
        /// Failures are reported through NotifyFail and return false.
        /// </summary>
        private bool GetCheckoutIdentity(ISCMOption option, ISCMIdentity identity, IRepo repo, ExtendSvnClient client, out SvnIdentity svnIdentity)
        {
            svnIdentity = null;

            switch (identity.Type)
            {
                #region Revision
                case eSCMIdentityType.Revision:
                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                    // The text must parse as a long and lie on repo.URL according to
                    // IsRevisionBelongTarget, which fills svnIdentity. For example, " 42 " parses
                    // and is stored back as "42".
                    if (!string.IsNullOrWhiteSpace(identity.Identity) && long.TryParse(identity.Identity, out long Revision) && client.IsRevisionBelongTarget(new Uri(repo.URL), Revision, ref svnIdentity))
                    {
                        identity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                        identity.Identity = Revision.ToString();
                        return true;
                    }

                    NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{identity.GetIdentifier()}': unknown revision in the repository.");
                    return false;
                #endregion

                #region Tag
                case eSCMIdentityType.Tag:
                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                    ePossiblePermissionError? tagPermissionError = null;
                    // The tag search fills svnIdentity on a hit and may set tagPermissionError on
                    // a miss.
                    if (!string.IsNullOrWhiteSpace(identity.Identity) && client.SearchTagNodeByIdentity(identity.Identity, ref svnIdentity, ref tagPermissionError))
                    {
                        identity.Type = eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                        identity.Identity = svnIdentity.Info.Path;

                        return true;
                    }

                    // When no error was reported, List is assumed. Only a Create error gets the
                    // permission message -502; every other case gets -500.
                    switch (tagPermissionError ?? ePossiblePermissionError.List)
                    {
                        case ePossiblePermissionError.Create:
                            NotifyFail(option, ErrorCode.SVN_INSUFFICIENT_PERMISSION, $"No permission to access tag information on svn server ({client.Root.Uri}).");
                            return false;

                        case ePossiblePermissionError.List:
                        case ePossiblePermissionError.Delete:
                        case ePossiblePermissionError.Modify:
                        default:
                            NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{identity.GetIdentifier()}': unknown revision or path not in the repository.");
                            return false;
                    }
                #endregion

                #region Branch
                case eSCMIdentityType.Branch:
                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN:
                    ePossiblePermissionError? branchPermissionError = null;
                    if (!string.IsNullOrWhiteSpace(identity.Identity) && client.SearchBranchNodeByIdentity(identity.Identity, out svnIdentity, out branchPermissionError))
                    {
                        identity.Type = eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                        // The stored name is the branch URL relative to the repository root, as
                        // computed by GetSvnBranchName.
                        identity.Identity = GetSvnBranchName(new RepoBase(client.Root.Uri.AbsoluteUri, eRepositoryType.Svn), svnIdentity.Uri);

                        return true;
                    }

                    switch (branchPermissionError ?? ePossiblePermissionError.List)
                    {
                        case ePossiblePermissionError.Create:
                            NotifyFail(option, ErrorCode.SVN_INSUFFICIENT_PERMISSION, "No permission to access branch information on svn server.");
                            return false;

                        case ePossiblePermissionError.List:
                        case ePossiblePermissionError.Delete:
                        case ePossiblePermissionError.Modify:
                        default:
                            NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{identity.GetIdentifier()}': unknown revision or path not in the repository.");
                            return false;
                    }
                #endregion

                #region Trunk
                // The trunk-like types all map to repo.URL at SvnRevision.None with the identity
                // cleared. Base on its own is not in this group and reaches the default case.
                case eSCMIdentityType.None:
                case eSCMIdentityType.Head:
                case eSCMIdentityType.Working:
                case eSCMIdentityType.Committed:
                case eSCMIdentityType.Head | eSCMIdentityType.SVN:
                case eSCMIdentityType.Base | eSCMIdentityType.Head | eSCMIdentityType.SVN:
                    identity.Type = eSCMIdentityType.Head | eSCMIdentityType.SVN;
                    identity.Identity = null;
                    svnIdentity = new SvnIdentity()
                    {
                        Uri = new Uri(repo.URL),
                        Revision = SvnRevision.None,
                    };
                    return true;
                #endregion

                #region UnKnow
                // UnKnow tries three things in order: a revision number on repo.URL, then a
                // branch, then a tag. A number that is not on the URL is reported with code 499,
                // and the search still goes on to branch and tag names, so a branch named 42 can
                // still match.
                case eSCMIdentityType.UnKnow:
                    if (!string.IsNullOrWhiteSpace(identity.Identity))
                    {
                        if (long.TryParse(identity.Identity, out long unknownRevision))
                        {
                            if (client.IsRevisionBelongTarget(new Uri(repo.URL), unknownRevision, ref svnIdentity))
                            {
                                identity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                                identity.Identity = unknownRevision.ToString();
                                return true;
                            }
                            else
                                NotifyFail(option, 499, $"Ambiguous argument : the specified revision '{unknownRevision}' is not on the target URL ({repo.URL}).");
                        }

                        if (client.SearchBranchNodeByIdentity(identity.Identity, out svnIdentity, out ePossiblePermissionError? unknownPermissionError))
                        {
                            identity.Type = eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                            identity.Identity = GetSvnBranchName(new RepoBase(client.Root.Uri.AbsoluteUri, eRepositoryType.Svn), svnIdentity.Uri);

                            return true;
                        }

                        // The permission error from the branch search is passed by reference into
                        // the tag search, which may keep it or replace it. The combined result
                        // picks the message below, and Delete is assumed when none was set, giving
                        // the -500 text.
                        if (client.SearchTagNodeByIdentity(identity.Identity, ref svnIdentity, ref unknownPermissionError))
                        {
                            identity.Type = eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                            identity.Identity = svnIdentity.Info.Path;

                            return true;
                        }

                        switch (unknownPermissionError ?? ePossiblePermissionError.Delete)
                        {
                            case ePossiblePermissionError.Create:
                                NotifyFail(option, ErrorCode.SVN_INSUFFICIENT_PERMISSION, $"No permission to access branch/tag information on svn server ({client.Root.Uri}).");
                                return false;

                            case ePossiblePermissionError.List:
                            case ePossiblePermissionError.Delete:
                            case ePossiblePermissionError.Modify:
                            default:
                                NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{identity.GetIdentifier()}': unknown revision in the repository.");
                                return false;
                        }
                    }

                    // A blank UnKnow identity cannot be resolved at all.
                    NotifyFail(option, ErrorCode.INVALID_IDENTITY_TYPE, $"Specify an invalid identifier ({identity.GetIdentifier()}) for checkout.");
                    return false;
                #endregion
                default:
                    NotifyFail(option, ErrorCode.INVALID_IDENTITY_TYPE, $"Specify an invalid identifier ({identity.GetIdentifier()}) for checkout.");
                    return false;
            }
        }
        #endregion

        #region GetPreviousRevision
        /// <summary>
        /// Finds the revision before targetIdentity's revision in the history of its own node. It
        /// reads a log of at most two entries starting at the target revision, and the second
        /// entry, if there is one, is the previous change. Example: a node changed in 42, 37 and 20
        /// gives entries 42 and 37 for target 42, so the previous revision is 37. With only one
        /// entry, as for a node created at the target revision, previousIdentity stays null and the
        /// method still returns true; callers pass that null on as a missing start.
        /// </summary>
        private bool GetPreviousRevision(SvnClient client, SvnIdentity targetIdentity, out SvnIdentity previousIdentity)
        {
            previousIdentity = null;
            // A null revision starts the log at SvnRevision.None.
            SvnLogArgs logargs = new SvnLogArgs()
            {
                Limit = 2,
                StrictNodeHistory = true,
                RetrieveChangedPaths = false,
                Start = targetIdentity.Revision == null ? SvnRevision.None : targetIdentity.Revision,
            };
            if (client.GetLog(targetIdentity.Uri, logargs, out Collection<SvnLogEventArgs> results) == false)
                throw new CanceledException.SvnGetLogFailException();
            // The log starts at the target and runs back in time, so the last of two entries is
            // the older one.
            if (results.Count == 2)
            {
                SvnLogEventArgs args = results.Last();
                previousIdentity = new SvnIdentity()
                {
                    Uri = targetIdentity.Uri,
                    Revision = args.Revision
                };
            }
            return true;
        }
        #endregion

        #region IsNeedToPatch
        /// <summary>
        /// Returns true when no path filter is set, or when fullpath equals or lies inside one of
        /// the filter paths, each resolved against the workspace.
        /// </summary>
        private bool IsNeedToPatch(ISCMCreatePatchOption option, string fullpath)
        {
            if (option.Content.Paths == null || option.Content.Paths.Count == 0)
                return true;//no filter
            foreach (string p in option.Content.Paths)
            {
                if (!string.IsNullOrWhiteSpace(p))
                {
                    // A filter path that throws while being resolved or compared simply does not
                    // match; blank filters are skipped before this point.
                    try
                    {
                        string specifiedFullpath = FileBrowserUtility.GetFullPath(Center.Environment.Workspace, p);
                        if (FileBrowserUtility.IsSamePath(specifiedFullpath, fullpath) || FileBrowserUtility.IsInside(specifiedFullpath, fullpath))
                            return true;
                    }
                    catch
                    {
                    }
                }
            }
            return false;
        }
        #endregion

        #region CopyWorkingCopyChangesToComparisonFolder
        /// <summary>
        /// Puts the before image of each locally changed path into folderA and the after image into
        /// folderB, so that a later diff of the two folders shows the working copy changes. Before
        /// images are exported from the repository at the working copy root's LastChangeRevision,
        /// and after images are copied from disk. A path with no before image shows up as added,
        /// and one with no after image as deleted. Only local status is read, with no server
        /// status, and paths outside the option's path filter are skipped.
        /// </summary>
        private bool CopyWorkingCopyChangesToComparisonFolder(ISCMCreatePatchOption option, SvnClient client, string folderA, string folderB)
        {
            // The root's LastChangeRevision read here is the revision used for every before image
            // below, whatever the individual file's own revision.
            if (client.GetInfo(Center.Environment.Workspace, out SvnInfoEventArgs info) == false)
                throw new CanceledException.SvnGetInfoFailException();

            SvnStatusArgs statusArgs = new SvnStatusArgs()
            {
                Depth = SvnDepth.Infinity,
                RetrieveAllEntries = false,
                RetrieveIgnoredEntries = false,
                RetrieveRemoteStatus = false
            };
            if (client.GetStatus(Center.Environment.Workspace, statusArgs, out Collection<SvnStatusEventArgs> results) == false)
                throw new CanceledException.SvnGetStatusFailException();
            foreach (SvnStatusEventArgs args in results.Where(s => IsNeedToPatch(option, s.FullPath)))
            {
                string relpath = FileBrowserUtility.GetRelativePath(Center.Environment.Workspace, args.FullPath);
                switch (args.LocalNodeStatus)
                {
                    // Added nodes have no before image. Files are copied to b; for an added
                    // directory only its parent folder is created.
                    case SvnStatus.Added:
                        //copy file from working copy
                        string TempFullPath = FileBrowserUtility.PathCombine(folderB, relpath);
                        FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath), FileAttributes.Directory);
                        if (args.NodeKind == SvnNodeKind.File)
                            FileBrowserUtility.CopyFile(args.FullPath, TempFullPath, true);
                        break;

                    // Unversioned items count only when IncludeUntracked is set and no exclude
                    // glob matches their path relative to the workspace. A directory is copied
                    // whole, because status reports an unversioned directory once rather than its
                    // contents.
                    case SvnStatus.NotVersioned:
                        //copy file from working copy
                        if (option.IncludeUntracked ?? false)
                        {
                            if (option.ExcludeRules == null || option.ExcludeRules.Length == 0 ||
                                new GlobRules(option.ExcludeRules).IsMatch(FileBrowserUtility.GetRelativePath(Center.Environment.Workspace, args.FullPath)) == false)
                            {
                                TempFullPath = FileBrowserUtility.PathCombine(folderB, relpath);
                                FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath), FileAttributes.Directory);
                                if (Directory.Exists(args.FullPath))
                                    FileBrowserUtility.CopyDirectory(args.FullPath, TempFullPath, true);
                                else if (File.Exists(args.FullPath))
                                    FileBrowserUtility.CopyFile(args.FullPath, TempFullPath, true);
                            }
                        }
                        break;

                    // Missing and deleted files get only a before image, exported from the
                    // repository; directory entries are skipped here.
                    case SvnStatus.Missing:
                    case SvnStatus.Deleted:
                        if (args.NodeKind != SvnNodeKind.Directory)
                        {
                            //export file from version control
                            TempFullPath = FileBrowserUtility.PathCombine(folderA, relpath);
                            FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath), FileAttributes.Directory);
                            // On Mono, lines end in carriage return plus line feed; elsewhere the
                            // platform's native style is used. The same rule recurs in every
                            // export in this class.
                            if (client.Export(args.Uri, TempFullPath, new SvnExportArgs()
                            {
                                Overwrite = true,
                                Revision = info.LastChangeRevision,
                                LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                            }) == false)
                                throw new CanceledException.SvnExportFileFailException();
                        }
                        break;

                    // If exporting the before image fails with SvnRepositoryIOException, the a
                    // side stays empty and the file then appears as newly added in the patch.
                    case SvnStatus.Modified:
                        if (args.NodeKind != SvnNodeKind.Directory)
                        {
                            string TempFullPath1 = FileBrowserUtility.PathCombine(folderA, relpath);
                            string TempFullPath2 = FileBrowserUtility.PathCombine(folderB, relpath);
                            FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath1), FileAttributes.Directory);
                            FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath2), FileAttributes.Directory);
                            try
                            {
                                if (client.Export(args.Uri, TempFullPath1, new SvnExportArgs()
                                {
                                    Overwrite = true,
                                    Revision = info.LastChangeRevision,
                                    LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                                }) == false)
                                    throw new CanceledException.SvnExportFileFailException();
                            }
                            catch (SvnRepositoryIOException)
                            {
                                //no copied from original
                            }
                            //copy file from working copy
                            FileBrowserUtility.CopyFile(args.FullPath, TempFullPath2, true);
                        }
                        break;

                    // Conflicted entries are compared with the repository node kind at their URL.
                    // With the same kind, files are handled like Modified and directories are
                    // skipped. When the kind changed from file to directory or back, the
                    // repository node is exported to a and the local file or directory is copied
                    // to b.
                    case SvnStatus.Conflicted:
                        if (client.GetInfo(args.Uri, out SvnInfoEventArgs repo) == false)
                            throw new CanceledException.SvnGetInfoFailException();
                        if (repo.NodeKind == args.NodeKind)
                        {
                            if (args.NodeKind != SvnNodeKind.Directory)
                            {
                                TempFullPath = FileBrowserUtility.PathCombine(folderA, relpath);
                                string TempFullPath2 = FileBrowserUtility.PathCombine(folderB, relpath);
                                FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath), FileAttributes.Directory);
                                FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath2), FileAttributes.Directory);
                                try
                                {
                                    if (client.Export(args.Uri, TempFullPath, new SvnExportArgs()
                                    {
                                        Overwrite = true,
                                        Revision = info.LastChangeRevision,
                                        LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                                    }) == false)
                                        throw new CanceledException.SvnExportFileFailException();
                                }
                                catch (SvnRepositoryIOException)
                                {
                                    //no copied from original
                                }
                                //copy file from working copy
                                FileBrowserUtility.CopyFile(args.FullPath, TempFullPath2, true);
                            }
                        }
                        else if ((repo.NodeKind == SvnNodeKind.Directory && args.NodeKind == SvnNodeKind.File) ||
                            (repo.NodeKind == SvnNodeKind.File && args.NodeKind == SvnNodeKind.Directory))
                        {
                            //just Export the original file(folder) as before patch file(folder)
                            //use copy the real file(folder) from working copy as after patch file(folder)
                            string TempFullPath1 = FileBrowserUtility.PathCombine(folderA, relpath);
                            string TempFullPath2 = FileBrowserUtility.PathCombine(folderB, relpath);
                            FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath1), FileAttributes.Directory);
                            FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath2), FileAttributes.Directory);
                            try
                            {
                                if (client.Export(args.Uri, TempFullPath1, new SvnExportArgs()
                                {
                                    Overwrite = true,
                                    Revision = info.LastChangeRevision,
                                    LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                                }) == false)
                                    throw new CanceledException.SvnExportFileFailException();
                            }
                            catch (SvnRepositoryIOException)
                            {
                                //no copied from original
                            }
                            if (args.NodeKind == SvnNodeKind.Directory)
                                FileBrowserUtility.CopyDirectory(args.FullPath, TempFullPath2, true);
                            else if (args.NodeKind == SvnNodeKind.File)
                                FileBrowserUtility.CopyFile(args.FullPath, TempFullPath2, true);
                        }
                        break;
                }
            }

            return true;
        }
        #endregion

        #region CopyDiffSummariesToComparisonFolder
        /// <summary>
        /// Fills folderA and folderB from the repository, so that diffing them shows the change
        /// between two identities. With both identities, the server's diff summary lists the
        /// changed files: every file not added gets its start version in a, and every file not
        /// deleted gets its end version in b. With no start, only the files added in the end
        /// revision's own commit go to b. Directories, unchanged entries and paths outside the
        /// option's filter are left out.
        /// </summary>
        private bool CopyDiffSummariesToComparisonFolder(ISCMCreatePatchOption option, SvnClient client, SvnIdentity startIdentity, SvnIdentity endIdentity, string folderA, string folderB)
        {
            // A null start comes from a None start or from GetPreviousRevision finding no earlier
            // change. The single log entry at the end revision then supplies the list of added
            // files.
            if (startIdentity == null)
            {
                //Show created files
                SvnLogArgs logArgs = new SvnLogArgs()
                {
                    Limit = 1,
                    StrictNodeHistory = true,
                    RetrieveChangedPaths = true,
                    Start = endIdentity.Revision
                };
                if (client.GetLog(endIdentity.Uri, logArgs, out Collection<SvnLogEventArgs> logs) == false)
                    throw new CanceledException.SvnGetLogFailException();
                // Exactly one entry is expected at that revision; any other count is treated as a
                // failed log.
                if (logs.Count != 1)
                    throw new CanceledException.SvnGetLogFailException();
                if (logs.First().ChangedPaths != null)
                {
                    // Changed paths are repository paths: each is exported by its URL under the
                    // repository root and placed at its path relative to the end's URL; changes
                    // outside that URL are left out.
                    if (client.GetInfo(endIdentity.SvnUriTarget, out SvnInfoEventArgs endInfo) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    foreach (SvnChangeItem args in logs.First().ChangedPaths.Where(c => c.NodeKind == SvnNodeKind.File && c.Action == SvnChangeAction.Add))
                    {
                        Uri changeUri = new Uri(endInfo.RepositoryRoot, args.RepositoryPath);
                        string relPath = UrlUtility.IsUnder(endIdentity.Uri, changeUri) ? UrlUtility.GetRelative(endIdentity.Uri, changeUri) : null;
                        if (relPath == null || !IsNeedToPatch(option, FileBrowserUtility.GetFullPath(Center.Environment.Workspace, relPath)))
                            continue;
                        string NewFullPath = FileBrowserUtility.PathCombine(folderB, relPath);
                        FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(NewFullPath), FileAttributes.Directory);

                        if (client.Export(changeUri, NewFullPath, new SvnExportArgs()
                        {
                            Overwrite = true,
                            Revision = endIdentity.Revision,
                            LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                        }) == false)
                            throw new CanceledException.SvnExportFileFailException();
                    }
                }
            }
            else if (endIdentity == null)
            {
                SvnLogArgs logArgs = new SvnLogArgs()
                {
                    Limit = 1,
                    StrictNodeHistory = true,
                    RetrieveChangedPaths = true,
                    Start = startIdentity.Revision
                };
                if (client.GetLog(startIdentity.Uri, logArgs, out Collection<SvnLogEventArgs> logs) == false)
                    throw new CanceledException.SvnGetLogFailException();
                if (logs.Count != 1)
                    throw new CanceledException.SvnGetLogFailException();
                if (logs.First().ChangedPaths != null)
                {
                    foreach (SvnChangeItem args in logs.First().ChangedPaths.Where(c => c.NodeKind == SvnNodeKind.File && c.Action == SvnChangeAction.Add).Where(c => IsNeedToPatch(option, FileBrowserUtility.GetFullPath(Center.Environment.Workspace, c.Path))))
                    {
                        string OriginalFullPath = FileBrowserUtility.PathCombine(folderA, args.Path);
                        FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(OriginalFullPath), FileAttributes.Directory);

                        if (client.Export(args.RepositoryPath, OriginalFullPath, new SvnExportArgs()
                        {
                            Overwrite = true,
                            Revision = endIdentity.Revision,
                            LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                        }) == false)
                            throw new CanceledException.SvnExportFileFailException();
                    }
                }
            }
            else
            {
                // Start and end may be different URLs, such as a tag against trunk; the summary
                // compares those two pegged targets.
                if (client.GetDiffSummary(new SvnUriTarget(startIdentity.Uri, startIdentity.Revision), new SvnUriTarget(endIdentity.Uri, endIdentity.Revision), out Collection<SvnDiffSummaryEventArgs> results) == false)
                    throw new CanceledException.SvnGetDiffFailException();
                // Entries of kind Normal have no content change and are dropped. The path filter
                // is applied to each summary path resolved against the workspace.
                foreach (SvnDiffSummaryEventArgs args in results.Where(s => s.NodeKind == SvnNodeKind.File && s.DiffKind != SvnDiffKind.Normal).Where(s => IsNeedToPatch(option, FileBrowserUtility.GetFullPath(Center.Environment.Workspace, s.Path))))
                {
                    //export original
                    if (args.DiffKind != SvnDiffKind.Added)
                    {
                        string TempFullPath = FileBrowserUtility.PathCombine(folderA, args.Path);
                        FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath), FileAttributes.Directory);
                        // Not added means the file existed at the start, so its old content is
                        // exported from the start URL at the start revision into a.
                        if (client.Export(args.FromUri, TempFullPath, new SvnExportArgs()
                        {
                            Overwrite = true,
                            Revision = startIdentity.Revision,
                            LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                        }) == false)
                            throw new CanceledException.SvnExportFileFailException();
                    }

                    //export new changed
                    if (args.DiffKind != SvnDiffKind.Deleted)
                    {
                        string TempFullPath = FileBrowserUtility.PathCombine(folderB, args.Path);
                        FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath), FileAttributes.Directory);
                        // Not deleted means the file exists at the end, so its new content is
                        // exported from the end URL at the end revision into b.
                        if (client.Export(args.ToUri, TempFullPath, new SvnExportArgs()
                        {
                            Overwrite = true,
                            Revision = endIdentity.Revision,
                            LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                        }) == false)
                            throw new CanceledException.SvnExportFileFailException();
                    }
                }
            }
            return true;
        }
        #endregion

        #region Patch Builders
        /// <summary>
        /// Runs the diff helper over the two folders inside tempFolder and writes the result to
        /// patchPath, then tells PatchedDelegate about the new file. It returns false only when
        /// that delegate cancels, and by then the file has already been written.
        /// </summary>
        private bool CreatePatchFile(ISCMCreatePatchOption option, string tempFolder, string folderA, string folderB, string patchPath)
        {
            //create diff content
            using (Diff DiffHelper = new Diff())
            {
                DiffHelper.Patch(tempFolder, folderA, folderB, new DiffPatchArgs()
                {
                    OutputLineNum = 0,//Optimize speed
                    PatchPath = patchPath
                });
            }

            if (NotifyEventHander(eSCMAction.CreatePatch, option.Patch.PatchedDelegate, option.UserCanceledDelegate, new SCMFileSystenEntryEventArgs()
            {
                Workspace = Center.Environment.Workspace,
                Entry = FileSystemEntry.CreateNormalEntry(Center.Environment.Workspace, patchPath, false, eTreeEntryTargetMode.NonExecutableFile),
            }) == false)
                return false;//system Cancel
            return true;
        }

        /// <summary>
        /// Writes a zero-length patch file for comparisons that have no difference. The output
        /// folder is created when needed, and a name without an extension gets ".patch": "changes"
        /// becomes changes.patch, while "changes.diff" stays as it is. PatchedDelegate is told
        /// about the file, and its answer does not change the result.
        /// </summary>
        private bool CreateEmptyPatchFile(ISCMCreatePatchOption option, out string patchPath)
        {
            if (Directory.Exists(option.Patch.OutputDir) == false)
                FileBrowserUtility.CreateDirectory(option.Patch.OutputDir, FileAttributes.Directory);

            patchPath = FileBrowserUtility.GetFullPath(option.Patch.OutputDir, option.Patch.Filename);
            if (string.IsNullOrWhiteSpace(Path.GetExtension(patchPath)))
                patchPath = patchPath + ".patch";

            FileBrowserUtility.CreateEmptyFile(patchPath, FileAttributes.Normal);

            NotifyEventHander(option.Patch.PatchedDelegate, Client, new SCMFileSystenEntryEventArgs()
            {
                Workspace = Center.Environment.Workspace,
                Entry = FileSystemEntry.CreateNormalEntry(Center.Environment.Workspace, patchPath, false, eTreeEntryTargetMode.NonExecutableFile),
            });
            return true;
        }

        /// <summary>
        /// Builds a patch of the uncommitted changes alone: before images at the working copy's
        /// last change go in a, working files go in b. The output path is chosen as in
        /// CreateEmptyPatchFile.
        /// </summary>
        private bool CreateWorkingCopyPatch(ISCMCreatePatchOption option, SvnClient client, out string patchPath)
        {
            using (var tempFolder = new RandomTempFolder(""))
            {
                FileBrowserUtility.CreateDirectory(tempFolder.Folder, FileAttributes.Directory);

                string folderA = FileBrowserUtility.PathCombine(tempFolder.Folder, "a");
                string folderB = FileBrowserUtility.PathCombine(tempFolder.Folder, "b");
                FileBrowserUtility.CreateDirectory(folderA, FileAttributes.Directory);
                FileBrowserUtility.CreateDirectory(folderB, FileAttributes.Directory);

                if (Directory.Exists(option.Patch.OutputDir) == false)
                    FileBrowserUtility.CreateDirectory(option.Patch.OutputDir, FileAttributes.Directory);

                patchPath = FileBrowserUtility.GetFullPath(option.Patch.OutputDir, option.Patch.Filename);
                if (string.IsNullOrWhiteSpace(Path.GetExtension(patchPath)))
                    patchPath = patchPath + ".patch";

                //The index difference is the uncommitted changes you have in your local repository
                //The working copy difference is the sum of the uncommitted changes in your local repository and the changes in the working copy

                CopyWorkingCopyChangesToComparisonFolder(option, client, folderA, folderB);
                return CreatePatchFile(option, tempFolder.Folder, folderA, folderB, patchPath);
            }
        }

        /// <summary>
        /// Two passes fill the same folders: first the repository change from svnIdentity to the
        /// working copy's last changed revision, then the working copy changes on top. The second
        /// pass overwrites, so for a path touched by both passes, its copies are the ones that
        /// remain.
        /// </summary>
        private bool CreatePatchBetweenRevisionAndWorkingCopy(ISCMCreatePatchOption option, SvnClient client, SvnIdentity svnIdentity, out string patchPath)
        {
            using (var tempFolder = new RandomTempFolder(""))
            {
                FileBrowserUtility.CreateDirectory(tempFolder.Folder, FileAttributes.Directory);

                string folderA = FileBrowserUtility.PathCombine(tempFolder.Folder, "a");
                string folderB = FileBrowserUtility.PathCombine(tempFolder.Folder, "b");
                FileBrowserUtility.CreateDirectory(folderA, FileAttributes.Directory);
                FileBrowserUtility.CreateDirectory(folderB, FileAttributes.Directory);

                if (Directory.Exists(option.Patch.OutputDir) == false)
                    FileBrowserUtility.CreateDirectory(option.Patch.OutputDir, FileAttributes.Directory);

                patchPath = FileBrowserUtility.GetFullPath(option.Patch.OutputDir, option.Patch.Filename);
                if (string.IsNullOrWhiteSpace(Path.GetExtension(patchPath)))
                    patchPath = patchPath + ".patch";

                if (client.GetInfo(Center.Environment.Workspace, out SvnInfoEventArgs info) == false)
                    throw new CanceledException.SvnGetInfoFailException();
                CopyDiffSummariesToComparisonFolder(option, client, svnIdentity, new SvnIdentity()
                {
                    Uri = info.Uri,
                    Revision = info.LastChangeRevision
                }, folderA, folderB);
                CopyWorkingCopyChangesToComparisonFolder(option, client, folderA, folderB);
                return CreatePatchFile(option, tempFolder.Folder, folderA, folderB, patchPath);
            }
        }

        /// <summary>
        /// Gathers exactly as CreatePatchBetweenRevisionAndWorkingCopy does, but with folderA and
        /// folderB swapped in both passes, while the diff still runs from a to b. The result is the
        /// reverse patch, from the working copy back to svnIdentity.
        /// </summary>
        private bool CreatePatchBetweenWorkingCopyAndRevision(ISCMCreatePatchOption option, SvnClient client, SvnIdentity svnIdentity, out string patchPath)
        {
            using (var tempFolder = new RandomTempFolder(""))
            {
                FileBrowserUtility.CreateDirectory(tempFolder.Folder, FileAttributes.Directory);

                string folderA = FileBrowserUtility.PathCombine(tempFolder.Folder, "a");
                string folderB = FileBrowserUtility.PathCombine(tempFolder.Folder, "b");
                FileBrowserUtility.CreateDirectory(folderA, FileAttributes.Directory);
                FileBrowserUtility.CreateDirectory(folderB, FileAttributes.Directory);

                if (Directory.Exists(option.Patch.OutputDir) == false)
                    FileBrowserUtility.CreateDirectory(option.Patch.OutputDir, FileAttributes.Directory);

                patchPath = FileBrowserUtility.GetFullPath(option.Patch.OutputDir, option.Patch.Filename);
                if (string.IsNullOrWhiteSpace(Path.GetExtension(patchPath)))
                    patchPath = patchPath + ".patch";

                if (client.GetInfo(Center.Environment.Workspace, out SvnInfoEventArgs info) == false)
                    throw new CanceledException.SvnGetInfoFailException();

                CopyDiffSummariesToComparisonFolder(option, client, svnIdentity, new SvnIdentity()
                {
                    Uri = info.Uri,
                    Revision = info.LastChangeRevision
                }, folderB, folderA);
                CopyWorkingCopyChangesToComparisonFolder(option, client, folderB, folderA);
                return CreatePatchFile(option, tempFolder.Folder, folderA, folderB, patchPath);
            }
        }

        /// <summary>
        /// Builds a patch from the repository alone, between two identities; a null start yields
        /// only the files added in the end revision.
        /// </summary>
        private bool CreateRevisionsPatch(ISCMCreatePatchOption option, SvnClient client, SvnIdentity startIdentity, SvnIdentity endIdentity, out string patchPath)
        {
            using (var tempFolder = new RandomTempFolder(""))
            {
                FileBrowserUtility.CreateDirectory(tempFolder.Folder, FileAttributes.Directory);

                string folderA = FileBrowserUtility.PathCombine(tempFolder.Folder, "a");
                string folderB = FileBrowserUtility.PathCombine(tempFolder.Folder, "b");
                FileBrowserUtility.CreateDirectory(folderA, FileAttributes.Directory);
                FileBrowserUtility.CreateDirectory(folderB, FileAttributes.Directory);

                if (Directory.Exists(option.Patch.OutputDir) == false)
                    FileBrowserUtility.CreateDirectory(option.Patch.OutputDir, FileAttributes.Directory);

                patchPath = FileBrowserUtility.GetFullPath(option.Patch.OutputDir, option.Patch.Filename);
                if (string.IsNullOrWhiteSpace(Path.GetExtension(patchPath)))
                    patchPath = patchPath + ".patch";

                CopyDiffSummariesToComparisonFolder(option, client, startIdentity, endIdentity, folderA, folderB);
                return CreatePatchFile(option, tempFolder.Folder, folderA, folderB, patchPath);
            }
        }
        #endregion

        #region GetDiffChanges
        /// <summary>
        /// Adds one changed entry and offers it to ListChangesDelegate; false when that cancels.
        /// </summary>
        private bool AddDiffChange(ISCMDiffOption option, FileSystemEntry entry, ICollection<IFileSystemEntry> changes)
        {
            if (entry == null)
                return true;
            changes.Add(entry);
            return NotifyEventHander(eSCMAction.ListDiffChanges, option.ListChangesDelegate, option.UserCanceledDelegate, new SCMFileSystenEntryEventArgs()
            {
                Entry = entry,
                Workspace = option.Workspace
            });
        }

        /// <summary>
        /// The uncommitted changes: every versioned entry with a local change, externals left out.
        /// </summary>
        private bool GetWorkingCopyChanges(ISCMDiffOption option, SvnClient client, ICollection<IFileSystemEntry> changes)
        {
            if (client.GetStatus(option.Workspace, new SvnStatusArgs()
            {
                Depth = SvnDepth.Infinity,
                IgnoreExternals = true,
            }, out Collection<SvnStatusEventArgs> results) == false)
                throw new CanceledException.SvnGetStatusFailException();

            foreach (SvnStatusEventArgs args in results.Where(s => s.LocalNodeStatus != SvnStatus.NotVersioned && s.LocalNodeStatus != SvnStatus.Ignored && !s.LocalNodeStatus.HasFlag(SvnStatus.External)))
            {
                if (AddDiffChange(option, FileSystemEntry.CreateFileSystemEntry(args, option.Workspace), changes) == false)
                    return false;//system Cancel
            }
            return true;
        }

        /// <summary>
        /// The entries the server's diff summary lists between two targets, either of which may be
        /// the working copy. Paths are taken relative to the from target and placed under the
        /// workspace; entries whose only change is in their properties are left out.
        /// </summary>
        private bool GetDiffSummaryChanges(ISCMDiffOption option, SvnClient client, SvnTarget from, SvnTarget to, ICollection<IFileSystemEntry> changes)
        {
            if (client.GetDiffSummary(from, to, out Collection<SvnDiffSummaryEventArgs> results) == false)
                throw new CanceledException.SvnGetDiffFailException();

            foreach (SvnDiffSummaryEventArgs args in results.Where(s => s.DiffKind != SvnDiffKind.Normal))
            {
                eFileEntryStatus status = args.DiffKind == SvnDiffKind.Added ? eFileEntryStatus.Added : args.DiffKind == SvnDiffKind.Deleted ? eFileEntryStatus.Deleted : eFileEntryStatus.Staged;
                string fullpath = FileBrowserUtility.GetFullPath(option.Workspace, args.Path);
                if (AddDiffChange(option, FileSystemEntry.CreateEntry(option.Workspace, fullpath, args.NodeKind == SvnNodeKind.Directory, status,
                    args.NodeKind == SvnNodeKind.Directory ? eTreeEntryTargetMode.Directory : eTreeEntryTargetMode.NonExecutableFile), changes) == false)
                    return false;//system Cancel
            }
            return true;
        }

        /// <summary>
        /// The change between two repository identities. A null start, from a None start or a
        /// node with no earlier change, gives the entries changed in the end revision's own commit
        /// below the end's URL.
        /// </summary>
        private bool GetRevisionsChanges(ISCMDiffOption option, SvnClient client, SvnIdentity startIdentity, SvnIdentity endIdentity, ICollection<IFileSystemEntry> changes)
        {
            if (startIdentity != null)
                return GetDiffSummaryChanges(option, client, startIdentity.SvnUriTarget, endIdentity.SvnUriTarget, changes);

            if (client.GetInfo(endIdentity.SvnUriTarget, out SvnInfoEventArgs endInfo) == false)
                throw new CanceledException.SvnGetInfoFailException();
            if (client.GetLog(endIdentity.Uri, new SvnLogArgs()
            {
                Limit = 1,
                StrictNodeHistory = true,
                RetrieveChangedPaths = true,
                Start = endIdentity.Revision ?? SvnRevision.None
            }, out Collection<SvnLogEventArgs> logs) == false || logs.Count != 1)
                throw new CanceledException.SvnGetLogFailException();
            if (logs.First().ChangedPaths == null)
                return true;

            // Changes outside the end's URL give no entry, and neither does the end's own folder.
            foreach (SvnChangeItem change in logs.First().ChangedPaths)
            {
                FileSystemEntry entry = FileSystemEntry.CreateFileSystemEntry(change, endInfo, endInfo.RepositoryRoot.AbsoluteUri, option.Workspace);
                if (entry == null || FileBrowserUtility.IsSamePath(entry.FullPath, option.Workspace))
                    continue;
                if (AddDiffChange(option, entry, changes) == false)
                    return false;//system Cancel
            }
            return true;
        }
        #endregion

        #region GetLocalBranches
        /// <summary>
        /// In Local mode, returns only the branch the working copy is on, built from its own info
        /// without logging in. Otherwise it logs in, checks Modify and T, and lists every available
        /// branch. It then adds the working copy's own branch when no listed branch has the same
        /// name, compared case-sensitively. Each branch goes to ListBranchesDelegate as it is
        /// added, and a cancel returns false with the list built so far.
        /// </summary>
        public bool GetLocalBranches(ISCMBranchListOption option, out IReadOnlyCollection<IRepoBranch> branches)
        {
            List<IRepoBranch> _Branches = new List<IRepoBranch>();
            branches = _Branches;

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    #region Parsing URL
                    // Reading the working copy's info first gives option.URL a value before any
                    // login takes place.
                    if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    option.URL = info.Uri.AbsoluteUri;

                    Settings.Repo repo = Settings.Repo.CreateSvnRepo(info);
                    #endregion

                    //check remote branch
                    if (option.ListMode == eBranchListMode.Local)
                    {
                        // The same info is passed twice: once as the branch's source and once as
                        // the working copy to compare it with.
                        IRepoBranch localBranch = RepoBranch.CreateSvnBranch(repo, info, info);//local branch
                        if (localBranch != null)
                        {
                            _Branches.Add(localBranch);//local branch
                            if (NotifyEventHander(eSCMAction.ListBranch, option.ListBranchesDelegate, option.UserCanceledDelegate, new SCMBranchEventArgs()
                            {
                                Branch = localBranch
                            }) == false)
                                return false;//system Cancel
                        }
                    }
                    else
                    {
                        //URL
                        #region Login
                        if (Center.Login(option) == false)
                            return false;//system Cancel

                        Client.SetUserPassword(option.Username, option.Password);
                        Client.CheckEntryPermissions(info.Uri, eEntryPermission.Modify | eEntryPermission.T);
                        #endregion

                        if (Client.GetAvailableBranches(out IReadOnlyCollection<SvnIdentity> svnBranches))
                        {
                            // Branches that CreateSvnBranch returns as null are filtered out
                            // before they reach the list or the delegate.
                            foreach (RepoBranch branch in from i in svnBranches
                                                          select RepoBranch.CreateSvnBranch(repo, i.Info, info) into b
                                                          where b != null
                                                          select b)
                            {
                                _Branches.Add(branch);

                                if (NotifyEventHander(eSCMAction.ListBranch, option.ListBranchesDelegate, option.UserCanceledDelegate, new SCMBranchEventArgs()
                                {
                                    Branch = branch
                                }) == false)
                                    return false;//system Cancel
                            }
                        }

                        //Include local branch
                        RepoBranch localBranch = RepoBranch.CreateSvnBranch(repo, info, info);
                        // This keeps the working copy's branch from being listed twice when the
                        // server listing already includes it.
                        if (localBranch != null && !_Branches.Any(b => b.Name.Equals(localBranch.Name, StringComparison.InvariantCulture)))
                        {
                            _Branches.Add(localBranch);
                            if (NotifyEventHander(eSCMAction.ListBranch, option.ListBranchesDelegate, option.UserCanceledDelegate, new SCMBranchEventArgs()
                            {
                                Branch = localBranch
                            }) == false)
                                return false;//system Cancel
                        }
                    }
                }
                catch (Exception ex)
                {
                    NotifyFail(option, 598, ex);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Looks up SpecifiedBranch.Identity as a single branch on the server after logging in. On
        /// a hit, SpecifiedBranch is rewritten to the branch form and the branch's name. A branch
        /// that is not local is left out in Local mode, and the call then returns true with an
        /// empty list. On a miss, the permission error picks the message: Create gives -502, and
        /// anything else gives -500.
        /// </summary>
        public bool SearchBrancheByIdentity(ISCMBranchListOption option, out IReadOnlyCollection<IRepoBranch> branches)
        {
            List<IRepoBranch> _Branches = new List<IRepoBranch>();
            branches = _Branches;

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    #region Login
                    if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    option.URL = info.Uri.AbsoluteUri;

                    Settings.Repo repo = Settings.Repo.CreateSvnRepo(info);
                    if (Center.Login(option) == false)
                        return false;//system Cancel

                    Client.SetUserPassword(option.Username, option.Password);
                    Client.CheckEntryPermissions(info.Uri, eEntryPermission.Modify | eEntryPermission.T);
                    #endregion

                    //remote branch
                    if (Client.SearchBranchNodeByIdentity(option.SpecifiedBranch.Identity, out SvnIdentity branch, out ePossiblePermissionError? permissionError))
                    {
                        // The working copy's info lets the branch object report IsLocal, which the
                        // Local-mode check below depends on.
                        RepoBranch _branch = RepoBranch.CreateSvnBranch(repo, branch.Info, info);
                        option.SpecifiedBranch.Type = eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.SVN;
                        option.SpecifiedBranch.Identity = _branch.Name;

                        if (!_branch.IsLocal)
                        {
                            if (option.ListMode == eBranchListMode.Local)
                                return true;
                        }
                        _Branches.Add(_branch);

                        if (NotifyEventHander(eSCMAction.ListBranch, option.ListBranchesDelegate, option.UserCanceledDelegate, new SCMBranchEventArgs()
                        {
                            Branch = _branch
                        }) == false)
                            return false;//system Cancel
                    }
                    else
                    {
                        switch (permissionError ?? ePossiblePermissionError.List)
                        {
                            case ePossiblePermissionError.Create:
                                NotifyFail(option, ErrorCode.SVN_INSUFFICIENT_PERMISSION, "No permission to access branch information on svn server.");
                                return false;

                            case ePossiblePermissionError.List:
                            case ePossiblePermissionError.Delete:
                            case ePossiblePermissionError.Modify:
                            default:
                                NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.SpecifiedBranch.GetIdentifier()}': unknown revision or path not in the repository.");
                                return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    NotifyFail(option, 598, ex);
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region GetDiff
        /// <summary>
        /// Diffs each before/after pair in comparisonPaths inside diffWorkspace and gathers the
        /// outputs for this entry in order. The result is appended to the shared ms and offered to
        /// ListDiffContentsDelegate. It returns false only when the delegate cancels.
        /// </summary>
        private bool GenerateDiffContent(ISCMDiffOption option, IFileSystemEntry entry, MemoryStream ms, string diffWorkspace, List<Tuple<string, string>> comparisonPaths)
        {
            using (Diff DiffHelper = new Diff())
            {
                MemoryStream TempMS = new MemoryStream();
                foreach (Tuple<string, string> t in comparisonPaths)
                {
                    // Each pair gets its own Compare call, so one entry with property changes and
                    // a content change produces several diff blocks, properties first.
                    DiffHelper.Compare(diffWorkspace, t.Item1, t.Item2, new DiffArgs(), out StreamReader tempSr);

                    using (tempSr)
                        tempSr.BaseStream.CopyTo(TempMS);
                }
                TempMS.Position = 0;
                TempMS.CopyTo(ms);
                // The delegate's reader starts at the beginning of this entry's diff.
                TempMS.Position = 0;

                if (NotifyEventHander(eSCMAction.ListDiff, option.Content.ListDiffContentsDelegate, option.UserCanceledDelegate, new SCMFileSystenEntryDiffEventArgs()
                {
                    Entry = entry,
                    DiffContent = new StreamReader(TempMS, new UTF8Encoding(false), false),
                    Workspace = option.Workspace
                }) == false)
                    return false;//system Cancel
            }
            return true;
        }

        /// <summary>
        /// Builds a diff of the working copy against its checked-out revision, one status entry at
        /// a time, each in its own temp folder. External items and untracked entries are skipped,
        /// and the path filter is applied through IsNeedToGetDiffContent. For each entry, the
        /// before image is exported at info.Revision into a and the after image is copied from disk
        /// into b; property changes add extra pairs. All entry diffs are appended into one memory
        /// stream, which sr reads from the start.
        /// </summary>
        private bool GetDiff2WithHEAD(ISCMDiffOption option, out StreamReader sr)
        {
            sr = null;

            using (ExtendSvnClient Client = NewClient())
            {
                try
                {
                    #region Login
                    if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    option.URL = info.Uri.AbsoluteUri;

                    if (Center.Login(option) == false)
                        return false;//system Cancel

                    Client.SetUserPassword(option.Username, option.Password);
                    Client.CheckEntryPermissions(info.Uri, eEntryPermission.List);
                    #endregion

                    // Status is read at the working copy's revision with full depth and externals
                    // ignored; only entries with a local change are returned.
                    SvnStatusArgs svnStatusArgs = new SvnStatusArgs()
                    {
                        Revision = info.Revision,
                        Depth = SvnDepth.Infinity,
                        IgnoreExternals = true,
                        IgnoreWorkingCopyStatus = false,
                        RetrieveAllEntries = false,
                    };
                    if (Client.GetStatus(option.Workspace, svnStatusArgs, out Collection<SvnStatusEventArgs> results) == false)
                        throw new CanceledException.SvnGetStatusFailException();

                    MemoryStream ms = new MemoryStream();
                    List<string> CheckoutedPath = new List<string>();

                    foreach (SvnStatusEventArgs args in results.Where(s => !s.LocalNodeStatus.HasFlag(SvnStatus.External)))
                    {
                        FileSystemEntry Entry = FileSystemEntry.CreateFileSystemEntry(args, option.Workspace);
                        if (Entry == null || Entry.IsUntracked)
                            continue;

                        #region Check diff content is needed
                        if (IsNeedToGetDiffContent(option, Entry, CheckoutedPath) == false)
                            continue;
                        #endregion

                        // A fresh temp folder for each entry keeps the a and b trees of different
                        // entries apart and is removed when the entry is done.
                        using (var tempFolder = new RandomTempFolder(""))
                        {
                            FileBrowserUtility.CreateDirectory(tempFolder.Folder, FileAttributes.Directory);

                            string folderA = FileBrowserUtility.PathCombine(tempFolder.Folder, "a");
                            string folderB = FileBrowserUtility.PathCombine(tempFolder.Folder, "b");
                            FileBrowserUtility.CreateDirectory(folderA, FileAttributes.Directory);
                            FileBrowserUtility.CreateDirectory(folderB, FileAttributes.Directory);

                            string relpath = FileBrowserUtility.GetRelativePath(option.Workspace, Entry.FullPath);

                            List<Tuple<string, string>> ComparisonPaths = new List<Tuple<string, string>>();
                            // For property changes, the repository-side list is read from the
                            // entry's path at info.Revision. The working-side list is read from
                            // the copy source for copied or renamed entries, otherwise from the
                            // entry itself. SaveSvnPropertyListToFile turns both lists into file
                            // pairs.
                            if (Entry.IsPropertyChanged)
                            {
                                string path = (Entry.IsRenamed || Entry.IsCopied) ? FileBrowserUtility.GetFullPath(option.Workspace, Entry.CopyFromRelPath) : Entry.FullPath;

                                if (Client.GetPropertyList(Entry.FullPath, new SvnPropertyListArgs()
                                {
                                    Depth = SvnDepth.Empty,
                                    Revision = info.Revision,
                                }, out Collection<SvnPropertyListEventArgs> svnProperty_VC) == false)
                                    throw new CanceledException.SvnGetPropertyFailException();
                                if (Client.GetPropertyList(path, new SvnPropertyListArgs()
                                {
                                    Depth = SvnDepth.Empty,
                                }, out Collection<SvnPropertyListEventArgs> svnProperty_WC) == false)
                                    throw new CanceledException.SvnGetPropertyFailException();

                                SaveSvnPropertyListToFile(option, Entry, svnProperty_VC, svnProperty_WC, ComparisonPaths, folderA, folderB);
                            }

                            // Added entries have a before path that is never created, so the diff
                            // shows the whole file or folder as new.
                            if (Entry.IsAdded)
                            {
                                string tempFullPath1 = FileBrowserUtility.PathCombine(folderA, relpath);
                                string tempFullPath2 = FileBrowserUtility.PathCombine(folderB, relpath);
                                if (Entry.IsDirectory)
                                    FileBrowserUtility.CopyDirectory(Entry.FullPath, tempFullPath2, true);
                                else
                                    FileBrowserUtility.CopyFile(Entry.FullPath, tempFullPath2, true);

                                ComparisonPaths.Add(new Tuple<string, string>(tempFullPath1, tempFullPath2));
                            }
                            else if (Entry.IsConflicted || Entry.IsModified || Entry.IsCopied || Entry.IsRenamed)
                            {
                                string tempFullPath1 = FileBrowserUtility.PathCombine(folderA, relpath);
                                FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(tempFullPath1), FileAttributes.Directory);
                                if (Client.Export(Entry.FullPath, tempFullPath1, new SvnExportArgs()
                                {
                                    Revision = info.Revision,
                                    LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                                }) == false)
                                    throw new CanceledException.SvnExportFileFailException();

                                // Copied or renamed entries take their after image from the file
                                // at CopyFromRelPath in the workspace, placed under b at that
                                // relative path.
                                if (Entry.IsCopied || Entry.IsRenamed)
                                {
                                    string tempFullPath2 = FileBrowserUtility.GetFullPath(folderB, Entry.CopyFromRelPath);
                                    string systemPath2 = FileBrowserUtility.GetFullPath(option.Workspace, Entry.CopyFromRelPath);
                                    if (Entry.IsDirectory)
                                        FileBrowserUtility.CopyDirectory(systemPath2, tempFullPath2, true);
                                    else
                                        FileBrowserUtility.CopyFile(systemPath2, tempFullPath2, true);

                                    ComparisonPaths.Add(new Tuple<string, string>(tempFullPath1, tempFullPath2));
                                }
                                else
                                {
                                    string tempFullPath2 = FileBrowserUtility.PathCombine(folderB, relpath);
                                    if (Entry.IsDirectory)
                                        FileBrowserUtility.CopyDirectory(Entry.FullPath, tempFullPath2, true);
                                    else
                                        FileBrowserUtility.CopyFile(Entry.FullPath, tempFullPath2, true);
                                    ComparisonPaths.Add(new Tuple<string, string>(tempFullPath1, tempFullPath2));
                                }
                            }
                            else if (Entry.IsDeleted)
                            {
                                // Deleted entries have a before image only; the b path is never
                                // created, so the diff shows a removal.
                                string tempFullPath1 = FileBrowserUtility.PathCombine(folderA, relpath);
                                string tempFullPath2 = FileBrowserUtility.PathCombine(folderB, relpath);

                                FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(tempFullPath1), FileAttributes.Directory);

                                if (Client.Export(Entry.FullPath, tempFullPath1, new SvnExportArgs()
                                {
                                    Revision = info.Revision,
                                    LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                                }) == false)
                                    throw new CanceledException.SvnExportFileFailException();

                                ComparisonPaths.Add(new Tuple<string, string>(tempFullPath1, tempFullPath2));
                            }

                            //create diff content
                            if (GenerateDiffContent(option, Entry, ms, tempFolder.Folder, ComparisonPaths) == false)
                            {
                                //usr cancel
                                ms.Position = 0;
                                // On a cancel, sr still reads everything appended so far, starting
                                // from the beginning.
                                sr = new StreamReader(ms, new UTF8Encoding(false), true);
                                return false;
                            }
                        }
                    }

                    ms.Position = 0;
                    sr = new StreamReader(ms, new UTF8Encoding(false), true);
                }
                catch (Exception ex)
                {
                    NotifyFail(option, 598, ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Diffs two repository states for each path in option.Content.Paths. The reference name is
        /// resolved first and the end revision comes from GetSvnRevision; a blank start becomes the
        /// previous change before the end on the reference's node. For each path, the start state
        /// goes to a and the end state to b, each exported from the trunk, tag or branch folder
        /// that GetSvnCheckoutUri picks for that identity. A path that does not exist on one side
        /// leaves that side empty. The two folders are diffed once at the end into sr.
        /// </summary>
        private bool GetDiff2WithRange(ISCMDiffOption option, out StreamReader sr)
        {
            sr = null;

            using (var tempFolder = new RandomTempFolder(""))
            {
                FileBrowserUtility.CreateDirectory(tempFolder.Folder, FileAttributes.Directory);

                string folderA = FileBrowserUtility.PathCombine(tempFolder.Folder, "a");
                string folderB = FileBrowserUtility.PathCombine(tempFolder.Folder, "b");
                FileBrowserUtility.CreateDirectory(folderA, FileAttributes.Directory);
                FileBrowserUtility.CreateDirectory(folderB, FileAttributes.Directory);

                using (ExtendSvnClient Client = NewClient())
                {
                    try
                    {
                        #region Login
                        if (Client.GetInfo(option.Workspace, out SvnInfoEventArgs info) == false)
                            throw new CanceledException.SvnGetInfoFailException();
                        option.URL = info.Uri.AbsoluteUri;

                        Settings.Repo repo = Settings.Repo.CreateSvnRepo(info);
                        if (Center.Login(option) == false)
                            return false;//system Cancel

                        Client.SetUserPassword(option.Username, option.Password);
                        Client.CheckEntryPermissions(info.Uri);
                        #endregion

                        if (GetCheckoutIdentity(option, option.ReferenceName, repo, Client, out SvnIdentity referenceIdentity) == false)
                            return false;
                        if (referenceIdentity == null)
                        {
                            NotifyFail(option, ErrorCode.SVN_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.ReferenceName.GetIdentifier()}': unknown reference not in the working tree.");
                            return false;
                        }

                        // Blank-start example: an end of 42 with log entries 42 and 37 on the
                        // reference gives a start of 37. A single entry leaves the start at None,
                        // and then no before images are exported.
                        SvnRevision StartRevision = SvnRevision.None;
                        SvnRevision EndRevision = GetSvnRevision(Client, repo, option.EndIdentity.Identity);
                        if (string.IsNullOrEmpty(option.StartIdentity.Identity))
                        {
                            if (Client.GetLog(referenceIdentity.Uri, new SvnLogArgs()
                            {
                                Limit = 2,
                                Start = EndRevision,
                                StrictNodeHistory = true
                            }, out Collection<SvnLogEventArgs> previousNodes) == false)
                                throw new CanceledException.SvnGetLogFailException();
                            if (previousNodes != null && previousNodes.Count == 2)
                                StartRevision = previousNodes[1].Revision;
                        }
                        else
                            StartRevision = GetSvnRevision(Client, repo, option.StartIdentity.Identity);

                        foreach (string path in option.Content.Paths)
                        {
                            string fullpath = option.Workspace;
                            // A blank path stands for the whole target; a non-blank path outside
                            // the workspace is skipped for both sides.
                            if (!string.IsNullOrWhiteSpace(path))
                            {
                                fullpath = FileBrowserUtility.GetFullPath(option.Workspace, path);
                                if (!FileBrowserUtility.IsInside(option.Workspace, fullpath))
                                    continue;//ignore path
                            }
                            if (StartRevision != SvnRevision.None)
                            {
                                // The folder is chosen separately for each identity text, so start
                                // and end may come from different folders; with a blank start
                                // identity, GetSvnCheckoutUri returns trunk.
                                GetSvnCheckoutUri(Client, repo, option.StartIdentity.Identity, out Uri uri);
                                uri = UrlUtility.CombineUri(uri.ToString(), path);

                                string TempFullPath1 = FileBrowserUtility.PathCombine(folderA, path);
                                FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath1), FileAttributes.Directory);
                                try
                                {
                                    if (Client.Export(new SvnUriTarget(uri, StartRevision), TempFullPath1, new SvnExportArgs()
                                    {
                                        Overwrite = true,
                                        IgnoreExternals = true,
                                        LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                                    }) == false)
                                        throw new CanceledException.SvnExportFileFailException();
                                }
                                catch (SvnRepositoryIOException)
                                {
                                    //new file, No exist
                                }
                            }
                            if (EndRevision != SvnRevision.None)
                            {
                                GetSvnCheckoutUri(Client, repo, option.EndIdentity.Identity, out Uri endUri);
                                endUri = UrlUtility.CombineUri(endUri.ToString(), path);
                                string TempFullPath2 = FileBrowserUtility.PathCombine(folderB, path);
                                FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(TempFullPath2), FileAttributes.Directory);
                                try
                                {
                                    if (Client.Export(new SvnUriTarget(endUri, EndRevision), TempFullPath2, new SvnExportArgs()
                                    {
                                        Overwrite = true,
                                        IgnoreExternals = true,
                                        LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                                    }) == false)
                                        throw new CanceledException.SvnExportFileFailException();
                                }
                                catch (SvnRepositoryIOException)
                                {
                                    //no exist
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        NotifyFail(option, 598, ex);
                        return false;
                    }
                }

                // The compare runs after the client has been disposed, over what the two folders
                // hold once every export has succeeded.
                using (Diff DiffHelper = new Diff())
                {
                    DiffHelper.Compare(tempFolder.Folder, folderA, folderB, new DiffArgs(), out sr);
                }
            }

            return true;
        }

        /// <summary>
        /// Skips entries that were already handled, and accepts everything when no path filter is
        /// set. Otherwise an entry is accepted when some filter path under the workspace names the
        /// same file or contains the entry. Copied or renamed entries can also match through their
        /// copy source. Filter paths outside the workspace never match.
        /// </summary>
        private bool IsNeedToGetDiffContent(ISCMDiffOption option, IFileSystemEntry entry, IEnumerable<string> checkedoutPaths)
        {
            if (checkedoutPaths.Any(p => FileBrowserUtility.IsSamePath(p, entry.RelPath)))
                return false;
            if (option.Content.Paths == null || option.Content.Paths.Count == 0)
                return true;//no filter
            return option.Content.Paths.Any(p =>
            {
                if (string.IsNullOrWhiteSpace(p))
                    return false;
                string specifiedFullpath = FileBrowserUtility.GetFullPath(option.Workspace, p);
                if (!FileBrowserUtility.IsUnderDirectory(option.Workspace, specifiedFullpath))
                    return false;
                if (!entry.IsDirectory)
                {
                    if (FileBrowserUtility.IsSameFile(specifiedFullpath, entry.FullPath))
                        return true;
                    if (entry.IsRenamed || entry.IsCopied)
                    {
                        if (FileBrowserUtility.IsSameFile(specifiedFullpath, FileBrowserUtility.GetFullPath(option.Workspace, entry.CopyFromRelPath)))
                            return true;
                    }
                }
                if (FileBrowserUtility.IsInside(specifiedFullpath, entry.FullPath))
                    return true;
                if (entry.IsRenamed || entry.IsCopied)
                {
                    if (FileBrowserUtility.IsInside(specifiedFullpath, FileBrowserUtility.GetFullPath(option.Workspace, entry.CopyFromRelPath)))
                        return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Writes each property found on either side to a pair of small text files, with the old
        /// value under folderA and the new value under folderB, and adds the pair to
        /// comparisonPaths. The names are first gathered as the union of both lists in the order
        /// first seen, so each property gets exactly one pair. A property present on one side only
        /// has just that file, so the diff shows it as added or removed.
        /// </summary>
        private bool SaveSvnPropertyListToFile(ISCMDiffOption option, IFileSystemEntry entry, Collection<SvnPropertyListEventArgs> oldSvnProperties, Collection<SvnPropertyListEventArgs> newSvnProperties,
            List<Tuple<string, string>> comparisonPaths, string folderA, string folderB)
        {
            List<string> Keys = new List<string>();
            if (oldSvnProperties != null)
            {
                foreach (SvnPropertyCollection svnPropertyCollection in oldSvnProperties.Where(p => p.Properties != null).Select(p => p.Properties))
                {
                    foreach (SvnPropertyValue p in svnPropertyCollection)
                    {
                        if (!Keys.Contains(p.Key))
                            Keys.Add(p.Key);
                    }
                }
            }
            if (newSvnProperties != null)
            {
                foreach (SvnPropertyCollection svnPropertyCollection in newSvnProperties.Where(p => p.Properties != null).Select(p => p.Properties))
                {
                    foreach (SvnPropertyValue p in svnPropertyCollection)
                    {
                        if (!Keys.Contains(p.Key))
                            Keys.Add(p.Key);
                    }
                }
            }
            foreach (string key in Keys)
            {
                // The marker is "r" when the entry is the workspace folder itself and "x" for
                // everything else.
                bool IsWorkspaceRoot = FileBrowserUtility.IsSamePath(option.Workspace, entry.FullPath);
                // Characters that are invalid in paths, plus ':', are replaced by '%' and two hex
                // digits of the character's low byte. For example, svn:eol-style becomes svn, then
                // '%' with the hex of 0x3A, then eol-style.
                var invalidChars = new List<char>(Path.GetInvalidPathChars());
                invalidChars.Add(':');
                StringBuilder EscapedKey = new StringBuilder();
                foreach (char c in key)
                {
                    if (invalidChars.Contains(c))
                        EscapedKey.Append("%" + FormatTransformUtility.ConvertByteToHex((byte)c, 2, false, false, false));
                    else
                        EscapedKey.Append(c);
                }

                // The a side uses the entry's own file name; the b side uses the copy source's
                // name for copied or renamed entries.
                string filenameA = Path.GetFileName(entry.FullPath);
                string filenameB = (entry.IsCopied || entry.IsRenamed) ? Path.GetFileName(FileBrowserUtility.PathCombine(option.Workspace, entry.CopyFromRelPath)) : Path.GetFileName(entry.FullPath);
                // A name is built from the file name, the marker and the escaped property, for
                // example main.c-x-(svn%3Aeol-style).
                string TempFullPath1 = FileBrowserUtility.PathCombine(folderA, $"{filenameA}-{(IsWorkspaceRoot ? "r" : "x")}-({EscapedKey})");
                string TempFullPath2 = FileBrowserUtility.PathCombine(folderB, $"{filenameB}-{(IsWorkspaceRoot ? "r" : "x")}-({EscapedKey})");
                if (oldSvnProperties != null)
                {
                    foreach (SvnPropertyCollection svnPropertyCollection in oldSvnProperties.Where(p => p.Properties != null).Select(p => p.Properties))
                    {
                        if (svnPropertyCollection.Contains(key))
                        {
                            SvnPropertyValue values = svnPropertyCollection[key];
                            // Values are split into lines and written as UTF-8 without a byte
                            // order mark, so that the diff works line by line.
                            if (values != null)
                                FileBrowserUtility.WriteFileContent(TempFullPath1, StringUtility.SplitLine(values.StringValue, false), new UTF8Encoding(false, false));
                        }
                    }
                }
                if (newSvnProperties != null)
                {
                    foreach (SvnPropertyCollection svnPropertyCollection in newSvnProperties.Where(p => p.Properties != null).Select(p => p.Properties))
                    {
                        if (svnPropertyCollection.Contains(key))
                        {
                            SvnPropertyValue values = svnPropertyCollection[key];
                            if (values != null)
                                FileBrowserUtility.WriteFileContent(TempFullPath2, StringUtility.SplitLine(values.StringValue, false), new UTF8Encoding(false, false));
                        }
                    }
                }

                // The pair is added even when only one of its files was written.
                comparisonPaths.Add(new Tuple<string, string>(TempFullPath1, TempFullPath2));
            }
            return true;
        }
        #endregion

        #region Static Function
        /// <summary>
        /// The branch name is the branch URL relative to the repository URL, as
        /// UrlUtility.GetRelative computes it; both arguments must be non-null.
        /// </summary>
        public static string GetSvnBranchName(IRepoBase repo, Uri branchUri)
        {
            if (repo == null)
                throw new ArgumentNullException(nameof(repo));
            if (branchUri == null)
                throw new ArgumentNullException(nameof(branchUri));

            return UrlUtility.GetRelative(new Uri(repo.URL), branchUri);
        }

        /// <summary>
        /// Tag names follow the same rule as branch names: the tag URL relative to the repository
        /// URL.
        /// </summary>
        public static string GetSvnTagName(IRepoBase repo, Uri tagUri)
        {
            if (repo == null)
                throw new ArgumentNullException(nameof(repo));
            if (tagUri == null)
                throw new ArgumentNullException(nameof(tagUri));

            return UrlUtility.GetRelative(new Uri(repo.URL), tagUri);
        }

        /// <summary>
        /// Finds the info for a name under the fixed folders Trunk, Branch and Tag beneath
        /// repo.URL, comparing case-insensitively. Trunk matches either its relative name or the
        /// word "Trunk". After that, each Branch child and then each Tag child is tried, and the
        /// first match wins. A blank name or no match returns rootInfo, which GetSvnRevision passes
        /// as null. Failed server calls throw CanceledException types.
        /// </summary>
        public static SvnInfoEventArgs GetSvnReferenceInfo(SvnClient client, RepoBase repo, SvnInfoEventArgs rootInfo, string identity)
        {
            if (client == null)
                throw new ArgumentNullException(nameof(client));
            if (repo == null)
                throw new ArgumentNullException(nameof(repo));

            if (!string.IsNullOrWhiteSpace(identity))
            {
                //Trunk
                Uri trunkUri = UrlUtility.CombineUri(repo.URL, "Trunk");
                // Trunk's info is fetched whenever a name is given, so a repository without a
                // Trunk folder fails here before branches and tags are tried.
                if (client.GetInfo(trunkUri, out SvnInfoEventArgs trunkInfo) == false)
                    throw new CanceledException.SvnGetInfoFailException();

                if (string.Compare(GetSvnBranchName(repo, trunkInfo.Uri), identity, true) == 0)
                    return trunkInfo;

                if (string.Compare("Trunk", identity, true) == 0)
                    return trunkInfo;

                //Branch
                Uri branchUri = UrlUtility.CombineUri(repo.URL, "Branch");
                if (client.GetList(branchUri, new SvnListArgs(), out Collection<SvnListEventArgs> results) == false)
                    throw new CanceledException.SvnGetListFailException();
                foreach (SvnListEventArgs args in results.Where(e => string.Compare(GetSvnBranchName(repo, e.Uri), identity, true) == 0))
                {
                    if (client.GetInfo(args.Uri, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    return info;
                }

                //Tag
                Uri tagUri = UrlUtility.CombineUri(repo.URL, "Tag");
                if (client.GetList(tagUri, new SvnListArgs(), out results) == false)
                    throw new CanceledException.SvnGetListFailException();
                foreach (SvnListEventArgs args in results.Where(e => string.Compare(GetSvnTagName(repo, e.Uri), identity, true) == 0))
                {
                    if (client.GetInfo(args.Uri, out SvnInfoEventArgs info) == false)
                        throw new CanceledException.SvnGetInfoFailException();
                    return info;
                }
            }

            return rootInfo;
        }

        /// <summary>
        /// Turns text into a revision. A number is used directly, so "120" gives revision 120. The
        /// words Head, Committed and Working match case-insensitively to the keyword revisions. Any
        /// other name is looked up with GetSvnReferenceInfo and becomes that node's last changed
        /// revision. A name that matches nothing gets null from the lookup and a FormatException
        /// here; blank text throws ArgumentNullException.
        /// </summary>
        public static SvnRevision GetSvnRevision(SvnClient client, RepoBase repo, string identity)
        {
            if (client == null)
                throw new ArgumentNullException(nameof(client));
            if (repo == null)
                throw new ArgumentNullException(nameof(repo));
            if (string.IsNullOrEmpty(identity))
                throw new ArgumentNullException(nameof(identity));

            //Check number
            if (long.TryParse(identity, out long revision))
                return revision;

            if (string.Compare(identity, "Head", true) == 0)
                return SvnRevision.Head;
            if (string.Compare(identity, "Committed", true) == 0)
                return SvnRevision.Committed;
            if (string.Compare(identity, "Working", true) == 0)
                return SvnRevision.Working;

            //Trunk
            SvnInfoEventArgs args = GetSvnReferenceInfo(client, repo, null, identity);
            if (args != null)
                return args.LastChangeRevision;

            throw new FormatException($"{nameof(identity)} is not a valid svn revision.");
        }

        /// <summary>
        /// Picks the folder that a revision number or name belongs to. It searches trunk, then each
        /// directory under Tag, then each directory under Branch, and falls back to trunk when
        /// nothing matches. A number matches a folder when it equals the revision the folder's info
        /// was read at, or when IsRevisionBelongFolder confirms the folder changed in it. A name
        /// matches by its relative name, case-insensitively. Blank names and "Trunk" map to trunk.
        /// </summary>
        public static void GetSvnCheckoutUri(SvnClient client, RepoBase repo, string identity, out Uri uri)
        {
            if (client == null)
                throw new ArgumentNullException(nameof(client));
            if (repo == null)
                throw new ArgumentNullException(nameof(repo));

            bool revision = long.TryParse(identity, out long _);
            Uri trunkUri = UrlUtility.CombineUri(repo.URL, "Trunk");
            if (client.GetInfo(trunkUri, out SvnInfoEventArgs trunkInfo) == false)
                throw new CanceledException.SvnGetInfoFailException();

            if (revision)
            {
                if (long.Parse(identity) == trunkInfo.Revision || IsRevisionBelongFolder(client, trunkUri, long.Parse(identity)))
                {
                    uri = trunkInfo.Uri;
                    return;
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(identity) || string.Compare(GetSvnBranchName(repo, trunkInfo.Uri), identity, true) == 0 || string.Compare("Trunk", identity, true) == 0)
                {
                    uri = trunkInfo.Uri;
                    return;
                }
            }

            Uri tagUri = UrlUtility.CombineUri(repo.URL, "Tag");
            if (client.GetList(tagUri, new SvnListArgs(), out Collection<SvnListEventArgs> results) == false)
                throw new CanceledException.SvnGetListFailException();

            // Entries with an empty Path and children that are not directories are ignored, and
            // each remaining child costs one info call to the server.
            foreach (SvnListEventArgs args in results.Where(n => !string.IsNullOrEmpty(n.Path)))
            {
                if (client.GetInfo(args.Uri, out SvnInfoEventArgs info) == false)
                    throw new CanceledException.SvnGetInfoFailException();
                if (info.NodeKind == SvnNodeKind.Directory)
                {
                    if (revision)
                    {
                        if (long.Parse(identity) != info.Revision && !IsRevisionBelongFolder(client, args.Uri, long.Parse(identity)))
                            continue;
                        uri = args.Uri;
                        return;
                    }
                    else
                    {
                        if (string.Compare(GetSvnTagName(repo, args.Uri), identity, true) == 0)
                        {
                            uri = args.Uri;
                            return;
                        }
                    }
                }
            }

            Uri branchUri = UrlUtility.CombineUri(repo.URL, "Branch");
            if (client.GetList(branchUri, new SvnListArgs(), out results) == false)
                throw new CanceledException.SvnGetListFailException();

            foreach (SvnListEventArgs args in results.Where(n => !string.IsNullOrEmpty(n.Path)))
            {
                if (client.GetInfo(args.Uri, out SvnInfoEventArgs info) == false)
                    throw new CanceledException.SvnGetInfoFailException();
                if (info.NodeKind == SvnNodeKind.Directory)
                {
                    if (revision)
                    {
                        if (long.Parse(identity) != info.Revision && !IsRevisionBelongFolder(client, args.Uri, long.Parse(identity)))
                            continue;
                        uri = args.Uri;
                        return;
                    }
                    else
                    {
                        if (string.Compare(GetSvnBranchName(repo, args.Uri), identity, true) == 0)
                        {
                            uri = args.Uri;
                            return;
                        }
                    }
                }
            }

            uri = trunkInfo.Uri;
        }

        /// <summary>
        /// Returns true when folderUri's info read at that revision reports that same revision as
        /// its last change, meaning the folder changed in that commit. Example: asking for 50 when
        /// the folder last changed at 48, as seen at 50, gives false. Any exception, such as the
        /// folder not existing at that revision, also gives false.
        /// </summary>
        private static bool IsRevisionBelongFolder(SvnClient client, Uri folderUri, long revision)
        {
            try
            {
                if (client.GetInfo(folderUri, new SvnInfoArgs()
                {
                    Revision = revision,
                    Depth = SvnDepth.Empty,
                    IncludeExternals = false,
                    RetrieveActualOnly = false,
                    RetrieveExcluded = false
                }, out Collection<SvnInfoEventArgs> results))
                {
                    SvnInfoEventArgs tempResult = results.FirstOrDefault();
                    if (tempResult == null)
                        return false;

                    return tempResult.LastChangeRevision == revision;
                }
            }
            catch
            {
            }
            return false;
        }
        #endregion

        #region IsMatchedLog
        /// <summary>
        /// Drops entries dated before SinceUTC or after UntilUTC, and entries whose author or
        /// message does not match the given pattern, compared case-insensitively; a missing author
        /// or message is matched as empty text. Filters that are not set let every entry pass.
        /// </summary>
        private bool IsMatchedLog(ISCMLogOption option, SvnLogEventArgs args)
        {
            if (option.SinceUTC != null)
            {
                if (DateTimeUtility.CompareDateTime(option.SinceUTC.Value, args.Time) > 0)
                    return false; //since
            }
            if (option.UntilUTC != null)
            {
                if (DateTimeUtility.CompareDateTime(option.UntilUTC.Value, args.Time) < 0)
                    return false; //until
            }
            if (!string.IsNullOrWhiteSpace(option.GrepAuthor))
            {
                if (!Regex.IsMatch(args.Author ?? string.Empty, option.GrepAuthor, RegexOptions.IgnoreCase))
                    return false;
            }
            if (!string.IsNullOrWhiteSpace(option.GrepMessage))
            {
                if (!Regex.IsMatch(args.LogMessage ?? string.Empty, option.GrepMessage, RegexOptions.IgnoreCase))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// When changes were requested and the entry lists changed paths, each path becomes a
        /// FileSystemEntry relative to the workspace, and items for which the factory returns null
        /// are left out. Otherwise the result is an empty list.
        /// </summary>
        private ICollection<FileSystemEntry> CreateSvnLogChanges(ISCMLogOption option, RepoBase repo, SvnInfoEventArgs rootInfo, SvnLogEventArgs svnLog)
        {
            if (option.GetChanges != true || svnLog.ChangedPaths == null)
                return new List<FileSystemEntry>();//Empty List
            List<FileSystemEntry> Changes = new List<FileSystemEntry>();
            foreach (SvnChangeItem t in svnLog.ChangedPaths)
            {
                FileSystemEntry FileChange = FileSystemEntry.CreateFileSystemEntry(t, rootInfo, repo.URL, option.Workspace);
                if (FileChange != null)
                    Changes.Add(FileChange);
            }
            return Changes;
        }
        #endregion

        #region ExportToSpecificPath
        /// <summary>
        /// Exports identity's URL at its revision, either whole into outputPath or, when paths are
        /// given, one path at a time. Each path is relative to option.Workspace unless it is
        /// rooted, and it maps to the same relative location under identity's URL and under
        /// outputPath. For example, src/a.c with outputPath out maps identity/src/a.c to
        /// out/src/a.c. Two paths that resolve to the same URL make Dictionary.Add throw.
        /// </summary>
        private bool ExportToSpecificPath(ExtendSvnClient client, Interface.Repo.IRepo repo, ISCMExportOption option, SvnIdentity identity, string outputPath)
        {
            Dictionary<Uri, string> exportTargets = new Dictionary<Uri, string>();
            foreach (string path in option.Paths)
            {
                string fullpath = Path.IsPathRooted(path) ? path : FileBrowserUtility.GetFullPath(option.Workspace, path);
                string newfullpath = FileBrowserUtility.GetFullPath(outputPath, FileBrowserUtility.GetRelativePath(option.Workspace, fullpath));

                exportTargets.Add(UrlUtility.CombineUri(identity.Uri.AbsoluteUri, FileBrowserUtility.GetRelativePath(option.Workspace, fullpath)), newfullpath);
            }

            // With no paths, the single target is the identity's own URL written straight into
            // outputPath.
            if (exportTargets.Count == 0)
            {
                //Export all
                exportTargets.Add(identity.Uri, outputPath);
            }

            foreach (KeyValuePair<Uri, string> t in exportTargets)
            {
                SvnExportArgs exportArgs = new SvnExportArgs()
                {
                    Revision = identity.Revision,
                    IgnoreExternals = option.IgnoreExternals ?? false,
                    Overwrite = true,
                    LineStyle = Win32Helper.IsRunningOnMono ? SvnLineStyle.CarriageReturnLinefeed : SvnLineStyle.Native,
                };

                // Each target's parent folder is created when it is absent, before that target is
                // exported.
                if (Directory.Exists(FileBrowserUtility.GetDirectoryPath(t.Value)) == false)
                    FileBrowserUtility.CreateDirectory(FileBrowserUtility.GetDirectoryPath(t.Value), FileAttributes.Directory);

                // Overwrite is on, so existing files at the output are replaced; a false return
                // becomes an exception for the caller's catch.
                if (client.Export(t.Key, t.Value, exportArgs) == false)
                    throw new CanceledException.SvnCheckoutRepoFailException();
            }

            return true;
        }
        #endregion
    }
}
