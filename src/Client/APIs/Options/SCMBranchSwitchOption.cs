/*
 * Adds two events, BeginCheckoutBranch and EndCheckoutBranch, to the switch settings inherited
 * from SCMSwitchOption, and the constructor does nothing beyond the base constructor. Each event
 * stores handlers in a private field updated through EventDelegate, and the matching Delegate
 * property returns that field unchanged, null while nothing is subscribed.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMBranchSwitchOption"/>
    public class SCMBranchSwitchOption : SCMSwitchOption, IXVOTIA.SCM.Interface.Option.ISCMBranchSwitchOption
    {
        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMBranchSwitchOption"/>
        public SCMBranchSwitchOption() : base()
        {

        }

        #region Implements of ISCMSubscribeEventProvider

        private EventHandler<ISCMBranchSwitchEventArgs> __BeginCheckoutBranch;
        /// <inheritdoc/>
        public event EventHandler<ISCMBranchSwitchEventArgs> BeginCheckoutBranch
        {
            add { EventDelegate.AddDelegate(ref __BeginCheckoutBranch, value); }
            remove { EventDelegate.RemoveDelegate(ref __BeginCheckoutBranch, value); }
        }

        /// <summary>
        /// The end event uses plain EventHandler, so unlike the begin event its handlers receive no
        /// branch-switch arguments.
        /// </summary>
        private EventHandler __EndCheckoutBranch;
        /// <inheritdoc/>
        public event EventHandler EndCheckoutBranch
        {
            add { EventDelegate.AddDelegate(ref __EndCheckoutBranch, value); }
            remove { EventDelegate.RemoveDelegate(ref __EndCheckoutBranch, value); }
        }

        /// <inheritdoc/>
        public Delegate BeginCheckoutBranchDelegate { get { return __BeginCheckoutBranch; } }

        /// <inheritdoc/>
        public Delegate EndCheckoutBranchDelegate { get { return __EndCheckoutBranch; } }

        #endregion
    }
}
