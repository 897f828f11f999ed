/*
 * Pull options built on fetch options, adding Git and SVN pull sub-options and an optional
 * IgnoreExternals switch. Five events cover a checkout phase: BeforeCheckoutBranch, UpdateToDate,
 * and begin, per-entry and end checkout events, each paired with a Delegate property.
 * ISCMSvnCommitOption declares the same five events.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMBranchPullOption : ISCMFetchOption
    {
        ISCMGitPullOption GitPullOption { get; }
        ISCMSvnPullOption SvnPullOption { get; }
        bool? IgnoreExternals { get; set; }


        event EventHandler<ISCMBranchSwitchEventArgs> BeforeCheckoutBranch;
        /// <summary>
        /// Plain EventHandler, so handlers receive no repository data here or in EndCheckout.
        /// </summary>
        event EventHandler UpdateToDate;
        event EventHandler<ISCMRepoCheckoutEventArgs> BeginCheckout;
        event EventHandler<ISCMRepoCheckoutEntryEventArgs> CheckoutEntry;
        event EventHandler EndCheckout;

        Delegate BeforeCheckoutBranchDelegate { get; }
        Delegate UpdateToDateDelegate { get; }
        Delegate BeginCheckoutDelegate { get; }
        Delegate CheckoutEntryDelegate { get; }
        Delegate EndCheckoutDelegate { get; }
    }
}
