/*
 * Cancelable event argument that carries the repository in question; the checkout, clone and
 * authentication arguments build on it.
 */
using System;

using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    /// <summary>
    /// Repository 事件參數
    /// </summary>
    internal class SCMRepoEventArgs : SCMCancelEventArgs, ISCMRepoEventArgs
    {
        public IRepoBase Repo { get; internal set; }

        internal SCMRepoEventArgs()
        {
            return;
        }
    }
}
