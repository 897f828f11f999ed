/*
 * Describes a branch switch as a kind of checkout event: the checkout data and cancel flag come
 * from SCMRepoCheckoutEventArgs, and this type adds the branch being switched to.
 */
using IXVOTIA.Environment.Extension.Interface;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Repo;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal sealed class SCMBranchSwitchEventArgs : SCMRepoCheckoutEventArgs, ISCMBranchSwitchEventArgs
    {
        #region Property

        public IRepoBranch Branch
        {
            get;
            internal set;
        }

        #endregion Property

        #region Constructor

        internal SCMBranchSwitchEventArgs()
        {

        }

        #endregion Constructor

        #region ISCMCancelEventArgs

        /// <summary>
        /// Forwards the interface Cancel to the inherited Cancel member, so both views share a
        /// single flag.
        /// </summary>
        bool ISCMCancelEventArgs.Cancel
        {
            get { return this.Cancel; }
            set { this.Cancel = value; }
        }

        #endregion ISCMCancelEventArgs
    }
}
