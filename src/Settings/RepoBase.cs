/*
 * Holds the repository type, server type and URL that repositories, branches and tags share. Every
 * non-empty URL goes through UrlUtility.CorrectUri when it is assigned. A null or empty URL is
 * stored as an empty string, so URL is never null once the constructor has run.
 */
using IXVOTIA.SCM.Enum;
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;

namespace IXVOTIA.SCM.Settings
{
    internal class RepoBase : IRepoBase
    {
        private eRepositoryType repoType;
        private eServerType serverType;
        private string url;
        public eRepositoryType RepoType
        {
            get
            {
                return this.repoType;
            }
            set
            {
                this.repoType = value;
            }
        }

        public eServerType ServerType
        {
            get
            {
                return this.serverType;
            }
            set
            {
                this.serverType = value;
            }
        }

        public string URL
        {
            get
            {
                return this.url;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.url = string.Empty;
                }
                else
                {
                    this.url = UrlUtility.CorrectUri(value);
                }
            }
        }

        /// <summary>
        /// ServerType is not set here and keeps the enum's default value until a caller assigns it.
        /// </summary>
        internal RepoBase(string url, eRepositoryType type)
        {
            URL = url;
            RepoType = type;
        }
    }
}
