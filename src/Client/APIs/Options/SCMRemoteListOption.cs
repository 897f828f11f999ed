using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMRemoteListOption"/>
    public class SCMRemoteListOption : SCMGetServerTypeOption, IXVOTIA.SCM.Interface.Option.ISCMRemoteListOption
    {
        /// <summary>
        /// Has no members; it exists so GitRemoteListOption is never null.
        /// </summary>
        private class SCMGitRemoteListOption : IXVOTIA.SCM.Interface.Option.ISCMGitRemoteListOption
        {
        }

        /// <summary>
        /// Has no members; it exists so SvnRemoteListOption is never null.
        /// </summary>
        private class SCMSvnRemoteListOption : IXVOTIA.SCM.Interface.Option.ISCMSvnRemoteListOption
        {
        }

        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMRemoteListOption"/>
        public SCMRemoteListOption() : base()
        {
            this.GitRemoteListOption = new SCMGitRemoteListOption();
            this.SvnRemoteListOption = new SCMSvnRemoteListOption();
        }

        #region Implements of ISCMRemoteListOption

        /// <inheritdoc/>
        public ISCMGitRemoteListOption GitRemoteListOption { get; private set; }

        /// <inheritdoc/>
        public ISCMSvnRemoteListOption SvnRemoteListOption { get; private set; }

        #endregion

        #region Implements of ISCMSubscribeEventProvider

        /// <summary>
        /// Backing field for the event; subscription goes through EventDelegate so
        /// ListRemotesDelegate can hand the combined handler to code that raises it.
        /// </summary>
        private EventHandler<ISCMRemoteEventArgs> __ListRemotes;
        /// <inheritdoc/>
        public event EventHandler<ISCMRemoteEventArgs> ListRemotes
        {
            add { EventDelegate.AddDelegate(ref __ListRemotes, value); }
            remove { EventDelegate.RemoveDelegate(ref __ListRemotes, value); }
        }

        /// <inheritdoc/>
        public Delegate ListRemotesDelegate { get { return __ListRemotes; } }

        #endregion
    }
}
