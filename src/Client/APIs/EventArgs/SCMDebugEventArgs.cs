/*
 * Debug event data that is itself a SystemException, so the text given to the constructor is read
 * back through Message.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using System;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal sealed class SCMDebugEventArgs : SystemException, ISCMDebugEventArgs
    {
        #region Constructor

        internal SCMDebugEventArgs(string message)
            : base(message)
        {

        }

        #endregion Constructor
    }
}
