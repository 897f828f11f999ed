using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface.EventArgs;
using System;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMStatusOption"/>
    public class SCMStatusOption : SCMDiffOption, IXVOTIA.SCM.Interface.Option.ISCMStatusOption
    {
        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMStatusOption"/>
        public SCMStatusOption() : base()
        {
            // Paths, Depth and the Retrieve flags stay null: the status is then taken for the
            // whole workspace with the defaults of the code that reads it.
        }

        #region Implements of ISCMStatusOption

        /// <inheritdoc/>
        public ICollection<string> Paths { get; set; }

        /// <inheritdoc/>
        public eFileEntryDepth? Depth { get; set; }

        /// <inheritdoc/>
        public bool? RetrieveAllEntries { get; set; }

        /// <inheritdoc/>
        public bool? RetrieveIgnoredEntries { get; set; }

        /// <inheritdoc/>
        public bool? RetrieveUnTrackedEntries { get; set; }

        #endregion

        #region Implements of ISCMSubscribeEventProvider

        /// <summary>
        /// Backing field for the event; subscription goes through EventDelegate so
        /// ListStatusDelegate can hand the combined handler to code that raises it.
        /// </summary>
        private EventHandler<ISCMFileSystenEntryEventArgs> __ListStatus;
        /// <inheritdoc/>
        public event EventHandler<ISCMFileSystenEntryEventArgs> ListStatus
        {
            add { EventDelegate.AddDelegate(ref __ListStatus, value); }
            remove { EventDelegate.RemoveDelegate(ref __ListStatus, value); }
        }

        /// <inheritdoc/>
        public Delegate ListStatusDelegate { get { return __ListStatus; } }

        #endregion
    }
}
