// Stand-in for SharpSvn (Windows-only): the credentials of a client. The client hands the work on
// to Debian's `svn` command-line client with --username and --password-from-stdin; nothing is cached
// (--no-auth-cache and a private --config-dir on every run).
using System.Net;

namespace SharpSvn.Security
{
    /// <summary>Credentials for one client.</summary>
    public class SvnAuthentication
    {
        internal SvnAuthentication() { }

        /// <summary>Used for every run when set to a NetworkCredential.</summary>
        public ICredentials DefaultCredentials { get; set; }

        /// <summary>Nothing is cached between runs, so there is nothing to clear.</summary>
        public void ClearAuthenticationCache() { }

        /// <summary>The user name and password to pass, or null.</summary>
        internal NetworkCredential Credential => DefaultCredentials as NetworkCredential;
    }
}
