/*
 * Argument for a repository authentication event: the credential can be set only inside this
 * assembly, while handlers may change whether the username may be edited and whether a domain
 * manages the account.
 */
using System;

using IXVOTIA.Common.Utility.Credentials;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    /// <summary>
    /// Repository Authentication 事件參數
    /// </summary>
    internal sealed class SCMAuthenticationEventArgs : SCMRepoEventArgs, ISCMAuthenticationEventArgs
    {
        public UrlCredential Credential { get; internal set; }

        public bool AllowSetupUsername { get; set; }

        public bool? AccountManagedByDomain { get; set; }

        internal SCMAuthenticationEventArgs()
        {
            // Username editing starts off, so a handler has to turn it on; AccountManagedByDomain
            // is left null until something sets it.
            this.AllowSetupUsername = false;
            return;
        }
    }
}
