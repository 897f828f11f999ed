/*
 * SVN commit events: the same five checkout-phase events as ISCMBranchPullOption, plus check-in
 * begin, per-entry and data-less end events. No Delegate properties mirror them.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMSvnCommitOption
    {
        event EventHandler<ISCMBranchSwitchEventArgs> BeforeCheckoutBranch;
        event EventHandler UpdateToDate;
        event EventHandler<ISCMRepoCheckoutEventArgs> BeginCheckout;
        event EventHandler<ISCMRepoCheckoutEntryEventArgs> CheckoutEntry;
        event EventHandler EndCheckout;
        event EventHandler<ISCMRepoEventArgs> BeginCheckin;
        event EventHandler<ISCMRepoCheckinEntryEventArgs> CheckinEntry;
        event EventHandler EndCheckin;
    }
}
