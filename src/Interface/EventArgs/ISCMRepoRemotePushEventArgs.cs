/*
 * Push event data for BeginPush and EndPush: the repository plus workspace, target remote, and
 * source and destination identities.
 */
using IXVOTIA.SCM.Interface.Repo;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMRepoRemotePushEventArgs : ISCMRepoEventArgs
    {
        string Workspace { get; }
        IRepoRemote Remote { get; }
        ISCMIdentity Source { get; }
        ISCMIdentity Destination { get; }
    }
}
