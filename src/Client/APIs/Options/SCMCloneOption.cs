/*
 * Collects what a clone needs beyond the inherited fetch settings: an identity, flags for
 * externals, listing checkout targets and cache use, Git and Svn sub-options, and ten events. The
 * events form three groups: feature-list cache lookup and server login, checkout target choice and
 * the clone itself, and cloning of a repository cache; the Git sub-option adds two progress events
 * of its own. Every event follows one pattern, a protected handler field changed through
 * EventDelegate by the accessors and returned raw by a Delegate property. Because the fields are
 * protected, derived classes can read them directly.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMCloneOption"/>
    public class SCMCloneOption : SCMFetchOption, IXVOTIA.SCM.Interface.Option.ISCMCloneOption
    {
        /// <summary>
        /// Git-only settings, a bare-clone flag and two progress events, each with its own handler
        /// field and Delegate property.
        /// </summary>
        private class SCMGitCloneOption : IXVOTIA.SCM.Interface.Option.ISCMGitCloneOption
        {
            /// <inheritdoc/>
            public bool? IsBare { get; set; }

            #region Implements of ISCMSubscribeEventProvider

            /// <summary>
            /// These handlers live on the nested object, so subscribing here leaves the outer
            /// option's handler fields untouched, and callers reach these events only through
            /// GitCloneOption.
            /// </summary>
            protected EventHandler<ISCMGitCheckoutProgressEventArgs> __Progress;
            /// <inheritdoc/>
            public event EventHandler<ISCMGitCheckoutProgressEventArgs> Progress
            {
                add { EventDelegate.AddDelegate(ref __Progress, value); }
                remove { EventDelegate.RemoveDelegate(ref __Progress, value); }
            }

            protected EventHandler<ISCMGitCheckoutTransferProgressEventArgs> __TransferProgress;
            /// <inheritdoc/>
            public event EventHandler<ISCMGitCheckoutTransferProgressEventArgs> TransferProgress
            {
                add { EventDelegate.AddDelegate(ref __TransferProgress, value); }
                remove { EventDelegate.RemoveDelegate(ref __TransferProgress, value); }
            }

            /// <inheritdoc/>
            public Delegate ProgressDelegate { get { return __Progress; } }

            /// <inheritdoc/>
            public Delegate TransferProgressDelegate { get { return __TransferProgress; } }

            #endregion
        }

        /// <summary>
        /// Svn-only settings; CheckoutRevision is a plain long, so it reads 0 until set and has no
        /// unset state of its own, unlike the nullable flags beside it, while CheckoutByRevision is
        /// a separate nullable switch.
        /// </summary>
        private class SCMSvnCloneOption : IXVOTIA.SCM.Interface.Option.ISCMSvnCloneOption
        {
            /// <inheritdoc/>
            public bool? AllowObstructions { get; set; }

            /// <inheritdoc/>
            public bool? CheckoutByRevision { get; set; }

            /// <inheritdoc/>
            public long CheckoutRevision { get; set; }
        }

        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMCloneOption"/>
        public SCMCloneOption() : base()
        {
            // Both sub-options and Identity are created here behind private setters, so none of
            // them is ever null after construction and each is configured in place rather than
            // replaced.
            this.GitCloneOption = new SCMGitCloneOption();
            this.SvnCloneOption = new SCMSvnCloneOption();

            this.Identity = new SCMIdentity();
        }

        #region Implements of ISCMCloneOption

        /// <inheritdoc/>
        public ISCMGitCloneOption GitCloneOption { get; private set; }

        /// <inheritdoc/>
        public ISCMSvnCloneOption SvnCloneOption { get; private set; }

        /// <inheritdoc/>
        public ISCMIdentity Identity { get; private set; }

        /// <inheritdoc/>
        public bool? IgnoreExternals { get; set; }

        /// <inheritdoc/>
        public bool? ListAvailableCheckoutTargets { get; set; }

        /// <inheritdoc/>
        public bool? UseCache { get; set; }

        #endregion

        #region Implements of ISCMCloneOption

        protected EventHandler<ISCMFeatureListCacheEventArgs> __QueryFeatureListCache;
        /// <inheritdoc/>
        public event EventHandler<ISCMFeatureListCacheEventArgs> QueryFeatureListCache
        {
            add { EventDelegate.AddDelegate(ref __QueryFeatureListCache, value); }
            remove { EventDelegate.RemoveDelegate(ref __QueryFeatureListCache, value); }
        }

        /// <summary>
        /// BeginLoginServer and EndLoginServer share ISCMFeatureServerEventArgs, so one handler
        /// method can serve both ends of a login.
        /// </summary>
        protected EventHandler<ISCMFeatureServerEventArgs> __BeginLoginServer;
        /// <inheritdoc/>
        public event EventHandler<ISCMFeatureServerEventArgs> BeginLoginServer
        {
            add { EventDelegate.AddDelegate(ref __BeginLoginServer, value); }
            remove { EventDelegate.RemoveDelegate(ref __BeginLoginServer, value); }
        }

        /// <summary>
        /// PromptLoginNextServer is the only event in this class with ISCMCancelEventArgs, which
        /// sets it apart from the begin and end login events around it.
        /// </summary>
        protected EventHandler<ISCMCancelEventArgs> __PromptLoginNextServer;
        /// <inheritdoc/>
        public event EventHandler<ISCMCancelEventArgs> PromptLoginNextServer
        {
            add { EventDelegate.AddDelegate(ref __PromptLoginNextServer, value); }
            remove { EventDelegate.RemoveDelegate(ref __PromptLoginNextServer, value); }
        }

        protected EventHandler<ISCMFeatureServerEventArgs> __EndLoginServer;
        /// <inheritdoc/>
        public event EventHandler<ISCMFeatureServerEventArgs> EndLoginServer
        {
            add { EventDelegate.AddDelegate(ref __EndLoginServer, value); }
            remove { EventDelegate.RemoveDelegate(ref __EndLoginServer, value); }
        }

        /// <inheritdoc/>
        public Delegate QueryFeatureListCacheDelegate { get { return __QueryFeatureListCache; } }

        /// <inheritdoc/>
        public Delegate BeginLoginServerDelegate { get { return __BeginLoginServer; } }

        /// <inheritdoc/>
        public Delegate PromptLoginNextServerDelegate { get { return __PromptLoginNextServer; } }

        /// <inheritdoc/>
        public Delegate EndLoginServerDelegate { get { return __EndLoginServer; } }

        #endregion

        #region Implements of ISCMCloneOption

        /// <summary>
        /// ChooseCheckoutTarget has its own argument type, and nothing in this class ties it to the
        /// ListAvailableCheckoutTargets flag.
        /// </summary>
        protected EventHandler<ISCMRepoChooseCheckoutTargetEventArgs> __ChooseCheckoutTarget;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoChooseCheckoutTargetEventArgs> ChooseCheckoutTarget
        {
            add { EventDelegate.AddDelegate(ref __ChooseCheckoutTarget, value); }
            remove { EventDelegate.RemoveDelegate(ref __ChooseCheckoutTarget, value); }
        }

        /// <summary>
        /// BeginClone, EndClone and both repo-cache events share ISCMRepoCloneEventArgs, so a
        /// single handler method can be attached to all four.
        /// </summary>
        protected EventHandler<ISCMRepoCloneEventArgs> __BeginClone;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoCloneEventArgs> BeginClone
        {
            add { EventDelegate.AddDelegate(ref __BeginClone, value); }
            remove { EventDelegate.RemoveDelegate(ref __BeginClone, value); }
        }

        /// <summary>
        /// CheckoutEntry reuses ISCMRepoCheckoutEntryEventArgs, the same type as the pull option's
        /// CheckoutEntry event.
        /// </summary>
        protected EventHandler<ISCMRepoCheckoutEntryEventArgs> __CheckoutEntry;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoCheckoutEntryEventArgs> CheckoutEntry
        {
            add { EventDelegate.AddDelegate(ref __CheckoutEntry, value); }
            remove { EventDelegate.RemoveDelegate(ref __CheckoutEntry, value); }
        }

        protected EventHandler<ISCMRepoCloneEventArgs> __EndClone;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoCloneEventArgs> EndClone
        {
            add { EventDelegate.AddDelegate(ref __EndClone, value); }
            remove { EventDelegate.RemoveDelegate(ref __EndClone, value); }
        }

        /// <summary>
        /// The repo-cache pair are separate events from BeginClone and EndClone despite the shared
        /// argument type, so a handler added to one pair is not called for the other.
        /// </summary>
        protected EventHandler<ISCMRepoCloneEventArgs> __BeginCloneRepoCache;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoCloneEventArgs> BeginCloneRepoCache
        {
            add { EventDelegate.AddDelegate(ref __BeginCloneRepoCache, value); }
            remove { EventDelegate.RemoveDelegate(ref __BeginCloneRepoCache, value); }
        }

        protected EventHandler<ISCMRepoCloneEventArgs> __EndCloneRepoCache;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoCloneEventArgs> EndCloneRepoCache
        {
            add { EventDelegate.AddDelegate(ref __EndCloneRepoCache, value); }
            remove { EventDelegate.RemoveDelegate(ref __EndCloneRepoCache, value); }
        }

        /// <inheritdoc/>
        public Delegate ChooseCheckoutTargetDelegate { get { return __ChooseCheckoutTarget; } }

        /// <inheritdoc/>
        public Delegate BeginCloneDelegate { get { return __BeginClone; } }

        /// <inheritdoc/>
        public Delegate CheckoutEntryDelegate { get { return __CheckoutEntry; } }

        /// <inheritdoc/>
        public Delegate EndCloneDelegate { get { return __EndClone; } }

        /// <inheritdoc/>
        public Delegate BeginCloneRepoCacheDelegate { get { return __BeginCloneRepoCache; } }

        /// <inheritdoc/>
        public Delegate EndCloneRepoCacheDelegate { get { return __EndCloneRepoCache; } }

        #endregion
    }
}
