/*
 * Carries pull settings on top of those inherited from SCMFetchOption: an IgnoreExternals flag,
 * Git- and Svn-specific sub-options, and five events for a branch about to be checked out, an
 * up-to-date notice, and the begin, per-entry and end steps of a checkout. Each event keeps its
 * handlers in a private field that its add and remove accessors pass by reference to
 * EventDelegate. A matching Delegate property returns that field as it is, so code holding the
 * option can read the chain without the field itself; it is null for any event that has had no
 * handler added.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMBranchPullOption"/>
    public class SCMBranchPullOption : SCMFetchOption, IXVOTIA.SCM.Interface.Option.ISCMBranchPullOption
    {
        private class SCMGitPullOption : IXVOTIA.SCM.Interface.Option.ISCMGitPullOption
        {
            /// <inheritdoc/>
            public string PrunedBranchName { get; set; }
        }

        private class SCMSvnPullOption : IXVOTIA.SCM.Interface.Option.ISCMSvnPullOption
        {
            /// <inheritdoc/>
            public SCMSvnPullOption()
            {

            }
        }

        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMBranchPullOption"/>
        public SCMBranchPullOption() : base()
        {
            // Both sub-options are built here behind private setters, so GitPullOption and
            // SvnPullOption are never null after construction and callers configure them in place
            // instead of replacing them.
            this.GitPullOption = new SCMGitPullOption();
            this.SvnPullOption = new SCMSvnPullOption();
        }

        #region Implements of ISCMBranchPullOption

        /// <inheritdoc/>
        public ISCMGitPullOption GitPullOption { get; private set; }

        /// <inheritdoc/>
        public ISCMSvnPullOption SvnPullOption { get; private set; }

        /// <inheritdoc/>
        public bool? IgnoreExternals { get; set; }

        #endregion

        #region Implements of ISCMSubscribeEventProvider

        private EventHandler<ISCMBranchSwitchEventArgs> __BeforeCheckoutBranch;
        /// <inheritdoc/>
        public event EventHandler<ISCMBranchSwitchEventArgs> BeforeCheckoutBranch
        {
            add { EventDelegate.AddDelegate(ref __BeforeCheckoutBranch, value); }
            remove { EventDelegate.RemoveDelegate(ref __BeforeCheckoutBranch, value); }
        }

        /// <summary>
        /// UpdateToDate and EndCheckout use plain EventHandler, so their handlers get only sender
        /// and EventArgs, while the other three events pass typed arguments.
        /// </summary>
        private EventHandler __UpdateToDate;
        /// <inheritdoc/>
        public event EventHandler UpdateToDate
        {
            add { EventDelegate.AddDelegate(ref __UpdateToDate, value); }
            remove { EventDelegate.RemoveDelegate(ref __UpdateToDate, value); }
        }

        private EventHandler<ISCMRepoCheckoutEventArgs> __BeginCheckout;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoCheckoutEventArgs> BeginCheckout
        {
            add { EventDelegate.AddDelegate(ref __BeginCheckout, value); }
            remove { EventDelegate.RemoveDelegate(ref __BeginCheckout, value); }
        }

        /// <summary>
        /// CheckoutEntry uses the same ISCMRepoCheckoutEntryEventArgs type as the event of that
        /// name on the clone option, so one handler method can be subscribed to both.
        /// </summary>
        private EventHandler<ISCMRepoCheckoutEntryEventArgs> __CheckoutEntry;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoCheckoutEntryEventArgs> CheckoutEntry
        {
            add { EventDelegate.AddDelegate(ref __CheckoutEntry, value); }
            remove { EventDelegate.RemoveDelegate(ref __CheckoutEntry, value); }
        }

        private EventHandler __EndCheckout;
        /// <inheritdoc/>
        public event EventHandler EndCheckout
        {
            add { EventDelegate.AddDelegate(ref __EndCheckout, value); }
            remove { EventDelegate.RemoveDelegate(ref __EndCheckout, value); }
        }

        /// <inheritdoc/>
        public Delegate BeforeCheckoutBranchDelegate { get { return __BeforeCheckoutBranch; } }

        /// <inheritdoc/>
        public Delegate UpdateToDateDelegate { get { return __UpdateToDate; } }

        /// <inheritdoc/>
        public Delegate BeginCheckoutDelegate { get { return __BeginCheckout; } }

        /// <inheritdoc/>
        public Delegate CheckoutEntryDelegate { get { return __CheckoutEntry; } }

        /// <inheritdoc/>
        public Delegate EndCheckoutDelegate { get { return __EndCheckout; } }

        #endregion
    }
}
