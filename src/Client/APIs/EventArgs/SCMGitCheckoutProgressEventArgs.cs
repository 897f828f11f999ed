/*
 * Event argument for Git checkout progress, carrying a Progress text that only this assembly can
 * set, plus the inherited Cancel flag.
 */
using System;

using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    /// <summary>
    /// Git Checkout Progress 事件參數
    /// </summary>
    internal sealed class SCMGitCheckoutProgressEventArgs : SCMCancelEventArgs, ISCMGitCheckoutProgressEventArgs
    {
        public string Progress { get; internal set; }

        internal SCMGitCheckoutProgressEventArgs()
        {
            return;
        }
    }
}
