/*
 * Extends file-system-entry event data with a StreamReader over diff content; workspace path
 * normalisation, the entry and cancellation all come from SCMFileSystenEntryEventArgs.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using System;
using System.IO;

namespace IXVOTIA.SCM.Client.APIs.EventArgs
{
    internal sealed class SCMFileSystenEntryDiffEventArgs : SCMFileSystenEntryEventArgs, ISCMFileSystenEntryDiffEventArgs
    {
        #region Property

        /// <summary>
        /// The reader is only handed over: this type neither opens nor disposes it.
        /// </summary>
        public StreamReader DiffContent
        {
            get;
            internal set;
        }

        #endregion Property

        #region Constructor

        internal SCMFileSystenEntryDiffEventArgs()
        {

        }

        #endregion Constructor

        /// <summary>
        /// Re-implements the interface Cancel by forwarding to the inherited member, so both views
        /// share one flag.
        /// </summary>
        bool ISCMCancelEventArgs.Cancel
        {
            get { return this.Cancel; }
            set { this.Cancel = value; }
        }
    }
}
