/*
 * Wraps a working copy's remote as either a Git or a Subversion remote. Only the two factory
 * methods build one: each rejects null input and passes the address and repository kind to the
 * base class. Git remotes keep the fetch address as the URL and hold the push address in a nested
 * object.
 */
using System;
using static IXVOTIA.Common.Utility.CallerUtility;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface.Repo;
using SharpSvn;

namespace IXVOTIA.SCM.Settings
{
    internal sealed class RepoRemote : RepoBase, IRepoRemote
    {
        internal static RepoRemote CreateGitRemote(IGit2RemoteInfo git2Remote)
        {
            if (git2Remote == null) throw new ArgumentNullException(GetMemberName(() => git2Remote));

            // The fetch address becomes the base URL, so a differing push address is kept only in
            // Git.
            return new RepoRemote(url: git2Remote.FetchUrl
                                , type: eRepositoryType.Git)
            {
                Name = git2Remote.Name
              , Git = new GitRemote(git2Remote)
            };
        }

        internal static RepoRemote CreateSvnRemote(SvnInfoEventArgs svnInfo)
        {
            if (svnInfo == null) throw new ArgumentNullException(GetMemberName(() => svnInfo));

            return new RepoRemote(url: svnInfo.RepositoryRoot.AbsoluteUri
                                , type: eRepositoryType.Svn)
            {
                Name = svnInfo.RepositoryRoot.AbsolutePath
            ,   Svn = new SvnRemote()
            };
        }

        /// <summary>
        /// Private, so every instance comes from a factory and has exactly one of Git or Svn set.
        /// </summary>
        private RepoRemote(string url, eRepositoryType type) : base(url, type)
        {
        }

        #region IRepoRemote
        public IGitRemote Git { get; private set; }
        public ISvnRemote Svn { get; private set; }
        
        public string Name { get; private set; }
        #endregion // IRepoRemote

        private class GitRemote : IGitRemote
        {
            public string PushURL { get; private set; }

            internal GitRemote(IGit2RemoteInfo git2Remote)
            {
                // Checked again so this type keeps its rule even if it is built outside the
                // factory.
                if (git2Remote == null) throw new ArgumentNullException(GetMemberName(() => git2Remote));

                this.PushURL = git2Remote.PushUrl;
            }
        }

        /// <summary>
        /// Empty, so a non-null Svn only marks the remote as Subversion.
        /// </summary>
        private class SvnRemote : ISvnRemote
        {
        }
    }
}
