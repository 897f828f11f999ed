using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMTagSwitchOption"/>
    public class SCMTagSwitchOption : SCMSwitchOption, IXVOTIA.SCM.Interface.Option.ISCMTagSwitchOption
    {
        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMTagSwitchOption"/>
        public SCMTagSwitchOption() : base()
        {

        }

        #region Implements of ISCMSubscribeEventProvider

        /// <summary>
        /// Handlers are added and removed through EventDelegate; BeginCheckoutTagDelegate returns
        /// the combined list, or null when nothing is subscribed.
        /// </summary>
        private EventHandler<ISCMTagSwitchEventArgs> __BeginCheckoutTag;
        /// <inheritdoc/>
        public event EventHandler<ISCMTagSwitchEventArgs> BeginCheckoutTag
        {
            add { EventDelegate.AddDelegate(ref __BeginCheckoutTag, value); }
            remove { EventDelegate.RemoveDelegate(ref __BeginCheckoutTag, value); }
        }

        /// <summary>
        /// Carries no typed arguments, unlike BeginCheckoutTag.
        /// </summary>
        private EventHandler __EndCheckoutTag;
        /// <inheritdoc/>
        public event EventHandler EndCheckoutTag
        {
            add { EventDelegate.AddDelegate(ref __EndCheckoutTag, value); }
            remove { EventDelegate.RemoveDelegate(ref __EndCheckoutTag, value); }
        }

        /// <inheritdoc/>
        public Delegate BeginCheckoutTagDelegate { get { return __BeginCheckoutTag; } }

        /// <inheritdoc/>
        public Delegate EndCheckoutTagDelegate { get { return __EndCheckoutTag; } }

        #endregion
    }
}
