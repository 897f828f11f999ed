using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface.Option;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMGetServerTypeOption"/>
    public class SCMGetServerTypeOption : SCMAuthenticationOption, ISCMGetServerTypeOption
    {
        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMGetServerTypeOption"/>
        public SCMGetServerTypeOption() : base()
        {
            // URL and the credentials stay null until set. Login then falls back to the
            // environment's account, and a null LoginType makes it probe the server type.
        }

        #region Implements of ISCMGetServerTypeOption

        /// <inheritdoc/>
        public string URL { get; set; }

        /// <inheritdoc/>
        public string Username { get; set; }

        /// <inheritdoc/>
        public string Password { get; set; }

        /// <inheritdoc/>
        public eServerType? LoginType { get; set; }

        #endregion
    }
}
