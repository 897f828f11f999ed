/*
 * Tag switch options: switch options plus BeginCheckoutTag carrying tag switch data and a
 * data-less EndCheckoutTag, each with a matching Delegate property.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMTagSwitchOption : ISCMSwitchOption
    {
        event EventHandler<ISCMTagSwitchEventArgs> BeginCheckoutTag;
        event EventHandler EndCheckoutTag;

        Delegate BeginCheckoutTagDelegate { get; }
        Delegate EndCheckoutTagDelegate { get; }
    }
}
