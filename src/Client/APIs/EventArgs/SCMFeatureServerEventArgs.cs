/*
 * Hands a feature server to event handlers and lets them ask for cancellation through the
 * inherited flag; only code inside the assembly can assign Server.
 */
using IXVOTIA.Environment.Extension.Interface;
using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal class SCMFeatureServerEventArgs : SCMCancelEventArgs, ISCMFeatureServerEventArgs
    {
        #region Property

        public IFeatureServer Server
        {
            get;
            internal set;
        }

        #endregion Property

        #region Constructor

        internal SCMFeatureServerEventArgs()
        {

        }

        #endregion Constructor

        #region ISCMCancelEventArgs

        /// <summary>
        /// Forwards the interface Cancel to the inherited Cancel member so both views share one
        /// flag.
        /// </summary>
        bool ISCMCancelEventArgs.Cancel
        {
            get { return this.Cancel; }
            set { this.Cancel = value; }
        }

        #endregion ISCMCancelEventArgs
    }
}
