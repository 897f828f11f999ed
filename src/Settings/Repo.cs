/*
 * Holds a repository URL and type, plus stored credentials and a read-only flag. Factories map Git
 * remote info or Subversion info onto that URL. Git repos take the remote's fetch URL, or no URL
 * when no remote is given; Subversion repos take the repository root. The constructor defaults the
 * credentials to empty strings.
 */
using System;
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.Svn.Extensions;
using IXVOTIA.Git2Sharp.Interface;
using SharpSvn;

namespace IXVOTIA.SCM.Settings
{
    internal sealed class Repo : RepoBase, IRepo
    {
        internal static Repo CreateGitLocalRepo()
        {
            // A null URL relies on the base URL setter, which turns it into an empty string.
            return new Repo(null, Enum.eRepositoryType.Git);
        }

        internal static Repo CreateGitRepo(IGit2RemoteInfo git2Remote)
        {
            if (git2Remote == null)
            {
                // A missing remote is treated as a purely local Git repository, not as an error.
                return CreateGitLocalRepo();
            }

            return new Repo(git2Remote.FetchUrl, Enum.eRepositoryType.Git);
        }

        internal static Repo CreateSvnRepo(SvnInfoEventArgs svnInfo)
        {
            if (svnInfo == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => svnInfo));
            }
            if (svnInfo.RepositoryRoot == null)
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => svnInfo.RepositoryRoot));
            }

            // The URL is the repository root, not the URL of the item the info was queried for.
            return new Repo(svnInfo.RepositoryRoot.AbsoluteUri, Enum.eRepositoryType.Svn);
        }

        private bool isReadonly;

        public string UserName
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public bool IsReadOnly
        {
            get
            {
                return this.isReadonly;
            }
            set
            {
                this.isReadonly = value;
            }
        }

        internal Repo(string url, Enum.eRepositoryType type, string username = "", string password = "")
            : base(url, type)
        {
            this.UserName = username;
            this.Password = password;
        }

        public override string ToString()
        {
            // For a local Git repo the URL is empty, so this yields " | Git".
            return this.URL + " | " + this.RepoType.ToString();
        }
    }
}
