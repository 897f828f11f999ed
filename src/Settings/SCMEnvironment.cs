/*
 * Tracks a working copy folder and works out the repository it belongs to, telling Git from
 * Subversion by their metadata folders. The constructor and every Workspace assignment rerun
 * InitializeRepo, which clears the local repository and rebuilds it under repoLock. LocalRepo and
 * RemoteRepo are read and written under that same lock. This class never sets the remote
 * repository itself. Credentials are copied into a repo when it is built, so later changes to
 * Username or Password do not reach an existing LocalRepo.
 */
using System;
using System.Linq;
using SharpSvn;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.Common.Utility;
using IXVOTIA.Git2Sharp.Utility;

namespace IXVOTIA.SCM.Settings
{
    /// <summary>
    /// Description: IXVOTIA.SCM.Settings.SCMEnvironment class. This class is the environment manager of IXVOTIA.SCM.Client module.
    /// </summary>
    internal class SCMEnvironment : ISCMEnvironment
    {
        //////////////////////////////////////////////////////////////////////////
        // Class member variable definitions.

        // The object of IXVOTIA.SCM.Interface.ISCMCenter.
        private ISCMCenter center = null;

        // Thread synchronization lock object of repository.
        private object repoLock = new object();

        // Repository in current workspace.
        private IRepo localRepo = null;

        // Remote repository.
        private IRepo remoteRepo = null;

        // Workspace in current environment.
        private string workspace = null;

        //////////////////////////////////////////////////////////////////////////
        // Class constructors and destructors.

        /// <summary>
        /// Class constructor function of IXVOTIA.SCM.Settings.SCMEnvironment.
        /// </summary>
        /// <param name="center">The object of IXVOTIA.SCM.Interface.ISCMCenter.</param>
        /// <param name="workspace">Initial working copy path.</param>
        internal SCMEnvironment(ISCMCenter center, string workspace)
        {
            if (center == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => center));
            }

            this.center = center;
            this.workspace = workspace;

            // Username and Password are still null at this point, so a repository detected here
            // carries null credentials.
            this.InitializeRepo();
        }

        //////////////////////////////////////////////////////////////////////////
        // Class member propertie and member function definitions.

        /// <summary>
        /// Current repository's information.
        /// </summary>
        public IRepo LocalRepo
        {
            get
            {
                lock (this.repoLock)
                {
                    return this.localRepo;
                }
            }
        }

        /// <summary>
        /// Remote repository.
        /// </summary>
        public IRepo RemoteRepo
        {
            get
            {
                lock (this.repoLock)
                {
                    return this.remoteRepo;
                }
            }
            internal set
            {
                lock (this.repoLock)
                {
                    this.remoteRepo = value;
                }
            }
        }

        /// <summary>
        /// Current workspace.
        /// </summary>
        public string Workspace
        {
            get
            {
                return this.workspace;
            }
            set
            {
                this.workspace = value;
                // A new path rebuilds LocalRepo at once, and exceptions from listing remotes or
                // querying info propagate out of this setter; the field write itself happens
                // outside the lock.
                InitializeRepo();
            }
        }

        /// <summary>
        /// The user name of repository.
        /// </summary>
        public string Username
        {
            get;
            set;
        }

        /// <summary>
        /// The user password of repository.
        /// </summary>
        public string Password
        {
            get;
            set;
        }

        //////////////////////////////////////////////////////////////////////////
        // Class member function definitions.

        /// <summary>
        /// Initialize repository.
        /// </summary>
        private void InitializeRepo()
        {
            lock (this.repoLock)
            {
                // The repo is cleared first, so a missing folder, an unrecognized folder or a
                // caught working-copy error all leave LocalRepo null.
                this.localRepo = null;

                // Directory.Exists returns false for a null or empty path, so an unset workspace
                // stops here.
                if (!System.IO.Directory.Exists(this.Workspace))
                {
                    return;
                }

                // Git is checked first and needs both the .git folder and LibGit2's own check, so
                // a folder holding both .git and .svn is treated as Git when LibGit2 accepts it.
                if (System.IO.Directory.Exists(FileBrowserUtility.PathCombine(this.Workspace, ".git")) && LibGit2.IsWorkingCopy(this.Workspace))
                {
                    // Workspace is a git working copy.
                    CreateGitLocalRepo();
                }
                else if (System.IO.Directory.Exists(FileBrowserUtility.PathCombine(this.Workspace, ".svn")))
                {
                    // Workspace is a svn working copy.
                    using (SvnClient client = new SvnClient())
                    {
                        try
                        {
                            SvnInfoEventArgs info;

                            // When this query reports failure without throwing, nothing is built
                            // and LocalRepo stays null.
                            if (client.GetInfo(this.Workspace, out info))
                            {
                                CreateSvnLocalRepo();
                            }
                        }
                        catch (SvnWorkingCopyException e)
                        {
                            // A working copy that needs an upgrade cannot be queried, so the
                            // workspace path itself becomes the URL of a Subversion repo; any
                            // other working-copy error is caught and leaves LocalRepo null.
                            if (e.SvnErrorCode == SvnErrorCode.SVN_ERR_WC_UPGRADE_REQUIRED)
                            {
                                this.localRepo = new Repo(this.Workspace, eRepositoryType.Svn, this.Username, this.Password);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create git local repo.
        /// </summary>
        private void CreateGitLocalRepo()
        {
            // InitializeRepo already holds repoLock when it calls this; Monitor locks are
            // reentrant for the same thread, so the nested lock does not block.
            lock (this.repoLock)
            {
                using (var libGit2 = LibGit2.GetLibGit2(this.Workspace, FileBrowserUtility.PathCombine(this.Workspace, ".git")))
                {
                    System.Collections.Generic.List<IXVOTIA.Git2Sharp.Interface.IGit2RemoteInfo> remotes;
                    if (!libGit2.Remote.List(out remotes))
                    {
                        throw new GitGetRemotesFailException();
                    }

                    // Remotes are chosen in this order: the remote named "origin", else the first
                    // listed remote, else no URL, which the base setter stores as an empty string.
                    // For example, remotes "upstream" and "origin" give origin's fetch URL.
                    var originRemote = remotes.FirstOrDefault(r => r.Name == "origin");
                    if (originRemote != null)
                    {
                        this.localRepo = new Repo(originRemote.FetchUrl, eRepositoryType.Git, this.Username, this.Password);
                    }
                    else
                    {
                        if (remotes.Count > 0)
                        {
                            this.localRepo = new Repo(remotes.First().FetchUrl, eRepositoryType.Git, this.Username, this.Password);
                        }
                        else
                        {
                            this.localRepo = new Repo(null, eRepositoryType.Git, this.Username, this.Password);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create svn local repo.
        /// </summary>
        private void CreateSvnLocalRepo()
        {
            lock (this.repoLock)
            {
                using (SvnClient client = new SvnClient())
                {
                    SvnInfoEventArgs localInfo;
                    // The info is queried a second time, and a failure here throws, whereas the
                    // first query's failure only left LocalRepo null.
                    if (!client.GetInfo(this.Workspace, out localInfo))
                    {
                        throw new SvnGetInfoFailException();
                    }

                    // The working copy's URL is used, not the repository root, so a checkout of a
                    // branch yields that branch's URL.
                    this.localRepo = new Repo(localInfo.Uri.AbsoluteUri, eRepositoryType.Svn, this.Username, this.Password);
                }
            }
        }
    }
}
