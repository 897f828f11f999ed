/*
 * Event argument that hands one commit log entry and its workspace path to handlers, with a Cancel
 * flag; the workspace path is normalized whenever it is set.
 */
using System;

using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    /// <summary>
    /// Log Event 事件參數
    /// </summary>
    internal sealed class SCMLogEventArgs : SCMCancelEventArgs, ISCMLogEventArgs
    {
        private string _Workspace;
        public string Workspace
        {
            get { return this._Workspace; }
            // Null or empty input is stored as string.Empty, so after any assignment the getter
            // never returns null; other text goes through CovertSlashType.
            internal set { this._Workspace = string.IsNullOrEmpty(value) ? string.Empty : value.CovertSlashType(); }
        }

        public ICommitLog Log { get; internal set; }

        internal SCMLogEventArgs()
        {
            return;
        }
    }
}
