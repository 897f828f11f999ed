/*
 * Hands a repository remote to event handlers and lets them ask for cancellation through the
 * inherited flag; only code inside the assembly can assign Remote.
 */
using IXVOTIA.Environment.Extension.Interface;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Repo;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal class SCMRemoteEventArgs : SCMCancelEventArgs, ISCMRemoteEventArgs, ISCMCancelEventArgs
    {
        #region Public

        #region Property

        public IRepoRemote Remote
        {
            get;
            internal set;
        }

        #endregion Property

        #endregion Public

        #region Constructor

        internal SCMRemoteEventArgs()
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
