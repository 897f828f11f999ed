/*
 * Checkout event argument narrowed to a single file entry; it keeps the repo, origin, revision and
 * workspace from its checkout base.
 */
using System;

using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    /// <summary>
    /// Repository Checkout Entry Event 事件參數
    /// </summary>
    internal sealed class SCMRepoCheckoutEntryEventArgs : SCMRepoCheckoutEventArgs, ISCMRepoCheckoutEntryEventArgs
    {
        public IFileSystemEntry Entry { get; internal set; }

        internal SCMRepoCheckoutEntryEventArgs()
        {
            return;
        }
    }
}
