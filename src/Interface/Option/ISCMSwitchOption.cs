/*
 * Switch options on top of server login fields: Git and SVN sub-options, an Identity and an
 * optional externals switch, with BeginCheckout, CheckoutEntry and a data-less EndCheckout, each
 * mirrored by a Delegate property. Branch and tag switch options extend this interface with their
 * own begin and end events.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMSwitchOption : ISCMGetServerTypeOption
    {
        ISCMGitSwitchOption GitSwitchOption { get; }

        ISCMSvnSwitchOption SvnSwitchOption { get; }
        ISCMIdentity Identity { get; }
        bool? IgnoreExternals { get; set; }

        event EventHandler<ISCMRepoCheckoutEventArgs> BeginCheckout;
        event EventHandler<ISCMRepoCheckoutEntryEventArgs> CheckoutEntry;
        event EventHandler EndCheckout;

        Delegate BeginCheckoutDelegate { get; }
        Delegate CheckoutEntryDelegate { get; }
        Delegate EndCheckoutDelegate { get; }
    }
}
