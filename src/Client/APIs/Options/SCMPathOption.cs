using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface.EventArgs;
using System;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMPathOption"/>
    /// <remarks>
    /// Derives from SCMOption, not SCMAuthenticationOption: path actions are local, and
    /// SCMCommitOption adds its login hooks itself.
    /// </remarks>
    public class SCMPathOption : SCMOption, IXVOTIA.SCM.Interface.Option.ISCMPathOption
    {
        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMPathOption"/>
        public SCMPathOption() : base()
        {
            // Paths stays null until set: SCMClient rejects a null Paths, so the caller always
            // names the paths to act on.
        }

        #region Implements of ISCMPathOption

        /// <inheritdoc/>
        public ICollection<string> Paths { get; set; }

        /// <inheritdoc/>
        public bool? KeepLocal { get; set; }

        #endregion

        #region Implements of ISCMSubscribeEventProvider

        /// <summary>
        /// TotalPathActions carries the number of paths as a plain int, before the PathAction
        /// events for each path.
        /// </summary>
        private EventHandler<int> __TotalPathActions;
        /// <inheritdoc/>
        public event EventHandler<int> TotalPathActions
        {
            add { EventDelegate.AddDelegate(ref __TotalPathActions, value); }
            remove { EventDelegate.RemoveDelegate(ref __TotalPathActions, value); }
        }

        private EventHandler<ISCMPathActionEventArgs> __PathAction;
        /// <inheritdoc/>
        public event EventHandler<ISCMPathActionEventArgs> PathAction
        {
            add { EventDelegate.AddDelegate(ref __PathAction, value); }
            remove { EventDelegate.RemoveDelegate(ref __PathAction, value); }
        }

        /// <inheritdoc/>
        public Delegate PathActionDelegate { get { return __PathAction; } }

        /// <inheritdoc/>
        public Delegate TotalPathActionsDelegate { get { return __TotalPathActions; } }

        #endregion
    }
}
