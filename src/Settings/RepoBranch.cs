/*
 * Builds read-only branch snapshots for Git and Subversion from library info objects, keeping the
 * repository's type and, for Subversion, the branch's own URL. Git branches carry a nested
 * GitBranch with the remote name, canonical name and detached state, plus a tracked branch built
 * recursively through the same factory. Subversion branches pass through CorrectSvnBranchHead,
 * which sets the local, tracking and head flags together by comparing the branch URL with the
 * working copy's URL. The list-node overload first fetches the node's full info with a client and
 * then joins the info-based path.
 */
using System;
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.SCM.Client;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Client.APIs.VersionControl;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Utility;
using SharpSvn;

namespace IXVOTIA.SCM.Settings
{
    internal sealed class RepoBranch : RepoBase, IRepoBranch
    {
        internal static RepoBranch CreateGitBranch(IRepo repo, IGit2BranchInfo git2Branch)
        {
            if (repo == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => repo));
            }
            if (git2Branch == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => git2Branch));
            }

            // Name is copied as the library reports it; for remote branches PruneName expects it
            // to start with the remote name and strips that prefix.
            return new RepoBranch(repo)
            {
                Name = git2Branch.Name,
                Revision = git2Branch.CommitSha,
                IsLocal = git2Branch.IsLocal,
                IsTracking = git2Branch.IsTracking,
                IsCurrentRepositoryHead = git2Branch.IsCurrentRepositoryHead,

                Git = new GitBranch(repo, git2Branch)
            };
        }

        /// <summary>
        /// For a branch seen from no working copy, such as a clone target: with no local info the
        /// local, tracking and head flags are all false.
        /// </summary>
        internal static RepoBranch CreateSvnBranch(IRepoBase repo, SvnInfoEventArgs branchInfo)
        {
            return CreateSvnBranch(repo, branchInfo, null);
        }

        internal static RepoBranch CreateSvnBranch(IRepoBase repo, SvnInfoEventArgs branchInfo, SvnInfoEventArgs localInfo)
        {
            if (repo == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => repo));
            }
            if (branchInfo == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => branchInfo));
            }

            // Setting URL here runs the base setter again, so the branch's own URL replaces the
            // repository URL given to the constructor and is normalized the same way.
            RepoBranch svnBranch = new RepoBranch(repo)
            {
                Name = global::IXVOTIA.SCM.Client.APIs.VersionControl.Svn.GetSvnBranchName(repo, branchInfo.Uri),
                Revision = branchInfo.Revision.ToString(),
                URL = branchInfo.Uri.AbsoluteUri,

                Svn = new SvnBranch(branchInfo)
            };

            // The flags are set only after construction because their setters are private and the
            // comparison needs the final branch URL.
            return CorrectSvnBranchHead(svnBranch, localInfo);
        }

        internal static RepoBranch CreateSvnBranch(SvnClient client, IRepoBase repo, SvnListEventArgs branchNode, SvnInfoEventArgs localInfo)
        {
            if (client == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => client));
            }
            if (branchNode == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => branchNode));
            }
            if (localInfo == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => localInfo));
            }
            if (repo == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => repo));
            }

            global::IXVOTIA.SCM.Client.APIs.VersionControl.Svn.GetSvnBranchName(repo, branchNode.Uri);

            SvnInfoEventArgs branchInfo;

            // The list node supplies only a URI; the full info, including the revision, comes from
            // this extra query, and a failed query throws instead of producing a partial branch.
            if (!client.GetInfo(branchNode.Uri, out branchInfo))
            {
                throw new SvnGetInfoFailException();
            }

            // Unlike the other overloads, this path requires a non-null localInfo, yet the flags
            // still come out false when the two URLs differ.
            return CreateSvnBranch(repo, branchInfo, localInfo);
        }

        internal static RepoBranch CorrectSvnBranchHead(RepoBranch branch, SvnInfoEventArgs localInfo)
        {
            if (branch == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => branch));
            }

            // One comparison drives all three flags. When UrlUtility.IsSameUri finds the branch
            // URL equal to the working copy's URL, IsLocal, IsTracking and IsCurrentRepositoryHead
            // all become true; otherwise all three are false.
            branch.IsTracking = branch.IsCurrentRepositoryHead = branch.IsLocal = localInfo != null && UrlUtility.IsSameUri(branch.URL, localInfo.Uri.AbsoluteUri);

            return branch;
        }

        /// <summary>
        /// The base constructor copies the repository's URL and type; the factories then overwrite
        /// fields through object initializers.
        /// </summary>
        private RepoBranch(IRepoBase repo)
            : base(repo.URL, repo.RepoType)
        {
        }

        public IGitBranch Git
        {
            get;
            private set;
        }

        public ISvnBranch Svn
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string PruneName
        {
            get
            {
                if (RepoType == SCM.Enum.eRepositoryType.Git)
                {
                    if (IsLocal == false)
                    {
                        // For a remote branch named "origin/feature" with RemoteName "origin",
                        // Substring(6) gives "/feature" and TrimStart gives "feature". This relies
                        // on Git being set, as CreateGitBranch does.
                        return this.Name.Substring(this.Git.RemoteName.Length).TrimStart('/');
                    }
                    else
                    {
                        return this.Name;
                    }
                }
                else
                {
                    return this.Name;
                }
            }
        }

        public string Revision
        {
            get;
            private set;
        }

        public bool IsCurrentRepositoryHead
        {
            get;
            private set;
        }

        public bool IsLocal
        {
            get;
            private set;
        }

        public bool IsTracking
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return this.Name + " | " + RepoType.ToString();
        }

        private class GitBranch : IGitBranch
        {
            private string remoteName;
            public string RemoteName
            {
                get
                {
                    // When the branch tracks another one, the tracked branch supplies the remote
                    // name, so a local branch reports the remote it follows rather than its own
                    // stored value.
                    return (this.TrackedBranch != null) ? this.TrackedBranch.Git.RemoteName : this.remoteName;
                }
                private set
                {
                    this.remoteName = value;
                }
            }

            public string CanonicalName
            {
                get;
                private set;
            }

            public bool IsDetached
            {
                get;
                private set;
            }

            public IRepoBranch TrackedBranch
            {
                get;
                private set;
            }

            internal GitBranch(IRepo repo, IGit2BranchInfo git2Branch)
            {
                if (repo == null)
                {
                    throw new ArgumentNullException(CallerUtility.GetMemberName(() => repo));
                }
                if (git2Branch == null)
                {
                    throw new ArgumentNullException(CallerUtility.GetMemberName(() => git2Branch));
                }

                this.IsDetached = git2Branch.IsDetachedHEAD;
                this.RemoteName = git2Branch.RemoteName;
                this.CanonicalName = git2Branch.CanonicalName;
                if (git2Branch.TrackedBranchInfo != null)
                {
                    // The tracked branch is built with the same factory, so any tracked info it
                    // has is followed recursively.
                    this.TrackedBranch = CreateGitBranch(repo, git2Branch.TrackedBranchInfo);
                }
            }
        }

        private class SvnBranch : ISvnBranch
        {
            public string BranchURL
            {
                get;
                private set;
            }

            public ISCMIdentity CopyFrom
            {
                get;
                private set;
            }

            internal SvnBranch(SvnInfoEventArgs svnBranchInfo)
            {
                if (svnBranchInfo == null)
                {
                    throw new ArgumentNullException(CallerUtility.GetMemberName(() => svnBranchInfo));
                }

                this.BranchURL = svnBranchInfo.Uri.AbsoluteUri;
                // CopyFrom is a new SCMIdentity that takes nothing from the branch info.
                this.CopyFrom = new SCMIdentity();
            }
        }
    }
}
