/*
 * Local reset options: a Git reset mode and an identity, with begin, per-entry and data-less end
 * events. No Delegate properties mirror these events.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMResetLocalOption : ISCMOption
    {
        ISCMGitResetOption GitResetOption { get; }
        ISCMIdentity Identity { get; }

        event EventHandler<ISCMRepoCheckoutEventArgs> BeginResetLocalRepo;
        event EventHandler<ISCMRepoCheckoutEntryEventArgs> ResetingLocalRepo;
        event EventHandler EndResetLocalRepo;
    }
}
