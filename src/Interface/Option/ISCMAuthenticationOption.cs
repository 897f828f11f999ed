/*
 * Authentication hooks inherited by ISCMGetServerTypeOption, ISCMCommitOption and ISCMMergeOption.
 * Six events let a handler react to a successful login, supply username and password, supply a
 * user identity, identify the domain, set a credential and release a server account; each event
 * has a read-only Delegate property named after it. ReleaseServerAccount carries repository event
 * data rather than authentication data. TryToLogin is the one settable flag.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMAuthenticationOption : ISCMOption
    {
        event EventHandler<ISCMAuthenticationEventArgs> AuthenticationSucceeded;
        event EventHandler<ISCMAuthenticationEventArgs> QueryUsernamePassword;
        event EventHandler<ISCMUserIdentityEventArgs> QueryUserIdentity;
        event EventHandler<ISCMAuthenticationEventArgs> IdentifyDomain;
        event EventHandler<ISCMAuthenticationEventArgs> SetCredential;
        event EventHandler<ISCMRepoEventArgs> ReleaseServerAccount;
        bool TryToLogin { get; set; }

        Delegate AuthenticationSucceededDelegate { get; }
        Delegate QueryUsernamePasswordDelegate { get; }
        Delegate QueryUserIdentityDelegate { get; }
        Delegate IdentifyDomainDelegate { get; }
        Delegate SetCredentialDelegate { get; }
        Delegate ReleaseServerAccountDelegate { get; }
    }
}
