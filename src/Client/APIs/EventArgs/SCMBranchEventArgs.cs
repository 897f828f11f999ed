/*
 * Carries the branch involved in a branch operation to event handlers, and lets a handler ask to
 * cancel that operation through the cancel flag inherited from SCMCancelEventArgs.
 */
using IXVOTIA.Environment.Extension.Interface;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Repo;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal sealed class SCMBranchEventArgs : SCMCancelEventArgs, ISCMBranchEventArgs
    {
        #region Property

        public IRepoBranch Branch
        {
            get;
            internal set;
        }

        #endregion Property

        #region Constructor

        internal SCMBranchEventArgs()
        {

        }

        #endregion Constructor

        #region ISCMCancelEventArgs

        /// <summary>
        /// Explicit interface property that forwards to the inherited Cancel member, so callers
        /// using the interface and callers using the class read and write one flag.
        /// </summary>
        bool ISCMCancelEventArgs.Cancel
        {
            get { return this.Cancel; }
            set { this.Cancel = value; }
        }

        #endregion ISCMCancelEventArgs
    }
}
