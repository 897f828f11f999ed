/*
 * Abstract authentication option that lets callers attach handlers for six authentication stages:
 * success, username/password queries, user identity queries, domain identification, credential
 * setting and server account release. Each public event forwards add and remove to EventDelegate
 * helpers on a protected backing field. Derived classes can raise those fields directly. The
 * combined handlers are also exposed as plain Delegate values for code that works with delegates
 * rather than events. TryToLogin starts out false.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Option;
using System;

namespace IXVOTIA.SCM.Client.APIs
{
    public abstract class SCMAuthenticationOption : SCMOption, ISCMAuthenticationOption
    {
        #region internal events

        /// <summary>
        /// These backing fields are protected so derived classes can raise them. They start out
        /// null until a handler is attached.
        /// </summary>
        protected event EventHandler<ISCMAuthenticationEventArgs> __AuthenticationSucceeded;
        protected event EventHandler<ISCMAuthenticationEventArgs> __QueryUsernamePassword;
        protected event EventHandler<ISCMUserIdentityEventArgs> __QueryUserIdentity;
        protected event EventHandler<ISCMAuthenticationEventArgs> __IdentifyDomain;
        protected event EventHandler<ISCMAuthenticationEventArgs> __SetCredential;
        protected event EventHandler<ISCMRepoEventArgs> __ReleaseServerAccount;

        #endregion

        public SCMAuthenticationOption()
        {
            TryToLogin = false;
        }

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public bool TryToLogin { get; set; }

        #region public events

        public event EventHandler<ISCMAuthenticationEventArgs> AuthenticationSucceeded
        {
            // The field is passed by ref so the helper can replace the stored delegate; every
            // event below repeats this pattern.
            add { EventDelegate.AddDelegate(ref __AuthenticationSucceeded, value); }
            remove { EventDelegate.RemoveDelegate(ref __AuthenticationSucceeded, value); }
        }

        public event EventHandler<ISCMAuthenticationEventArgs> QueryUsernamePassword
        {
            add { EventDelegate.AddDelegate(ref __QueryUsernamePassword, value); }
            remove { EventDelegate.RemoveDelegate(ref __QueryUsernamePassword, value); }
        }
        public event EventHandler<ISCMUserIdentityEventArgs> QueryUserIdentity
        {
            add { EventDelegate.AddDelegate(ref __QueryUserIdentity, value); }
            remove { EventDelegate.RemoveDelegate(ref __QueryUserIdentity, value); }
        }
        public event EventHandler<ISCMAuthenticationEventArgs> IdentifyDomain
        {
            add { EventDelegate.AddDelegate(ref __IdentifyDomain, value); }
            remove { EventDelegate.RemoveDelegate(ref __IdentifyDomain, value); }
        }
        public event EventHandler<ISCMAuthenticationEventArgs> SetCredential
        {
            add { EventDelegate.AddDelegate(ref __SetCredential, value); }
            remove { EventDelegate.RemoveDelegate(ref __SetCredential, value); }
        }
        public event EventHandler<ISCMRepoEventArgs> ReleaseServerAccount
        {
            add { EventDelegate.AddDelegate(ref __ReleaseServerAccount, value); }
            remove { EventDelegate.RemoveDelegate(ref __ReleaseServerAccount, value); }
        }

        /// <summary>
        /// Returns the backing field as is, which is null when no handler is attached, so callers
        /// must check before invoking it.
        /// </summary>
        public Delegate AuthenticationSucceededDelegate { get => __AuthenticationSucceeded; }
        public Delegate QueryUsernamePasswordDelegate { get => __QueryUsernamePassword; }
        public Delegate QueryUserIdentityDelegate { get => __QueryUserIdentity; }
        public Delegate IdentifyDomainDelegate { get => __IdentifyDomain; }
        public Delegate SetCredentialDelegate { get => __SetCredential; }
        public Delegate ReleaseServerAccountDelegate { get => __ReleaseServerAccount; }

        #endregion
    }
}
