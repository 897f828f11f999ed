/*
 * Runs the change, status, log and remote queries of the Git version-control client through a Git2
 * accessor. Each public method creates an accessor from its option, and the using block disposes
 * it when the method ends. Each method binds its out collection to a list early, so the caller
 * gets a list even when false is returned. Problems are reported through the option's
 * FailDelegate. GetDiffChanges resolves symbolic start and end identities such as Head, Previous
 * or Working into concrete revisions on the option itself, then hands off to one of several diff
 * helpers. GetLogs and GetRemotes pass each item to a listing delegate as it is produced and carry
 * a false reply back as a cancel request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVOTIA.Common.Utility;
using IXVOTIA.Git2Sharp.Exceptions;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.SCM.Settings;

namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    internal partial class Git : SCMApi, IVersionControl
    {
        #region IVersionControl 成員
        /// <summary>
        /// Fills entries with the differences between option.StartIdentity and option.EndIdentity.
        /// The end type is examined first and the start type second. Each pair does one of three
        /// things: it resolves symbolic identities to revisions and calls one diff helper, it
        /// returns true with no entries when both sides name the same state, or it reports a
        /// failure. Resolved Identity and Type values are written onto the option's identity
        /// objects, so the caller sees them after the call.
        /// </summary>
        public bool GetDiffChanges(ISCMDiffOption option, out IReadOnlyCollection<IFileSystemEntry> entries)
        {
            // entries points at this same list, so whatever a helper adds stays visible to the
            // caller, even when false is returned.
            List<IFileSystemEntry> temp = new List<IFileSystemEntry>();
            entries = temp;
            // Only the switch below is inside the try. An exception raised while creating the
            // accessor, or during the two checks that follow, reaches the caller instead of
            // FailDelegate.
            using (IGit2Accessor accessor = CreateGit2Accessor(option))
            {
                // ReferenceName must resolve in the repository before any identity is compared.
                if (!this.CheckIdentityType(accessor, option.ReferenceName))
                {
                    EventDelegate.NotifyEventHander(
                        option.FailDelegate,
                        this.Client,
                        new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.ReferenceName.GetIdentifier()}': unknown revision or path not in the working tree."));
                    return false;
                }
                // An empty HEAD revision means there are no commits yet. Several cases below copy
                // HEAD's revision into an identity, so they cannot proceed without one.
                if (string.IsNullOrEmpty(accessor.Reference.Head.Revision))
                {
                    EventDelegate.NotifyEventHander(
                        option.FailDelegate,
                        this.Client,
                        new SCMFailEventArgs(200, "No commits in the GIT working tree."));
                    return false;
                }
                try
                {
                    switch (option.EndIdentity.Type)
                    {
                        // With no end identity, the start type alone decides the comparison.
                        case eSCMIdentityType.None:
                            switch (option.StartIdentity.Type)
                            {
                                // None against None selects nothing; the break leads to the return
                                // true below, with an empty list.
                                case eSCMIdentityType.None:
                                    break;
                                // The working copy has no revision, so the identity is cleared and
                                // only its Working type is passed on.
                                case eSCMIdentityType.Working:
                                    option.StartIdentity.Identity = null;
                                    return this.GetWorkingCopyChanges(option, accessor, temp);
                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.GIT:
                                    // Head, Base, Committed and their GIT variants all resolve to
                                    // HEAD's current revision. The type is rewritten to None |
                                    // Zero | GIT, a combination the next group treats as an
                                    // explicit revision, so GetRevisionChanges receives a concrete
                                    // revision rather than a symbolic one.
                                    option.StartIdentity.Identity = accessor.Reference.Head.Revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;
                                    return this.GetRevisionChanges(option, accessor, temp);
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.Tag:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                    // Branch, tag, revision and the retyped combinations name
                                    // something explicit, so it must exist in the repository.
                                    // Because the end is empty, the single-revision
                                    // GetRevisionChanges is used.
                                    if (!this.CheckIdentityType(accessor, option.StartIdentity))
                                    {
                                        EventDelegate.NotifyEventHander(
                                            option.FailDelegate,
                                            this.Client,
                                            new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.StartIdentity.GetIdentifier()}': unknown revision or path not in the working tree."));
                                        return false;
                                    }
                                    return this.GetRevisionChanges(option, accessor, temp);
                                // Any other start type, including Previous and None | Base | GIT,
                                // lands here when there is no end, and is rejected with
                                // INVALID_IDENTITY_TYPE.
                                default:
                                    EventDelegate.NotifyEventHander(
                                        option.FailDelegate,
                                        this.Client,
                                        new SCMFailEventArgs(ErrorCode.INVALID_IDENTITY_TYPE, $"Specify an invalid identifiers for start identity ({option.StartIdentity.GetIdentifier()}) and end identity ({option.EndIdentity.GetIdentifier()})."));
                                    return false;
                            }
                            return true;
                        // With the working copy as the end, explicit start revisions are checked
                        // and then compared against the working copy.
                        case eSCMIdentityType.Working:
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.None:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Tag:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                    if (!this.CheckIdentityType(accessor, option.StartIdentity))
                                    {
                                        EventDelegate.NotifyEventHander(
                                            option.FailDelegate,
                                            this.Client,
                                            new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.StartIdentity.GetIdentifier()}': unknown revision or path not in the working tree."));
                                        return false;
                                    }
                                    return this.GetChangesBetweenRevisionAndWorkingCopy(option, accessor, temp);
                                // Working against Working compares the same state, so it succeeds
                                // with an empty list.
                                case eSCMIdentityType.Working:
                                    return true;
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.GIT:
                                    // A HEAD-like start against the working copy is handled
                                    // exactly like a Working start with no end: the identity is
                                    // cleared and GetWorkingCopyChanges is called.
                                    option.StartIdentity.Identity = null;
                                    return this.GetWorkingCopyChanges(option, accessor, temp);
                                // Previous, and None | Base | GIT grouped with it, take the
                                // revision GetPreviousRevision returns for HEAD. If that lookup
                                // fails, false is returned with no FailDelegate call here.
                                case eSCMIdentityType.Previous:
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                    string revision;
                                    if (!this.GetPreviousRevision(accessor, accessor.Reference.Head.Revision, out revision))
                                    {
                                        return false;
                                    }
                                    option.StartIdentity.Identity = revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;
                                    return this.GetChangesBetweenRevisionAndWorkingCopy(option, accessor, temp);
                                default:
                                    EventDelegate.NotifyEventHander(
                                        option.FailDelegate,
                                        this.Client,
                                        new SCMFailEventArgs(ErrorCode.INVALID_IDENTITY_TYPE, $"Specify an invalid identifiers for start identity ({option.StartIdentity.GetIdentifier()}) and end identity ({option.EndIdentity.GetIdentifier()})."));
                                    return false;
                            }
                        // A HEAD-like end is resolved to HEAD's revision and retyped as explicit
                        // before the start is examined, so every case below works from that
                        // concrete end.
                        case eSCMIdentityType.Base:
                        case eSCMIdentityType.Committed:
                        case eSCMIdentityType.Head:
                        case eSCMIdentityType.Base | eSCMIdentityType.GIT:
                        case eSCMIdentityType.Head | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                        case eSCMIdentityType.Head | eSCMIdentityType.GIT:
                            option.EndIdentity.Identity = accessor.Reference.Head.Revision;
                            option.EndIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.Working:
                                    option.StartIdentity.Identity = null;
                                    // A Working start with a revision end goes to
                                    // GetChangesBetweenWorkingDirAndRevision. That is the
                                    // counterpart of GetChangesBetweenRevisionAndWorkingCopy,
                                    // which is used when the working copy is the end.
                                    return this.GetChangesBetweenWorkingDirAndRevision(option, accessor, temp);
                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.GIT:
                                    // Both ends resolve to HEAD, so nothing can differ. The start
                                    // is still rewritten so the option shows the resolved
                                    // revision, and true is returned with an empty list.
                                    option.StartIdentity.Identity = accessor.Reference.Head.Revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;
                                    return true;
                                // Previous is again taken relative to HEAD, which here is also the
                                // end revision.
                                case eSCMIdentityType.Previous:
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                    string revision;
                                    if (!this.GetPreviousRevision(accessor, accessor.Reference.Head.Revision, out revision))
                                    {
                                        return false;
                                    }
                                    option.StartIdentity.Identity = revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;
                                    // With both ends set, the plural GetRevisionsChanges is used,
                                    // not the single-revision GetRevisionChanges that serves an
                                    // empty end.
                                    return this.GetRevisionsChanges(option, accessor, temp);
                                case eSCMIdentityType.None:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Tag:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                    if (!this.CheckIdentityType(accessor, option.StartIdentity))
                                    {
                                        EventDelegate.NotifyEventHander(
                                            option.FailDelegate,
                                            this.Client,
                                            new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.StartIdentity.GetIdentifier()}': unknown revision or path not in the working tree."));
                                        return false;
                                    }
                                    return this.GetRevisionsChanges(option, accessor, temp);
                                // Start types outside every listed group are reported as an
                                // unknown identifier and return false.
                                default:
                                    EventDelegate.NotifyEventHander(
                                        option.FailDelegate,
                                        this.Client,
                                        new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.StartIdentity.GetIdentifier()}': unknown revision or path not in the working tree."));
                                    return false;
                            }
                        // An explicit end is verified in the repository first; only then is the
                        // start examined.
                        case eSCMIdentityType.Branch:
                        case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                        case eSCMIdentityType.Revision:
                        case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                        case eSCMIdentityType.Tag:
                        case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                            if (!this.CheckIdentityType(accessor, option.EndIdentity))
                            {
                                EventDelegate.NotifyEventHander(
                                        option.FailDelegate,
                                        this.Client,
                                        new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.EndIdentity.GetIdentifier()}': unknown revision or path not in the working tree."));
                                return false;
                            }
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.Working:
                                    option.StartIdentity.Identity = null;
                                    return this.GetChangesBetweenWorkingDirAndRevision(option, accessor, temp);
                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Head | eSCMIdentityType.GIT:
                                    // A HEAD-like start becomes HEAD's revision and is compared
                                    // with the explicit end.
                                    option.StartIdentity.Identity = accessor.Reference.Head.Revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;
                                    return this.GetRevisionsChanges(option, accessor, temp);
                                case eSCMIdentityType.Previous:
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                    string revision;
                                    // Here Previous is taken relative to the end identity, not
                                    // HEAD. For example, with a branch as the end and Previous as
                                    // the start, the start becomes the revision
                                    // GetPreviousRevision returns for option.EndIdentity.Identity,
                                    // and GetRevisionsChanges compares the two.
                                    if (!this.GetPreviousRevision(accessor, option.EndIdentity.Identity, out revision))
                                    {
                                        return false;
                                    }
                                    option.StartIdentity.Identity = revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;
                                    return this.GetRevisionsChanges(option, accessor, temp);
                                case eSCMIdentityType.None:
                                case eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Tag:
                                case eSCMIdentityType.None | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.GIT:
                                    if (!this.CheckIdentityType(accessor, option.StartIdentity))
                                    {
                                        EventDelegate.NotifyEventHander(
                                            option.FailDelegate,
                                            this.Client,
                                            new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.StartIdentity.GetIdentifier()}': unknown revision or path not in the working tree."));
                                        return false;
                                    }
                                    return this.GetRevisionsChanges(option, accessor, temp);
                                default:
                                    EventDelegate.NotifyEventHander(
                                        option.FailDelegate,
                                        this.Client,
                                        new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.StartIdentity.GetIdentifier()}': unknown revision or path not in the working tree."));
                                    return false;
                            }
                        // An end type outside every listed group is reported as an unknown
                        // identifier and returns false.
                        default:
                            EventDelegate.NotifyEventHander(
                                    option.FailDelegate,
                                    this.Client,
                                    new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.StartIdentity.GetIdentifier()}': unknown revision or path not in the working tree."));
                            return false;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown inside the switch, from the diff helpers or
                    // GetPreviousRevision, become a GIT_OPERATION_FAIL notice carrying the
                    // exception message.
                    EventDelegate.NotifyEventHander(
                        option.FailDelegate,
                        this.Client,
                        new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                    return false;
                }
            }
        }
        /// <summary>
        /// Collects file status into entries, either for the whole workspace or for option.Paths.
        /// RetrieveAllEntries chooses between GetAllEntriesStatus and GetEntriesStatus, and a null
        /// value counts as false. Accessor creation sits inside the try here, so its failures are
        /// reported through FailDelegate as well.
        /// </summary>
        public bool GetLocalStatus(ISCMStatusOption option, out IReadOnlyCollection<IFileSystemEntry> entries)
        {
            // entries shares this list, so status entries a helper added before failing remain
            // visible to the caller.
            List<IFileSystemEntry> temp = new List<IFileSystemEntry>();
            entries = temp;
            try
            {
                using (IGit2Accessor accessor = CreateGit2Accessor(option))
                {
                    if ((option.RetrieveAllEntries ?? false))
                    {
                        // The whole-workspace status is gathered only when no paths are given.
                        // When paths are given, it collects nothing, and the method returns true
                        // with an empty list.
                        if (null == option.Paths || 0 == option.Paths.Count)
                        {
                            if (!this.GetAllEntriesStatus(option, accessor, temp))
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Given paths limit the status to them; none means the whole workspace.
                        if (!GetEntriesStatus(option, accessor, temp))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                switch (ex)
                {
                    // The qualified name pins this case to the Git2Sharp cancellation type. That
                    // case returns false without a FailDelegate call, while every other exception
                    // is reported with its message.
                    case Git2Sharp.Exceptions.GitOperationCanceledException g:
                        return false;
                    default:
                        EventDelegate.NotifyEventHander(
                           option.FailDelegate,
                           this.Client,
                           new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lists commits into logs through a CommitLogHandler built from the option. ReferenceName,
        /// StartRevision and EndRevision must each resolve before the handler is built. An optional
        /// path narrows the listing to one path spec inside the workspace, and each commit goes to
        /// ListLogDelegate as it arrives.
        /// </summary>
        public bool GetLogs(ISCMLogOption option, out IReadOnlyCollection<ICommitLog> logs)
        {
            using (IGit2Accessor accessor = CreateGit2Accessor(option))
            {
                // This placeholder keeps logs assigned on the early returns below. It is replaced
                // by resultLogs once the path check passes.
                logs = new List<ICommitLog>();
                if (!this.CheckIdentityType(accessor, option.ReferenceName))
                {
                    EventDelegate.NotifyEventHander(
                        option.FailDelegate,
                        this.Client,
                        new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.ReferenceName.GetIdentifier()}': unknown revision or path not in the working tree."));
                    return false;
                }
                if (!this.CheckIdentityType(accessor, option.StartRevision))
                {
                    EventDelegate.NotifyEventHander(
                        option.FailDelegate,
                        this.Client,
                        new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.StartRevision.GetIdentifier()}': unknown revision or path not in the working tree."));
                    return false;
                }
                if (!this.CheckIdentityType(accessor, option.EndRevision))
                {
                    EventDelegate.NotifyEventHander(
                        option.FailDelegate,
                        this.Client,
                        new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.EndRevision.GetIdentifier()}': unknown revision or path not in the working tree."));
                    return false;
                }
                // MaxCount goes to Number unchanged. When unset, GetChanges defaults to false and
                // IncludeStartRevision defaults to true.
                CommitLogHandler handler = new CommitLogHandler()
                {
                    Number = option.MaxCount,
                    NameStatus = option.GetChanges ?? false,
                    ReferenceName = option.ReferenceName.Identity,
                    EndGitIdentity = option.EndRevision.Identity,
                    StartGitIdentity = option.StartRevision.Identity,
                    IncludeStartRevision = option.IncludeStartRevision ?? true
                };
                {
                    // The UTC time window and the author and message patterns are copied onto the
                    // handler's Grep settings as given.
                    handler.Grep.Since = option.SinceUTC;
                    handler.Grep.Until = option.UntilUTC;
                    handler.Grep.GrepAuthor = option.GrepAuthor;
                    handler.Grep.GrepMessage = option.GrepMessage;
                }
                // option.Path is passed with the workspace to FileBrowserUtility.GetFullPath, and
                // the result must lie inside the workspace. It is then stored as the single path
                // spec, in workspace-relative form.
                if (!string.IsNullOrWhiteSpace(option.Path))
                {
                    string path = FileBrowserUtility.GetFullPath(accessor.GitWorkspace, option.Path);
                    if (FileBrowserUtility.IsInside(accessor.GitWorkspace, path))
                    {
                        handler.QueryPathSpec = new List<string>()
                        {
                            FileBrowserUtility.GetRelativePath(accessor.GitWorkspace,path)
                        };
                    }
                    else
                    {
                        // A path outside the workspace ends the call with a failure before any
                        // commit is read.
                        EventDelegate.NotifyEventHander(
                        option.FailDelegate,
                        this.Client,
                        new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, $"Ambiguous argument '{option.EndRevision.GetIdentifier()}': unknown revision or path not in the working tree."));
                        return false;
                    }
                }
                // From here logs and resultLogs are the same list, so commits added before a
                // cancel or failure remain visible to the caller.
                List<ICommitLog> resultLogs = new List<ICommitLog>();
                logs = resultLogs;
                // The handler raises OnGetLog for each commit. The callback uses the accessor, so
                // it has to run during the List call below, while the using block still holds the
                // accessor open.
                handler.OnGetLog += (s, e) =>
                {
                    // CreateLogChanges builds each commit's change entries before the commit is
                    // wrapped, added and announced.
                    var changeList = this.CreateLogChanges(option, e.Log, accessor.GitWorkspace);
                    CommitLog log = new CommitLog(e.Log, changeList.Cast<IFileSystemEntry>().ToList());
                    resultLogs.Add(log);
                    // NotifyEventHander receives ListLogDelegate and UserCanceledDelegate. Its
                    // false result is handed back to the handler as e.Cancel.
                    e.Cancel = !base.NotifyEventHander(
                        eSCMAction.ListLog,
                        option.ListLogDelegate,
                        option.UserCanceledDelegate,
                        new SCMLogEventArgs() { Log = log, Workspace = accessor.GitWorkspace });
                };
                try
                {
                    List<IGit2LogInfo> logList = new List<IGit2LogInfo>();
                    // A false return from List is turned into an exception, so it reaches the
                    // catch below and is reported as GIT_OPERATION_FAIL.
                    if (!accessor.Commit.List(handler, out logList))
                    {
                        throw new GitGetCommitsFailException();
                    }
                }
                catch (Exception ex)
                {
                    switch (ex)
                    {
                        // Cancellation from the Git2Sharp layer returns false without a
                        // FailDelegate call; logs keeps the commits collected before it.
                        case Git2Sharp.Exceptions.GitOperationCanceledException g:
                            return false;
                        default:
                            EventDelegate.NotifyEventHander(
                               option.FailDelegate,
                               this.Client,
                               new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                            return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Lists the repository's remotes into remotes, with origin first and the rest ordered by
        /// name. Each remote is passed to ListRemotesDelegate in that order.
        /// </summary>
        public bool GetRemotes(ISCMRemoteListOption option, out IReadOnlyCollection<IRepoRemote> remotes)
        {
            List<IRepoRemote> temp = new List<IRepoRemote>();
            remotes = temp;
            using (IGit2Accessor accessor = CreateGit2Accessor(option))
            {
                try
                {
                    List<IGit2RemoteInfo> list;
                    // A false return is raised as an exception so the catch below reports it
                    // through FailDelegate.
                    if (!accessor.Remote.List(out list))
                    {
                        throw new GitGetRemotesFailException();
                    }
                    // origin sorts before every other name; the rest are ordered with
                    // string.CompareTo. For example, upstream, origin and fork come out as origin,
                    // fork, upstream.
                    list.Sort((x, y) =>
                    {
                        if ("origin" == x.Name)
                        {
                            return -1;
                        }
                        else if ("origin" == y.Name)
                        {
                            return 1;
                        }
                        return x.Name.CompareTo(y.Name);
                    });
                    // List.ForEach cannot break early, so after a cancel this flag makes every
                    // remaining iteration return at once.
                    bool cancel = false;
                    list.ForEach(
                        r =>
                        {
                            if (cancel)
                            {
                                return;
                            }
                            // The remote is added before the notification, so the one during which
                            // the cancel was requested stays in the list.
                            var remote = RepoRemote.CreateGitRemote(r);
                            temp.Add(remote);
                            cancel = !base.NotifyEventHander(
                                eSCMAction.ListRemote,
                                option.ListRemotesDelegate,
                                option.UserCanceledDelegate,
                                new SCMRemoteEventArgs()
                                {
                                    Remote = remote
                                });
                        });
                    // A cancel returns false without a FailDelegate call; remotes keeps the
                    // entries added so far.
                    if (cancel)
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Every exception, with no separate case for cancellation, is reported as
                    // GIT_OPERATION_FAIL with its message.
                    EventDelegate.NotifyEventHander(
                        option.FailDelegate,
                        this.Client,
                        new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                    return false;
                }
                return true;
            }
        }
        #endregion
    }
}
