/*
 * Abstract base for the SCM event arguments that adds the SCM cancel interface to the framework
 * CancelEventArgs, whose Cancel flag starts false.
 */
using System;

using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    /// <summary>
    /// Cancel 事件參數
    /// </summary>
    internal abstract class SCMCancelEventArgs : System.ComponentModel.CancelEventArgs, ISCMCancelEventArgs
    {
        protected SCMCancelEventArgs()
            : base()
        {
            return;
        }
    }
}
