/*
 * Event data for checking in a single entry: it carries the workspace path, the revision and the
 * file-system entry, built on SCMRepoEventArgs. The workspace is normalised to the OS slash style
 * when it is set, and the revision starts as an empty identity.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Enum;
using IXVOTIA.Environment.Extension.Interface;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal sealed class SCMRepoCheckinEntryEventArgs : SCMRepoEventArgs, ISCMRepoCheckinEntryEventArgs
    {
        #region Property

        private string workspace;

        public string Workspace
        {
            get { return this.workspace; }
            // Null or empty input becomes an empty string; anything else is converted with
            // CovertSlashType to eSlashType.OS.
            internal set
            {
                this.workspace = string.IsNullOrEmpty(value)
                    ? string.Empty
                    : FileBrowserUtility.CovertSlashType(value, eSlashType.OS);
            }
        }

        public ISCMIdentity Revision
        {
            get;
            internal set;
        }

        public IFileSystemEntry Entry
        {
            get;
            internal set;
        }

        #endregion Property

        #region Constructors

        /// <summary>
        /// Revision starts as a new SCMIdentity, so readers get an object rather than null before
        /// the revision is filled in.
        /// </summary>
        internal SCMRepoCheckinEntryEventArgs()
        {
            this.Revision = new SCMIdentity();
        }

        #endregion Constructors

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
