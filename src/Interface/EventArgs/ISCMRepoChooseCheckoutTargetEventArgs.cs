/*
 * Carries the offered RepoTargets; a handler picks one by assigning CheckoutTarget, the one
 * settable member declared here, during ISCMCloneOption.ChooseCheckoutTarget.
 */
using IXVOTIA.SCM.Interface.Repo;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMRepoChooseCheckoutTargetEventArgs : ISCMRepoEventArgs
    {
        IReadOnlyCollection<IRepoTarget> RepoTargets { get; }
        IRepoTarget CheckoutTarget { get; set; }
    }
}
