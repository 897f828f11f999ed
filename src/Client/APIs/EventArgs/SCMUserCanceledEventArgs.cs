/*
 * Reports that the user cancelled an SCM action, naming the eSCMAction and the workspace. It
 * derives directly from System.EventArgs, so it has no cancel flag of its own.
 */
using System;
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Enum;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Enum;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal sealed class SCMUserCanceledEventArgs : System.EventArgs, ISCMUserCanceledEventArgs
    {
        #region Property

        public eSCMAction Action
        {
            get;
            internal set;
        }

        private string workspace;

        public string Workspace
        {
            get { return this.workspace; }
            // Null or empty input is stored as an empty string; any other path is converted to the
            // OS slash style.
            internal set
            {
                this.workspace = string.IsNullOrEmpty(value)
                    ? string.Empty
                    : FileBrowserUtility.CovertSlashType(value, eSlashType.OS);
            }
        }
        #endregion Property

        #region Constructor

        internal SCMUserCanceledEventArgs()
        {

        }

        #endregion Constructor
    }
}
