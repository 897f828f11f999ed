/*
 * Collects fetch settings: Svn and Git sub-options, plus begin and end fetch callbacks. Login
 * attempts are enabled by default. The events follow the same pattern as the commit option:
 * EventDelegate manages a protected or private backing event, and a Delegate property exposes its
 * current value. Server-type settings come from SCMGetServerTypeOption.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    public class SCMFetchOption : SCMGetServerTypeOption, ISCMFetchOption
    {
        /// <summary>
        /// Both sub-options are created here and their setters are private, so callers get non-null
        /// objects that cannot be swapped.
        /// </summary>
        public SCMFetchOption()
        {
            this.TryToLogin = true;
            this.SvnFetchOption = new SCMSvnFetchOption();
            this.GitFetchOption = new SCMGitFetchOption();
        }

        #region Public

        public ISCMSvnFetchOption SvnFetchOption { get; private set; }

        public ISCMGitFetchOption GitFetchOption { get; private set; }

        #endregion Public

        #region Helper class

        /// <summary>
        /// Has no members; SvnFetchOption still returns an instance of it rather than null.
        /// </summary>
        private class SCMSvnFetchOption : ISCMSvnFetchOption
        {
        }

        /// <summary>
        /// Git fetch settings together with progress and transfer-progress callbacks. The callbacks
        /// use the same checkout progress event data types as checkout.
        /// </summary>
        private class SCMGitFetchOption : ISCMGitFetchOption
        {
            private event EventHandler<ISCMGitCheckoutProgressEventArgs> __Progress;

            private event EventHandler<ISCMGitCheckoutTransferProgressEventArgs> __TransferProgress;

            /// <summary>
            /// RemoteName, FetchTags and OriginFirst stay null unless a caller sets them, because
            /// nothing here assigns a default.
            /// </summary>
            public string RemoteName { get; set; }

            public bool? FetchTags { get; set; }

            public bool? OriginFirst { get; set; }

            public event EventHandler<ISCMGitCheckoutProgressEventArgs> Progress
            {
                add { EventDelegate.AddDelegate<ISCMGitCheckoutProgressEventArgs>(ref __Progress, value); }
                remove
                {
                    EventDelegate.RemoveDelegate<ISCMGitCheckoutProgressEventArgs>(ref __Progress, value);
                }
            }

            public event EventHandler<ISCMGitCheckoutTransferProgressEventArgs> TransferProgress
            {
                add
                {
                    EventDelegate.AddDelegate<ISCMGitCheckoutTransferProgressEventArgs>(
                        ref __TransferProgress,
                        value);
                }
                remove
                {
                    EventDelegate.RemoveDelegate<ISCMGitCheckoutTransferProgressEventArgs>(
                        ref __TransferProgress,
                        value);
                }
            }

            /// <summary>
            /// The current progress delegate, or null when nothing is subscribed.
            /// </summary>
            public System.Delegate ProgressDelegate
            {
                get { return __Progress; }
            }

            /// <summary>
            /// The current transfer-progress delegate, or null when nothing is subscribed.
            /// </summary>
            public System.Delegate TransferProgressDelegate
            {
                get { return __TransferProgress; }
            }
        }

        #endregion Helper class

        #region Protected

        /// <summary>
        /// BeginFetch handlers receive repository event data, while EndFetch handlers get plain
        /// EventHandler arguments.
        /// </summary>
        protected event EventHandler<ISCMRepoEventArgs> __BeginFetch;

        protected event EventHandler __EndFetch;

        #endregion Protected

        #region ISCMFetchOption

        public event EventHandler<ISCMRepoEventArgs> BeginFetch
        {
            add { EventDelegate.AddDelegate<ISCMRepoEventArgs>(ref __BeginFetch, value); }
            remove { EventDelegate.RemoveDelegate<ISCMRepoEventArgs>(ref __BeginFetch, value); }
        }

        public event EventHandler EndFetch
        {
            add { EventDelegate.AddDelegate(ref __EndFetch, value); }
            remove { EventDelegate.RemoveDelegate(ref __EndFetch, value); }
        }

        /// <summary>
        /// The current delegate of the matching backing event, or null when nothing is subscribed.
        /// </summary>
        public System.Delegate BeginFetchDelegate
        {
            get { return __BeginFetch; }
        }

        public System.Delegate EndFetchDelegate
        {
            get { return __EndFetch; }
        }

        #endregion ISCMFetchOption
    }
}
