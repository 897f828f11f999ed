/*
 * Event argument reporting one SCM action on one file entry in a workspace, with a failure flag
 * and a Cancel flag, all set inside this assembly.
 */
using System;

using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    /// <summary>
    /// Path Action 事件參數
    /// </summary>
    internal sealed class SCMPathActionEventArgs : SCMCancelEventArgs, ISCMPathActionEventArgs
    {
        private string _Workspace;

        /// <summary>
        /// Holds one eSCMAction value such as AddIndex or RevertChanges.
        /// </summary>
        public eSCMAction Action { get; internal set; }

        public string Workspace
        {
            get { return this._Workspace; }
            // Null or empty input becomes string.Empty; any other path goes through
            // CovertSlashType before it is stored.
            internal set { this._Workspace = string.IsNullOrEmpty(value) ? string.Empty : value.CovertSlashType(); }
        }

        public IFileSystemEntry Entry { get; internal set; }

        /// <summary>
        /// True when the action on this entry failed.
        /// </summary>
        public bool IsFail { get; internal set; }

        internal SCMPathActionEventArgs()
        {
            return;
        }
    }
}
