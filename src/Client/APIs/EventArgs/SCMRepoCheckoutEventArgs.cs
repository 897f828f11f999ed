/*
 * Base checkout event argument that adds origin and revision identities and a normalized workspace
 * path to the repository argument; entry and clone arguments extend it.
 */
using System;

using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    /// <summary>
    /// Repository Checkout 事件參數
    /// </summary>
    internal class SCMRepoCheckoutEventArgs : SCMRepoEventArgs, ISCMRepoCheckoutEventArgs
    {
        private string _Workspace;

        public ISCMIdentity Origin { get; internal set; }

        public ISCMIdentity Revision { get; internal set; }

        public string Workspace
        {
            get { return this._Workspace; }
            // Stores string.Empty for null or empty input, so after any assignment the getter
            // never returns null; other values go through CovertSlashType first.
            internal set { this._Workspace = string.IsNullOrEmpty(value) ? string.Empty : value.CovertSlashType(); }
        }

        internal SCMRepoCheckoutEventArgs()
        {
            return;
        }
    }
}
