namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMRemoteOption"/>
    public class SCMRemoteOption : SCMOption, IXVOTIA.SCM.Interface.Option.ISCMRemoteOption
    {
        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMRemoteOption"/>
        public SCMRemoteOption() : base()
        {

        }

        #region Implements of ISCMRemoteOption

        /// <inheritdoc/>
        public string RemoteName { get; set; }

        /// <inheritdoc/>
        public string URL { get; set; }

        #endregion
    }
}
