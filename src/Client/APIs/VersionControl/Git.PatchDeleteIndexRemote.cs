/*
 * Implements three version-control operations on a Git working tree: building a patch file,
 * removing paths from the index, and deleting a named remote. Each method opens a Git2 accessor
 * from its option and disposes it before returning. Failures are reported through the option,
 * either via FailDelegate or via NotifyFail, and end in a false return. In CreatePatch, the start
 * and end identity types choose which patch helper runs, and the option's identities are rewritten
 * into concrete revisions before that helper receives the option. DeleteFromIndex compares short
 * status before and after the removal, and reports only the paths whose status changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Enum;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;

namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    partial class Git : SCMApi, IVersionControl
    {
        #region IVersionControl  成员
        /// <summary>
        /// Validates the repository state, then normalises the start and end identities of the
        /// option in place and hands the option to one patch helper. Because the identities are
        /// mutated, a caller that reuses the option afterwards sees the resolved values, not the
        /// ones it passed in.
        /// </summary>
        public bool CreatePatch(ISCMCreatePatchOption option, out string patchPath)
        {
            // Set before any check, so the early failure returns, which never reach a helper,
            // leave the out value null.
            patchPath = null;
            using (var accessor = CreateGit2Accessor(option))
            {
                try
                {
                    // An empty HEAD revision means the working tree has no commits. It is checked
                    // first because many branches below resolve HEAD or its predecessor.
                    if (string.IsNullOrEmpty(accessor.Reference.Head.Revision))
                    {
                        option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_COMMITS_IS_EMPTY, "No commits in the GIT working tree."));
                        return false;
                    }
                    // ReferenceName is validated up front, whatever start and end types were
                    // given.
                    if (!CheckIdentityType(accessor, option.ReferenceName))
                    {
                        option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.",
                                                                                                                option.ReferenceName.GetIdentifier())));
                        return false;
                    }
                    // Dispatch is on the end type first, then on the start type. Flag combinations
                    // sit beside the plain values, so types already tagged with GIT land in the
                    // same branch. This includes GIT|Zero|None, the type this method assigns to
                    // resolved revisions.
                    switch (option.EndIdentity.Type)
                    {
                        case eSCMIdentityType.None:
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.None:
                                    // With neither a start nor an end there is nothing to compare,
                                    // so only an empty patch file is produced.
                                    return CreateEmptyPatchFile(option, out patchPath);
                                case eSCMIdentityType.Working:
                                    // The working copy has no revision, so Identity is cleared
                                    // before the helper receives the option.
                                    option.StartIdentity.Identity = null;
                                    return CreateWorkingCopyPatch(option, accessor, out patchPath);
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Base:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Base:
                                    string revision;
                                    // A HEAD-like start with no end becomes a range whose start is
                                    // HEAD's predecessor, while the end stays None. If no
                                    // predecessor is found, the method returns false without
                                    // raising a failure event here.
                                    if (!GetPreviousRevision(accessor, accessor.Reference.Head.Revision, out revision))
                                        return false;
                                    option.StartIdentity.Identity = revision;
                                    // Marks the start as a resolved revision, using the same flag
                                    // combination that the revision cases accept.
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;
                                    return CreateRevisionsPatch(option, accessor, out patchPath);
                                case eSCMIdentityType.Tag:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.None:
                                    // A named start must resolve in the repository before it is
                                    // used.
                                    if (!CheckIdentityType(accessor, option.StartIdentity))
                                    {
                                        option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.",
                                                                                                                                option.StartIdentity.GetIdentifier())));
                                        return false;
                                    }
                                    // The named start moves to the end of the range. The start is
                                    // then replaced by the previous revision of HEAD, using the
                                    // same lookup as the HEAD-like case.
                                    option.EndIdentity.Identity = option.StartIdentity.Identity;
                                    option.EndIdentity.Type = option.StartIdentity.Type;
                                    if (!GetPreviousRevision(accessor, accessor.Reference.Head.Revision, out revision))
                                        return false;
                                    option.StartIdentity.Identity = revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;
                                    return CreateRevisionsPatch(option, accessor, out patchPath);
                                default:
                                    // Unlisted start types with no end are rejected as an invalid
                                    // identity pair.
                                    option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.INVALID_IDENTITY_TYPE, string.Format("Specify an invalid identifiers for start identity ({0}) and end identity ({1}).",
                                                                                                                            option.StartIdentity.GetIdentifier(), option.EndIdentity.GetIdentifier())));
                                    return false;
                            }
                        // End is the working copy: the start decides whether the patch is empty,
                        // working-copy only, or revision against working copy.
                        case eSCMIdentityType.Working:
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.Working:
                                    // Working copy against working copy has no difference, so the
                                    // patch is empty.
                                    return CreateEmptyPatchFile(option, out patchPath);
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Base:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Base:
                                    // A HEAD-like start against the working copy is handled as a
                                    // plain working-copy patch, so no start revision is needed.
                                    option.StartIdentity.Identity = null;
                                    return CreateWorkingCopyPatch(option, accessor, out patchPath);
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Previous:
                                    string revision;
                                    // Previous resolves to HEAD's predecessor, and the patch runs
                                    // from that revision to the working copy.
                                    if (!GetPreviousRevision(accessor, accessor.Reference.Head.Revision, out revision))
                                        return false;
                                    option.StartIdentity.Identity = revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;
                                    return CreatePatchBetweenRevisionAndWorkingCopy(option, accessor, out patchPath);
                                case eSCMIdentityType.Tag:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.None:
                                // Here a None start is validated like a named revision, unlike the
                                // None-end block, where None with None produced an empty patch.
                                case eSCMIdentityType.None:
                                case eSCMIdentityType.Revision:
                                    if (!CheckIdentityType(accessor, option.StartIdentity))
                                    {
                                        option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.",
                                                                                                                                option.StartIdentity.GetIdentifier())));
                                        return false;
                                    }
                                    return CreatePatchBetweenRevisionAndWorkingCopy(option, accessor, out patchPath);
                                default:
                                    option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.INVALID_IDENTITY_TYPE, string.Format("Specify an invalid identifiers for start identity ({0}) and end identity ({1}).",
                                                                                                                            option.StartIdentity.GetIdentifier(), option.EndIdentity.GetIdentifier())));
                                    return false;
                            }
                        case eSCMIdentityType.Head:
                        case eSCMIdentityType.Base:
                        case eSCMIdentityType.Committed:
                        case eSCMIdentityType.GIT | eSCMIdentityType.Head:
                        case eSCMIdentityType.GIT | eSCMIdentityType.Base:
                        case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Base:
                            // The symbolic HEAD end is pinned to HEAD's concrete revision with the
                            // resolved-revision type, so every start case below works against a
                            // real revision.
                            option.EndIdentity.Identity = accessor.Reference.Head.Revision;
                            option.EndIdentity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None;
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.Working:
                                    option.StartIdentity.Identity = null;
                                    // A working-copy start with a HEAD end uses the
                                    // working-copy-to-revision helper, the reverse of the
                                    // Working-end block.
                                    return CreatePatchBetweenWorkingCopyAndRevision(option, accessor, out patchPath);
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Base:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Base:
                                    // HEAD against HEAD is an empty range. The start is still
                                    // pinned to the same revision before the empty patch is
                                    // written.
                                    option.StartIdentity.Identity = accessor.Reference.Head.Revision;
                                    option.StartIdentity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None;
                                    return CreateEmptyPatchFile(option, out patchPath);
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Previous:
                                    string revision;
                                    // Previous is HEAD's predecessor, giving a one-step range
                                    // ending at the pinned HEAD revision.
                                    if (!GetPreviousRevision(accessor, accessor.Reference.Head.Revision, out revision))
                                        return false;
                                    option.StartIdentity.Identity = revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;
                                    return CreateRevisionsPatch(option, accessor, out patchPath);
                                case eSCMIdentityType.None:
                                    // A None start is cleared and passed on with the pinned HEAD
                                    // end, so CreateRevisionsPatch receives a null start.
                                    option.StartIdentity.Identity = null;
                                    return CreateRevisionsPatch(option, accessor, out patchPath);
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.Tag:
                                case eSCMIdentityType.Branch:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.None:
                                    if (!CheckIdentityType(accessor, option.StartIdentity))
                                    {
                                        option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.",
                                                                                                                                option.StartIdentity.GetIdentifier())));
                                        return false;
                                    }
                                    return CreateRevisionsPatch(option, accessor, out patchPath);
                                default:
                                    // Unlisted start types here are reported as
                                    // GIT_IDENTIFIER_NOT_FOUND, not INVALID_IDENTITY_TYPE.
                                    option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.",
                                                                                                                            option.StartIdentity.GetIdentifier())));
                                    return false;
                            }
                        case eSCMIdentityType.Branch:
                        case eSCMIdentityType.Tag:
                        case eSCMIdentityType.Revision:
                        case eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None:
                        case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero:
                        case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.None:
                        // UnKnow is accepted as an end type and left to the identity check below
                        // to resolve.
                        case eSCMIdentityType.UnKnow:
                            // The end is validated before the start is examined, so an
                            // unresolvable end fails even when the start is valid.
                            if (!CheckIdentityType(accessor, option.EndIdentity))
                            {
                                option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.",
                                                                                                                        option.EndIdentity.GetIdentifier())));
                                return false;
                            }
                            switch (option.StartIdentity.Type)
                            {
                                case eSCMIdentityType.Working:
                                    option.StartIdentity.Identity = null;
                                    return CreatePatchBetweenWorkingCopyAndRevision(option, accessor, out patchPath);
                                case eSCMIdentityType.Head:
                                case eSCMIdentityType.Base:
                                case eSCMIdentityType.Committed:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Base:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Base:
                                    // A HEAD-like start is pinned to HEAD's concrete revision, and
                                    // the patch spans from HEAD to the named end.
                                    option.StartIdentity.Identity = accessor.Reference.Head.Revision;
                                    option.StartIdentity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None;
                                    return CreateRevisionsPatch(option, accessor, out patchPath);
                                case eSCMIdentityType.None | eSCMIdentityType.Base | eSCMIdentityType.GIT:
                                case eSCMIdentityType.Previous:
                                    string revision;
                                    // In this block Previous is taken relative to the end
                                    // identity, not HEAD. Given end X, the start becomes X's
                                    // predecessor.
                                    if (!GetPreviousRevision(accessor, option.EndIdentity.Identity, out revision))
                                        return false;
                                    option.StartIdentity.Identity = revision;
                                    option.StartIdentity.Type = eSCMIdentityType.None | eSCMIdentityType.Zero | eSCMIdentityType.GIT;
                                    return CreateRevisionsPatch(option, accessor, out patchPath);
                                case eSCMIdentityType.None:
                                    option.StartIdentity.Identity = null;
                                    return CreateRevisionsPatch(option, accessor, out patchPath);
                                // An UnKnow start is also left to the identity check to resolve.
                                case eSCMIdentityType.UnKnow:
                                case eSCMIdentityType.Revision:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero:
                                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.None:
                                case eSCMIdentityType.Tag:
                                case eSCMIdentityType.Branch:
                                    if (!CheckIdentityType(accessor, option.StartIdentity))
                                    {
                                        option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.",
                                                                                                                                option.StartIdentity.GetIdentifier())));
                                        return false;
                                    }
                                    return CreateRevisionsPatch(option, accessor, out patchPath);
                                default:
                                    option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.",
                                                                                                                            option.StartIdentity.GetIdentifier())));
                                    return false;
                            }
                    }
                    // Reached only when the end type matches no case, since every inner switch
                    // returns.
                    option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_IDENTIFIER_NOT_FOUND, string.Format("Ambiguous argument '{0}': unknown revision or path not in the working tree.",
                                                                                                            option.EndIdentity.GetIdentifier())));
                    return false;
                }
                catch (Exception e)
                {
                    // Any exception from the accessor or a helper is reported with its message as
                    // a general operation failure.
                    option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, e.Message));//未知
                    return false;
                }
            }
        }

        /// <summary>
        /// Removes the given paths from the index, either keeping the files on disk or deleting
        /// them. It then reports each path whose short status changed as a RemoveIndex action. It
        /// returns false on failure or when a notification stops the loop.
        /// </summary>
        public bool DeleteFromIndex(ISCMPathOption option)
        {
            using (var accessor = CreateGit2Accessor(option))
            {
                // Works on a sorted copy, so removal follows sorted input order. Duplicate paths
                // are not collapsed.
                var paths = option.Paths.ToList();
                paths.Sort();

                // Path conversion runs before the try block, so an exception thrown here
                // propagates to the caller instead of reaching FailDelegate.
                var relativePaths = new List<string>();
                foreach (var path in paths.Select(p =>
                {
                    // Relative paths are kept as given. Rooted paths are made relative to the
                    // workspace, and rooted paths outside the workspace are dropped, so they never
                    // reach the status path spec or the removal.
                    if (!System.IO.Path.IsPathRooted(p))
                        return p;
                    else if (!FileBrowserUtility.IsInside(accessor.GitWorkspace, p))
                        return null;
                    else
                        return FileBrowserUtility.GetRelativePath(accessor.GitWorkspace, p);
                }).Where(p => p != null))
                {
                    relativePaths.Add(path);
                }

                try
                {
                    // One handler serves both status snapshots so that they cover the same path
                    // spec. Untracked files are included, while unaltered and ignored entries are
                    // left out.
                    var handle = new StatusHandler()
                    {
                        PathSpec = relativePaths.ToArray(),
                        IncludeUnaltered = false,
                        IncludeIgnored =  false,
                        UnTrackedFilesMode = eUnTrackedFilesMode.all,
                    };
                    IGit2StatusCollection oldStatus;
                    // The snapshot before removal is the baseline that each later status is
                    // compared against.
                    if (!accessor.Status.ShortStatus(handle, out oldStatus))
                        throw new GitGetStatusFailException();
                    foreach (var path in relativePaths)
                    {
                        // Only a value of exactly true keeps the file via UnTrack; anything else
                        // goes through Remove. A failed call throws and aborts the loop, and paths
                        // already handled stay removed.
                        if (option.KeepLocal == true)
                        {
                            if (!accessor.File.UnTrack(new FileHandler() { PathSpec = path, IsForce = option.IsForce }))
                                throw new GitAddIndexFailException();
                        }
                        else if (!accessor.File.Remove(new FileHandler() { PathSpec = path, IsForce = option.IsForce }))
                            throw new GitAddIndexFailException();
                    }
                    IGit2StatusCollection newStatus;
                    // Taken after all removals, using the same handler, so entries can be matched
                    // by path.
                    if (!accessor.Status.ShortStatus(handle, out newStatus))
                        throw new GitGetStatusFailException();
                    // The announced total is the baseline count, which includes entries that are
                    // later skipped because their status did not change.
                    option.TotalPathActionsDelegate.NotifyEventHander(Client, oldStatus.Infos.Count);
                    foreach (var old in oldStatus.Infos)
                    {
                        // Old and new entries are matched by source path.
                        var newInfo = newStatus.GetInfo(old.SourcePath);
                        // Entries whose status is unchanged produce no action event.
                        if (newInfo == null || newInfo.Status != old.Status)
                        {
                            FileSystemEntry entity = null;

                            //每个文件单独通知状态
                            if (newInfo == null)
                            {
                                // The entry has left the status list, so it is built from the old
                                // info. Entries that were added, staged or renamed are reported as
                                // Deleted; any other entry is reported as Missing.
                                entity = FileSystemEntry.CreateFileSystemEntry(old, accessor.GitWorkspace);
                                if (old.Status.HasFlag(eFileStatus.Added) ||
                                    old.Status.HasFlag(eFileStatus.Staged) ||
                                     old.Status.HasFlag(eFileStatus.Renamed))
                                    entity.Status = eFileEntryStatus.Deleted;
                                else
                                    entity.Status = eFileEntryStatus.Missing;
                            }
                            else
                            {
                                // The entry still exists with a different status, so the new info
                                // describes it.
                                entity = FileSystemEntry.CreateFileSystemEntry(newInfo, accessor.GitWorkspace);
                            }
                            // If this helper returns false, the remaining entries are not reported
                            // and the method returns false without raising FailDelegate. Removals
                            // already made stay in place.
                            if (!NotifyEventHander(eSCMAction.RemoveIndex, option.PathActionDelegate, option.UserCanceledDelegate, new SCMPathActionEventArgs()
                            {
                                Action = eSCMAction.RemoveIndex,
                                Workspace = accessor.GitWorkspace,
                                Entry = entity,
                            }))
                                return false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Status or removal failures arrive here as exceptions and are reported with
                    // their message.
                    option.FailDelegate.NotifyEventHander(Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, e.Message));
                    return false;
                }
            }

            // Reached after every changed entry has been reported, even when no paths survived the
            // workspace filter.
            return true;
        }

        /// <summary>
        /// Deletes the remote named in the option and returns true on success.
        /// </summary>
        public bool DeleteRemote(ISCMRemoteOption option)
        {
            using (var accessor = CreateGit2Accessor(option))
            {
                try
                {
                    // A false result from Remove is turned into an exception, so it takes the same
                    // reporting path as a thrown error.
                    if (!accessor.Remote.Remove(option.RemoteName))
                        throw new GitDeleteRemoteFailException();
                }
                catch (Exception e)
                {
                    // Failures are reported through NotifyFail with the exception, not by calling
                    // FailDelegate directly.
                    NotifyFail(option, ErrorCode.GIT_OPERATION_FAIL, e);
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
