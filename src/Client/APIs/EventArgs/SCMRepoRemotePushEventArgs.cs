/*
 * Event data for pushing to a remote: it holds the workspace, the remote and the source and
 * destination identities, built on SCMRepoEventArgs with its cancel flag. Only code inside the
 * assembly can set these values.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Enum;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Repo;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal class SCMRepoRemotePushEventArgs : SCMRepoEventArgs, ISCMRepoRemotePushEventArgs
    {
        #region Property

        /// <summary>
        /// Unlike the other event data types, this Workspace is stored as given, with no slash
        /// conversion and no null-to-empty mapping.
        /// </summary>
        public string Workspace
        {
            get;
            internal set;
        }

        public IRepoRemote Remote
        {
            get;
            internal set;
        }

        public ISCMIdentity Source
        {
            get;
            internal set;
        }

        public ISCMIdentity Destination
        {
            get;
            internal set;
        }

        #endregion Property

        #region Constructor

        internal SCMRepoRemotePushEventArgs()
        {

        }

        #endregion Constructor

        /// <summary>
        /// Forwards the interface Cancel to the inherited Cancel member so both views share one
        /// flag.
        /// </summary>
        bool ISCMCancelEventArgs.Cancel
        {
            get { return this.Cancel; }
            set { this.Cancel = value; }
        }
    }
}
