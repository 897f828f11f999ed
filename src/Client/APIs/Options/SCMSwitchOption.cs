/*
 * Holds the settings and progress hooks for switching a workspace. The server address and login
 * come from the base class. The Git and Subversion sub-options each carry one identity of their
 * own next to the shared Identity, and IgnoreExternals stays null until set. The sub-option
 * classes are private and every object property has a private setter, so callers reach these
 * objects only through the interfaces and cannot replace them after construction. Each event keeps
 * its handlers in a private field that only EventDelegate changes, and the matching Delegate
 * property returns that field to the code that raises it.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMSwitchOption"/>
    public class SCMSwitchOption : SCMGetServerTypeOption, IXVOTIA.SCM.Interface.Option.ISCMSwitchOption
    {
        /// <summary>
        /// Git switch settings, reachable only through GitSwitchOption.
        /// </summary>
        private class SCMGitSwitchOption : IXVOTIA.SCM.Interface.Option.ISCMGitSwitchOption
        {
            /// <inheritdoc/>
            public SCMGitSwitchOption()
            {
                // With a private setter, this instance is the only one CanonicalName ever returns,
                // so callers work on it rather than assign a new identity.
                this.CanonicalName = new SCMIdentity();
            }

            /// <inheritdoc/>
            public ISCMIdentity CanonicalName { get; private set; }
        }

        /// <summary>
        /// Subversion switch settings, reachable only through SvnSwitchOption.
        /// </summary>
        private class SCMSvnSwitchOption : IXVOTIA.SCM.Interface.Option.ISCMSvnSwitchOption
        {
            /// <inheritdoc/>
            public SCMSvnSwitchOption()
            {
                // Built here for the same reason as CanonicalName: SpecifiedPath can only be read,
                // never reassigned.
                this.SpecifiedPath = new SCMIdentity();
            }

            /// <inheritdoc/>
            public ISCMIdentity SpecifiedPath { get; private set; }
        }

        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMSwitchOption"/>
        public SCMSwitchOption() : base()
        {
            // The sub-options and the identities are always created. Their identities start as
            // None, which tells the switch to use Identity instead.
            this.GitSwitchOption = new SCMGitSwitchOption();
            this.SvnSwitchOption = new SCMSvnSwitchOption();
            this.Identity = new SCMIdentity();
        }

        #region Implements of ISCMSwitchOption

        /// <inheritdoc/>
        public ISCMGitSwitchOption GitSwitchOption { get; private set; }

        /// <inheritdoc/>
        public ISCMSvnSwitchOption SvnSwitchOption { get; private set; }

        /// <inheritdoc/>
        public ISCMIdentity Identity { get; private set; }

        /// <inheritdoc/>
        public bool? IgnoreExternals { get; set; }

        #endregion

        #region Implements of ISCMSubscribeEventProvider

        /// <summary>
        /// The field starts null, so BeginCheckoutDelegate returns null until a handler is added,
        /// and code invoking it has to check for that.
        /// </summary>
        private EventHandler<ISCMRepoCheckoutEventArgs> __BeginCheckout;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoCheckoutEventArgs> BeginCheckout
        {
            add { EventDelegate.AddDelegate(ref __BeginCheckout, value); }
            remove { EventDelegate.RemoveDelegate(ref __BeginCheckout, value); }
        }

        private EventHandler<ISCMRepoCheckoutEntryEventArgs> __CheckoutEntry;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoCheckoutEntryEventArgs> CheckoutEntry
        {
            add { EventDelegate.AddDelegate(ref __CheckoutEntry, value); }
            remove { EventDelegate.RemoveDelegate(ref __CheckoutEntry, value); }
        }

        /// <summary>
        /// Plain EventHandler, unlike the two events above, so EndCheckoutDelegate takes a sender
        /// and a bare EventArgs rather than typed checkout arguments.
        /// </summary>
        private EventHandler __EndCheckout;
        /// <inheritdoc/>
        public event EventHandler EndCheckout
        {
            add { EventDelegate.AddDelegate(ref __EndCheckout, value); }
            remove { EventDelegate.RemoveDelegate(ref __EndCheckout, value); }
        }

        /// <inheritdoc/>
        public Delegate BeginCheckoutDelegate { get { return __BeginCheckout; } }

        /// <inheritdoc/>
        public Delegate CheckoutEntryDelegate { get { return __CheckoutEntry; } }

        /// <inheritdoc/>
        public Delegate EndCheckoutDelegate { get { return __EndCheckout; } }

        #endregion
    }
}
