/*
 * Collects settings for a commit: the message, whether to try logging in, Git-specific switches,
 * and callbacks for authentication, identity queries and the start and end of the commit. Each
 * public event stores its handlers in a protected backing event through the EventDelegate add and
 * remove helpers. A matching Delegate property exposes that backing event's current combined
 * delegate, so code running the commit can read or invoke handlers without going through the
 * event. Path settings come from SCMPathOption.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;

namespace IXVOTIA.SCM.Client.APIs.Options
{
    public class SCMCommitOption : SCMPathOption, ISCMCommitOption
    {
        /// <summary>
        /// Login attempts are off by default, unlike SCMFetchOption. The Git sub-option is created
        /// once here and cannot be replaced later, because its setter is private.
        /// </summary>
        public SCMCommitOption()
        {
            this.TryToLogin = false;
            this.GitCommitOption = new SCMGitCommitOption();
        }

        #region Public

        #region Property

        public bool TryToLogin { get; set; }

        #endregion Property

        #region Events

        /// <summary>
        /// Add and remove both go through EventDelegate against the protected backing event, so
        /// that field holds the current subscribers and is what AuthenticationSucceededDelegate
        /// returns.
        /// </summary>
        public event EventHandler<ISCMAuthenticationEventArgs> AuthenticationSucceeded
        {
            add { EventDelegate.AddDelegate<ISCMAuthenticationEventArgs>(ref __AuthenticationSucceeded, value); }
            remove { EventDelegate.RemoveDelegate<ISCMAuthenticationEventArgs>(ref __AuthenticationSucceeded, value); }
        }

        public event EventHandler<ISCMAuthenticationEventArgs> QueryUsernamePassword
        {
            add { EventDelegate.AddDelegate<ISCMAuthenticationEventArgs>(ref __QueryUsernamePassword, value); }
            remove { EventDelegate.RemoveDelegate<ISCMAuthenticationEventArgs>(ref __QueryUsernamePassword, value); }
        }

        public event EventHandler<ISCMUserIdentityEventArgs> QueryUserIdentity
        {
            add { EventDelegate.AddDelegate<ISCMUserIdentityEventArgs>(ref __QueryUserIdentity, value); }
            remove { EventDelegate.RemoveDelegate<ISCMUserIdentityEventArgs>(ref __QueryUserIdentity, value); }
        }

        /// <summary>
        /// Null until a handler has been added, so a caller reading it has to check for null before
        /// invoking it.
        /// </summary>
        public System.Delegate AuthenticationSucceededDelegate
        {
            get { return __AuthenticationSucceeded; }
        }

        public System.Delegate QueryUsernamePasswordDelegate
        {
            get { return __QueryUsernamePassword; }
        }

        public System.Delegate QueryUserIdentityDelegate
        {
            get { return __QueryUserIdentity; }
        }

        #endregion Events

        public string CommitMessage { get; set; }

        /// <summary>
        /// Declared as the interface, but it always holds the private SCMGitCommitOption created in
        /// the constructor.
        /// </summary>
        public ISCMGitCommitOption GitCommitOption { get; private set; }

        public ISCMSvnCommitOption SvnCommitOption
        {
            get { throw new NotImplementedException(); }
        }

        #endregion Public

        #region Protected

        /// <summary>
        /// Backing events for the public events; because they are protected, derived option classes
        /// can raise or inspect them directly. IdentifyDomain, SetCredential and
        /// ReleaseServerAccount are exposed under the authentication section below.
        /// </summary>
        protected event EventHandler<ISCMAuthenticationEventArgs> __AuthenticationSucceeded;
        protected event EventHandler<ISCMAuthenticationEventArgs> __QueryUsernamePassword;
        protected event EventHandler<ISCMUserIdentityEventArgs> __QueryUserIdentity;
        protected event EventHandler<ISCMAuthenticationEventArgs> __IdentifyDomain;
        protected event EventHandler<ISCMAuthenticationEventArgs> __SetCredential;
        protected event EventHandler<ISCMRepoEventArgs> __ReleaseServerAccount;
        /// <summary>
        /// The begin and end commit events use the non-generic EventHandler and carry no
        /// SCM-specific data.
        /// </summary>
        protected event EventHandler __BeginCommit;
        protected event EventHandler __EndCommit;

        #endregion Protected

        #region ISCMAuthenticationOption

        /// <summary>
        /// Uses the non-generic EventDelegate overloads, since BeginCommit and EndCommit are plain
        /// EventHandler.
        /// </summary>
        public event EventHandler BeginCommit
        {
            add { EventDelegate.AddDelegate(ref __BeginCommit, value); }
            remove { EventDelegate.RemoveDelegate(ref __BeginCommit, value); }
        }

        public event EventHandler EndCommit
        {
            add { EventDelegate.AddDelegate(ref __EndCommit, value); }
            remove { EventDelegate.RemoveDelegate(ref __EndCommit, value); }
        }

        public event EventHandler<ISCMAuthenticationEventArgs> IdentifyDomain
        {
            add { EventDelegate.AddDelegate<ISCMAuthenticationEventArgs>(ref __IdentifyDomain, value); }
            remove { EventDelegate.RemoveDelegate<ISCMAuthenticationEventArgs>(ref __IdentifyDomain, value); }
        }

        public event EventHandler<ISCMAuthenticationEventArgs> SetCredential
        {
            add { EventDelegate.AddDelegate<ISCMAuthenticationEventArgs>(ref __SetCredential, value); }
            remove { EventDelegate.RemoveDelegate<ISCMAuthenticationEventArgs>(ref __SetCredential, value); }
        }

        /// <summary>
        /// Unlike the other authentication callbacks, ReleaseServerAccount passes repository event
        /// data rather than authentication data.
        /// </summary>
        public event EventHandler<ISCMRepoEventArgs> ReleaseServerAccount
        {
            add { EventDelegate.AddDelegate<ISCMRepoEventArgs>(ref __ReleaseServerAccount, value); }
            remove { EventDelegate.RemoveDelegate<ISCMRepoEventArgs>(ref __ReleaseServerAccount, value); }
        }

        /// <summary>
        /// Each of these returns the backing event's current delegate, or null when nothing is
        /// subscribed.
        /// </summary>
        public System.Delegate BeginCommitDelegate
        {
            get { return __BeginCommit; }
        }

        public System.Delegate EndCommitDelegate
        {
            get { return __EndCommit; }
        }

        public System.Delegate IdentifyDomainDelegate
        {
            get { return __IdentifyDomain; }
        }

        public System.Delegate SetCredentialDelegate
        {
            get { return __SetCredential; }
        }

        public System.Delegate ReleaseServerAccountDelegate
        {
            get { return __ReleaseServerAccount; }
        }

        #endregion ISCMAuthenticationOption

        #region Helper class

        /// <summary>
        /// Git-only commit switches, both off by default; the class is private, so only the
        /// enclosing option creates it and outside code sees it through ISCMGitCommitOption.
        /// </summary>
        private class SCMGitCommitOption : ISCMGitCommitOption
        {
            public bool AllowEmptyCommit { get; set; }

            public bool AmendPreviousCommit { get; set; }

            internal SCMGitCommitOption()
            {
                this.AllowEmptyCommit = false;
                this.AmendPreviousCommit = false;
            }
        }

        #endregion Helper class
    }
}
