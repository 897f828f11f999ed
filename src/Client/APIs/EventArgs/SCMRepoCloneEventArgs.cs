/*
 * Clone event argument that adds a download temp path to the checkout data, normalized the same
 * way as the workspace path.
 */
using System;

using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    /// <summary>
    /// Repository Clone 事件參數
    /// </summary>
    internal sealed class SCMRepoCloneEventArgs : SCMRepoCheckoutEventArgs, ISCMRepoCloneEventArgs
    {
        private string _DownloadTemp;
        public string DownloadTemp
        {
            get { return this._DownloadTemp; }
            // Null or empty input is stored as string.Empty; any other value goes through
            // CovertSlashType.
            internal set { this._DownloadTemp = string.IsNullOrEmpty(value) ? string.Empty : value.CovertSlashType(); }
        }

        internal SCMRepoCloneEventArgs()
        {
            return;
        }
    }
}
