/*
 * Switches a git working tree to a named branch or tag, and pushes HEAD, a branch or a tag to a
 * named remote. All three methods open a disposable accessor from the option and refuse to run
 * when HEAD has no commit. Each then resolves names against the listed branches, tags or remotes.
 * Begin notifications go out on the option's delegates before the tree or remote is touched, and a
 * false result from any of them ends the method with false; per-file delegates fire during the
 * operation and end delegates after it. Checks that fail report a specific event code through
 * FailDelegate, while anything thrown inside the try is caught and reported with a general
 * checkout or push code, so only the push method's argument checks throw to the caller.
 */
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.Common.Utility;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Environment;

namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    partial class Git : SCMApi, IVersionControl
    {
        /// <summary>
        /// Returns true only when the forced checkout succeeded and every notification ran; every
        /// other outcome returns false after FailDelegate has been notified, or after a begin
        /// delegate returned false.
        /// </summary>
        public bool SwitchToBranch(ISCMBranchSwitchOption option)
        {
            // The accessor is built from the option and disposed on every return path, including
            // the early false returns and the catch block.
            using (IGit2Accessor accessor = CreateGit2Accessor(option))
            {
                try
                {
                    // An empty HEAD revision means the repository has no commit yet, so there is
                    // no origin revision to report and nothing to switch from.
                    if (string.IsNullOrEmpty(accessor.Reference.Head.Revision))
                    {
                        option.FailDelegate.NotifyEventHander
                            (
                                this.Client,
                                new SCMFailEventArgs(SCMEventCode.GitNoCommits, $"No commits in the GIT working tree.")
                            );
                        return false;
                    }
                    // An explicit canonical name on the git-specific option wins over the general
                    // identity; only when its type is None is option.Identity used. For example,
                    // CanonicalName {GitReference, "refs/heads/dev"} is chosen even if Identity
                    // names another branch.
                    var identity = option.GitSwitchOption.CanonicalName.Type == eSCMIdentityType.None ?
                                            option.Identity :
                                            option.GitSwitchOption.CanonicalName;
                    // Plain branch names and full references are both accepted because the lookup
                    // below matches either form.
                    if (identity.Type != eSCMIdentityType.Branch && identity.Type != eSCMIdentityType.GitReference)
                    {
                        option.FailDelegate.NotifyEventHander
                            (
                                this.Client,
                                new SCMFailEventArgs(SCMEventCode.GitCheckoutIdentityFail, $"Specify an invalid identifiers for branch identity ({identity.GetIdentifier()}).")
                            );
                        return false;
                    }
                    // Remotes are listed before branches so that the branch's remote can be
                    // resolved below; a failed listing throws, and the catch turns it into a
                    // GitCheckoutFail report.
                    if (!accessor.Remote.List(out var remotes))
                    {
                        throw new GitGetRemotesFailException();
                    }
                    if (!accessor.Branch.List(out var branches))
                    {
                        throw new GitGetBranchesFailException();
                    }
                    // Matching is case-insensitive against both the short name and the canonical
                    // name, so "Main", "main" and "refs/heads/main" all select a branch whose
                    // canonical name is "refs/heads/main". The first match in list order wins.
                    IGit2BranchInfo branchInfo = branches.FirstOrDefault(
                        b => b.Name.Equals(
                            identity.Identity, StringComparison.InvariantCultureIgnoreCase) ||
                        b.CanonicalName.Equals(
                            identity.Identity, StringComparison.InvariantCultureIgnoreCase));
                    // No matching branch is reported as a tree failure rather than an exception,
                    // so the catch's general code is not used here.
                    if (null == branchInfo)
                    {
                        option.FailDelegate.NotifyEventHander
                            (
                                this.Client,
                                new SCMFailEventArgs(SCMEventCode.GitCheckoutTreeFail, $"Ambiguous argument '{identity.GetIdentifier()}': unknown branch not in the working tree.")
                            );
                        return false;
                    }
                    // The repository object for the events comes from the remote whose name equals
                    // the branch's RemoteName; FirstOrDefault passes null on when no remote has
                    // that name.
                    var remote = Repo.CreateGitRepo(remotes.FirstOrDefault(r => r.Name == branchInfo.RemoteName));
                    // Origin is the commit HEAD points at now and revision is the commit the
                    // branch points at, both typed as raw git objects, so listeners see the switch
                    // as a move between two commits.
                    var origin = new SCMIdentity()
                    {
                        Type = eSCMIdentityType.GitObject,
                        Identity = accessor.Reference.Head.Revision
                    };
                    var revision = new SCMIdentity()
                    {
                        Type = eSCMIdentityType.GitObject,
                        Identity = branchInfo.CommitSha
                    };
                    // The branch-level begin event goes first; if it returns false the method
                    // stops before any file is touched.
                    if (!NotifyEventHander(
                            eSCMAction.CheckoutBranch,
                            option.BeginCheckoutBranchDelegate,
                            option.UserCanceledDelegate,
                            new SCMBranchSwitchEventArgs()
                            {
                                Workspace = accessor.GitWorkspace,
                                Repo = remote,
                                Branch = RepoBranch.CreateGitBranch(remote, branchInfo),
                                Origin = origin,
                                Revision = revision
                            }))
                    {
                        return false;
                    }
                    // A general checkout begin event follows with the same origin and revision, so
                    // listeners of plain checkouts also see branch switches; a false result again
                    // stops before the checkout.
                    if (!NotifyEventHander(
                            eSCMAction.CheckoutBranch,
                            option.BeginCheckoutDelegate,
                            option.UserCanceledDelegate,
                            new SCMRepoCheckoutEventArgs()
                            {
                                Workspace = accessor.GitWorkspace,
                                Repo = remote,
                                Origin = origin,
                                Revision = revision
                            }))
                    {
                        return false;
                    }
                    // The resolved identity is rewritten to the branch's full reference only after
                    // both begin events pass, so a stopped switch leaves it as resolved above.
                    identity.Type = eSCMIdentityType.GitReference;
                    identity.Identity = branchInfo.CanonicalName;
                    // IsForce is always true, so the checkout is requested in forced mode whatever
                    // state the working tree is in.
                    BranchCheckoutHandler handler = new BranchCheckoutHandler()
                    {
                        IsForce = true,
                        BranchName = branchInfo.CanonicalName
                    };
                    // Each path the checkout writes is reported as an entry made relative to the
                    // workspace, carrying the same origin and revision as the begin events.
                    handler.OnCheckoutPath += (s, e) =>
                    {
                        option.CheckoutEntryDelegate.NotifyEventHander(
                            this.Client,
                            new SCMRepoCheckoutEntryEventArgs()
                            {
                                Workspace = accessor.GitWorkspace,
                                Repo = remote,
                                Entry = FileSystemEntry.CreateFileSystemEntry(e.CheckoutPath, accessor.GitWorkspace),
                                Origin = origin,
                                Revision = revision
                            });
                    };
                    // A false result from the checkout becomes an exception so it is reported
                    // through the single catch below.
                    if (!accessor.Branch.CheckoutToBranch(handler))
                    {
                        throw new GitCheckoutToBranchFailException();
                    }
                    // End events run in the reverse order of the begin events: general checkout
                    // first, then the branch-level event.
                    option.EndCheckoutDelegate.NotifyEventHander
                        (
                            this.Client,
                            new System.EventArgs()
                        );
                    option.EndCheckoutBranchDelegate.NotifyEventHander
                        (
                            this.Client,
                            new System.EventArgs()
                        );
                }
                catch (Exception e)
                {
                    // Every exception from the try, including the typed listing and checkout
                    // exceptions and any thrown by a delegate, is reported with GitCheckoutFail
                    // and the exception message.
                    option.FailDelegate.NotifyEventHander
                        (
                            this.Client,
                            new SCMFailEventArgs(SCMEventCode.GitCheckoutFail, e.Message)
                        );
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Works like SwitchToBranch but matches tags, reports the local repository in its events
        /// and needs no remote listing; it returns true only when the forced checkout and all
        /// notifications complete.
        /// </summary>
        public bool SwitchToTag(ISCMTagSwitchOption option)
        {
            using (IGit2Accessor accessor = CreateGit2Accessor(option))
            {
                try
                {
                    // A repository without a commit has no HEAD revision to use as origin, so the
                    // switch stops here.
                    if (string.IsNullOrEmpty(accessor.Reference.Head.Revision))
                    {
                        option.FailDelegate.NotifyEventHander
                            (
                                this.Client,
                                new SCMFailEventArgs(SCMEventCode.GitNoCommits, $"No commits in the GIT working tree.")
                            );
                        return false;
                    }
                    // As for branches, a non-None canonical name on the git-specific option
                    // overrides option.Identity.
                    var identity = option.GitSwitchOption.CanonicalName.Type == eSCMIdentityType.None ?
                                            option.Identity :
                                            option.GitSwitchOption.CanonicalName;
                    // Tag names and full references are accepted; a branch identity is rejected
                    // here.
                    if (identity.Type != eSCMIdentityType.Tag && identity.Type != eSCMIdentityType.GitReference)
                    {
                        option.FailDelegate.NotifyEventHander
                            (
                                this.Client,
                                new SCMFailEventArgs(SCMEventCode.GitCheckoutIdentityFail, $"Specify an invalid identifiers for tag identity ({identity.GetIdentifier()}).")
                            );
                        return false;
                    }

                    // Tags are listed with a fresh default list handler; failure throws and is
                    // reported by the catch as GitCheckoutFail.
                    if (!accessor.Tag.List(new TagListHandler(), out var tags))
                    {
                        throw new GitGetTagsFailException();
                    }
                    // Case-insensitive match on short or canonical name, so "V1.0" selects a tag
                    // whose canonical name is "refs/tags/v1.0"; the first match wins.
                    IGit2TagInfo tagInfo = tags.FirstOrDefault(
                        t => t.Name.Equals(
                            identity.Identity, StringComparison.InvariantCultureIgnoreCase) ||
                        t.CanonicalName.Equals(
                            identity.Identity, StringComparison.InvariantCultureIgnoreCase));
                    if (null == tagInfo)
                    {
                        option.FailDelegate.NotifyEventHander
                            (
                                this.Client,
                                new SCMFailEventArgs(SCMEventCode.GitCheckoutTreeFail, $"Ambiguous argument '{identity.GetIdentifier()}': unknown tag not in the working tree.")
                            );
                        return false;
                    }

                    // Origin is the current HEAD commit and revision is the commit the tag
                    // resolves to, as recorded in its CommitSha.
                    var origin = new SCMIdentity()
                    {
                        Type = eSCMIdentityType.GitObject,
                        Identity = accessor.Reference.Head.Revision
                    };
                    var revision = new SCMIdentity()
                    {
                        Type = eSCMIdentityType.GitObject,
                        Identity = tagInfo.CommitSha
                    };
                    // Tag events name the local repository from the environment, since a tag
                    // switch involves no remote.
                    if (!NotifyEventHander(
                            eSCMAction.CheckoutTag,
                            option.BeginCheckoutTagDelegate,
                            option.UserCanceledDelegate,
                            new SCMTagSwitchEventArgs()
                            {
                                Workspace = accessor.GitWorkspace,
                                Repo = Center.Environment.LocalRepo,
                                Tag = RepoTag.CreateGitTag(Center.Environment.LocalRepo, tagInfo),
                                Origin = origin,
                                Revision = revision
                            }))
                    {
                        return false;
                    }
                    // The general checkout begin event mirrors the branch path, so a false result
                    // stops before the tree changes.
                    if (!NotifyEventHander(
                            eSCMAction.CheckoutTag,
                            option.BeginCheckoutDelegate,
                            option.UserCanceledDelegate,
                            new SCMRepoCheckoutEventArgs()
                            {
                                Workspace = accessor.GitWorkspace,
                                Repo = Center.Environment.LocalRepo,
                                Origin = origin,
                                Revision = revision
                            }))
                    {
                        return false;
                    }
                    // The identity becomes the tag's full reference only after both begin events
                    // pass.
                    identity.Type = eSCMIdentityType.GitReference;
                    identity.Identity = tagInfo.CanonicalName;
                    // The tag checkout is always forced, as the branch checkout is.
                    TagCheckoutHandler handler = new TagCheckoutHandler()
                    {
                        IsForce = true,
                        TagName = tagInfo.CanonicalName
                    };
                    // Each path written during the tag checkout is reported relative to the
                    // workspace.
                    handler.OnCheckoutPath += (s, e) =>
                    {
                        option.CheckoutEntryDelegate.NotifyEventHander(
                            this.Client,
                            new SCMRepoCheckoutEntryEventArgs()
                            {
                                Workspace = accessor.GitWorkspace,
                                Repo = Center.Environment.LocalRepo,
                                Entry = FileSystemEntry.CreateFileSystemEntry(e.CheckoutPath, accessor.GitWorkspace),
                                Origin = origin,
                                Revision = revision
                            });
                    };
                    // A false result becomes GitCheckoutToRevisionFailException, which the catch
                    // reports with GitCheckoutFail.
                    if (!accessor.Tag.CheckoutTo(handler))
                    {
                        throw new GitCheckoutToRevisionFailException();
                    }
                    // End events close in reverse order: general checkout first, then the
                    // tag-level event.
                    option.EndCheckoutDelegate.NotifyEventHander
                        (
                            this.Client,
                            new System.EventArgs()
                        );
                    option.EndCheckoutTagDelegate.NotifyEventHander
                        (
                            this.Client,
                            new System.EventArgs()
                        );
                }
                catch (Exception e)
                {
                    // All exceptions inside the try, including those from delegates, end here with
                    // GitCheckoutFail and false.
                    option.FailDelegate.NotifyEventHander
                        (
                            this.Client,
                            new SCMFailEventArgs(SCMEventCode.GitCheckoutFail, e.Message)
                        );
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Pushes one reference to a named remote and returns true only when the push, any upstream
        /// update and the end event all complete. The refspec source and destination are built from
        /// the option, or the destination is derived from the source when none is given.
        /// </summary>
        public bool PushCommitsToServer(ISCMPushOption option)
        {
            // These argument checks run before the try, so they throw to the caller instead of
            // being reported through FailDelegate.
            if (option == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => option));
            }
            if (option.GitPushOption == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => option.GitPushOption));
            }
            // A blank or whitespace remote name is rejected with the same exception type as a null
            // one.
            if (string.IsNullOrWhiteSpace(option.GitPushOption.RemoteName))
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => option.GitPushOption.RemoteName));
            }
            using (var accessor = CreateGit2Accessor(option))
            {
                try
                {
                    // Without a commit there is nothing to push, so this is reported as
                    // GitNoCommits.
                    if(string.IsNullOrEmpty(accessor.Reference.Head.Revision))
                    {
                        option.FailDelegate.NotifyEventHander
                            (
                                this.Client,
                                new SCMFailEventArgs(SCMEventCode.GitNoCommits, $"No commits in the GIT working tree.")
                            );
                        return false;
                    }
                    if (!accessor.Remote.List(out var remotes))
                    {
                        throw new GitGetRemotesFailException();
                    }
                    // The remote is matched by exact, case-sensitive name, unlike the
                    // case-insensitive branch and tag lookups used when switching.
                    var remote = remotes.FirstOrDefault(r => r.Name == option.GitPushOption.RemoteName);
                    if (null == remote)
                    {
                        option.FailDelegate.NotifyEventHander
                            (
                                this.Client,
                                new SCMFailEventArgs(SCMEventCode.GitCheckinTreeFail, $"Remote '{ option.GitPushOption.RemoteName }' not found.")
                            );
                        return false;
                    }
                    // The push URL is stored on the option before Center.Login receives it, so the
                    // login is made against that URL; a failed login returns false without a
                    // FailDelegate report here.
                    option.URL = remote.PushUrl;
                    if (!Center.Login(option))
                    {
                        return false;
                    }
                    var source = new SCMIdentity();
                    IGit2BranchInfo branchInfo = null;
                    IGit2TagInfo tagInfo = null;
                    // The source decides both the refspec source and which of branchInfo or
                    // tagInfo is set, and the destination switch below relies on that when no
                    // destination is given.
                    switch (option.GitPushOption.Source.Type)
                    {
                        case eSCMIdentityType.Head:
                            {
                                // HEAD is pushed under the environment's HEAD name. Upstream
                                // tracking is turned off because HEAD is not a branch that can
                                // track one; a null request stays null.
                                source.Identity = IXVOTIAEnvironment.Git.HeadRevisionName;
                                source.Type = eSCMIdentityType.Head;
                                if (option.GitPushOption.SetUpstreamWhenSuccess ?? false)
                                {
                                    option.GitPushOption.SetUpstreamWhenSuccess = false;
                                }
                                break;
                            }
                        case eSCMIdentityType.Branch:
                            {
                                // Branch and tag sources are resolved to their canonical names, so
                                // a short name such as "dev" is pushed as "refs/heads/dev".
                                if (!TryToGetGitBranch(accessor, option.GitPushOption.Source, out branchInfo))
                                {
                                    throw new GitGetBranchInfoFailException();
                                }
                                source.Identity = branchInfo.CanonicalName;
                                source.Type = eSCMIdentityType.Branch;
                                break;
                            }
                        case eSCMIdentityType.Tag:
                            {
                                if (!TryToGetGitTag(accessor, option.GitPushOption.Source, out tagInfo))
                                {
                                    throw new GitGetTagsFailException();
                                }
                                source.Identity = tagInfo.CanonicalName;
                                source.Type = eSCMIdentityType.Tag;
                                break;
                            }
                        // Any other source type throws inside the try, so it is reported through
                        // FailDelegate as GitPushCommitsFail, not thrown to the caller.
                        default:
                            throw new ArgumentException(
                                "References pushed to the remote must be branches or tags", CallerUtility.GetMemberName(() => option.GitPushOption.Source));
                    }
                    var destination = new SCMIdentity();
                    // An explicit destination is normalized to a full reference; a None
                    // destination is derived from the source.
                    switch (option.GitPushOption.Destination.Type)
                    {
                        case eSCMIdentityType.Branch:
                            {
                                string branchNameFormat = "refs/heads/";
                                destination.Identity = option.GitPushOption.Destination.Identity;
                                destination.Type = eSCMIdentityType.Branch;
                                // A name that lacks "refs/heads/" gets it, after any leading
                                // remote name is removed. For example, "origin/feature/x" and
                                // "feature/x" both become "refs/heads/feature/x".
                                if (!destination.Identity.StartsWith(branchNameFormat))
                                {
                                    // The remote-name strip only happens when the prefix is
                                    // missing, so "refs/heads/origin/x" is kept as given.
                                    destination.Identity =
                                        branchNameFormat + (destination.Identity.StartsWith(remote.Name + "/") ? destination.Identity.Substring(remote.Name.Length + 1) : destination.Identity);
                                }
                                break;
                            }
                        case eSCMIdentityType.Tag:
                            {
                                string tagNameFormat = "refs/tags/";
                                destination.Identity = option.GitPushOption.Destination.Identity;
                                destination.Type = eSCMIdentityType.Tag;
                                // A tag name keeps its whole path: "release/v1" becomes
                                // "refs/tags/release/v1".
                                if (!destination.Identity.StartsWith(tagNameFormat))
                                {
                                    destination.Identity =
                                        tagNameFormat + destination.Identity;
                                }
                                break;
                            }
                        case eSCMIdentityType.None:
                            {
                                // With no explicit destination, a local branch that tracks a
                                // branch on this same remote pushes to that tracked branch's
                                // pruned name, a local branch with no such tracking pushes to its
                                // own canonical name, and a remote-tracking branch pushes to its
                                // pruned name under refs/heads.
                                if (branchInfo != null)
                                {
                                    if (branchInfo.IsLocal)
                                    {
                                        if (branchInfo.IsTracking && branchInfo.TrackedBranchInfo.RemoteName == remote.Name)
                                        {
                                            destination.Identity = "refs/heads/" + 
                                                RepoBranch.CreateGitBranch(Center.Environment.LocalRepo, branchInfo.TrackedBranchInfo).PruneName;
                                        }
                                        else
                                        {
                                            destination.Identity = branchInfo.CanonicalName;
                                        }
                                    }
                                    else
                                    {
                                        destination.Identity = "refs/heads/" +
                                            RepoBranch.CreateGitBranch(Center.Environment.LocalRepo, branchInfo).PruneName;
                                    }
                                    destination.Type = eSCMIdentityType.Branch;
                                }
                                else if(tagInfo != null)
                                {
                                    destination.Identity = tagInfo.CanonicalName;
                                    destination.Type = eSCMIdentityType.Tag;
                                }
                                // When the source was HEAD and no destination was given, neither
                                // info object is set, so the destination keeps the values it was
                                // constructed with.
                                break;
                            }
                        // Destination types other than Branch, Tag and None throw inside the try
                        // and are reported as GitPushCommitsFail.
                        default:
                            throw new ArgumentException(
                                "References pushed to the remote must be branches or tags", CallerUtility.GetMemberName(() => option.GitPushOption.Destination));
                    }
                    // The begin event receives the normalized source and destination refspecs; a
                    // false result stops before anything is sent.
                    if (!NotifyEventHander(
                            eSCMAction.PushCommitsToRemote,
                            option.BeginPushDelegate,
                            option.UserCanceledDelegate,
                            new SCMRepoRemotePushEventArgs()
                            {
                                Workspace = accessor.GitWorkspace,
                                Repo = Center.Environment.RemoteRepo,
                                Remote = RepoRemote.CreateGitRemote(remote),
                                Source = source,
                                Destination = destination
                            }))
                    {
                        return false;
                    }
                    // The handler carries the remote name, both refspec sides, the force flag and
                    // the credentials from the option.
                    PushHandler handler = new PushHandler()
                    {
                        Alias = option.GitPushOption.RemoteName,
                        PathSpecSrc = source.Identity,
                        PathSpecDst = destination.Identity,
                        IsForce = option.IsForce,
                        UserName = option.Username,
                        Password = option.Password
                    };
                    // Once negotiation reports the commits to send, the list is copied and
                    // reversed, and every file status of each commit is reported as a check-in
                    // entry tagged with that commit's hash. Statuses that yield no file entry are
                    // skipped.
                    handler.OnNegotiationCompletedBeforePush += (s, e) =>
                    {
                        if (e.Commits != null)
                        {
                            var logs = new List<IGit2LogInfo>(e.Commits.Logs);
                            logs.Reverse();
                            foreach (var log in logs)
                            {
                                if (log.StatusCollection != null)
                                {
                                    foreach (var status in log.StatusCollection.Infos)
                                    {
                                        // Entries here are built relative to option.Workspace,
                                        // whereas the other events use the accessor's workspace.
                                        var entry = FileSystemEntry.CreateFileSystemEntry(status, option.Workspace);
                                        if (entry != null)
                                        {
                                            SCMRepoCheckinEntryEventArgs p = new SCMRepoCheckinEntryEventArgs()
                                            {
                                                Workspace = option.Workspace,
                                                Repo = Center.Environment.RemoteRepo,
                                                Entry = entry
                                            };
                                            p.Revision.Identity = log.HashCode;
                                            p.Revision.Type = eSCMIdentityType.Revision;
                                            NotifyEventHander(
                                                eSCMAction.PushCommitsToRemote,
                                                option.PushingEntryDelegate,
                                                option.UserCanceledDelegate,
                                                p);
                                        }
                                    }
                                }
                            }
                        }
                    };
                    handler.OnPushTransferProgress += (s, e) =>
                    {
                    };
                    handler.OnPackBuilderProgress += (s, e) =>
                    {
                    };
                    // Per-reference errors raised during the push are reported through
                    // FailDelegate as they occur; this handler does not itself change the method's
                    // return value.
                    handler.OnPushStatusError += (s, e) =>
                    {
                        option.FailDelegate.NotifyEventHander
                            (
                                this.Client,
                                new SCMFailEventArgs(SCMEventCode.GitPushCommitsFail, e.Error.Message)
                            );
                    };
                    // A Head source is pushed like a branch; its upstream request was switched
                    // off above.
                    switch (source.Type)
                    {
                        case eSCMIdentityType.Head:
                        case eSCMIdentityType.Branch:
                            {
                                // A false push result becomes GitPushBranchToRemoteFailException,
                                // reported by the catch.
                                if (!accessor.Remote.Push(handler))
                                {
                                    throw new GitPushBranchToRemoteFailException();
                                }
                                // Tracking is only set for branch destinations and only when
                                // explicitly requested; for a HEAD source the request was already
                                // cleared above.
                                if (destination.Type == eSCMIdentityType.Branch)
                                {
                                    if (option.GitPushOption.SetUpstreamWhenSuccess ?? false)
                                    {
                                        // The remote branch reference is mapped to its local
                                        // remote-tracking name: with remote "origin",
                                        // "refs/heads/feature/x" becomes
                                        // "refs/remotes/origin/feature/x".
                                        var dst = destination.Identity;
                                        if (destination.Identity.IndexOf("refs/heads/") > -1)
                                        {
                                            dst = $"refs/remotes/{option.GitPushOption.RemoteName}/{destination.Identity.Substring("refs/heads/".Length)}";
                                        }
                                        // The tracking update is only attempted after a successful
                                        // push, and its failure is reported as a push failure even
                                        // though the commits were already sent.
                                        if (!accessor.Branch.SetTrackingBranch(source.Identity, dst))
                                        {
                                            throw new GitSetTrackingBranchFailException();
                                        }
                                    }
                                }
                                break;
                            }
                        case eSCMIdentityType.Tag:
                            {
                                // Tags go through the tag push call with the source refspec passed
                                // separately; the same handler supplies credentials and events.
                                if (!accessor.Tag.Push(handler.PathSpecSrc, handler))
                                {
                                    throw new GitPushTagFailException();
                                }
                                break;
                            }
                    }
                    // The end event runs after the push has completed, so a false result here
                    // returns false even though the remote was already updated.
                    if (!NotifyEventHander(
                            eSCMAction.PushCommitsToRemote,
                            option.EndPushDelegate,
                            option.UserCanceledDelegate,
                            new SCMRepoRemotePushEventArgs()
                            {
                                Workspace = accessor.GitWorkspace,
                                Repo = Center.Environment.RemoteRepo,
                                Remote = RepoRemote.CreateGitRemote(remote),
                                Source = source,
                                Destination = destination
                            }))
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from the try, including the typed push, lookup and tracking
                    // exceptions and invalid source or destination types, are reported with
                    // GitPushCommitsFail.
                    option.FailDelegate.NotifyEventHander
                        (
                            this.Client,
                            new SCMFailEventArgs(SCMEventCode.GitPushCommitsFail, e.Message)
                        );
                    return false;
                }
                return true;
            }
        }
    }
}
