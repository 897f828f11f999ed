/*
 * Event argument for a zipping step: it names the workspace, output directory, file name and paths
 * to pack, and lets handlers set Cancel.
 */
using System;
using System.Collections.Generic;

using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    /// <summary>
    /// Zipping Event 事件參數
    /// </summary>
    internal sealed class SCMZippingEventArgs : SCMCancelEventArgs, ISCMZippingEventArgs
    {
        private string _Workspace;
        public string Workspace
        {
            get { return this._Workspace; }
            internal set { this._Workspace = string.IsNullOrEmpty(value) ? string.Empty : value.CovertSlashType(); }
        }

        private string _OutputDir;
        public string OutputDir
        {
            get { return this._OutputDir; }
            // Like the workspace setter, this turns null or empty into string.Empty and passes
            // other text through CovertSlashType.
            internal set { this._OutputDir = string.IsNullOrEmpty(value) ? string.Empty : value.CovertSlashType(); }
        }

        /// <summary>
        /// Unlike the two paths above, the file name is stored as given, with no slash handling.
        /// </summary>
        public string Filename { get; internal set; }

        /// <summary>
        /// Read-only view of the paths to pack; it stays null until this assembly assigns it.
        /// </summary>
        public IReadOnlyCollection<string> ZippingPaths { get; internal set; }

        internal SCMZippingEventArgs()
        {
            return;
        }
    }
}
