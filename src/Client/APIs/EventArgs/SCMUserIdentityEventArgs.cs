/*
 * Cancelable event argument for a user identity whose domain, username and email have public
 * setters, so handlers can fill them in.
 */
using System;

using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    /// <summary>
    /// User Identity 事件參數
    /// </summary>
    internal class SCMUserIdentityEventArgs : SCMCancelEventArgs, ISCMUserIdentityEventArgs
    {
        public string Domain { get; set; }

        public string UserName { get; set; }

        public string Email { get; set; }

        internal SCMUserIdentityEventArgs()
        {
            return;
        }
    }
}
