/*
 * Event argument for Git transfer progress, with object counts and a received byte count set
 * inside this assembly, plus the inherited Cancel flag.
 */
using System;

using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    /// <summary>
    /// Git Checkout Transfer Progress 事件參數
    /// </summary>
    internal sealed class SCMGitCheckoutTransferProgressEventArgs : SCMCancelEventArgs, ISCMGitCheckoutTransferProgressEventArgs
    {
        public int TotalObjects { get; internal set; }

        public int IndexedObjects { get; internal set; }

        public int ReceivedObjects { get; internal set; }

        /// <summary>
        /// This is a long while the object counters are int, so a byte total past int.MaxValue
        /// (2,147,483,647) still fits here.
        /// </summary>
        public long ReceivedBytes { get; internal set; }

        internal SCMGitCheckoutTransferProgressEventArgs()
        {
            return;
        }
    }
}
