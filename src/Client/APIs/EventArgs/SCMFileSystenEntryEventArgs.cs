/*
 * Event data naming a file-system entry and the workspace it belongs to, with cancellation
 * inherited from SCMCancelEventArgs; the workspace path is normalised to the OS slash style when
 * it is set.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Enum;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal class SCMFileSystenEntryEventArgs : SCMCancelEventArgs, ISCMFileSystenEntryEventArgs
    {
        #region Property

        private string workspace;

        public string Workspace
        {
            get { return this.workspace; }
            internal set
            {
                // Null or empty input is stored as an empty string, so after any assignment the
                // getter does not return null; any other value is passed through CovertSlashType
                // with eSlashType.OS to get the local separator style. Before the first assignment
                // the field is still null.
                this.workspace = string.IsNullOrEmpty(value)
                    ? string.Empty
                    : FileBrowserUtility.CovertSlashType(value, eSlashType.OS);
            }
        }

        public IFileSystemEntry Entry
        {
            get;
            internal set;
        }

        #endregion Property

        #region Constructor

        internal SCMFileSystenEntryEventArgs()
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
