/*
 * Tag listing options with server login fields, a specified tag identity, and ListTags delivering
 * an ISCMTagEventArgs per tag, mirrored by ListTagsDelegate.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMTagListOption : ISCMGetServerTypeOption
    {
        ISCMIdentity SpecifiedTag { get; }

        event EventHandler<ISCMTagEventArgs> ListTags;

        Delegate ListTagsDelegate { get; }
    }
}
