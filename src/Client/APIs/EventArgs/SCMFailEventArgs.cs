/*
 * Reports a failed operation as an OperationCanceledException that carries a numeric error code
 * alongside the message.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using System;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal sealed class SCMFailEventArgs : OperationCanceledException, ISCMFailEventArgs
    {
        #region Property

        public int ErrorCode
        {
            get;
            private set;
        }

        #endregion Property

        #region Constructor

        /// <summary>
        /// The code is stored exactly as given, with no range check, so zero or negative values
        /// pass through unchanged.
        /// </summary>
        internal SCMFailEventArgs(int errorCode, string message)
            : base(message)
        {
            this.ErrorCode = errorCode;
        }

        #endregion Constructor
    }
}
