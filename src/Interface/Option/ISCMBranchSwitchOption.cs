/*
 * Branch switch options: everything in ISCMSwitchOption plus BeginCheckoutBranch carrying branch
 * switch data and a data-less EndCheckoutBranch, each with a Delegate property.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMBranchSwitchOption : ISCMSwitchOption
    {
        event EventHandler<ISCMBranchSwitchEventArgs> BeginCheckoutBranch;
        event EventHandler EndCheckoutBranch;

        Delegate BeginCheckoutBranchDelegate { get; }
        Delegate EndCheckoutBranchDelegate { get; }
    }
}
