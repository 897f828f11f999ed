using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMPushOption"/>
    public class SCMPushOption : SCMGetServerTypeOption, IXVOTIA.SCM.Interface.Option.ISCMPushOption
    {
        /// <summary>
        /// Git push settings, exposed only through GitPushOption. Source and Destination are
        /// created here; a Destination left as None is derived from the source by the push.
        /// </summary>
        private class SCMGitPushOption : IXVOTIA.SCM.Interface.Option.ISCMGitPushOption
        {
            /// <inheritdoc/>
            public SCMGitPushOption()
            {
                this.Source = new SCMIdentity();
                this.Destination = new SCMIdentity();
            }

            /// <inheritdoc/>
            public string RemoteName { get; set; }

            /// <inheritdoc/>
            public ISCMIdentity Source { get; private set; }

            /// <inheritdoc/>
            public ISCMIdentity Destination { get; private set; }

            /// <inheritdoc/>
            public bool? SetUpstreamWhenSuccess { get; set; }
        }

        /// <inheritdoc cref="IXVOTIA.SCM.Interface.Option.ISCMPushOption"/>
        public SCMPushOption() : base()
        {
            this.GitPushOption = new SCMGitPushOption();
        }

        #region Implements of ISCMPushOption

        /// <inheritdoc/>
        public ISCMGitPushOption GitPushOption { get; private set; }

        #endregion

        #region Implements of ISCMSubscribeEventProvider

        /// <summary>
        /// BeginPush and EndPush share an argument type; PushingEntry reports each pushed entry in
        /// between.
        /// </summary>
        private EventHandler<ISCMRepoRemotePushEventArgs> __BeginPush;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoRemotePushEventArgs> BeginPush
        {
            add { EventDelegate.AddDelegate(ref __BeginPush, value); }
            remove { EventDelegate.RemoveDelegate(ref __BeginPush, value); }
        }

        private EventHandler<ISCMRepoCheckinEntryEventArgs> __PushingEntry;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoCheckinEntryEventArgs> PushingEntry
        {
            add { EventDelegate.AddDelegate(ref __PushingEntry, value); }
            remove { EventDelegate.RemoveDelegate(ref __PushingEntry, value); }
        }

        private EventHandler<ISCMRepoRemotePushEventArgs> __EndPush;
        /// <inheritdoc/>
        public event EventHandler<ISCMRepoRemotePushEventArgs> EndPush
        {
            add { EventDelegate.AddDelegate(ref __EndPush, value); }
            remove { EventDelegate.RemoveDelegate(ref __EndPush, value); }
        }

        /// <inheritdoc/>
        public Delegate BeginPushDelegate { get { return __BeginPush; } }

        /// <inheritdoc/>
        public Delegate EndPushDelegate { get { return __EndPush; } }

        /// <inheritdoc/>
        public Delegate PushingEntryDelegate { get { return __PushingEntry; } }

        #endregion
    }
}
