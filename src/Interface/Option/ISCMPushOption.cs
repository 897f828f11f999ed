/*
 * Push options on top of server login fields: a Git push sub-option and three events. BeginPush
 * and EndPush carry push event data, and PushingEntry carries check-in entry data. Each event has
 * a matching Delegate property.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMPushOption : ISCMGetServerTypeOption
    {
        ISCMGitPushOption GitPushOption { get; }

        event EventHandler<ISCMRepoRemotePushEventArgs> BeginPush;
        event EventHandler<ISCMRepoCheckinEntryEventArgs> PushingEntry;
        event EventHandler<ISCMRepoRemotePushEventArgs> EndPush;

        Delegate BeginPushDelegate { get; }
        Delegate EndPushDelegate { get; }
        Delegate PushingEntryDelegate { get; }
    }
}
