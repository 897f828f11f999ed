/*
 * Event data for merging or rebasing one branch onto another: it holds the workspace path, the
 * original and onto branches, and flags telling whether a merge or a rebase is in progress.
 * Cancellation comes from SCMCancelEventArgs. Derived types such as the conflict event data reuse
 * all of it.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Enum;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Repo;
using System;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal class SCMMergeBranchEventArgs : SCMCancelEventArgs, ISCMMergeBranchEventArgs
    {
        #region Public

        #region Property

        private string workspace;

        /// <summary>
        /// Null or empty input becomes an empty string; any other path is converted to the OS slash
        /// style by CovertSlashType.
        /// </summary>
        public string Workspace
        {
            get { return this.workspace; }
            internal set
            {
                this.workspace = string.IsNullOrEmpty(value)
                    ? string.Empty
                    : FileBrowserUtility.CovertSlashType(value, eSlashType.OS);
            }
        }

        public IRepoBranch OriginalBranch
        {
            get;
            internal set;
        }

        public IRepoBranch OntoBranch
        {
            get;
            internal set;
        }

        /// <summary>
        /// Only code inside the assembly can set IsMerging and IsRebasing, and nothing here stops
        /// both from being true at once.
        /// </summary>
        public bool IsMerging
        {
            get;
            internal set;
        }

        public bool IsRebasing
        {
            get;
            internal set;
        }

        #endregion Property

        #endregion Public

        #region Constructor

        /// <summary>
        /// Both state flags start false and stay so until set from within the assembly.
        /// </summary>
        internal SCMMergeBranchEventArgs()
        {
            this.IsMerging = false;
            this.IsRebasing = false;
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
